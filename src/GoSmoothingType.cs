/// <summary>
/// Two smoothing choices: linear (Lerp) or spherical (Slerp) interpolation.
/// </summary>
public enum GoSmoothingType
{
	Lerp,
	Slerp
}
