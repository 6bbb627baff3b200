/// <summary>
/// Three look-at choices: none, next path node or target transform.
/// </summary>
public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}
