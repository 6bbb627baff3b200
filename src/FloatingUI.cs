/*
 * Moves the object around its starting point on a circle of radius Radius, clockwise from the top,
 * once every 2π seconds. A random phase of 0 to 5 radians keeps instances out of step.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingUI : MonoBehaviour
{
    public float Radius = 1;
    private Vector3 centerPoint;
    private float randOffset;
    
    void Start()
    {
        centerPoint = transform.position;
        randOffset = Random.Range(0.0f, 5.0f);
    }

    void Update()
    {
        var x = centerPoint.x + Radius * Mathf.Sin(Time.time + randOffset);
        var y = centerPoint.y + Radius * Mathf.Cos(Time.time + randOffset);
        transform.position = new Vector3(x, y, transform.position.z);
    }
}
