/*
 * Bounds pairs a ColorFactory definition with a subtype, label, rate, limit and two flags.
 * Identity rests only on the definition's kind id and the subtype. CreateResults turns one
 * instance into Anchor results. It reads entries from a command's layout, maps each through the
 * owner model's FindPairedEntity, and passes an effective rate. Kind 1 yields up to two results,
 * from the Start and End entries; other kinds yield at most one, chosen by the flags. BuildNotes
 * and ToString build display text from the same state, and ToString shows the rate scaled by
 * 10000.
 */
using MathNet.Numerics.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

[global::System.Serializable]
internal sealed partial class Bounds
{
    /// <summary>
    /// Every method that reads the kind id goes through this reference without a null check, so it
    /// must be set before any of them is called.
    /// </summary>
    private ColorFactory definition;
    private int subtype;
    private string label;
    /// <summary>
    /// A negative rate changes ToString output and is clamped to zero as a target in CreateResults.
    /// </summary>
    private double rate;
    /// <summary>
    /// Only a positive limit adds its own fragment in BuildNotes.
    /// </summary>
    private double limit;
    private bool primaryFlag;
    private bool extendedFlag;

    /// <summary>
    /// Copies the arguments into their fields with no validation.
    /// </summary>
    internal Bounds(
        ColorFactory definition,
        int subtype,
        string label,
        double rate,
        double limit,
        bool reserved,
        bool primaryFlag,
        bool extendedFlag)
    {
        this.definition = definition;
        this.subtype = subtype;
        this.label = label;
        this.rate = rate;
        this.limit = limit;
        this.primaryFlag = primaryFlag;
        this.extendedFlag = extendedFlag;
    }

    internal int GetSubtype()
    {
        return subtype;
    }

    /// <summary>
    /// Changing the subtype changes the result of IsSameAs and Equals.
    /// </summary>
    internal void SetSubtype(int value)
    {
        subtype = value;
    }

    internal int GetKindId()
    {
        return definition.GetKindId();
    }

    internal string GetLabel()
    {
        return label;
    }

    internal void SetLabel(string value)
    {
        label = value;
    }

    internal double GetRate()
    {
        return rate;
    }

    internal void SetRate(double value)
    {
        rate = value;
    }

    internal double GetLimit()
    {
        return limit;
    }

    internal void SetLimit(double value)
    {
        limit = value;
    }

    internal bool GetPrimaryFlag()
    {
        return primaryFlag;
    }

    internal void SetPrimaryFlag(bool value)
    {
        primaryFlag = value;
    }

    internal bool GetExtendedFlag()
    {
        return extendedFlag;
    }

    internal void SetExtendedFlag(bool value)
    {
        extendedFlag = value;
    }

    internal ColorFactory GetDefinition()
    {
        return definition;
    }

    /// <summary>
    /// Replacing the definition changes the kind id, which drives equality, the branch
    /// CreateResults takes and the notes BuildNotes adds.
    /// </summary>
    internal void SetDefinition(ColorFactory value)
    {
        definition = value;
    }

    /// <summary>
    /// Both branches start with the subtype, kind id, definition name and label. A non-negative
    /// rate adds a further segment with the rate times 10000. For example, 0.0125 appears as 125. A
    /// negative rate omits that segment and uses a different closing fragment.
    /// </summary>
    public override string ToString()
    {
        if (rate < 0d)
        {
            return GetSubtype().ToString()
                   + StringDecoder.GetString(994836406)
                   + GetDefinition().GetKindId().ToString()
                   + StringDecoder.GetString(994719488)
                   + definition.GetName()
                   + StringDecoder.GetString(994823356)
                   + label
                   + StringDecoder.GetString(994719509);
        }
        return GetSubtype().ToString()
               + StringDecoder.GetString(994836406)
               + GetDefinition().GetKindId().ToString()
               + StringDecoder.GetString(994719488)
               + definition.GetName()
               + StringDecoder.GetString(994823356)
               + label
               + StringDecoder.GetString(994830711)
               + (rate * 10000d).ToString()
               + StringDecoder.GetString(994719536);
    }

    /// <summary>
    /// A null argument gives false. Label, rate, limit and both flags are ignored, so two instances
    /// with the same kind id and subtype match even if every other field differs.
    /// </summary>
    public bool IsSameAs(Bounds other)
    {
        if (other == null)
        {
            return false;
        }
        return definition.GetKindId() == other.definition.GetKindId()
               && subtype == other.subtype;
    }

    public override bool Equals(object obj)
    {
        // A non-Bounds argument becomes null through the as cast and so compares unequal.
        return IsSameAs(obj as Bounds);
    }

    internal IEnumerable<Anchor> CreateResults(
        AnnotationToolCommand command,
        double rateOverride,
        bool amplify,
        StructuralMember member,
        bool mapOption,
        double mapValue,
        bool suppressPrimary)
    {
        // Amplifying raises the rate by half and caps it at 0.05. A rate of 0.02 gives 0.03, and
        // 0.04 gives 0.05 rather than 0.06.
        double target = amplify ? Math.Min(1.5 * rate, 0.05) : rate;
        // Only a positive override replaces the stored rate, with the same amplify rule. Zero or a
        // negative override leaves the stored rate in place.
        if (rateOverride > 0d)
        {
            target = amplify ? Math.Min(1.5 * rateOverride, 0.05) : rateOverride;
        }
        // Clamping makes a negative stored rate, such as -0.01 with no override, produce a target
        // of 0.
        if (target < 0d)
        {
            target = 0d;
        }
        // This selection match result is passed to every FindPairedEntity call below.
        bool flag = member.GetOwnerModel().Model.MatchesSelection();
        // Kind 1 takes a separate path that can return two results. ResultItem also receives this
        // value, so it gets true only on this path.
        bool isSingle = definition.GetKindId() == 1;
        if (isSingle)
        {
            List<Anchor> list = new List<Anchor>();
            dynamic type = command.GetLayout().GetValue(ArgumentFlags.Start);
            dynamic type2 = command.GetLayout().GetValue(ArgumentFlags.End);
            // The raw Start and End layout values are replaced by their paired entities. A null
            // pair skips that result, so the list may hold zero, one or two items.
            type = member.GetOwnerModel().Model.FindPairedEntity(member.IsDetailed, type, member.GetOwnerModel().Model.GetSource().GetLayout(), flag);
            type2 = member.GetOwnerModel().Model.FindPairedEntity(member.IsDetailed, type2, member.GetOwnerModel().Model.GetSource().GetLayout(), flag);
            if (type != null)
            {
                list.Add(new ResultItem(type, target, null, GetLabel(), isSingle, amplify, rate, rateOverride));
            }
            if (type2 != null)
            {
                // The End entity is priced through MapGrid.CalculatePremium with the map
                // arguments. It does not receive the computed target or the label, unlike the
                // Start item.
                dynamic super = MapGrid.CalculatePremium(
                    type2,
                    member.GetOwnerModel().Model,
                    mapOption,
                    mapValue);
                list.Add(super);
            }
            return list;
        }
        LoadCaseElement element;
        // Setting suppressPrimary makes the primary flag count as false for choosing the layout
        // entry, but the stored flag is left unchanged.
        bool flag2 = primaryFlag && !suppressPrimary;
        // The two flags choose among four entries. Both set selects PairedExtended, only extended
        // selects Extended, only primary selects Paired, and neither selects Standard.
        if (flag2 && extendedFlag)
        {
            element = command.GetLayout().GetValue(ArgumentFlags.PairedExtended);
        }
        else if (!flag2 && extendedFlag)
        {
            element = command.GetLayout().GetValue(ArgumentFlags.Extended);
        }
        else if (flag2 && !extendedFlag)
        {
            element = command.GetLayout().GetValue(ArgumentFlags.Paired);
        }
        else
        {
            element = command.GetLayout().GetValue(ArgumentFlags.Standard);
        }
        // A missing layout entry yields an empty array instead of a result built from null.
        if (element == null)
        {
            return new Anchor[0];
        }
        // ResultItem receives the clamped target together with the stored rate and the raw
        // override, so it can tell which rate was applied.
        return new Anchor[]
        {
            new ResultItem(
                member.GetOwnerModel().Model.FindPairedEntity(member.IsDetailed, element, member.GetOwnerModel().Model.GetSource().GetLayout(), flag),
                target,
                null,
                label,
                isSingle,
                amplify,
                rate,
                rateOverride)
        };
    }

    /// <summary>
    /// Fragments are appended in a fixed order as each kind and subtype test passes. Several tests
    /// can match the same instance, so their outputs add up in sequence.
    /// </summary>
    internal string BuildNotes()
    {
        string text = string.Empty;
        if (definition.GetKindId() == 1 && GetSubtype() == 4)
        {
            text += StringDecoder.GetString(994708862);
        }
        if (definition.GetKindId() == 1 && GetSubtype() == 6)
        {
            text += StringDecoder.GetString(994708862);
            text += StringDecoder.GetString(994708757);
        }
        if (definition.GetKindId() == 6 && GetSubtype() == 3)
        {
            text += StringDecoder.GetString(994708944);
        }
        if (definition.GetKindId() == 6 && GetSubtype() == 4)
        {
            text += StringDecoder.GetString(994708925);
        }
        if (definition.GetKindId() == 12 && GetSubtype() == 6)
        {
            text += StringDecoder.GetString(994708488);
        }
        // These fragments are fetched once and reused by the checks below. Each use is followed by
        // the same separator fragment.
        string value = StringDecoder.GetString(994719713);
        string value2 = StringDecoder.GetString(994720113);
        string value3 = StringDecoder.GetString(994719899);
        string value4 = StringDecoder.GetString(994720738);
        string value5 = StringDecoder.GetString(994720420);
        string value6 = StringDecoder.GetString(994720795);
        string value7 = StringDecoder.GetString(994721553);
        string value8 = StringDecoder.GetString(994705804);
        string value9 = StringDecoder.GetString(994706011);
        string value10 = StringDecoder.GetString(994706733);
        string value11 = StringDecoder.GetString(994707290);
        string value12 = StringDecoder.GetString(994707057);
        string value13 = StringDecoder.GetString(994707546);
        string value14 = StringDecoder.GetString(994708277);
        string value15 = StringDecoder.GetString(994708088);
        if (definition.GetKindId() == 1 && GetSubtype() == 1)
        {
            text = text + value + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 2)
        {
            text = text + value3 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 3 && GetSubtype() == 3)
        {
            text = text + value4 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 5 && GetSubtype() == 4)
        {
            text = text + value3 + StringDecoder.GetString(994830606);
            text = text + value15 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 8)
        {
            text = text + value2 + StringDecoder.GetString(994830606);
            text = text + value3 + StringDecoder.GetString(994830606);
            text = text + value6 + StringDecoder.GetString(994830606);
        }
        // Kind 9 always gets the third fragment. Subtype 3 then also matches the next test and
        // gets the fifth after it.
        if (definition.GetKindId() == 9)
        {
            text = text + value3 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 9 && GetSubtype() == 3)
        {
            text = text + value5 + StringDecoder.GetString(994830606);
        }
        // Subtypes 1 and 2 of kind 11 share three fragments, and subtype 2 adds an eighth. The
        // later checks for kind 11 append further fragments after the limit text.
        if (definition.GetKindId() == 11 && GetSubtype() == 1)
        {
            text = text + value2 + StringDecoder.GetString(994830606);
            text = text + value3 + StringDecoder.GetString(994830606);
            text = text + value7 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 11 && GetSubtype() == 2)
        {
            text = text + value2 + StringDecoder.GetString(994830606);
            text = text + value3 + StringDecoder.GetString(994830606);
            text = text + value7 + StringDecoder.GetString(994830606);
            text = text + value8 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 11 && GetSubtype() == 3)
        {
            text = text + value8 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 12 && GetSubtype() == 1)
        {
            text = text + value9 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 12 && GetSubtype() == 3)
        {
            text = text + value9 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 12 && GetSubtype() == 5)
        {
            text = text + value2 + StringDecoder.GetString(994830606);
            text = text + value10 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 12 && GetSubtype() == 9)
        {
            text = text + value11 + StringDecoder.GetString(994830606);
            text = text + value12 + StringDecoder.GetString(994830606);
            text = text + value13 + StringDecoder.GetString(994830606);
        }
        // The limit text sits between the first group of kind checks and the last, so its position
        // within the notes depends on this ordering.
        if (limit > 0d)
        {
            text = text + StringDecoder.GetString(994708695) + limit.ToString() + StringDecoder.GetString(994708648);
        }
        if (definition.GetKindId() == 3 && GetSubtype() == 3)
        {
            text = text + value14 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 11 && GetSubtype() == 1)
        {
            text = text + value7 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 11 && GetSubtype() == 2)
        {
            text = text + value7 + StringDecoder.GetString(994830606);
        }
        if (definition.GetKindId() == 11 && GetSubtype() == 3)
        {
            text = text + value8 + StringDecoder.GetString(994830606);
        }
        // The leading fragment is added only when something was appended. An instance that matches
        // no test and has a limit of zero or less returns an empty string.
        if (text != string.Empty)
        {
            text = StringDecoder.GetString(994709335) + text;
        }
        return text;
    }
}
