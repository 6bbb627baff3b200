/*
 * Copies the x and y of a followed transform each frame while keeping its own z. CameraFollowEvent
 * sets the target, and any FreeCameraEvent clears it, whatever its Force flag.
 */
using UnityEngine;

public class OffScreenCamera : MonoBehaviour {
	private Transform m_ToFollow;

	void OnDestroy() {
		Events.instance.RemoveListener<CameraFollowEvent>(CameraFollow);
		Events.instance.RemoveListener<FreeCameraEvent>(CancelFollow);
	}

	// Use this for initialization
	void Start () {
		Events.instance.AddListener<CameraFollowEvent>(CameraFollow);
		Events.instance.AddListener<FreeCameraEvent>(CancelFollow);
	}
	
	// Update is called once per frame
	void Update () {
		if(m_ToFollow != null) {
			Vector3 newPosition = m_ToFollow.position;
			newPosition.z = transform.position.z;
			transform.position = newPosition;
		}
	}

	private void CameraFollow(CameraFollowEvent e) {
		m_ToFollow = e.ToFollow;
	}

	private void CancelFollow(FreeCameraEvent e) {
		m_ToFollow = null;
	}
}
