using UnityEngine;

/// <summary>
/// A level piece the player can set off. Its indicator shows once the level's transition in is over.
/// </summary>
public abstract class BaseGameObject : MonoBehaviour
{
	protected bool _showInteractableIndicator;

	public abstract void DelayedActivate();

	public abstract void WasHit(float speed);

	protected void transition_completed(TransitionInCompletedEvent e)
	{
		_showInteractableIndicator = true;
	}
}
