using System;
using System.Collections;
using Dialogs;

/// <summary>A named calculation sheet that takes the rows of data it shows.</summary>
[Serializable]
internal abstract class CalcSheetBase : CalcerBase
{
    internal CalcSheetBase(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
    }

    protected abstract void AddDataRows(IEnumerable rows);
}
