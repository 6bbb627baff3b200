/*
 * Abstract transition component with a direction flag and one completion callback for subclasses.
 */
using UnityEngine;

public abstract class SceneTransition : MonoBehaviour
{
	public delegate void TransitionCompleted(bool transIn);

	public bool TransitionIn;

	protected TransitionCompleted m_callback = null;

	public void SetCallback(TransitionCompleted callback)
	{
		m_callback = callback;
	}
}
