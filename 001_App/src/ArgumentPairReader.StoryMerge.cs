/*
 * Moves arc entities between stories and parses space-separated numbers, and declares small nested
 * holder classes used as lookup predicates. MergeMatchingEntities visits the stories of
 * calcModel.ElementRules and re-homes each arc on an ancestor story chosen from its corners,
 * remembering the copies it creates so they are not moved twice. Each holder class stores one or
 * more expected values, such as a name, code, kind, argument index or tuple. Its methods compare
 * an item against those values, mostly case-insensitively by lowering both sides; a few compare
 * exactly or by reference. Two rebar holders also turn a stored area into a circle diameter and
 * score rebars by their distance from it.
 */
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CSiAPIv1;
using ETABSv1;
using OxyPlot.Axes;
using OxyPlot.Series;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// Stories are visited in ascending GetCountA order, so an arc moved onto an ancestor story is
    /// already in values when that story is visited later, and it is skipped rather than moved
    /// again.
    /// </summary>
    private void MergeMatchingEntities()
    {
        ArcEntity arc;
        // Holds every copy created so far; Except drops them from each later story's children by
        // default equality.
        List<object> values = new List<object>();
        foreach (StoryInfo story in (
            from StoryInfo x in this.calcModel.ElementRules
            orderby DelegateCache.Instance.GetCountA(x)
            select x).ToArray<StoryInfo>())
        {
            // The children are copied into an array first because RemoveItem changes the owner
            // node's children while this loop runs.
            foreach (object obj in story.GetOwnerNode().GetChildren().Except(values).ToArray<object>())
            {
                arc = (obj as ArcEntity);
                bool flag = arc != null;
                if (flag)
                {
                    // The largest GetCountB over the arc's corners picks how many levels up the
                    // arc goes; Max throws InvalidOperationException if Corners is empty.
                    int num = (from PlacementCalcer x in arc.Corners
                    select DelegateCache.Instance.GetCountB(x)).Max();
                    // A zero result leaves the arc on its own story untouched.
                    bool flag2 = num != 0;
                    if (flag2)
                    {
                        // If GetAncestor finds no story num levels up, it returns null and the arc
                        // stays where it is.
                        StoryInfo targetStory = story.GetAncestor(num);
                        bool flag3 = targetStory != null;
                        if (flag3)
                        {
                            // The copy is made in the target's owner node with zero offset before
                            // the original is removed, so the arc is never absent from both
                            // stories.
                            ArcEntity copy = (ArcEntity)arc.CloneWithOffset(0.0, 0.0, targetStory.GetOwnerNode());
                            values.Add(copy);
                            story.GetOwnerNode().RemoveItem(arc);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Splits on single spaces only, so repeated spaces yield empty tokens; those tokens, and any
    /// others that fail double.TryParse under the current culture, are dropped silently. For
    /// example "1.5  x 2" gives [1.5, 2], and an empty string gives an empty list.
    /// </summary>
    private List<double> ParseNumbers(string input)
    {
        string[] array = input.Split(new char[]
        {
            ' '
        });
        List<double> list = new List<double>();
        foreach (string text in array)
        {
            bool flag = double.TryParse(text, out double item);
            if (flag)
            {
                list.Add(item);
            }
        }
        return list;
    }
    /// <summary>
    /// Adds nothing of its own: the tuple is passed to NormalizeQuad and its result is returned as
    /// is.
    /// </summary>
    private (string, List<Point3D>, string, string, string, double) CloneRecord((string, List<Point3D>, string, string, string, double) record)
    {
        return this.NormalizeQuad(record);
    }

    /// <summary>
    /// Holds two names, three codes and two area values; the Matches methods select values and
    /// rebars by case-insensitive name or code, and the DiameterDeviation methods score rebars
    /// against the stored areas.
    /// </summary>
    private sealed class ColumnRebarBuffer
    {
        public string FirstName;

        public string SecondName;

        public string FirstCode;

        public string SecondCode;

        public string ThirdCode;

        public double FirstDiameter;

        public double SecondDiameter;

        /// <summary>
        /// Both sides are lowered before comparing, so "C1" matches "c1"; a null name on either
        /// side throws.
        /// </summary>
        internal bool MatchesFirstName(ConvertedValue value)
        {
            return value.GetName().ToLower() == this.FirstName.ToLower();
        }

        internal bool MatchesSecondName(ConvertedValue value)
        {
            return value.GetName().ToLower() == this.SecondName.ToLower();
        }

        internal bool MatchesFirstCode(Rebar rebar)
        {
            return rebar.GetCode().ToLower() == this.FirstCode.ToLower();
        }

        internal bool MatchesSecondCode(Rebar rebar)
        {
            return rebar.GetCode().ToLower() == this.SecondCode.ToLower();
        }

        internal bool MatchesThirdCode(Rebar rebar)
        {
            return rebar.GetCode().ToLower() == this.ThirdCode.ToLower();
        }

        internal ValueTuple<Rebar, double> DiameterDeviationFirst(Rebar rebar)
        {
            // Math.Sqrt(A * 4 / π) is the diameter of a circle of area A, so FirstDiameter is
            // treated as an area. For example, FirstDiameter 314.159 gives diameter 20, and a
            // rebar of diameter 16 is paired with deviation 4.
            return new ValueTuple<Rebar, double>(rebar, Math.Abs(rebar.GetDiameter() - Math.Sqrt(this.FirstDiameter * 4.0 / 3.1415926535897931)));
        }

        internal ValueTuple<Rebar, double> DiameterDeviationSecond(Rebar rebar)
        {
            return new ValueTuple<Rebar, double>(rebar, Math.Abs(rebar.GetDiameter() - Math.Sqrt(this.SecondDiameter * 4.0 / 3.1415926535897931)));
        }
    }

    /// <summary>
    /// Only Item1, the name, takes part in the match; the double in nameWeight is carried but not
    /// read here.
    /// </summary>
    private sealed class ItemArgs
    {
        public ValueTuple<string, double> nameWeight;

        internal bool MatchesNameWeight(LoadCaseElement element)
        {
            return element.GetName().ToLower() == this.nameWeight.Item1.ToLower();
        }
    }

    /// <summary>
    /// Matches a record by its integer Item2 alone, with plain integer equality.
    /// </summary>
    private sealed class PointElevator
    {
        public int ExpectedValue;

        internal bool MatchesValue(ValueTuple<string, int, double, double> record)
        {
            return record.Item2 == this.ExpectedValue;
        }
    }

    /// <summary>
    /// Compares record names exactly, case included, with the entries at index 2 and index 3 of
    /// source.arguments.
    /// </summary>
    private sealed class ObjectRecordReader
    {
        public InvocationText source;

        internal bool MatchesSecondaryKey(ValueTuple<string, Point3D> record)
        {
            return record.Item1 == this.source.arguments[2];
        }

        internal bool MatchesTertiaryKey(ValueTuple<string, Point3D> record)
        {
            return record.Item1 == this.source.arguments[3];
        }
    }

    private sealed class LabelFilter
    {
        public string Label;

        internal bool MatchesLabel(PersistentBase item)
        {
            return item.GetName().ToLower() == this.Label.ToLower();
        }
    }

    /// <summary>
    /// Works like ColumnRebarBuffer: labels are compared to value names and pipe codes to rebar
    /// codes, case-insensitively. The two PipeDiameter values are treated as areas and turned into
    /// diameters by √(4A/π).
    /// </summary>
    private sealed class ColumnRebarDraft
    {
        public string FirstLabel;

        public string SecondLabel;

        public string FirstPipeCode;

        public string SecondPipeCode;

        public string ThirdPipeCode;

        public double FirstPipeDiameter;

        public double SecondPipeDiameter;

        internal bool MatchesFirstLabel(ConvertedValue value)
        {
            return value.GetName().ToLower() == this.FirstLabel.ToLower();
        }

        internal bool MatchesSecondLabel(ConvertedValue value)
        {
            return value.GetName().ToLower() == this.SecondLabel.ToLower();
        }

        internal bool MatchesFirstPipeCode(Rebar rebar)
        {
            return rebar.GetCode().ToLower() == this.FirstPipeCode.ToLower();
        }

        internal bool MatchesSecondPipeCode(Rebar rebar)
        {
            return rebar.GetCode().ToLower() == this.SecondPipeCode.ToLower();
        }

        internal bool MatchesThirdPipeCode(Rebar rebar)
        {
            return rebar.GetCode().ToLower() == this.ThirdPipeCode.ToLower();
        }

        internal ValueTuple<Rebar, double> PipeDiameterDeviationFirst(Rebar rebar)
        {
            return new ValueTuple<Rebar, double>(rebar, Math.Abs(rebar.GetDiameter() - Math.Sqrt(this.FirstPipeDiameter * 4.0 / 3.1415926535897931)));
        }

        internal ValueTuple<Rebar, double> PipeDiameterDeviationSecond(Rebar rebar)
        {
            return new ValueTuple<Rebar, double>(rebar, Math.Abs(rebar.GetDiameter() - Math.Sqrt(this.SecondPipeDiameter * 4.0 / 3.1415926535897931)));
        }
    }

    /// <summary>
    /// All three Locate methods make the same ResolveStackPoint call with the same model and
    /// entries, so they return the same result for the same point. The Locator fields are only
    /// declared in this class.
    /// </summary>
    private sealed class BuildContext
    {
        public ValueTuple<string, int, double, double>[] entries;

        public ArgumentPairReader owner;

        public Func<Point3D, ValueTuple<double, double, BuildingLevel, BuildingElement, int>> FirstLocator;

        public Func<Point3D, ValueTuple<double, double, BuildingLevel, BuildingElement, int>> SecondLocator;

        public Func<Point3D, ValueTuple<double, double, BuildingLevel, BuildingElement, int>> ThirdLocator;

        internal ValueTuple<double, double, BuildingLevel, BuildingElement, int> LocateFirst(Point3D point)
        {
            return this.owner.ResolveStackPoint(point, this.owner.calcModel, this.entries);
        }

        internal ValueTuple<double, double, BuildingLevel, BuildingElement, int> LocateSecond(Point3D point)
        {
            return this.owner.ResolveStackPoint(point, this.owner.calcModel, this.entries);
        }

        internal ValueTuple<double, double, BuildingLevel, BuildingElement, int> LocateThird(Point3D point)
        {
            return this.owner.ResolveStackPoint(point, this.owner.calcModel, this.entries);
        }
    }

    private sealed class ExactTextFilter
    {
        public string ExpectedText;

        /// <summary>
        /// Matches only on exact, case-sensitive equality of the name.
        /// </summary>
        internal bool MatchesExactText(TextItem item)
        {
            return item.GetName() == this.ExpectedText;
        }
    }

    private sealed class CaptionRecord
    {
        public string ExpectedName;

        internal bool MatchesText(DynamicResult30 result)
        {
            return result.GetName().ToLower() == this.ExpectedName.ToLower();
        }
    }

    /// <summary>
    /// MatchesValueName ignores case against an assignment's name, while MatchesValueNameExact
    /// requires the plain string to equal Item1 exactly.
    /// </summary>
    private sealed class LabelEntry
    {
        public ValueTuple<string, double> NameValueWeight;

        internal bool MatchesValueName(Assignment item)
        {
            return item.GetName().ToLower() == this.NameValueWeight.Item1.ToLower();
        }

        internal bool MatchesValueNameExact(string name)
        {
            return name == this.NameValueWeight.Item1;
        }
    }

    private sealed class AutoSteelFilter
    {
        public NamedItem3 reference;

        /// <summary>
        /// Here the incoming name is compared against the stored reference's name, the reverse of
        /// most holders, which store a plain string.
        /// </summary>
        internal bool MatchesReference(string name)
        {
            return name.ToLower() == this.reference.GetName().ToLower();
        }
    }

    private sealed class IndexRecord
    {
        public string ExpectedKind;

        /// <summary>
        /// Compares the item's kind, not its name, exactly and case-sensitively.
        /// </summary>
        internal bool MatchesKind(ExpectedNamed item)
        {
            return item.GetKind() == this.ExpectedKind;
        }
    }

    /// <summary>The expected name of a plain term section: read from the same property and matched as IndexRecord does.</summary>
    private sealed class ListRecord
    {
        public string ExpectedName;

        internal bool MatchesExpectedName(ExpectedNamed item)
        {
            return item.GetKind() == this.ExpectedName;
        }
    }

    /// <summary>
    /// A term of a linked term section: its column and offset item are found as the term pass of the
    /// other term sections spells it out (column by lowered name, offset item by label).
    /// </summary>
    private sealed class OptionEntry
    {
        public ValueTuple<string, object, double, object, string> KeyValueTuple;

        internal bool MatchesConvertedValue(LoadCaseElement b)
        {
            // Only the element name is lowered before it goes to EqualsMemberResult; Item2 is
            // passed on unchanged as an object.
            return EqualsMemberResult(b.GetName().ToLower(), this.KeyValueTuple.Item2);
        }

        internal bool MatchesKeyAndItem(IOffsetItem b)
        {
            // The dynamic cast binds == at run time against Item2's actual type and converts the
            // result to bool; the runtime binder throws if no == operator fits the label and that
            // type.
            return b.GetLabel() == (dynamic)this.KeyValueTuple.Item2;
        }
    }

    private sealed class SegmentFilter
    {
        public ValueTuple<string, Segment3D, SceneObject> segmentRecord;

        internal bool MatchesSegmentKey(StructuralMember member)
        {
            // Uses reference identity, so a key that is equal in value but is a different object
            // does not match.
            return object.ReferenceEquals(member.GetPrimaryKey(), this.segmentRecord.Item3);
        }
    }

    private sealed class IdentifierFilter
    {
        public string ExpectedIdentifier;

        /// <summary>
        /// Exact, case-sensitive name comparison.
        /// </summary>
        internal bool MatchesIdentifier(NamedItem3 item)
        {
            return item.GetName() == this.ExpectedIdentifier;
        }
    }

    private sealed class ComponentFilter
    {
        /// <summary>
        /// Only Item1 of this nested tuple, the component name, is used by the match below.
        /// </summary>
        public ValueTuple<string, string, ValueTuple<string, dynamic>[], ValueTuple<string, object, double, object, string>[], ValueTuple<string, List<ValueTuple<string, dynamic>>, List<ValueTuple<string, string, string, double, string, string, double>>>[]> componentTemplate;

        internal bool MatchesComponentName(Assignment assignment)
        {
            return assignment.GetName().ToLower() == this.componentTemplate.Item1.ToLower();
        }
    }

    private sealed class IndexedValueFilter
    {
        public InvocationText valueSource;

        public int offset;

        public Func<ValueTuple<string, Point3D>, bool> predicate;

        /// <summary>
        /// The compared argument index is shifted by offset: offset 0 checks arguments[3] and
        /// offset 2 checks arguments[5]. The predicate field is not read inside this class.
        /// </summary>
        internal bool MatchesIndexedValue(ValueTuple<string, Point3D> record)
        {
            return record.Item1 == this.valueSource.arguments[3 + this.offset];
        }
    }

    private sealed class TypeFilter
    {
        public string ExpectedType;

        internal bool MatchesType(NamedItem3 item)
        {
            // Exact, case-sensitive name comparison.
            return item.GetName() == this.ExpectedType;
        }
    }

    private sealed class OwnerFilter
    {
        public string ExpectedOwner;

        internal bool MatchesOwner(NamedItem3 item)
        {
            // Exact, case-sensitive name comparison.
            return item.GetName() == this.ExpectedOwner;
        }
    }

    private sealed class PolylineRecordReader
    {
        public InvocationText lookup;

        /// <summary>
        /// Polyline records are keyed by arguments[0] and the four-field records by arguments[1],
        /// both compared exactly.
        /// </summary>
        internal bool MatchesFirstColumn(ValueTuple<string, List<Point3D>, List<int>> record)
        {
            return record.Item1 == this.lookup.arguments[0];
        }

        internal bool MatchesSecondColumn(ValueTuple<string, int, double, double> record)
        {
            return record.Item1 == this.lookup.arguments[1];
        }
    }

    private sealed class PipeShapeFilter
    {
        public ValueTuple<string, string, string, double, string, string, double> pipe;

        /// <summary>
        /// Item3 of the pipe tuple is the one label matched, case-insensitively, against both
        /// material shape names and story names.
        /// </summary>
        internal bool MatchesPipeLabel(MaterialEntry shape)
        {
            return shape.GetName().ToLower() == this.pipe.Item3.ToLower();
        }

        internal bool MatchesPipeLabelSource(StoryInfo story)
        {
            return story.GetName().ToLower() == this.pipe.Item3.ToLower();
        }
    }

    private sealed class FrameNames
    {
        public string[] tokens;
    }

    private sealed class KeyEntry
    {
        public ValueTuple<string, double> weight;

        internal bool MatchesWeightName(LoadCaseElement element)
        {
            return element.GetName().ToLower() == this.weight.Item1.ToLower();
        }
    }

    /// <summary>
    /// Item1 is matched against elements, plain strings and record Item1 values; Item4 against
    /// elements, either ignoring case or exactly; Item2 against handle categories. The double
    /// fields are not read here.
    /// </summary>
    private sealed class ComplexFilter
    {
        public ValueTuple<string, string, double, string, double, string> spec;

        internal bool MatchesSpecName(LoadCaseElement element)
        {
            return element.GetName().ToLower() == this.spec.Item1.ToLower();
        }

        internal bool MatchesSpecNameText(string name)
        {
            return name.ToLower() == this.spec.Item1.ToLower();
        }

        internal bool MatchesSpecSecondName(LoadCaseElement element)
        {
            return element.GetName().ToLower() == this.spec.Item4.ToLower();
        }

        internal bool MatchesCategory(CalcItemHandle handle)
        {
            return handle.GetCategory().ToLower() == this.spec.Item2.ToLower();
        }

        internal bool MatchesFirstItem(ValueTuple<string, string, double, string[], string, string, double, ValueTuple<double>> record)
        {
            return record.Item1.ToLower() == this.spec.Item1.ToLower();
        }

        internal bool MatchesExactSpecName(LoadCaseElement element)
        {
            return element.GetName() == this.spec.Item4;
        }
    }

    private sealed class CodeFilter
    {
        public string ExpectedCode;

        /// <summary>
        /// Compares the assignment's name, not a code property, to ExpectedCode, ignoring case.
        /// </summary>
        internal bool MatchesCode(Assignment assignment)
        {
            return assignment.GetName().ToLower() == this.ExpectedCode.ToLower();
        }
    }

    private sealed class ElevationFilter
    {
        public double minimumElevation;

        internal bool MatchesElevation(BuildingLevel level)
        {
            // Uses exact double equality despite the field's name, so a level matches only when
            // its value equals minimumElevation bit for bit. A level whose value was computed
            // differently can miss by rounding.
            return level.ReadValue(BuildingLevel.DynamicValue) == this.minimumElevation;
        }
    }

    private sealed partial class ContextHolder
    {
        public object Target;
    }
}
