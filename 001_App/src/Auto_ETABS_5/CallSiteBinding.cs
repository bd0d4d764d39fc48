/*
 * Binds a scope and command to a LiteralCalcModel, forwarding the constructor arguments to
 * BinderBase with its fifth argument fixed at false.
 */
using ETABSv1;
using System;

namespace Auto_ETABS_5
{
    [Serializable]
    internal sealed class CallSiteBinding : BinderBase
	{
		internal CallSiteBinding(CalcScope scope, AnnotationToolCommand command, bool firstFlag, bool secondFlag, CalcerDescriptor descriptor, params Dialogs.ICalcerHost[] hosts) : base(scope, command, firstFlag, secondFlag, false, descriptor, hosts)
		{
		}

		internal override BaseNode CreateItem(CalcScope scope, AnnotationToolCommand command)
		{
			// The new model gets this binding and an empty host array, not the hosts given to the
			// constructor.
			return new LiteralCalcModel(scope, command, this, new Dialogs.ICalcerHost[0]);
		}
	}
}
