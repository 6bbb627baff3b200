using UnityEngine;

public class ClickIndicator : MonoBehaviour {
	public GameObject requestedBy;
	public Transform follow;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Tracks its target each frame and removes itself once the target is destroyed.
		if(follow != null){
			transform.position = follow.position;
		}else{
			Destroy(gameObject);
		}
	}
}
