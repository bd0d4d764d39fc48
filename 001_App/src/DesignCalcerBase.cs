using System;
using System.Collections;
using Dialogs;

/// <summary>
/// The design settings of a kind of member: a named calculated object that loads the sections it
/// offers (primary and secondary lists) and restores its defaults.
/// </summary>
[Serializable]
internal abstract class DesignCalcerBase : CalcerBase
{
    internal DesignCalcerBase(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
    }

    internal abstract void RefreshDefaults();

    protected abstract void LoadPrimarySections(IEnumerable items);

    protected abstract void LoadSecondarySections(IEnumerable items);
}
