using UnityEngine;

/*
 * Struct containing data for catapult class.  The cat is preloaded into the catapult, aims for the next cat in queue.  This way,
 * firing the cat can be a 1 button swipe and release
 */
public struct FireableCat
{
	/// <summary>
	/// This is a value type, so editing a copy leaves the original fields unchanged.
	/// </summary>
	public Vector2 CatFireVector;
	public GameObject FireCat;
	public float StretchPercent;
}
