/*
 * Pairs a world-space contact position with the surface normal there.
 */
using UnityEngine;

public struct ContactNormal
{ 
	public Vector3 worldPosition;
	public Vector3 contactNormal;
}
