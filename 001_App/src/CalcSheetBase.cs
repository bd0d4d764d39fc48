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

    /// <summary>Adds a new entry under ParentNode, beside this sheet; subclasses name the hook differently (AddDataRows, OnInitialized): AddDataRows hands on to OnInitialized, so whichever one a subclass overrides runs.</summary>
    protected virtual void AddDataRows(IEnumerable rows) => OnInitialized(rows);

    protected virtual void OnInitialized(IEnumerable rows)
    {
    }
}
