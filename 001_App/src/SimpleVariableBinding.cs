/*
 * Sealed VariableBinding that adds no behaviour, passing unit, name, label and value to its base.
 */
using System;

#region SimpleVariableBinding

[Serializable]
internal sealed class SimpleVariableBinding : VariableBinding
{
	#region New

	internal SimpleVariableBinding(BaseUnit prUnit, string prName, string prLabel, double prValue)
		: base(prUnit, prName, prLabel, prValue)
	{
	}

	#endregion
}

#endregion
