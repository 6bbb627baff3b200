/// <summary>
/// Generic mutable wrapper holding one value, seeded by the constructor.
/// </summary>
public class GoProxyProp<T> 
{
	public T value {get;set;}

	public GoProxyProp(T startValue) 
	{
		value = startValue;
	}
}
