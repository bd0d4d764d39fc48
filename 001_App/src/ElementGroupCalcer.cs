using System;

/// <summary>
/// A named area section summarised like a column summary (its label, its concrete under Element, a
/// total and grouped rows; ColumnSummary holds those members); mat foundations take it as their section.
/// </summary>
[Serializable]
internal abstract partial class ElementGroupCalcer : ColumnSummary
{
    internal ElementGroupCalcer(CalcerNode owner, AnnotationToolCommand command, string name, CalculatedColumn column) : base(owner, command, name, column)
    {
    }
}
