/*
 * Groups helpers for pile and story annotation. LanguageResolver looks up a language entry by
 * resource key, first in the current language and then in every loaded language file, and keeps a
 * static list of elements to call back later. SelectedStoriesProvider exports the stories selected
 * in the main window's list box, either as one flat list or as groups. BoundedGeometryItem takes
 * its category, depth and layer regions from the pile's query results and builds a vertical
 * segment down from the pile's top node. The two pair classes only hold values, and LabelPair
 * formats them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using PrilaFens;
using PrilaFens.DB_SettingsData;
using Dialogs;

/// <summary>
/// Both bounds start at zero in the command's default unit.
/// </summary>
internal sealed class ParameterPair : ItemBase
{
    internal DoubleValueItem LowerBound;
    internal DoubleValueItem UpperBound;

    internal ParameterPair() : base(true, true)
    {
        LowerBound = new DoubleValueItem(0d, AnnotationToolCommand.DefaultUnit);
        UpperBound = new DoubleValueItem(0d, AnnotationToolCommand.DefaultUnit);
    }
}

internal sealed class LanguageResolver
{
    internal static List<ValueBox> PendingItems = new List<ValueBox>();
    /// <summary>
    /// When false, FindEntry stops recording elements in PendingCallbacks; elements already
    /// recorded stay there.
    /// </summary>
    internal static bool IsRegistrationEnabled = true;
    /// <summary>
    /// Filled by FindEntry, at most once per element because of its Contains check. NotifyPending
    /// resolves each element again and passes the result back, which may be null.
    /// </summary>
    internal static List<ElementRef> PendingCallbacks = new List<ElementRef>();

    /// <summary>
    /// Uses the entry for the container's owner key. If no entry is found, or no language is
    /// loaded, it falls back to the container's own Title.
    /// </summary>
    internal static string GetTitle(CalcerDescriptor languageContainer)
    {
        CalcerDescriptor parentLanguage = FindEntry(languageContainer.GetOwner(), null);

        if (parentLanguage != null)
            return parentLanguage.Title;

        return languageContainer.Title;
    }

    /// <summary>
    /// Passing null as the second argument skips registration, so PendingCallbacks is never changed
    /// while it is being enumerated, which would otherwise throw.
    /// </summary>
    internal static void NotifyPending()
    {
        foreach (var MyBinding_LanguageContainer in PendingCallbacks)
        {
            CalcerDescriptor parentLanguage = FindEntry(MyBinding_LanguageContainer.UniqueID(), null);
            MyBinding_LanguageContainer.OnLanguageContainer(parentLanguage);
        }
    }

    /// <summary>
    /// If no entry exists, the result is marked visible and carries the given default ARGB
    /// unchanged.
    /// </summary>
    internal static (bool isVisble, byte A, byte R, byte G, byte B)? GetColor(ResourceKey uniqueId, (byte A, byte R, byte G, byte B) defaultRGB)
    {
        CalcerDescriptor parentLanguage = FindEntry(uniqueId, null);

        if (parentLanguage != null)
            return parentLanguage.GetDefaultValue();

        return (true, defaultRGB.A, defaultRGB.R, defaultRGB.G, defaultRGB.B);
    }

    /// <summary>
    /// Registration runs before the language check, so an element is recorded even while no
    /// language is loaded, and NotifyPending can resolve it later. Keys are matched by the string
    /// form of their id. The current language wins; otherwise the first match across list_Languages
    /// is used, in list order. Each call builds a new descriptor that is marked visible.
    /// </summary>
    internal static CalcerDescriptor FindEntry(ResourceKey uniqueId, ElementRef MyBinding_LanguageContainer)
    {
        if (IsRegistrationEnabled && MyBinding_LanguageContainer != null && !PendingCallbacks.Contains(MyBinding_LanguageContainer))
        {
            PendingCallbacks.Add(MyBinding_LanguageContainer);
        }

        if (WinMain.curr_Language == null || WinMain.list_Languages == null)
            return null;

        var foundLanguage = WinMain.curr_Language.FindLanguages(uniqueId.GetId().ToString()).FirstOrDefault();

        if (foundLanguage == null)
        {
            foundLanguage = ((IEnumerable<DBFile>)WinMain.list_Languages).SelectMany(b => b.FindLanguages(uniqueId.GetId().ToString())).FirstOrDefault();
        }

        if (foundLanguage != null)
        {
            return new CalcerDescriptor(uniqueId, foundLanguage.Title, foundLanguage.Description, foundLanguage.Group, (true, foundLanguage.ColorA, foundLanguage.ColorR, foundLanguage.ColorG, foundLanguage.ColorB));
        }

        return null;
    }
}

internal sealed class SelectedStoriesProvider : ExportSource
{
    private FilterContext filterContext;

    public SelectedStoriesProvider() : base(StringDecoder.GetString(994824558), Guid.NewGuid()) { }

    /// <summary>
    /// Returns the selection in list-box order. The array is empty when there is no list box or
    /// nothing is selected.
    /// </summary>
    internal override StoryInfo[] GetSegments()
    {
        List<StoryInfo> modelObjects = new List<StoryInfo>();

        if (WinMain.winMainThis.listBox_StoriesMain != null)
        {
            foreach (StoryInfo element in WinMain.winMainThis.listBox_StoriesMain.SelectedItems)
            {
                modelObjects.Add(element);
            }
        }

        return modelObjects.ToArray();
    }

    /// <summary>
    /// The first group is always the whole selection, even if it is empty. Every building story not
    /// selected follows as its own one-element group. Example: with stories S1 to S4 and S2 and S3
    /// selected, the result is [[S2,S3],[S1],[S4]]. Except also drops repeats among the unselected
    /// stories.
    /// </summary>
    internal override StoryInfo[][] GetSegmentGroups()
    {
        List<StoryInfo[]> modelObjectsLists = new List<StoryInfo[]>();

        List<StoryInfo> elements = new List<StoryInfo>();

        if (WinMain.winMainThis.listBox_StoriesMain != null)
        {
            foreach (StoryInfo element in WinMain.winMainThis.listBox_StoriesMain.SelectedItems)
            {
                elements.Add(element);
            }
        }

        modelObjectsLists.Add(elements.ToArray());

        foreach (var element in ((IEnumerable<StoryInfo>)WinMain.Building.ElementRules).Except(elements).ToArray())
        {
            modelObjectsLists.Add(new[] { element });
        }

        return modelObjectsLists.ToArray();
    }
}

internal sealed class BoundedGeometryItem : StructuralMember
{
    private Point3D Point_Start;
    private Point3D Point_End;

    internal double Depth;
    internal double Elevation;
    internal ModelSheet Category;
    internal NamedItem3 Layer;

    /// <summary>
    /// Null when the category has no depth.
    /// </summary>
    private IEnumerable<BodySet> Walls;

    internal double Threshold;
    internal double Margin;
    internal double Extent;

    internal BoundedGeometryItem(AnnotationToolCommand command, ICalcerHost aPass, PileElement pile, PileElement otherPile, FrameAnalysis analysis) :
        base(command, aPass, analysis, pile, otherPile, StringDecoder.GetString(995004612), null)
    {
        Category = EvaluateQuery(pile, new PropertyKey[] { PileElement.Descriptor });
        // The sheet's elevation is its InitialAmount: the report prints Elevation under 994810905 (WinMain.DrawingReport), the name of that key.
        Elevation = analysis.ResolveCached(Category, new PropertyKey[] { ModelSheet.InitialAmount });

        if (Category is CategoryWithDepth)
        {
            Depth = EvaluateQuery(Category, new PropertyKey[] { CategoryWithDepth.DepthKey });
            Layer = EvaluateQuery(Category, new PropertyKey[] { CategoryWithDepth.LayerKey });
            Walls = EvaluateQuery(Layer, new PropertyKey[] { NamedItem3.RegionList });

            // Both bounds start at zero, so the extent always spans Y=0. Walls whose points run
            // from Y=2 to Y=5 give an Extent of 5, not 3. Every wall must yield at least one
            // point, or Max/Min throws.
            double biggestY = 0d;
            double smallestY = 0d;

            Threshold = EvaluateQuery(Category, new PropertyKey[] { CategoryWithDepth.LayerKey, NamedItem3.ThresholdKey });

            foreach (BodySet wall in Walls)
            {
                biggestY = Math.Max(biggestY, wall.GetRegions().SelectMany(region => region.GetPointsForBb()).Select(point => point.Y).Max());
                smallestY = Math.Min(smallestY, wall.GetRegions().SelectMany(region => region.GetPointsForBb()).Select(point => point.Y).Min());
            }

            Extent = biggestY - smallestY;
        }
        else
        {
            // Without depth, the end point equals the start point, and Layer, Threshold and Extent
            // keep their defaults.
            Depth = 0d;
            Walls = null;
        }

        // The model's deformed-shape setting decides whether the deformed or the undeformed node
        // position is used.
        Point_Start = analysis.GetNodePosition(pile.GetTopNode(), GetOwnerModel().Model.UseDeformedShape, 0, null);
        // The end point lies straight below the start along Z. A top at Z=10 with Depth 3 gives an
        // end at Z=7.
        Point_End = new Point3D(Point_Start.X, Point_Start.Y, Point_Start.Z - Depth);

        // Only the top node is recorded as a weighted point; the end point has no node.
        WeightedPoints.Add((Point_Start, pile.GetTopNode()));
    }

    internal override IEnumerable<Point3D> GetSamplePoints()
    {
        return new Point3D[] { Point_Start, Point_End };
    }

    /// <summary>
    /// Example: Label "P1", category "Pile A" and Depth 2.123456 give "\nTitle - P1; Type - Pile A;
    /// Length - 2.1235". Length is left out unless Depth is positive.
    /// </summary>
    public override string GetLabel()
    {
        string InfoString = String.Empty;

        if (Label != String.Empty)
            InfoString += "\nTitle - " + Label + "; ";

        if (Category != null)
            InfoString += "Type - " + Category.GetDisplayName() + "; ";

        if (Depth > 0)
            InfoString += "Length - " + Math.Round(Depth, 4).ToString() + "; ";

        // Every appended piece ends in the two-character separator "; ", so this trims the last
        // one.
        if (InfoString != string.Empty)
            InfoString = InfoString.Remove(InfoString.Length - 2, 2);

        return InfoString;
    }

    internal Point3D GetFirstPoint()
    {
        return Point_Start;
    }

    internal Point3D GetSecondPoint()
    {
        return Point_End;
    }

    internal IEnumerable<BodySet> GetRegions()
    {
        return Walls;
    }

    /// <summary>
    /// Both points are set in the constructor, so this is true only if a point source returned
    /// null.
    /// </summary>
    internal bool HasMissingPoints()
    {
        return (Point_Start == null || Point_End == null);
    }

    internal ModelSheet GetCategory()
    {
        return Category;
    }

    internal void SetCategory(ModelSheet category)
    {
        Category = category;
    }

    internal NamedItem3 GetLayer()
    {
        return Layer;
    }

    internal void SetLayer(NamedItem3 layer)
    {
        Layer = layer;
    }
}

/// <summary>
/// ToString joins the two display names with "; ", so both parts must be non-null when it is
/// called.
/// </summary>
internal sealed class LabelPair
{
    internal TermEquation First;
    internal LoadCaseElement Second;

    public LabelPair(TermEquation first, LoadCaseElement second)
    {
        First = first;
        Second = second;
    }

    public override string ToString()
    {
        return First.GetDisplayName() + "; " + Second.GetDisplayName();
    }
}
