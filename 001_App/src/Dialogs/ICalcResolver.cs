using System.Runtime.CompilerServices;

namespace Dialogs {
	/// <summary>
	/// Turns a target and its keys, under three switches, into a IPropertyValueItem.
	/// </summary>
	internal interface ICalcResolver {
		IPropertyValueItem Execute(CalcerKey
		target, CalcerKeys2 keys, bool option1, bool option2, bool option3);
	}
}
