using System.Runtime.CompilerServices;

namespace Dialogs {
	/// <summary>
	/// Turns a target and its keys, under three switches, into a DUPIVPIFT.
	/// </summary>
	internal interface ICalcResolver {
		DUPIVPIFT Execute(dje_z3ZLL8GK4MLEY46HXYU8XPFPJ4EZUS8Z8XHBYFA5B_ejd
		target, CalcerKeys2 keys, bool option1, bool option2, bool option3);
	}
}
