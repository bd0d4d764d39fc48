/*
 * Adds grid lines to an axis system in the drawing, either a rectangular layout or a circular arc
 * model, at points the user clicks. ResetCore picks the default system and turns both sides on.
 * GetItems builds the side panel once and caches it in items. ExecuteCommand drives the session:
 * AddAxis resets the tool and takes a restore point. Each clicked point is rounded, mapped into
 * the system's own axes and turned into new lines unless one already lies within 1 unit. Ok and
 * RightClick end the session and keep the changes, while Cancel restores the snapshot.
 * FilteredCollectionView is a filtered, optionally sorted list view that refreshes when a named
 * property of its owner changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Dialogs;
using System.Collections;
using System.Windows.Data;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;

using DGP = devDept.Geometry.Point3D;

/// <summary>
/// Session state lives in items, Selection, the two side flags and StartRestorePoint. AddAxis must
/// run first, since it sets up the selection and the restore point that Cancel needs.
/// </summary>
internal sealed class AxisDimensionTool : ToolBase
{
    /// <summary>
    /// Cached panel items. Null means GetItems rebuilds the list on its next call. ResetCore and
    /// each handled click set it to null so the panel shows the current lists of the drawing.
    /// </summary>
    List<IPropertyItem> items;
    /// <summary>
    /// ResetCore writes the chosen system into this holder's System, and each click reads its
    /// CurrentSystem. The same holder object is also handed to the system chooser in GetItems.
    /// </summary>
    internal AddAxisSystemHolder Selection;
    /// <summary>
    /// When true, a click adds a line on the first side: a vertical line at local X for a layout,
    /// or a radial entry at the distance from the origin for an arc. It starts false and ResetCore
    /// sets it to true.
    /// </summary>
    private readonly ObservableFlag firstSideEnabled = new ObservableFlag(false);
    /// <summary>
    /// When true, a click adds a line on the second side: a horizontal line at local Y, or an
    /// angular entry in degrees for an arc. It starts false and ResetCore sets it to true.
    /// </summary>
    private readonly ObservableFlag secondSideEnabled = new ObservableFlag(false);
    /// <summary>
    /// Number of decimal places used when rounding click coordinates expressed in hundreds. The
    /// value is cast to int, so 2.7 becomes 2, and it is clamped at 0. Math.Round itself accepts
    /// only 0 to 15 digits.
    /// </summary>
    private readonly DoubleValueItem roundOffDigits = new DoubleValueItem(0, AnnotationToolCommand.Literal);

    /// <summary>
    /// The base receives the result of nrt(), which is also used later for the restore point. The
    /// holder starts with a null system until ResetCore picks one.
    /// </summary>
    internal AxisDimensionTool(ToolContext context) : base(context, context.nrt())
    {
        roundOffDigits.ValueDouble = 2;
        Selection = new AddAxisSystemHolder(null);
    }

    /// <summary>
    /// Returns the decoded display text instead of the type name.
    /// </summary>
    public override string ToString()
    {
        return StringDecoder.GetString(994777533);

    }
    /// <summary>
    /// Called from ExecuteCommand on AddAxis before the restore point is taken. Because this method
    /// clears StartRestorePoint, calling it in the other order would lose the snapshot that Cancel
    /// restores.
    /// </summary>
    internal override void ResetCore()
    {
        var filter = new SelectionFilter();
        firstSideEnabled.Val = true;
        secondSideEnabled.Val = true;
        items = null;
        StartRestorePoint = null;
        // The name must be set before the Where call below, because MatchesName compares each
        // entry against this field.
        filter.Name = BuildingDB.Commands.Scenarios.ComAddAxis.AxisNameText;
        ColumnDrawingBase system = null;

        // Prefers the system whose name matches ComAddAxis.AxisNameText. Otherwise it takes the first
        // non-null system, or null if the drawing has none.
        system = (nry() as StopLayout).GetDrawing().OrderedSteps.Where(filter.MatchesName).
            FirstOrDefault();

        if (system == null)
        {
            system = (nry() as StopLayout).GetDrawing().OrderedSteps.
          Where(d => d != null).FirstOrDefault();
        }
        var beam = (nry() as StopLayout).GetDrawing().Levels.Where(d =>
        d.ReadName() ==
  BuildingDB.Commands.Scenarios.ComEleBeam.BeamBraceNameText).FirstOrDefault();
        // The result of this fallback lookup is never used. It yields null if
        // the drawing has no entries in that list.
        if (beam == null)
        {
            var fallbackBeam = (nry() as StopLayout).GetDrawing().Levels.FirstOrDefault();
        }

        // The existing holder is updated in place when there is one, so the object given to the
        // panel's system chooser stays the same. A new holder is made only if the field was set to
        // null.
        if (Selection == null)
        {
            Selection = new AddAxisSystemHolder(system);

        }
        else
        {
            Selection.System = system;
        }
        Refresh();
    }

    /// <summary>
    /// Lists the commands the tool takes part in: the starting command, point clicks, and the three
    /// ways to end a session.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[] { BuildingDB.Commands.Scenarios.ComAddAxis.AddAxis ,
             BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick
        };
    }

    /// <summary>
    /// The list is built on first call and the same list is returned until items is set to null.
    /// Its order is draw mode, system chooser, the two side toggles, the rounding digits, then the
    /// Ok and Cancel buttons.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = new List<IPropertyItem>();
            items.Add(new PropertyItem2(DrawMode.Draw));

            // Chooser bound to Selection, offering the non-null OrderedSteps of the current
            // drawing. The drawing is fetched now, but the Where filter only runs when the choices
            // are enumerated.
            items.Add(new KeyedPropertyItem(StringDecoder.GetString(994776291), new CalcerDescriptor
                    (
                        new ResourceKey((byte)1, StringDecoder.GetString(994777522))
                        ,
                        StringDecoder.GetString(994776291)
                        ,
                        StringDecoder.GetString(994776291),
                        StringDecoder.GetString(994777191),
                        null)
                     , Selection, StringDecoder.GetString(994776291), typeof(
       ColumnDrawingBase
       ), false, true, (
       nry() as StopLayout).GetDrawing().OrderedSteps.
                     Where(d => d != null)
                     , false, StringDecoder.GetString(994812518)
                        , false));


            // Checkbox bound to firstSideEnabled, shown as a bool value.
            items.Add(new PropertyItem
                      (
                         StringDecoder.GetString(994777200),
                      new CalcerDescriptor(
                        new ResourceKey((byte)1, StringDecoder.GetString(994777092))
                        , StringDecoder.GetString(994777200)
                        , StringDecoder.GetString(994777200)
                        , StringDecoder.GetString(994777191)
                        , null
                        ),
                        firstSideEnabled, StringDecoder.GetString(994777145), typeof(bool), false, true));
            // Checkbox bound to secondSideEnabled, built the same way as the first toggle.
            items.Add(new PropertyItem
            (
            StringDecoder.GetString(994777139),
            new CalcerDescriptor(
            new ResourceKey((byte)1, StringDecoder.GetString(994777287))
                        , StringDecoder.GetString(994777139)
                        , StringDecoder.GetString(994777139)
                        , StringDecoder.GetString(994777191)
                        , null
                        ),
                        secondSideEnabled, StringDecoder.GetString(994777145), typeof(bool), false, true));
            // Numeric field bound to roundOffDigits, with an empty unit text.
            items.Add(new PropertyItem(
               StringDecoder.GetString(994777336),
              new CalcerDescriptor(
               new ResourceKey((byte)1, StringDecoder.GetString(994777225))
                        , StringDecoder.GetString(994777336)
                        , StringDecoder.GetString(994777336)
                        , StringDecoder.GetString(994777191)
                        , null
                        ),
                        roundOffDigits, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            // Dialog button that raises CommonCommandsDa.Ok, so pressing it goes through the Ok
            // branch of ExecuteCommand.
            items.Add(new ActionItem2(
                 StringDecoder.GetString(994777250)
                 ,
        new CalcerDescriptor(
               new ResourceKey((byte)1, StringDecoder.GetString(994777269))
                        , StringDecoder.GetString(994777250)
                        , StringDecoder.GetString(994777966)
                     , StringDecoder.GetString(994777977)
                        , null
                        )
                        ,
                        false
                        ,
            CommonCommandsDa.Ok, null, ButtonStyle.Dialog
            ,
        StringDecoder.GetString(994777250)
        )
        );
            // Dialog button that raises CommonCommandsDa.Cancel, which restores the snapshot taken
            // at AddAxis.
            items.Add(new ActionItem2(
                 StringDecoder.GetString(994777867)
                 ,
        new CalcerDescriptor(
               new ResourceKey((byte)1, StringDecoder.GetString(994777886))
                        , StringDecoder.GetString(994777867)
                        , StringDecoder.GetString(994777907)
                     , StringDecoder.GetString(994777977)
                      , null
                        )
                        ,
                        false
                        ,
        CommonCommandsDa.Cancel, null
            , ButtonStyle.Dialog,
            StringDecoder.GetString(994777867)
        ));

        }
        return items;
    }

    /// <summary>
    /// Only AddAxis is reported as executable here. The in-session commands are enabled through
    /// UpdateCommandState instead.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComAddAxis.AddAxis)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Enables the four in-session commands and keeps the tool open for them. Any other command's
    /// state is left untouched.
    /// </summary>
    internal override void UpdateCommandState(CommandState state)
    {

        if (state.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD ||
            state.GetCommand() == CommonCommandsDa.Ok
            ||
            state.GetCommand() == CommonCommandsDa.Cancel
            ||
            state.GetCommand() == CommonCommandsDa.RightClick
           )
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }

    }

    /// <summary>
    /// AddAxis and handled clicks return Continue, which keeps the tool active. Ok, RightClick and
    /// Cancel return Finished. A click whose parameter is not a ProfileSpec drops to the final
    /// return and also finishes.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComAddAxis.AddAxis)
        {
            // The reset must come before the snapshot, because ResetCore sets StartRestorePoint to
            // null.
            ResetCore();
            // The value captured here is passed to RestoreSnapshot when the user cancels.
            StartRestorePoint = nrt().TakeRestorePoint();
            state.SetEnabled(true);

            return CommandResult.Continue;
        }
        else if (state.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
        {
            var parameter = state.GetCommandParameter();
            if (parameter is ProfileSpec)
            {
                var point = (ProfileSpec)parameter;

                var target = Selection.CurrentSystem;
                // With no system selected the click is ignored, but the tool stays active and the
                // panel is rebuilt.
                if (target == null)
                {
                    state.SetEnabled(true);
                    items = null;
                    return CommandResult.Continue;
                }
                if (target is DimensionLayout)
                {
                    var layout = target as DimensionLayout;

                    var firstState = new FirstDimensionState();

                    // The offsets and rotation are read from the first analysis. Enumerable.First
                    // throws InvalidOperationException if ujj() yields nothing.
                    var analysis = PrilaFens.WinMain.MBuilding.ujj().First();
                    var offsetX = layout.GetPrimaryLink().ComputeOffsetX(analysis, false);
                    var offsetY = layout.GetPrimaryLink().ComputeOffsetY(analysis, false);
                    var angle = 0d;
                    // Without a rotation on the primary link the angle stays 0, so only the offset
                    // applies.
                    if (layout.GetPrimaryLink().HasRotation())
                    {

                        angle = new ValuePair(analysis.Context, layout.GetPrimaryLink()).GetValue(ColumnDrawingBase.DescriptionDescriptor);
                    }
                    // GetValue returns degrees, and devDept Rotation expects radians.
                    angle = angle * (Math.PI / 180);
                    var translation = new devDept.Geometry.Translation(offsetX
                         , offsetY
                         , 0);
                    var rotation = new devDept.Geometry.Rotation(angle, devDept.Geometry.Vector3D.AxisZ);

                    // The transform combines the system's offset and rotation. Inverting it lets
                    // TransformBy below map a clicked drawing point into the layout's own axes.
                    var transform = translation * rotation;
                    transform.Invert();


                    // All four line lists are joined only so that GetUniqueName can pick a name no
                    // existing line uses.
                    var gridRows =
                      layout.FirstSeries.Cast<GridRow>().
                      Concat(layout.DetailRows).
                      Concat(layout.LeaderItems).
                     Concat(layout.ExtraLeaderItems);

                    // These are the positions of the existing vertical and horizontal lines,
                    // compared against the local anchor X and Y to skip duplicates.
                    var firstValues = layout.FirstSeries.Select(d => d.GetRateA()).ToArray();
                    var secondValues = layout.DetailRows.Select(d => d.GetRateA()).ToArray();


                    // Rounding happens in drawing coordinates, before the transform. For example,
                    // a width of 1234.567 with 2 digits gives 12.34567, which rounds to 12.35 and
                    // becomes 1235. With 0 digits it becomes 1200.
                    var roundedX = 100 * Math.Round((point.GetWidth() / 100), (int)Math.Max(0,
                        roundOffDigits.ValueDouble));
                    var roundedY = 100 * Math.Round((point.GetHeight() / 100), (int)Math.Max(0,
                        roundOffDigits.ValueDouble));
                    firstState.Anchor = new DGP(roundedX, roundedY);

                    // Only the rounded point is transformed, so the local coordinate is not itself
                    // rounded when the system is offset by a fraction or rotated.
                    firstState.Anchor.TransformBy(transform);


                    // A line is skipped when an existing one lies within 1 unit. With a line at
                    // 500, an anchor X of 500.4 adds nothing, while 501.2 adds a line. The new
                    // Candle receives the target list and layout, and the constructed object is
                    // not kept here.
                    if (firstSideEnabled.Val && !firstValues.Any(d => Math.Abs(d - firstState.Anchor.X) < 1))
                    {
                        new Candle(layout.FirstSeries
                    , (nry() as StopLayout).GetDrawing(), layout, AnnotationToolCommand.GetUniqueName(gridRows,
                    StringDecoder.GetString(994826535)
                    , 1, false, false, string.Empty), firstState.Anchor.X, 10,
                    true, AggregateMode.Vertical);


                    }


                    // Uses the same 1-unit duplicate rule as above, applied to the detail rows at
                    // local Y.
                    if (secondSideEnabled.Val && !secondValues.Any(d => Math.Abs(d - firstState.Anchor.Y) < 1))
                    {
                        new Candle(layout.DetailRows
                    , (nry() as StopLayout).GetDrawing(), layout, AnnotationToolCommand.GetUniqueName(gridRows,
                    StringDecoder.GetString(994826559)
                    , 1, false, false, string.Empty), firstState.Anchor.Y, 10,
                    true, AggregateMode.Horizontal);
                    }

                    // Both lists are re-sorted after any addition so the new line takes its place
                    // among the others.
                    layout.ArrangeDescending(layout.FirstSeries, false, false);
                    layout.ArrangeDescending(layout.DetailRows, false, false);
                }
                else if (target is ArcModel)
                {
                    // Follows the same steps as the layout branch, but the rotation is read only
                    // when the calcer reports HasTotalColumn.
                    var arc = target as ArcModel;
                    var secondState = new SecondDimensionState();
                    var analysis = PrilaFens.WinMain.MBuilding.ujj().First();

                    var offsetX = arc.GetCalcer().ComputeOffsetX(analysis, false);
                    var offsetY = arc.GetCalcer().ComputeOffsetY(analysis, false);
                    var angle = 0d;
                    if (arc.GetCalcer().HasTotalColumn())
                    {
                        angle = new ValuePair(analysis.Context, arc.GetCalcer()).GetValue(ColumnDrawingBase.DescriptionDescriptor);
                    }

                    angle = angle * (Math.PI / 180);

                    var translation = new devDept.Geometry.Translation(offsetX,
                     offsetY, 0);
                    var rotation =
                   new devDept.Geometry.Rotation(angle, devDept.Geometry.Vector3D.AxisZ);
                    var transform = translation * (devDept.Geometry.Transformation)rotation;
                    transform.Invert();
                    var gridRows =
                        arc.primaryItems.Cast<GridRow>().
                        Concat(arc.secondaryItems).
                      Concat(arc.topLines).
              Concat(arc.bottomLines);

                    // Radial entries are compared by GetScale and angular entries by GetAngle
                    // against the distance and angle computed below.
                    var startValues = arc.primaryItems.Select(d => d.GetScale()).ToArray();
                    var endValues = arc.secondaryItems.Select(d => d.GetAngle()).ToArray();
                    var roundedX = 100 * Math.Round((point.GetWidth() / 100), (int)Math.Max(0,
                        roundOffDigits.ValueDouble));
                    var roundedY = 100 * Math.Round((point.GetHeight() / 100), (int)Math.Max(0,
                        roundOffDigits.ValueDouble));

                    secondState.Anchor = new DGP(roundedX, roundedY);
                    var origin = new DGP(0, 0);
                    secondState.Anchor.TransformBy(transform);

                    // For a circular system, the radial line uses the distance from the local
                    // origin and the angular line uses atan2 in degrees, which falls in the range
                    // -180 to 180. The duplicate checks compare the stored values against this
                    // distance and angle.
                    var distance = secondState.Anchor.DistanceTo(origin);
                    var angleDegrees = Math.Atan2((double)secondState.Anchor.Y, (double)secondState.Anchor.X) * 180 / Math.PI;
                    // For example, a local anchor of (300, 400) gives a distance of 500 and an
                    // angle of about 53.13 degrees. Each value is checked against its own list
                    // with the 1-unit tolerance.
                    if (firstSideEnabled.Val && !startValues.Any(d => Math.Abs(d - distance) < 1))
                    {
                        new ZCoordinateKey
                           (arc.primaryItems, (nry() as StopLayout).GetDrawing(),
                           arc, AnnotationToolCommand.GetUniqueName(gridRows,
                           StringDecoder.GetString(994831505), 1, false
                         , false, string.Empty),
                           distance, 10, true, AggregateMode.Vertical);

                    }
                    if (secondSideEnabled.Val && !endValues.Any(d => Math.Abs(d - angleDegrees) < 1))
                    {

                        new AngleKey(arc.secondaryItems,
                            (nry() as StopLayout).GetDrawing(), arc,
                            AnnotationToolCommand.GetUniqueName(gridRows, StringDecoder.GetString(994831620), 1, false, false
                            , string.Empty),
                            (angleDegrees), 10, true,
                            AggregateMode.Horizontal);
                    }
                    // AlignEntries is called on both circular series after any additions, whether or not a
                    // line was actually added.
                    arc.AlignEntries((arc.primaryItems), false, false);
                    arc.AlignEntries((arc.secondaryItems), false, false);
                }
                // Reached after either branch, or when the target is neither type. The tool stays
                // active and the panel is rebuilt on next request.
                state.SetEnabled(true);
                items = null;
                return CommandResult.Continue;
            }
        }
        else if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            // Finishes without touching the restore point, so the added lines stay.
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        else if (state.GetCommand() == CommonCommandsDa.RightClick)
        {
            // Behaves like Ok: the session ends and the changes are kept.
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        else if (state.GetCommand() == CommonCommandsDa.Cancel)
        {

            // Rolls the drawing back to the snapshot taken when AddAxis started, undoing every
            // line added in this session.
            nrt().RestoreSnapshot(StartRestorePoint);
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        // Reached for unhandled commands and for point clicks without a ProfileSpec parameter.
        return CommandResult.Finished;
    }
    /// <summary>
    /// Predicate holder for Where that matches an entry by its ReadName against Name. Null entries
    /// never match.
    /// </summary>
    private sealed class SelectionFilter
    {
        public string Name;

        public SelectionFilter()
        {
        }

        internal bool MatchesName(ColumnDrawingBase entity)
        {
            return entity != null && entity.ReadName() == Name;
        }
    }
}

/// <summary>
/// WPF list view over source that shows only the items the filter accepts, optionally sorted with
/// StringObjectComparer. It calls Refresh whenever the owner raises PropertyChanged for the given
/// property name. The handler captures this view, so the owner's event keeps the view reachable
/// while the owner lives.
/// </summary>
internal sealed class FilteredCollectionView : ListCollectionView
{
    private string refreshPropertyName;

    internal FilteredCollectionView(IList source, object owner, Func<object, bool>
        filter, string propertyName, bool sorted) : base(source)
    {
        Func<object, bool> acceptFilter = filter;
        if (sorted)
        {
            this.CustomSort = new StringObjectComparer();
        }
        // This field must be stored before subscribing, since the handler compares each change
        // against it.
        refreshPropertyName = propertyName;
        // An owner that does not implement INotifyPropertyChanged yields a view that never
        // refreshes on its own.
        if (owner is System.ComponentModel.INotifyPropertyChanged)
        {
            {
                (owner as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler
                       ((s, x) =>
                       {
                           if (x.PropertyName == refreshPropertyName)
                           {
                               this.Refresh();
                           }

                       });
            }
        }
        // The delegate is run for each source item whenever the view refreshes. Items for which it
        // returns false are hidden.
        this.Filter = new Predicate<object>(delegate (object s)
        {
            return acceptFilter(s);
        });
    }
}

/// <summary>
/// Settings item holding a single Tolerance value, which starts at 0 with the Standard unit.
/// </summary>
internal sealed class DefaultSettings : ItemBase
{
    internal DoubleValueItem Tolerance;

    internal DefaultSettings() : base(true, true)
    {
        Tolerance = new DoubleValueItem(0, AnnotationToolCommand.Standard);

    }
}
/// <summary>
/// Holds the anchor of one click in the layout branch. The point is rounded, then mapped into
/// layout axes.
/// </summary>
sealed class FirstDimensionState
{
    public DGP Anchor;

    public FirstDimensionState()
    {
    }
}

/// <summary>
/// Holds the anchor of one click in the arc branch, from which the distance and angle are measured.
/// </summary>
sealed class SecondDimensionState
{
    public DGP Anchor;

    public SecondDimensionState()
    {
    }
}
