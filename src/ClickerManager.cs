/*
 * Shows click indicators on request. A ClickerRequest spawns one at the followed object's position
 * as a child of this object and records who asked. A ClickerComplete removes every child spawned
 * for that same requester. Listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;


public class ClickerManager : MonoBehaviour {

    public GameObject clickIndicator;

    private void OnDestroy()
    {
        Events.instance.RemoveListener<ClickerRequest>(SpawnClicker);
		Events.instance.RemoveListener<ClickerComplete>(DestroyClicker);
    }

    private void Start()
    {
        Events.instance.AddListener<ClickerRequest>(SpawnClicker);
        Events.instance.AddListener<ClickerComplete>(DestroyClicker);
    }

    private void SpawnClicker(ClickerRequest e)
    {
        GameObject clicker = Instantiate(clickIndicator, e.Follow.transform.position, Quaternion.identity) as GameObject;
        clicker.transform.parent = this.transform;
        clicker.GetComponent<ClickIndicator>().requestedBy = e.Requester;
		clicker.GetComponent<ClickIndicator>().follow = e.Follow.transform;
		
    }

    private void DestroyClicker(ClickerComplete e)
    {
        // Destroy takes effect after the frame, so childCount and the child indices stay stable
        // while this loop runs.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform clicker = this.transform.GetChild(i);
            if (clicker.GetComponent<ClickIndicator>().requestedBy == e.Requester)
            {
                Destroy(clicker.gameObject);
            }
        }
    }

}
