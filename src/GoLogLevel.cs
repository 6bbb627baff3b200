/// <summary>
/// Four log levels, from None through Info and Warn to Error.
/// </summary>
public enum GoLogLevel
{
	None,
	Info,
	Warn,
	Error
}
