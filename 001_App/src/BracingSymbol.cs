/*
 * Draws a bracing symbol at a 3D point for an analysis view and binds a set of story commands to a
 * stop layout. BracingSymbol takes its position, two bracing kinds and its selected and preview
 * flags at construction. It folds these into HashCode and compares them in Equals. ClassifyItems
 * turns them into entities and an optional text label, or reuses the entities GetEntities already
 * holds and only recolors them. StoryCommandBinding exposes eight story commands, enables them
 * only for a non-empty story collection, and routes each one to a StopLayout method with the
 * stories sorted by order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using devDept.Geometry;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using Color = System.Drawing.Color;

/// <summary>
/// Symbol entity for one bracing point whose look depends only on the fields below, so symbols with
/// equal fields compare equal in Equals and get the same HashCode.
/// </summary>
internal sealed class BracingSymbol : EntityBase2
{
    /// <summary>
    /// isSelected and isPreview only choose the fallback color in ResolveColor; isPreview also
    /// suppresses the direction glyphs and the EntityData link to the owner.
    /// </summary>
    private bool isSelected;
    private bool isPreview;
    /// <summary>
    /// World coordinates of the anchor; posZ is the top of every glyph, and each glyph reaches 2 ×
    /// size below it.
    /// </summary>
    private double posX;
    private double posY;
    private double posZ;
    /// <summary>
    /// kindX picks the glyph drawn in the XZ plane and kindY the glyph in the YZ plane; a kind with
    /// no matching case draws nothing for that direction.
    /// </summary>
    private BracingKind kindX;
    private BracingKind kindY;

    /// <summary>
    /// The owner is passed to the base as the only element of the argument array and is read back
    /// later as Arguments[0] for the appearance lookup and for EntityData.
    /// </summary>
    public BracingSymbol(object owner, App.Views.AnalysisContext context, (double, double) location, double elevation,
        BracingKind kindX, BracingKind kindY, bool isSelected, bool isPreview, BuildContext2 buildContext) : base(1, new object[] { owner }, context, null, buildContext)
    {
        this.isPreview = isPreview;
        this.isSelected = isSelected;
        this.posX = location.Item1;
        this.posY = location.Item2;
        this.posZ = elevation;
        this.kindX = kindX;
        this.kindY = kindY;

        // Each field is folded in with the multiply-by-23 pattern, starting from the base
        // HashCode. These are the same fields Equals compares, so equal symbols end with equal
        // hashes.
        this.HashCode = this.HashCode * 23 + isPreview.GetHashCode();
        this.HashCode = this.HashCode * 23 + isSelected.GetHashCode();
        this.HashCode = this.HashCode * 23 + posX.GetHashCode();
        this.HashCode = this.HashCode * 23 + posY.GetHashCode();
        this.HashCode = this.HashCode * 23 + elevation.GetHashCode();
        this.HashCode = this.HashCode * 23 + kindX.GetHashCode();
        this.HashCode = this.HashCode * 23 + kindY.GetHashCode();
    }
    /// <summary>
    /// Base equality is checked first, so the base must agree before any field is looked at. Then
    /// all seven fields must match exactly, with the doubles compared by ==.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }

        BracingSymbol other = obj as BracingSymbol;
        if (other == null)
        {
            return false;
        }

        return isPreview == other.isPreview && isSelected == other.isSelected && posX == other.posX && posY == other.posY && posZ == other.posZ && kindX == other.kindX && kindY == other.kindY;
    }
    /// <summary>
    /// Builds the entities and the label for one view and returns them through UpdateCollections,
    /// with everything in group 0 of both dictionaries.
    /// </summary>
    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>)
         ClassifyItems(ViewDisplayState view, RegionBuilder2 region)
    {
        double size;
        List<Entity> entities = new List<Entity>();
        // The dictionaries hold the same list objects that are filled below, so later additions to
        // entities and list still reach UpdateCollections.
        Dictionary<int, IEnumerable<Entity>> dictionary = new Dictionary<int, IEnumerable<Entity>>();
        List<Label> list = new List<Label>();
        dictionary[0] = entities;
        Dictionary<int, IEnumerable<Label>> labelDictionary = new Dictionary<int, IEnumerable<Label>>();
        labelDictionary[0] = list;
        (bool, Color, string[]) tuple = view.GetMasterSelectObject().CollectAppearance(view, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);
        // When the symbol is hidden, empty collections are returned, so nothing is drawn or
        // labelled.
        if (!tuple.Item1)
        {
            return UpdateCollections(dictionary, labelDictionary);
        }
        // Geometry is built only when GetEntities returns nothing; otherwise the else branch
        // reuses the existing entities and updates only their color.
        if (!GetEntities().Any())
        {
            // A Point at the anchor and a CenterCrossBlock reference are added in every state,
            // previews included.
            Point point = new Point(posX, posY, posZ);
            // Preview entities get no EntityData, so they hold no reference to the owner object.
            if (!isPreview)
            {
                point.EntityData = Arguments[0];
            }

            entities.Add(point);
            BlockReference blockReference = new BlockReference(AnalysisDrawing.CenterCrossBlock);
            blockReference.InsertionPoint = new Point3D(posX, posY, posZ);
            // byEntity makes the block draw in the color set here instead of the colors in its
            // definition.
            blockReference.ColorMethod = colorMethodType.byEntity;
            blockReference.Color = ResolveColor(tuple.Item2);
            if (!isPreview)
            {
                blockReference.EntityData = Arguments[0];
            }
            entities.Add(blockReference);

            // A preview stops at the point and cross; the direction glyphs are drawn only for real
            // symbols.
            if (!isPreview)
            {
                // size is the glyph unit: every glyph spans 2 × size below posZ and at most 4 ×
                // size across.
                size = 20.0;
                // Glyphs are laid out with horizontal offsets centered on 0 and Z values already
                // absolute through posZ. Translate(posX, posY, 0) then moves them to the anchor
                // without changing their height.
                switch (kindX)
                {
                    case BracingKind.Circle:
                        {
                            // A circle of radius size centered size below the anchor touches posZ
                            // at its top and posZ − 2 × size at its bottom, where the following
                            // line lies. For size 20 and posZ 100 the circle spans Z 60 to 100,
                            // and the line runs from X −20 to 20 at Z 60 before translation.
                            Circle circle2 = new Circle(Plane.XZ, new Point3D(0.0, 0.0, posZ - size), size);
                            circle2.Translate(posX, posY, 0.0);
                            circle2.LineWeight = 2f;
                            entities.Add(circle2);
                            Line line2 = new Line(Plane.XZ, -size, posZ - size * 2.0, size, posZ - size * 2.0);
                            line2.Translate(posX, posY, 0.0);
                            line2.LineWeight = 2f;
                            entities.Add(line2);
                            break;
                        }
                    case BracingKind.Triangle:
                        {
                            // A triangle with a base 2 × size wide at posZ − 2 × size and its apex
                            // on the anchor. With size 20 and posZ 100 the corners are (−20, 60),
                            // (20, 60) and (0, 100) in X and Z before translation.
                            Line line3 = new Line(Plane.XZ, -size, posZ - size * 2.0, size, posZ - size * 2.0);
                            line3.Translate(posX, posY, 0.0);
                            line3.LineWeight = 2f;
                            entities.Add(line3);
                            Line line4 = new Line(Plane.XZ, -size, posZ - size * 2.0, 0.0, posZ);
                            line4.Translate(posX, posY, 0.0);
                            line4.LineWeight = 2f;
                            entities.Add(line4);
                            Line line5 = new Line(Plane.XZ, size, posZ - size * 2.0, 0.0, posZ);
                            line5.Translate(posX, posY, 0.0);
                            line5.LineWeight = 2f;
                            entities.Add(line5);
                            break;
                        }
                    case BracingKind.Roller:
                        {
                            Line line6 = new Line(Plane.XZ, -size * 2.0, posZ - size * 2.0, size * 2.0, posZ - size * 2.0);
                            line6.Translate(posX, posY, 0.0);
                            line6.LineWeight = 2f;
                            entities.Add(line6);
                            Line line7 = new Line(Plane.XZ, -size * 2.0, posZ, size * 2.0, posZ);
                            line7.Translate(posX, posY, 0.0);
                            line7.LineWeight = 2f;
                            entities.Add(line7);
                            Circle circle3 = new Circle(Plane.XZ, new Point3D(0.0 - size, 0.0, posZ - size), size);
                            circle3.Translate(posX, posY, 0.0);
                            circle3.LineWeight = 2f;
                            entities.Add(circle3);
                            Circle circle4 = new Circle(Plane.XZ, new Point3D(size, 0.0, posZ - size), size);
                            circle4.Translate(posX, posY, 0.0);
                            circle4.LineWeight = 2f;
                            entities.Add(circle4);
                            break;
                        }
                    case BracingKind.Box:
                        {
                            // A rectangle 4 × size wide and 2 × size tall whose top edge passes
                            // through the anchor height.
                            Line line8 = new Line(Plane.XZ, -size * 2.0, posZ - size * 2.0, size * 2.0, posZ - size * 2.0);
                            line8.Translate(posX, posY, 0.0);
                            line8.LineWeight = 2f;
                            entities.Add(line8);
                            Line line9 = new Line(Plane.XZ, -size * 2.0, posZ, size * 2.0, posZ);
                            line9.Translate(posX, posY, 0.0);
                            line9.LineWeight = 2f;
                            entities.Add(line9);
                            Line line10 = new Line(Plane.XZ, -size * 2.0, posZ - size * 2.0, -size * 2.0, posZ);
                            line10.Translate(posX, posY, 0.0);
                            line10.LineWeight = 2f;
                            entities.Add(line10);
                            Line line11 = new Line(Plane.XZ, size * 2.0, posZ - size * 2.0, size * 2.0, posZ);
                            line11.Translate(posX, posY, 0.0);
                            line11.LineWeight = 2f;
                            entities.Add(line11);
                            break;
                        }
                    case BracingKind.Cross:
                        {
                            // The two diagonals of the same 4 × size by 2 × size rectangle the Box
                            // case draws, without its edges.
                            Line line12 = new Line(Plane.XZ, -size * 2.0, posZ - size * 2.0, size * 2.0, posZ);
                            line12.Translate(posX, posY, 0.0);
                            line12.LineWeight = 2f;
                            entities.Add(line12);
                            Line line13 = new Line(Plane.XZ, size * 2.0, posZ - size * 2.0, -size * 2.0, posZ);
                            line13.Translate(posX, posY, 0.0);
                            line13.LineWeight = 2f;
                            entities.Add(line13);
                            break;
                        }
                    // Any other kind adds no XZ glyph, and the YZ switch still runs.
                    default:
                        break;
                }

                // The YZ glyphs repeat the XZ shapes with the horizontal offset along Y instead of
                // X, so the two glyphs stand at right angles through the same anchor.
                switch (kindY)
                {
                    case BracingKind.Circle:
                        {
                            Circle circle5 = new Circle(Plane.YZ, new Point3D(0.0, 0.0, posZ - size), size);
                            circle5.Translate(posX, posY, 0.0);
                            circle5.LineWeight = 2f;
                            entities.Add(circle5);
                            Line line14 = new Line(Plane.YZ, -size, posZ - size * 2.0, size, posZ - size * 2.0);
                            line14.Translate(posX, posY, 0.0);
                            line14.LineWeight = 2f;
                            entities.Add(line14);
                            break;
                        }
                    case BracingKind.Triangle:
                        {
                            Line line15 = new Line(Plane.YZ, -size, posZ - size * 2.0, size, posZ - size * 2.0);
                            line15.Translate(posX, posY, 0.0);
                            line15.LineWeight = 2f;
                            entities.Add(line15);
                            Line line16 = new Line(Plane.YZ, -size, posZ - size * 2.0, 0.0, posZ);
                            line16.Translate(posX, posY, 0.0);
                            line16.LineWeight = 2f;
                            entities.Add(line16);
                            Line line17 = new Line(Plane.YZ, size, posZ - size * 2.0, 0.0, posZ);
                            line17.Translate(posX, posY, 0.0);
                            line17.LineWeight = 2f;
                            entities.Add(line17);
                            break;
                        }
                    case BracingKind.Roller:
                        {
                            Line line18 = new Line(Plane.YZ, -size * 2.0, posZ - size * 2.0, size * 2.0, posZ - size * 2.0);
                            line18.Translate(posX, posY, 0.0);
                            line18.LineWeight = 2f;
                            entities.Add(line18);
                            Line line19 = new Line(Plane.YZ, -size * 2.0, posZ, size * 2.0, posZ);
                            line19.Translate(posX, posY, 0.0);
                            line19.LineWeight = 2f;
                            entities.Add(line19);
                            // The roller circle centers are offset along Y here, so they lie in
                            // this glyph's YZ plane.
                            Circle circle6 = new Circle(Plane.YZ, new Point3D(0.0, 0.0 - size, posZ - size), size);
                            circle6.Translate(posX, posY, 0.0);
                            circle6.LineWeight = 2f;
                            entities.Add(circle6);
                            Circle circle7 = new Circle(Plane.YZ, new Point3D(0.0, size, posZ - size), size);
                            circle7.Translate(posX, posY, 0.0);
                            circle7.LineWeight = 2f;
                            entities.Add(circle7);
                            break;
                        }
                    case BracingKind.Box:
                        {
                            Line line20 = new Line(Plane.YZ, -size * 2.0, posZ - size * 2.0, size * 2.0, posZ - size * 2.0);
                            line20.Translate(posX, posY, 0.0);
                            line20.LineWeight = 2f;
                            entities.Add(line20);
                            Line line21 = new Line(Plane.YZ, -size * 2.0, posZ, size * 2.0, posZ);
                            line21.Translate(posX, posY, 0.0);
                            line21.LineWeight = 2f;
                            entities.Add(line21);
                            Line line22 = new Line(Plane.YZ, -size * 2.0, posZ - size * 2.0, -size * 2.0, posZ);
                            line22.Translate(posX, posY, 0.0);
                            line22.LineWeight = 2f;
                            entities.Add(line22);
                            Line line23 = new Line(Plane.YZ, size * 2.0, posZ - size * 2.0, size * 2.0, posZ);
                            line23.Translate(posX, posY, 0.0);
                            line23.LineWeight = 2f;
                            entities.Add(line23);
                            break;
                        }
                    case BracingKind.Cross:
                        {
                            Line line24 = new Line(Plane.YZ, -size * 2.0, posZ - size * 2.0, size * 2.0, posZ);
                            line24.Translate(posX, posY, 0.0);
                            line24.LineWeight = 2f;
                            entities.Add(line24);
                            Line line25 = new Line(Plane.YZ, size * 2.0, posZ - size * 2.0, -size * 2.0, posZ);
                            line25.Translate(posX, posY, 0.0);
                            line25.LineWeight = 2f;
                            entities.Add(line25);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        else
        {
            // The existing entities keep their geometry, and only their color is brought up to
            // date for the current appearance.
            entities.AddRange(GetEntities());
            // The same ResolveColor fallback as for new geometry is used, so reused and newly
            // built symbols get the same color in the same state.
            Color color = ResolveColor(tuple.Item2);
            foreach (Entity item in entities)
            {
                if (color != item.Color)
                {
                    item.Color = color;
                }
            }
        }


        // Label lines from Item3 are joined with newline separators and no leading or trailing
        // newline; for the lines A and B the text is A\nB.
        string text2 = string.Empty;
        if (tuple.Item3 != null && tuple.Item3.Length != 0)
        {
            string[] array = tuple.Item3;
            foreach (string text3 in array)
            {
                // A separator is added only once the text is non-empty, so an empty first line
                // adds no leading newline.
                if (text2 != string.Empty)
                {
                    text2 += "\n";
                }

                text2 += text3;
            }
        }

        // A label is added only when there are label lines and at least one entity to place it by.
        if (tuple.Item3 != null && tuple.Item3.Length != 0 && dictionary[0].Any())
        {
            // The label text is always red, whatever the selection or preview state.
            Color color2 = Color.Red;
            // The label position is the mean of every vertex of every entity, taken per axis;
            // entities with null Vertices add no values instead of failing.
            double average = dictionary[0].SelectMany((Func<Entity, IEnumerable<double>>)((Entity par) => (par.Vertices == null) ? new double[0] : par.Vertices.Select(item => item.X))).Average();
            double average2 = dictionary[0].SelectMany((Func<Entity, IEnumerable<double>>)((Entity par) => (par.Vertices == null) ? new double[0] : par.Vertices.Select(item => item.Y))).Average();
            double average3 = dictionary[0].SelectMany((Func<Entity, IEnumerable<double>>)((Entity par) => (par.Vertices == null) ? new double[0] : par.Vertices.Select(item => item.Z))).Average();
            Point3D point3D = new Point3D(average, average2, average3);
            TextOnly textOnly = EntityBase2.CreateTextLabel(point3D, text2, color2, view.GetFontSize());
            // The white fill with alpha 150 gives the label a partly transparent background.
            textOnly.FillColor = Color.FromArgb(150, 255, 255, 255);
            list.Add(textOnly);
        }
        return UpdateCollections(dictionary, labelDictionary);
    }

    /// <summary>
    /// Returns the appearance color unchanged unless it is Color.Empty. Then preview takes priority
    /// over selected, and selected over the normal color; only the selected color is partly
    /// transparent (alpha 200).
    /// </summary>
    private Color ResolveColor(Color color)
    {
        if (color == Color.Empty)
        {
            if (isPreview)
            {
                color = Color.FromArgb(255, 230, 128);
            }
            else if (isSelected)
            {
                color = Color.FromArgb(200, 255, 55, 0);
            }
            else
            {
                color = Color.FromArgb(179, 255, 255);
            }
        }

        return color;
    }
}


/// <summary>
/// Exposes the story commands and forwards them to the owner cast to StopLayout. The same eight
/// commands appear in GetCommands, CanExecuteCommand, UpdateCommandState and ExecuteCommand, so a
/// new command must be added to all four.
/// </summary>
internal sealed class StoryCommandBinding : ToolBase
{
    internal StoryCommandBinding(ToolContext context) : base(context, context.GetHost())
    {
    }

    /// <summary>
    /// Lists the commands this tool handles; ExecuteCommand tells them apart by comparing command
    /// references.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new[]
        {
            BuildingDB.Commands.Scenarios.ComStory.DeleteStories,
            BuildingDB.Commands.Scenarios.ComStory.MoveStoriesUp,
            BuildingDB.Commands.Scenarios.ComStory.MoveStoriesDown,
            BuildingDB.Commands.Scenarios.ComStory.AddStoryBelow,
            BuildingDB.Commands.Scenarios.ComStory.AddStoryAbove,
            BuildingDB.Commands.Scenarios.ComStory.AddStoryBelowNewTip,
            BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTip,
            BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTipMulti
        };
    }

    /// <summary>
    /// Accepts only the eight commands, and only with a non-null parameter that is any IEnumerable.
    /// The element type and emptiness are not checked here.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if ((state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.DeleteStories ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.MoveStoriesUp ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.MoveStoriesDown ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryBelow ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAbove ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryBelowNewTip ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTip ||
                state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTipMulti) &&
                state.GetCommandParameter() != null &&
            state.GetCommandParameter() is IEnumerable)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Enables a command and keeps it open only when the parameter is an
    /// IEnumerable&lt;StoryInfo&gt; with at least one element; otherwise the state is left as it
    /// was rather than disabled.
    /// </summary>
    internal override void UpdateCommandState(CommandState state)
    {
        // AddStoryAboveNewTipMulti is in this list too, so this method enables it like the others.
        if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.DeleteStories ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.MoveStoriesUp ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.MoveStoriesDown ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryBelow ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAbove ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryBelowNewTip ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTip ||
                 state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTipMulti)
        {
            if (state.GetCommandParameter() != null)
            {
                if (state.GetCommandParameter() is IEnumerable<StoryInfo> stories)
                {
                    if (stories.Count() > 0)
                    {
                        state.SetEnabled(true);
                        state.SetKeepOpen(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts the selected stories by GetOrder ascending and calls one StopLayout method per
    /// command. Commands that act on a whole selection get the sorted sequence, Below variants get
    /// the lowest-ordered story and Above variants the highest.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommandParameter() != null)
        {
            if (state.GetCommandParameter() is IEnumerable items)
            {
                // Cast throws InvalidCastException during enumeration if an element is not a
                // StoryInfo. The query is lazy, so Count and each later First, Last or
                // pass-through enumerate it again.
                IEnumerable<StoryInfo> stories = items.Cast<StoryInfo>().OrderBy(x => x.GetOrder());
                if (stories.Count() > 0)
                {
                    // For stories with orders 3, 1 and 2, First yields the order-1 story and Last
                    // the order-3 story.
                    if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.MoveStoriesUp)
                    {
                        (Owner as StopLayout).LinkStopsBothWays(stories);
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.MoveStoriesDown)
                    {
                        (Owner as StopLayout).LinkStopsBackward(stories);
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryBelow)
                    {
                        (Owner as StopLayout).AddStopLabels(stories.First());
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAbove)
                    {
                        (Owner as StopLayout).AddStopsToDrawing(stories.Last());
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryBelowNewTip)
                    {
                        (Owner as StopLayout).AddStopAtEnd(stories.First());
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTip)
                    {
                        (Owner as StopLayout).AddStopAtStart(stories.Last());
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.AddStoryAboveNewTipMulti)
                    {
                        (Owner as StopLayout).AddRepeatedStops(stories.Last());
                    }
                    else if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComStory.DeleteStories)
                    {
                        (Owner as StopLayout).LinkStopsForward(stories);
                    }
                }
            }
        }
        // Refresh and re-enabling run even when the parameter was null, not enumerable or empty,
        // and the result is always Completed.
        Refresh();

        state.SetEnabled(true);
        return CommandResult.Completed;
    }
}
