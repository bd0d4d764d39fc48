using System;
using System.Linq;
using Dialogs;

/// <summary>
/// The level of a storey (StoryInfo.Percent, which the storey's name line shows divided by 100 as
/// its height and which is a read-only row): the heights (Amount) of the storeys of the command,
/// from the lowest (Order) up to and including this one, added up.
/// </summary>
[Serializable]
internal sealed class CalcBinding : CalcerFunction
{
    private readonly StoryInfo story;
    private readonly AnnotationToolCommand command;

    internal CalcBinding(CalcerNode slot, CalcerKey key, AnnotationToolCommand command) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        story = slot.GetOwnerNode() as StoryInfo;
        this.command = command;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        if (story == null || command == null || command.ElementRules == null)
        {
            value = null;
            return false;
        }
        int order = story.GetOrder();
        value = command.ElementRules.Where(s => s.GetOrder() <= order).Sum(s => s.GetAmount());
        return true;
    }
}
