/*
 * Holds helper types nested in the main window. Most are small matcher classes: the caller fills
 * one field, then passes a method as a LINQ predicate, the same way AnalysisRequest hands its
 * context objects to Any. There is also an abstract snap-shape base with a vertical-line shape,
 * and hand-written async state machines that load a building file, zip the language folder, show
 * the data editor and wait for a save. The load and save machines share the window's busy
 * indicator and IsEnabled flag: they set them before background work and clear them afterwards.
 * String tests use ordinal, case-sensitive == unless ToLower is applied.
 */
namespace PrilaFens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;
    using System.Text;
    using System.Xml.Linq;
    using Xceed.Wpf.AvalonDock;
    using Xceed.Wpf.AvalonDock.Layout;
    using Xceed.Wpf.AvalonDock.Layout.Serialization;
    using Fluent;
    using devDept.Eyeshot.Entities;
    using devDept.Eyeshot.Translators;
    using devDept.Geometry;
    using devDept.Graphics;
    
    
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : Fluent.RibbonWindow, System.Windows.Markup.IComponentConnector
    {
        
        private sealed partial class PartKeyMatcher
        {
            
            // Fields
            public KeyValuePair<string, List<ValueTuple<LoadCase, int, double, double, double, double, double, ValueTuple<double>>>> TargetPair;

            // Methods
            internal bool MatchesKeyOne(KeyValuePair<string, List<ValueTuple<LoadCase, int, double, double, double, double, double, ValueTuple<double>>>> b)
            {
                // Only the string key is compared; the list of load-case tuples is ignored, so
                // entries with the same key but different lists both match.
                return b.Key == this.TargetPair.Key;
            }

            /// <summary>
            /// Same test as MatchesKeyOne; both read TargetPair at call time, so changing it
            /// changes later results.
            /// </summary>
            internal bool MatchesKeyTwo(KeyValuePair<string, List<ValueTuple<LoadCase, int, double, double, double, double, double, ValueTuple<double>>>> b)
            {
                return b.Key == this.TargetPair.Key;
            }
        }

        /// <summary>
        /// Selects StoryInfo records whose owner node is the Target element.
        /// </summary>
        private sealed class EntityReferenceMatcher
        {
            
            // Fields
            public BuildingElement Target;

            // Methods
            internal bool MatchesTarget(StoryInfo b)
            {
                // The cast to object forces a reference comparison: only the very instance held in
                // Target matches, even if BuildingElement defines its own ==.
                return b.GetOwnerNode() == (object)this.Target;
            }
        }

        /// <summary>
        /// Matches (colorMethodType, name) pairs by name only.
        /// </summary>
        private sealed class ColorMethodMatcher
        {
            
            // Fields
            public string MethodName;

            // Methods
            internal bool MatchesMethodName(ValueTuple<devDept.Eyeshot.Entities.colorMethodType, string> b)
            {
                // The colorMethodType half plays no part, so two pairs with different types and
                // the same name both match.
                return b.Item2 == this.MethodName;
            }

            /// <summary>
            /// Identical to MatchesMethodName.
            /// </summary>
            internal bool MatchesMethodNameAlt(ValueTuple<devDept.Eyeshot.Entities.colorMethodType, string> b)
            {
                return b.Item2 == this.MethodName;
            }
        }

        /// <summary>
        /// Same owner-identity test as EntityReferenceMatcher, reference equality through the
        /// object cast.
        /// </summary>
        private sealed class ObjectReferenceMatcher
        {
            
            // Fields
            public BuildingElement Target;

            // Methods
            internal bool MatchesTarget(StoryInfo b)
            {
                return b.GetOwnerNode() == (object)this.Target;
            }
        }

        /// <summary>
        /// Accepts a group when the text of the first part of its first report line is one of
        /// TypeNames.
        /// </summary>
        private sealed class TypeNameFilter
        {
            
            // Fields
            public string[] TypeNames;

            // Methods
            internal bool MatchesTypeName(ElementGroup b)
            {
                // First throws InvalidOperationException when reportLines or the first line's
                // parts is empty, so every group tested needs at least one line holding one part.
                // Contains uses default string equality, so "Beam" and "beam" differ.
                return this.TypeNames.Contains<string>(((b.reportLines).First<ReportLine>().parts).First<object>().ToString());
            }

            /// <summary>
            /// Same test as MatchesTypeName.
            /// </summary>
            internal bool MatchesTypeNameAlt(ElementGroup b)
            {
                return this.TypeNames.Contains<string>(((b.reportLines).First<ReportLine>().parts).First<object>().ToString());
            }
        }

        /// <summary>
        /// Compares the sixth tuple item of a candidate with that of Reference as angles in
        /// radians, through cosines, so a difference of 2π counts as no difference.
        /// </summary>
        private sealed class AngleRangeFilter
        {
            
            // Fields
            public ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, ValueTuple<SectionProperty, double, double, ValueTuple<double, double, double>>, double, double, ValueTuple<double, double, double, double>> Reference;
            /// <summary>
            /// Only AngleTolerance, in radians, is read from it here.
            /// </summary>
            public DirectionFilter Direction;

            // Methods
            internal bool IsWithinAngle(ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, ValueTuple<SectionProperty, double, double, ValueTuple<double, double, double>>, double, double, ValueTuple<double, double, double, double>> b)
            {
                // cos(π − t) equals −cos(t), so this holds when the two angles differ by nearly π,
                // that is, they point opposite ways. With t = 0.1 the bound is about −0.995: a
                // difference of π gives −1 and passes, 0 gives 1 and fails, π − 0.2 gives about
                // −0.980 and fails. The test is strict, so a difference of exactly π − t fails.
                return System.Math.Cos(b.Item6 - this.Reference.Item6) < System.Math.Cos(3.1415926535897931 - this.Direction.AngleTolerance);
            }

            /// <summary>
            /// Returns the cosine of the difference, not the difference itself: 1 for the same
            /// direction, −1 for opposite, 0 for perpendicular.
            /// </summary>
            internal double AngleDelta(ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, ValueTuple<SectionProperty, double, double, ValueTuple<double, double, double>>, double, double, ValueTuple<double, double, double, double>> b)
            {
                return System.Math.Cos(b.Item6 - this.Reference.Item6);
            }
        }

        /// <summary>
        /// Abstract base for snap shapes: subclasses decide compatibility with another shape,
        /// closedness, and what resetting means.
        /// </summary>
        internal abstract class GeometryBase
        {
            // Methods
            internal abstract bool IsCompatible(GeometryBase p0);
            internal abstract bool IsClosed();
            internal abstract void Reset();

            /// <summary>
            /// Snap radius shared by every shape; VerticalLine tests horizontal distance against
            /// it. It is a mutable static, so a change affects all shapes at once.
            /// </summary>
            internal static double SnapDistance = 5;
            internal static double Epsilon = 0.000001;

            /// <summary>
            /// Read-only view of the protected isEnabled flag, which only this class or subclasses
            /// can set.
            /// </summary>
            internal bool GetFlag()
            {
                return this.isEnabled;
            }

            // Fields
            protected bool isEnabled;
        }

        /// <summary>
        /// Drives the asynchronous open of a building file. The caller fills FilePath, Owner and
        /// Builder and starts it. The Task from Builder completes after the window has been
        /// re-enabled, whether the load succeeded or not.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct LoadFileAsyncState : System.Runtime.CompilerServices.IAsyncStateMachine
        {

            /// <summary>
            /// 0 while suspended on ReadBuilding, −1 after resuming, −2 once finished; MoveNext
            /// treats any value other than 0 as a first entry.
            /// </summary>
            public int State;

            /// <summary>
            /// Task builder: supplies the caller's Task and receives SetResult or SetException at
            /// the end.
            /// </summary>
            public System.Runtime.CompilerServices.AsyncTaskMethodBuilder Builder;

            public string FilePath;

            public WinMain Owner;

            /// <summary>
            /// Stored as a field so the loader survives the suspension across the await; it is
            /// nulled at both exits to drop the reference.
            /// </summary>
            private BuildingLoader worker;

            /// <summary>
            /// Holds the pending awaiter between suspension and the resumed MoveNext.
            /// </summary>
            private System.Runtime.CompilerServices.TaskAwaiter awaiter;

            void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                int num = this.State;
                WinMain owner = this.Owner;
                try
                {
                    // First entry only: build the loader and give it both the path and the window.
                    if (num != 0)
                    {
                        this.worker = new BuildingLoader();
                        this.worker.FilePath = this.FilePath;
                        this.worker.Owner = this.Owner;
                        WinMain.building.GetPropertyContext().GetHistoryIndex();
                    }
                    try
                    {
                        System.Runtime.CompilerServices.TaskAwaiter taskAwaiter;
                        if (num != 0)
                        {
                            // Interaction is blocked before the background read starts; both
                            // settings are undone after the inner try on success and on a handled
                            // failure.
                            owner.busyIndicator.IsBusy = true;
                            owner.IsEnabled = false;
                            // ReadBuilding runs on a thread-pool thread, so the UI thread stays
                            // free to show the busy indicator.
                            taskAwaiter = System.Threading.Tasks.Task.Run(new System.Action(this.worker.ReadBuilding)).GetAwaiter();
                            // If the read is still running, record state 0, keep the awaiter and
                            // register this machine as the continuation. The builder boxes the
                            // struct and calls MoveNext again on completion; until then the window
                            // stays busy.
                            if (!taskAwaiter.IsCompleted)
                            {
                                num = (this.State = 0);
                                this.awaiter = taskAwaiter;
                                this.Builder.AwaitUnsafeOnCompleted<System.Runtime.CompilerServices.TaskAwaiter, LoadFileAsyncState>(ref taskAwaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            // Resumed path: take back the stored awaiter and clear the field.
                            taskAwaiter = this.awaiter;
                            this.awaiter = default(System.Runtime.CompilerServices.TaskAwaiter);
                            num = (this.State = -1);
                        }
                        // Rethrows any exception from ReadBuilding into the catch below, so
                        // nothing after this line runs for a failed read.
                        taskAwaiter.GetResult();
                        // InitMe runs before any history index below is read, so those fields see
                        // the state it leaves.
                        owner.InitMe();
                        // currOfDrawed and currAutoSaved both take the index as it stands before
                        // the stop point is added.
                        owner.currOfDrawed = WinMain.building.GetPropertyContext().GetHistoryIndex();
                        owner.currAutoSaved = WinMain.building.GetPropertyContext().GetHistoryIndex();
                        WinMain.building.GetPropertyContext().AddStopPoint(StringDecoder.GetString(994795708));
                        owner.FileCurr = new System.IO.FileInfo(this.worker.FilePath);
                        // currSaved is read after AddStopPoint, so it reflects any index change
                        // made by that call, unlike the two fields above.
                        owner.currSaved = WinMain.building.GetPropertyContext().GetHistoryIndex();
                        // The opened model's first auto-save snapshot (tryToRunEtab, with the file).
                        owner.tryToRunEtab(owner.FileCurr);
                    }
                    catch (System.Exception)
                    {
                        // Any failure in reading or initialising is reported in a dialog whose
                        // texts come from StringDecoder; the exception itself is not shown.
                        // Execution then falls through so the window is re-enabled.
                        Activation.ErrorDialog.ShowError(StringDecoder.GetString(994795697), StringDecoder.GetString(994796480));
                    }
                    // Reached on success and after a handled failure.
                    owner.busyIndicator.IsBusy = false;
                    owner.IsEnabled = true;
                }
                catch (System.Exception i)
                {
                    // Only exceptions thrown outside the inner try, such as while creating the
                    // loader or toggling the indicator, reach here and fault the Task.
                    this.State = -2;
                    this.worker = null;
                    this.Builder.SetException(i);
                    return;
                }
                // Normal completion: mark finished, release the loader and complete the Task.
                this.State = -2;
                this.worker = null;
                this.Builder.SetResult();
            }

            /// <summary>
            /// Lets the builder pass the boxed machine back to itself, as IAsyncStateMachine
            /// requires.
            /// </summary>
            [System.Diagnostics.DebuggerHidden()]
            void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine b)
            {
                this.Builder.SetStateMachine(b);
            }
        }

        /// <summary>
        /// Couples the window with four delegate fields and offers per-element tests over frame
        /// tuples. Three of the tests build a small context object holding this request and the
        /// tuple; that object's method then scans the owner's data.
        /// </summary>
        private sealed class AnalysisRequest
        {
            
            // Fields
            public WinMain Owner;
            public bool IsFiltered;
            public Func<ValueTuple<ValueTuple<FramePlanItem, NodeMerger>, bool, ValueTuple<double, double, double>>, bool> Predicate;
            public Func<ValueTuple<ValueTuple<FramePlanItem, NodeMerger>, bool, ValueTuple<double, double, double>>, ValueTuple<ValueTuple<ValueTuple<FramePlanItem, NodeMerger>, bool, ValueTuple<double, double, double>>, ValueTuple<SectionProperty, double, double, double>>> Transform;
            public Func<ValueTuple<ValueTuple<FramePlanItem, NodeMerger>, bool, ValueTuple<double, double, double>>, bool> Rule;
            public Func<System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>>, bool> Condition;

            // Methods
            internal bool IsCoincidentPair(ValueTuple<string, string, int, SChord, string, double, string, ValueTuple<string>> b)
            {
                // True when Owner.IsConc accepts the fifth item and the chord's start and end have
                // exactly equal X and equal Y. A start of (2, 3) and an end of (2, 3) pass; (2, 3)
                // and (2, 3.0001) fail, since no tolerance applies.
                return this.Owner.IsConc(b.Item5) && b.Item4.GetStartPoint().X == b.Item4.GetEndPoint().X && b.Item4.GetStartPoint().Y == b.Item4.GetEndPoint().Y;
            }

            internal bool HasMatchingEtabsEntry(ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>> b)
            {
                // The context object carries this request and the tuple, so its MatchesPier can
                // see both while Any scans.
                EntityFilterContext e = new EntityFilterContext();
                e.Owner = this;
                e.PierInfo = b;
                // The IsColumn and ColumnDesign checks short-circuit first, so the segment scan
                // runs only for column elements with that section type. The result is whether any
                // segment satisfies MatchesPier.
                return e.PierInfo.Item1.Item1.IsColumn() && e.PierInfo.Item1.Item1.GetSection() is ColumnDesign && this.Owner.EtabsData.Segments.Any<ValueTuple<string, int, double, string, double, double, string, ValueTuple<double, string, double, string, string>>>(new Func<ValueTuple<string, int, double, string, double, double, string, ValueTuple<double, string, double, string, string>>, bool>(e.MatchesPier));
            }

            internal ValueTuple<System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>>, System.ValueTuple<SectionProperty, double, double, double>> AttachFcInfo(System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>> b)
            {
                // Pairs the input tuple unchanged with the element's section, SectionWidth,
                // SectionHeight and the value Owner.GetFc returns for that section.
                return new ValueTuple<ValueTuple<ValueTuple<FramePlanItem, NodeMerger>, bool, ValueTuple<double, double, double>>, ValueTuple<SectionProperty, double, double, double>>(b, new ValueTuple<SectionProperty, double, double, double>(b.Item1.Item1.GetSection(), b.Item1.Item1.SectionWidth, b.Item1.Item1.SectionHeight, this.Owner.GetFc(b.Item1.Item1.GetSection())));
            }

            internal bool HasLinkedEntry(ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>> b)
            {
                // Same pattern for beams: IsBeam and a BeamSection are required before the pieces
                // are scanned with ArcContext.MatchesBeam.
                ArcContext e = new ArcContext();
                e.abcd = this;
                e.abcc = b;
                return e.abcc.Item1.Item1.IsBeam() && e.abcc.Item1.Item1.GetSection() is BeamSection && this.Owner.EtabsData.Pieces.Any<ValueTuple<string, double, string, double, string, double, string, ValueTuple<double, string, double, string, double, string, string>>>(new Func<ValueTuple<string, double, string, double, string, double, string, ValueTuple<double, string, double, string, double, string, string>>, bool>(e.MatchesBeam));
            }

            internal bool HasPendingEntry(ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>> b)
            {
                // Same gate as HasLinkedEntry; only the per-piece test differs, here
                // AttributeMatchFilter.MatchesAttribute.
                AttributeMatchFilter e = new AttributeMatchFilter();
                e.Context = this;
                e.Source = b;
                return e.Source.Item1.Item1.IsBeam() && e.Source.Item1.Item1.GetSection() is BeamSection && this.Owner.EtabsData.Pieces.Any<ValueTuple<string, double, string, double, string, double, string, ValueTuple<double, string, double, string, double, string, string>>>(new Func<ValueTuple<string, double, string, double, string, double, string, ValueTuple<double, string, double, string, double, string, string>>, bool>(e.MatchesAttribute));
            }
        }

        private sealed class NameMatcher2
        {
            
            // Fields
            public string Name;

            // Methods
            internal bool MatchesName(FrameSectionData b)
            {
                // Exact, case-sensitive comparison of section names.
                return b.GetName() == this.Name;
            }
        }

        /// <summary>
        /// Holds one column section and tests catalogue entries against it: the dictionary entry
        /// whose value equals it, the material entry by name, and rebar entries by diameter or
        /// spacing.
        /// </summary>
        private sealed class ColumnFrame
        {
            
            // Fields
            public ColumnSection Section;

            // Methods
            internal bool MatchesPair(KeyValuePair<SectionProperty, ColumnSection> b)
            {
                // Calls Equals on each entry's value with the section as argument; a null value
                // throws NullReferenceException.
                return b.Value.Equals((object)this.Section);
            }

            internal bool MatchesHash(ConvertedValue b)
            {
                // Case-sensitive match of the entry name against the section's material name.
                return b.ReadName() == this.Section.GetMaterialName();
            }

            internal bool MatchesFirstValue(KeyValuePair<Rebar, ValueTuple<double, MaterialData>> b)
            {
                // Rebar entries are matched by the double in their value tuple with exact
                // equality: a stored 16.0 matches 16.0 but not 16.0000001.
                return b.Value.Item1 == this.Section.GetRebarDiameter();
            }

            internal bool MatchesSecondValue(KeyValuePair<Rebar, ValueTuple<double, MaterialData>> b)
            {
                // Same test against the corner bar diameter.
                return b.Value.Item1 == this.Section.GetCornerRebarDiameter();
            }

            internal bool MatchesThirdValue(KeyValuePair<Rebar, ValueTuple<double, MaterialData>> b)
            {
                // ClearSpacing is compared with the same double that the diameter tests use.
                return b.Value.Item1 == this.Section.ClearSpacing;
            }
        }

        private sealed class TupleNameFilter
        {
            
            // Fields
            public ValueTuple<string, string, string, string, string, double, double, System.ValueTuple<double>> Record;

            // Methods
            internal bool MatchesPrimaryName(ValueTuple<string, string> b)
            {
                // A pair matches when its first item equals the record's second item, not its
                // first.
                return b.Item1 == this.Record.Item2;
            }
        }

        /// <summary>
        /// Matches records against the Note and Title of Target.
        /// </summary>
        private sealed class NamePairMatcher
        {
            
            // Fields
            public SectionCalcReport Target;
            public Func<ValueTuple<string, string, string, string, string, double, double, ValueTuple<double, double, double, double>>, bool> Filter;

            // Methods
            internal bool MatchesNames(ValueTuple<string, string, string, string, int, SChord, double, ValueTuple<double, double, List<ValueTuple<string, string>>>> b)
            {
                // Both fields are compared case-insensitively by lowering each side: Note "C1"
                // with Title "Story A" matches ("c1", "STORY a").
                return b.Item1.ToLower() == this.Target.Note.ToLower() && b.Item2.ToLower() == this.Target.Title.ToLower();
            }

            /// <summary>
            /// Unlike MatchesNames, Item1 must equal Note exactly, including case; only Title
            /// ignores case. Note "C1" does not match "c1" here.
            /// </summary>
            internal bool MatchesPrefixed(ValueTuple<string, string, string, string, string, double, double, ValueTuple<double, double, double, double>> b)
            {
                return b.Item1 == this.Target.Note && b.Item2.ToLower() == this.Target.Title.ToLower();
            }
        }

        /// <summary>
        /// Vertical snap line at a fixed x. A point is near when its horizontal distance is below
        /// SnapDistance, and projecting a point keeps its y.
        /// </summary>
        internal sealed class VerticalLine : LineShape
        {
            
            // Fields
            private double x;

            // Constructors
            public VerticalLine(double b)
            {
                this.x = b;
                // The drawn segment runs from y = −1000 to 1000, but the snap tests below ignore
                // it and apply at any y.
                this.Segment = new devDept.Geometry.Segment2D(b, -1000, b, 1000);
            }

            // Methods
            internal override bool IsNear(double b, double e)
            {
                // The second coordinate is ignored. With x = 10 and SnapDistance 5, (13, 500) is
                // near; (15, 0) is not, because the test is strict.
                return System.Math.Abs(b - this.x) < GeometryBase.SnapDistance;
            }

            internal override bool IsCompatible(GeometryBase b)
            {
                // A vertical line reports no compatibility with any shape.
                return false;
            }

            internal override ValueTuple<double, double> ProjectPoint(double b, double e)
            {
                // Snaps horizontally only: (13, 500) projects to (10, 500).
                return new ValueTuple<double, double>(this.x, e);
            }

            internal override bool IsClosed()
            {
                // Always open; there is no area to enclose.
                return false;
            }

            internal override void Reset()
            {
            }
        }

        private sealed class LayerNameMatcher2
        {
            
            // Fields
            public devDept.Eyeshot.Layer TargetLayer;

            // Methods
            internal bool MatchesLayerName(devDept.Eyeshot.Layer b)
            {
                // Layer names are compared exactly, so "Beams" and "beams" are different layers.
                return b.Name == this.TargetLayer.Name;
            }
        }

        private sealed class ColumnEntryMatcher
        {
            
            // Fields
            public KeyValuePair<SectionProperty, ColumnSection> Pair;

            // Methods
            internal bool MatchesPairKey(FrameSectionData b)
            {
                // Matches section data whose name equals the key's ReadName; the ColumnSection
                // value is not consulted.
                return b.GetName() == this.Pair.Key.ReadName();
            }
        }

        private sealed class ObjectArgMatcher
        {
            
            // Fields
            public object[] Arguments;

            // Methods
            internal bool MatchesFirstArgument(ContourPath b)
            {
                // Arguments[0] is typed object, so == is a reference comparison. The array must
                // hold at least one element, or indexing throws.
                return b.GetContour() == this.Arguments[0];
            }
        }

        private sealed class ObjectIdentityMatcher
        {
            
            // Fields
            public ExportSource Target;

            // Methods
            internal bool MatchesTarget(ExportSource b)
            {
                // Compares each candidate with the single stored target using ExportSource's ==.
                return b == this.Target;
            }
        }

        private sealed class EntityRefMatcher
        {
            
            // Fields
            public BuildingElement Target;

            // Methods
            internal bool MatchesTarget(StoryInfo b)
            {
                return b.GetOwnerNode() == (object)this.Target;
            }
        }
        /// <summary>
        /// Zips the folder holding the current language file into an archive the user names. There
        /// is no await, so one MoveNext call runs the whole body.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct SaveZipAsync : System.Runtime.CompilerServices.IAsyncStateMachine
        {
            
            public int State;

            /// <summary>
            /// Void builder: a fault passed to SetException is raised on the current
            /// synchronization context rather than returned to a caller.
            /// </summary>
            public System.Runtime.CompilerServices.AsyncVoidMethodBuilder Builder;

            void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                try
                {
                    Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
                    // The dialog filter is assembled from three decoded pieces with case changes
                    // applied.
                    dialog.Filter = StringDecoder.GetString(994796246).ToUpper() + StringDecoder.GetString(994796239) + StringDecoder.GetString(994796264).ToLower();
                    dialog.AddExtension = true;
                    dialog.CheckPathExists = true;
                    bool? flag = dialog.ShowDialog();
                    // ShowDialog yields true only when the user confirmed a file name; cancelling
                    // skips the zip.
                    if (flag.Value)
                    {
                        // The user has already confirmed the overwrite prompt, so an existing
                        // archive at the chosen path is replaced.
                        if (System.IO.File.Exists(dialog.FileName))
                        {
                            // ZipFile.CreateFromDirectory throws IOException if the destination
                            // exists, so the old file must go first.
                            System.IO.File.Delete(dialog.FileName);
                        }
                        // Archives the directory of curr_Language.path at fastest compression.
                        // includeBaseDirectory true puts that folder's own name at the archive
                        // root, so a folder named Lang yields entries under Lang/.
                        System.IO.Compression.ZipFile.CreateFromDirectory(new System.IO.FileInfo(WinMain.curr_Language.path).Directory.FullName, dialog.FileName, System.IO.Compression.CompressionLevel.Fastest, true);
                    }
                }
                catch(System.Exception i)
                {
                    State = -2;
                    Builder.SetException(i);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            [System.Diagnostics.DebuggerHidden()]
            void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine b)
            {
                this.Builder.SetStateMachine(b);
            }
        }

        private sealed class ArcFilter
        {
            
            // Fields
            public devDept.Eyeshot.Entities.Arc TargetArc;

            // Methods
            internal bool MatchesArcLayer(devDept.Eyeshot.Layer b)
            {
                return b.Name == this.TargetArc.LayerName;
            }
        }

        private sealed class EntityIdMatcher
        {
            
            // Fields
            public BuildingElement Target;

            // Methods
            internal bool MatchesTarget(StoryInfo b)
            {
                return b.GetOwnerNode() == (object)this.Target;
            }
        }

        private sealed class EntityKeyMatcher
        {
            
            // Fields
            public BuildingElement Target;

            // Methods
            internal bool MatchesTarget(StoryInfo b)
            {
                return b.GetOwnerNode() == (object)this.Target;
            }
        }
        /// <summary>
        /// Shows the data item editor modally over the main window. There is no await, so the body
        /// finishes inside one MoveNext once the dialog closes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct ShowEditorAsync : System.Runtime.CompilerServices.IAsyncStateMachine
        {
            
            public int State;

            public System.Runtime.CompilerServices.AsyncVoidMethodBuilder Builder;

            public WinMain Owner;

            void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                WinMain owner = this.Owner;
                try
                {
                    // The static WinMain.editor is handed to the window's constructor.
                    global::App.Views.DataItemEditorWindow editor = new global::App.Views.DataItemEditorWindow(WinMain.editor);
                    // Setting Owner keeps the dialog above the main window while it is open.
                    editor.Owner = owner;
                    editor.ShowDialog();
                }
                catch(System.Exception i)
                {
                    State = -2;
                    Builder.SetException(i);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            [System.Diagnostics.DebuggerHidden()]
            void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine b)
            {
                this.Builder.SetStateMachine(b);
            }
        }

        /// <summary>
        /// Beam counterpart of ColumnFrame without the corner-bar test; its section is still typed
        /// ColumnSection.
        /// </summary>
        private sealed class BeamFrame
        {
            
            // Fields
            public ColumnSection Section;

            // Methods
            internal bool MatchesPair(KeyValuePair<SectionProperty, ColumnSection> b)
            {
                // Uses the Equals of the entry value with the section as argument, as in
                // ColumnFrame.
                return b.Value.Equals(this.Section);
            }

            internal bool MatchesHash(ConvertedValue b)
            {
                return b.ReadName() == this.Section.GetMaterialName();
            }

            internal bool MatchesFirstValue(KeyValuePair<Rebar, ValueTuple<double, MaterialData>> b)
            {
                return b.Value.Item1 == this.Section.GetRebarDiameter();
            }

            internal bool MatchesSecondValue(KeyValuePair<Rebar, ValueTuple<double, MaterialData>> b)
            {
                // Spacing is compared exactly with the same tuple double used for the diameter.
                return b.Value.Item1 == this.Section.ClearSpacing;
            }
        }

        private sealed class TextFilter
        {
            
            // Fields
            public devDept.Eyeshot.Entities.Text TargetText;

            // Methods
            internal bool MatchesTextLayer(devDept.Eyeshot.Layer b)
            {
                // Finds the layer whose name equals the text entity's layer name,
                // case-sensitively.
                return b.Name == this.TargetText.LayerName;
            }

            internal bool MatchesTextStyle(devDept.Eyeshot.TextStyle b)
            {
                // Finds the text style by the entity's style name, case-sensitively.
                return b.Name == this.TargetText.StyleName;
            }
        }

        private sealed class GroupRecord
        {
            
            // Fields
            public string Prefix;
            public GroupNameFilter Context;

            // Methods
            internal bool MatchesPrefixedName(ValueTuple<string, string, List<string>, List<ValueTuple<string, string, string, string>>, string> b)
            {
                // The expected name is Prefix followed by Context.Owner.Count, read at call time:
                // Prefix "G" and Count 3 give "G3", which is compared with Item2 case-sensitively.
                return b.Item2 == this.Prefix + this.Context.Owner.Count.ToString();
            }
        }

        private sealed class PointMatcher2
        {
            
            // Fields
            public devDept.Geometry.Point3D Point;

            // Methods
            internal bool MatchesPoint(KeyValuePair<string, ValueTuple<bool, devDept.Geometry.Point3D, string, string>> b)
            {
                // X and Y, read through Point2D, and Z must all be exactly equal. There is no
                // tolerance, so points reached by separate arithmetic can fail to match.
                return ((devDept.Geometry.Point2D)b.Value.Item2).X == ((devDept.Geometry.Point2D)this.Point).X && ((devDept.Geometry.Point2D)b.Value.Item2).Y == ((devDept.Geometry.Point2D)this.Point).Y && b.Value.Item2.Z == this.Point.Z;
            }
        }

        /// <summary>
        /// Keeps DynamicValue items whose first two points both lie in the inclusive rectangle.
        /// </summary>
        private sealed class BoundingBoxFilter
        {
            
            // Fields
            public double MinX;
            public double MaxX;
            public double MinY;
            public double MaxY;

            // Methods
            internal bool IsInBounds(DynamicValue b)
            {
                // Needs at least two points. With bounds 0..10 in both axes, (0, 5) and (10, 10)
                // pass because edges count, while (0, 5) and (10.5, 5) fail. Any further points
                // are ignored.
                return ((devDept.Geometry.Point2D)b.GetPointList()[0]).X >= this.MinX && ((devDept.Geometry.Point2D)b.GetPointList()[0]).X <= this.MaxX && ((devDept.Geometry.Point2D)b.GetPointList()[0]).Y >= this.MinY && ((devDept.Geometry.Point2D)b.GetPointList()[0]).Y <= this.MaxY && (((devDept.Geometry.Point2D)b.GetPointList()[1]).X >= this.MinX && ((devDept.Geometry.Point2D)b.GetPointList()[1]).X <= this.MaxX && ((devDept.Geometry.Point2D)b.GetPointList()[1]).Y >= this.MinY && ((devDept.Geometry.Point2D)b.GetPointList()[1]).Y <= this.MaxY);
            }
        }
        /// <summary>
        /// Runs SaveOnClick unless a save is already in progress, then clears the busy state.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct WaitForSaveAsync : System.Runtime.CompilerServices.IAsyncStateMachine
        {
            
            public int State;

            public System.Runtime.CompilerServices.AsyncVoidMethodBuilder Builder;

            public WinMain Owner;

            /// <summary>
            /// Sender and EventArgs are forwarded unchanged to SaveOnClick.
            /// </summary>
            public object Sender;

            public System.Windows.RoutedEventArgs EventArgs;

            private System.Runtime.CompilerServices.TaskAwaiter awaiter;

            void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                int num = this.State;
                WinMain owner = this.Owner;
                try
                {
                    // Entered when resuming (state 0) or when the owner is not saving. IsSaving is
                    // checked only on first entry; if it is true, the machine completes without
                    // saving or touching the indicator.
                    if (num == 0 || !owner.IsSaving)
                    {
                        System.Runtime.CompilerServices.TaskAwaiter taskAwaiter;
                        if (num != 0)
                        {
                            // If the save task is still running, store the awaiter and suspend;
                            // MoveNext resumes with state 0.
                            taskAwaiter = owner.SaveOnClick(this.Sender, this.EventArgs).GetAwaiter();
                            if (!taskAwaiter.IsCompleted)
                            {
                                num = (this.State = 0);
                                this.awaiter = taskAwaiter;
                                this.Builder.AwaitUnsafeOnCompleted<System.Runtime.CompilerServices.TaskAwaiter, WaitForSaveAsync>(ref taskAwaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            taskAwaiter = this.awaiter;
                            this.awaiter = default(System.Runtime.CompilerServices.TaskAwaiter);
                            num = (this.State = -1);
                        }
                        taskAwaiter.GetResult();
                        // Reached only after the save task has finished, so the window stays
                        // disabled for the whole save.
                        owner.busyIndicator.IsBusy = false;
                        owner.IsEnabled = true;
                    }
                }
                catch(System.Exception i)
                {
                    State = -2;
                    Builder.SetException(i);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            [System.Diagnostics.DebuggerHidden()]
            void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine b)
            {
                this.Builder.SetStateMachine(b);
            }
        }

        private sealed class LayerByNameMatcher
        {
            
            // Fields
            public devDept.Eyeshot.Layer TargetLayer;

            // Methods
            internal bool MatchesLayerName(devDept.Eyeshot.Layer b)
            {
                return b.Name == this.TargetLayer.Name;
            }
        }

        /// <summary>
        /// Compares a level's text with a value fetched from Session; the C# runtime binder picks
        /// the equality at run time.
        /// </summary>
        private sealed class DynamicEqualityCheck
        {
            
            // Fields
            public CalcerColumns Session;

            // Methods
            internal bool MatchesByDynamicBinding(BuildingLevel b)
            {
                // The conversion-to-bool call site is created once and cached in a static field on
                // WinMain.DoubleCallSites, so later calls reuse its binding cache.
                if (WinMain.DoubleCallSites.GetBoolCallSite == null)
                {
                    WinMain.DoubleCallSites.GetBoolCallSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(bool), typeof(WinMain)));
                }
                Func<System.Runtime.CompilerServices.CallSite, object, bool> convert = WinMain.DoubleCallSites.GetBoolCallSite.Target;
                System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>> convertSite = WinMain.DoubleCallSites.GetBoolCallSite;
                // The second cached site binds an Equal operation: the left operand keeps its
                // compile-time type string, and the right is bound by the runtime type of the
                // fetched value.
                if (WinMain.DoubleCallSites.SetStringCallSite == null)
                {
                    WinMain.DoubleCallSites.SetStringCallSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, string, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.BinaryOperation(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, System.Linq.Expressions.ExpressionType.Equal, typeof(WinMain), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[]
                    {
                        Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, null),
                        Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null)
                    }));
                }
                // The text from ToString is compared with
                // Session.GetValue(PanelCalcer.NameLiteral), and the dynamic result is converted
                // to bool. When the fetched value is a string, this is ordinary string equality.
                return convert(convertSite, WinMain.DoubleCallSites.SetStringCallSite.Target(WinMain.DoubleCallSites.SetStringCallSite, b.ToString(), this.Session.GetValue(PanelCalcer.NameLiteral)));
            }
        }

        private sealed class ItemMatcher
        {
            
            // Fields
            public object Target;

            // Methods
            internal bool MatchesTarget(StructuralMember b)
            {
                // Target is typed object, so == is a reference comparison: an equal but separate
                // key instance does not match.
                return b.GetPrimaryKey() == this.Target;
            }

            internal bool MatchesTargetCopy(StructuralMember b)
            {
                return b.GetPrimaryKey() == this.Target;
            }
        }

        private sealed class ElevationMatcher
        {
            
            // Fields
            public double Elevation;

            // Methods
            internal bool MatchesElevation(ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> b)
            {
                // Exact double equality on Z: a stored 3.0 matches 3.0 but not a computed
                // 2.9999999999.
                return b.Item1.Z == this.Elevation;
            }

            /// <summary>
            /// MatchesElevationB, C and D repeat the same exact Z test.
            /// </summary>
            internal bool MatchesElevationB(ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> b)
            {
                return b.Item1.Z == this.Elevation;
            }

            internal bool MatchesElevationC(ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> b)
            {
                return b.Item1.Z == this.Elevation;
            }

            internal bool MatchesElevationD(ValueTuple<devDept.Geometry.Point3D, PlacementCalcer> b)
            {
                return b.Item1.Z == this.Elevation;
            }
        }
    }
}
