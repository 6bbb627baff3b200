/*
 * Each LateUpdate moves the layer by the camera's movement since the last frame, times the layer's
 * factor. Far layers use higher factors, so they trail the camera less and seem more distant.
 */
using UnityEngine;

public class ParallaxController : MonoBehaviour {

	public enum ParallaxLayer {
		Close,
		Medium,
		Far,
	}

	public ParallaxLayer m_ParallaxLayer;

	// The different scaling values, higher moves the layer more along with the camera
	private float m_CloseScaling = 0.4f;
	private float m_MediumScaling = 0.7f;
	private float m_FarScaling = 0.9f;

	private float scaling = 0.5f;

	private Vector3 lastCamPos;

	void Start()
	{
		lastCamPos = Camera.main.transform.position;
	}

	void LateUpdate()
	{
		switch(m_ParallaxLayer){
			case ParallaxLayer.Close:
				scaling = m_CloseScaling;
				break;
			case ParallaxLayer.Medium:
				scaling = m_MediumScaling;
				break;
			case ParallaxLayer.Far:
				scaling = m_FarScaling;
				break;
		}

		// A camera move of 10 to the right moves a Close layer by 4 and a Far layer by 9.
		Vector3 diffFromInput = (Camera.main.transform.position - lastCamPos) * scaling;
		transform.position += diffFromInput;
		lastCamPos = Camera.main.transform.position;
	}
}
