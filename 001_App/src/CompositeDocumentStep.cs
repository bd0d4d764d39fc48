/*
 * Groups several Block2 steps into one step; more can be appended later with Add.
 */
using Aspose.Words;
using System.Collections.Generic;

internal sealed class CompositeDocumentStep : Block2
{
    private List<Block2> _stringListTexts;

    public CompositeDocumentStep(bool isIgnore, params Block2[] lists) : base(isIgnore)
    {
        _stringListTexts = new List<Block2>(lists);
    }

    /// <summary>
    /// Applies the children in the order they were added, passing each the same builder and
    /// context.
    /// </summary>
    internal override void ApplyTo(DocumentBuilder builder, BuildContext plane)
    {
        foreach (var item in _stringListTexts)
        {
            item.ApplyTo(builder, plane);
        }
    }

    internal void Add(Block2 list)
    {
        _stringListTexts.Add(list);
    }
}
