/*
 * Flags enum of powers of two, so Position|Scale combines to 3.
 */
using System;

[Flags]
public enum GoShakeType
{
	Position = 1,
	Scale = 2,
	Eulers = 4
}
