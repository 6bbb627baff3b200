/*
 * Advances a damped spring by one implicit step. It solves v' = v + h(-2ζωv' - ω²(x' - target))
 * and x' = x + h·v' together by Cramer's rule. The vector overloads run the same step on each axis
 * with shared settings.
 */
using UnityEngine;

public static class Springy
{
    public static void Spring( ref float value, ref float velocity, float targetValue, float dampingRatio, float angularFrequency, float timeStep )
	{
	    float f = 1.0f + 2.0f * timeStep * dampingRatio * angularFrequency;
	    float oo = angularFrequency * angularFrequency;
	    float hoo = timeStep * oo;
	    float hhoo = timeStep * hoo;
	    // The determinant f + h²ω² is at least 1 when the step, damping and frequency are
	    // non-negative. Example: x 0, v 0, target 1, ζ 0.5, ω 2 and h 0.1 give f 1.2, det 1.24, a
	    // new x of 0.0323 and a new v of 0.3226.
	    float detInv = 1.0f / (f + hhoo);
	    float detX = f * value + timeStep * velocity + hhoo * targetValue;
	    float detV = velocity + hoo * (targetValue - value);
	    value = detX * detInv;
	    velocity = detV * detInv;
    }

    public static void Spring(ref Vector3 value, ref Vector3 velocity, Vector3 targetValue, float dampingRatio, float angularFrequency, float timeStep)
    {
        Spring(ref value.x, ref velocity.x, targetValue.x, dampingRatio, angularFrequency, timeStep);
        Spring(ref value.y, ref velocity.y, targetValue.y, dampingRatio, angularFrequency, timeStep);
        Spring(ref value.z, ref velocity.z, targetValue.z, dampingRatio, angularFrequency, timeStep);
    }

    public static void Spring(ref Vector2 value, ref Vector2 velocity, Vector2 targetValue, float dampingRatio, float angularFrequency, float timeStep)
    {
        Spring(ref value.x, ref velocity.x, targetValue.x, dampingRatio, angularFrequency, timeStep);
        Spring(ref value.y, ref velocity.y, targetValue.y, dampingRatio, angularFrequency, timeStep);
    }
}
