/*
 * Publishes the floor position and the left-boundary position through static properties, captured
 * in Start from the object tagged Floor and from leftBoundary. Kittens read these values on
 * activation, so Start must run first.
 */
using UnityEngine;

public class KittenManager : MonoBehaviour
{
    static KittenManager instance;
    public Transform leftBoundary;
    static Vector3 groundPosition;
    static Vector3 sidePosition;

    void Start()
    {
        instance = this;
        sidePosition = leftBoundary.position;
        groundPosition = GameObject.FindWithTag("Floor").transform.position;
    }

    public static KittenManager Instance
    {
        get{ return instance; }
    }
    public static Vector3 GroundPosition
    {
        get{ return groundPosition; }
    }
    public static Vector3 SidePosition
    {
        get{ return sidePosition; }
    }
}
