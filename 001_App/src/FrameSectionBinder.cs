/*
 * Connects an annotation command to a value pair whose data source joins the given host with the
 * analysis spec's detail calcer, at the given building level.
 */
using System.Runtime.CompilerServices;

internal sealed class FrameSectionBinder : ChangeNotifyingCalcerWrapper
{
    internal FrameSectionBinder(AnnotationToolCommand command, CalcerInterop.ICalcerHost host, FrameAnalysis analysis, BuildingLevel level)
        : base(command, host, new ValuePair(new EmptyDataSource(new CalcerInterop.ICalcerHost[]
        {
            host,
            analysis.GetSpec().GetDetailCalcer()
        }), level))
    {
    }
}
