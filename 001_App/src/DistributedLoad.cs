/*
 * Models a load entry whose two optional row groups, held in an ArgSet, are turned into arrays of
 * ProfileItem rows for a given story number. GetPrimaryRows and GetSecondaryRows both delegate to
 * GetSectionAssignments and pass a flag that controls row order. Equality and hashing only extend
 * the Anchor base comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static PrilaFens.WinMain;

internal sealed class DistributedLoad : Anchor, IEquatable<DistributedLoad>
{
    /// <summary>
    /// Source of the primary and secondary groups; may be null, in which case both row getters
    /// return null.
    /// </summary>
    private ArgSet _argSet;

    public DistributedLoad(LoadCaseElement parent, double measurement, object value, ArgSet argSet)
          : base(StringDecoder.GetString(994831884), parent, measurement, value)
    {
        this._argSet = argSet;
    }

    internal override List<ChildItem> BuildItems(ReportBuilder parentLayer, BuildContext parentNode, bool vertical, Scope2 xCategory)
    {
        return base.BuildItems(parentLayer, parentNode, vertical, xCategory);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DistributedLoad);
    }

    public bool Equals(DistributedLoad other)
    {
        return other != null &&
               base.Equals(other);
    }

    public override int GetHashCode()
    {
        // Offsets the base hash so equal instances, which are equal by base.Equals, still hash
        // alike.
        return 624022166 + base.GetHashCode();
    }

    public static bool operator ==(DistributedLoad left, DistributedLoad right)
    {
        return EqualityComparer<DistributedLoad>.Default.Equals(left, right);
    }

    public static bool operator !=(DistributedLoad left, DistributedLoad right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Primary rows come out in reverse item order because true is passed for isColumn.
    /// </summary>
    internal ProfileItem[] GetPrimaryRows(int storyNo)
    {
        if (_argSet != null && _argSet.PrimaryGroup != null)
        {
            return GetSectionAssignments(_argSet.PrimaryGroup, storyNo, true);
        }
        return null;
    }

    internal ProfileItem[] GetSecondaryRows(int storyNo)
    {
        if (_argSet != null && _argSet.SecondaryGroup != null)
        {
            return GetSectionAssignments(_argSet.SecondaryGroup, storyNo, false);
        }
        return null;
    }

    /// <summary>
    /// Builds one ProfileItem per group item, all tagged with storyNo; returns an empty array for
    /// an empty group.
    /// </summary>
    private ProfileItem[] GetSectionAssignments(SortableRow designArea, int storyNo, bool isColumn)
    {
        double asPercentageDouble;
        ProfileItem[] output = null;
        int storyIndex = -1;
        if (designArea != null)
        {
            List<ScaledValueRow> legendEntries = new List<ScaledValueRow>((IEnumerable<ScaledValueRow>)designArea.Items);
            if (isColumn)
            {
                // Reversing the copy leaves the group's own item order untouched.
                legendEntries.Reverse();
            }
            output = new ProfileItem[legendEntries.Count];
            foreach (ScaledValueRow entry in legendEntries)
            {
                storyIndex++;
                double load = MBuilding.GetProperty(entry, ScaledValueRow.CurrentValue);
                TileStyle section = MBuilding.GetProperty(entry, ScaledValueRow.Style);
                double l3 = MBuilding.GetProperty(entry, ScaledValueRow.NominalValue);
                // The style tag is the default name; a non-empty label overrides it.
                string sectionName = section.GetTag();
                string text = MBuilding.GetProperty(entry, ScaledValueRow.Label);
                if (text != null && text != string.Empty)
                {
                    sectionName = text;
                }
                asPercentageDouble = 0.0;
                // Visible style: l3 = 200 gives 0.02, scaled back to 200. Otherwise l3 = 200 and
                // load = 50 give 0.01, scaled to 100.
                if (section.IsVisible())
                {
                    asPercentageDouble += l3 * 0.0001;
                }
                else
                {
                    asPercentageDouble += l3 * load * 1e-06;
                }
                // Visible styles pass -1 instead of the nominal value.
                output[storyIndex] = new ProfileItem(storyNo, sectionName, load, section.IsVisible() ? -1 : l3, asPercentageDouble * 10000, AnnotationToolCommand.ToColor(entry.GetCalcerValue(CalcerKeys2.LineColorKey)).Value);
            }
        }
        else
        {
            return null;
        }
        return output;
    }
}
