/*
 * A serializable ChildItem2 subtype that adds no behaviour; construction and population are handed
 * unchanged to the base class.
 */
using devDept.Serialization;
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal class ChildRef : ChildItem2
{
    internal ChildRef(CalcerContext context, AnnotationToolCommand command, string literal, LoadCaseElement element, params ICalcerHost[] hosts) : base(context, command, literal, element, hosts)
    {

    }
    /// <summary>
    /// Overridden only to call the base version.
    /// </summary>
    protected override void Populate(Dictionary<object, PropertyEntry> values)
    {
        base.Populate(values);
    }
}
