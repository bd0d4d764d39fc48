/*
 * Sealed binding that hands unit, name, code and value to its base.
 */
using System;

[Serializable]
internal sealed class CodedRecord : VariableBinding
{
	internal CodedRecord(BaseUnit unit, string name, string code, double value)
		: base(unit, name, code, value)
	{
	}
}
