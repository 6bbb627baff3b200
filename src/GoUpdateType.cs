/// <summary>
/// Four update timings, one of them independent of time scale.
/// </summary>
public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
