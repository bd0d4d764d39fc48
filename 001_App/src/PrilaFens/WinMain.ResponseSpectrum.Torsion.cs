/*
 * Links column design results to per-story analysis tables, and holds the small predicate classes
 * and the options-dialog flow used by the main window. UpdateScales walks the story rows in order
 * and matches each one to a design result. It stores a maximum demand ratio on that result's node,
 * and for each pair of stories in a row it also sets X and Y ratios on the earlier story's node.
 * The matcher and threshold classes each keep one captured value, so an instance method can act as
 * a LINQ predicate. The registry loader reads four settings into the program options and shows the
 * options dialog. It writes the edited values back, with lower limits applied, only when the
 * dialog is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Fluent;

using GongSolutions.Wpf.DragDrop;
using devDept.Geometry;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        internal sealed partial class AnchorFinder : GeometryBase
        {
            /// <summary>
            /// Each sample is an X, Y pair with its PlacementCalcer and a flag, and Coordinates
            /// projects the first two items.
            /// </summary>
            private System.Collections.Generic.List<System.ValueTuple<double, double, PlacementCalcer, bool>> Samples;

            private double MinimumValue;

            private double MaximumValue;

            private System.Collections.Generic.List<WinMain.LineShape> Segments = new System.Collections.Generic.List<WinMain.LineShape>();

            private System.Collections.Generic.List<devDept.Geometry.Segment2D> Segments2D = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();

            // The (X, Y) of every sample, the points the cluster was built from.
            internal IEnumerable<(double, double)> Coordinates => Samples.Select(s => (s.Item1, s.Item2));

            /// <summary>
            /// Copies the incoming array into a new list, so later changes to Samples do not touch
            /// the caller's array, and then calls Reset.
            /// </summary>
            public AnchorFinder(System.ValueTuple<double, double, PlacementCalcer, bool>[] b)
            {
                this.Samples = new System.Collections.Generic.List<System.ValueTuple<double, double, PlacementCalcer, bool>>(b);
                this.Reset();
            }

}
private sealed partial class ColumnDesignState
{
/// <summary>
/// Rows are handled in array order, because the ratios for one story are computed only when the
/// next matched story is reached.
/// </summary>
internal void UpdateScales((string, string, int, SChord, string, double, string, string)[] b)
{
WinMain.RowCursor cursor = new WinMain.RowCursor();
cursor.Rows = b;
// These three hold the last row that got a section and non-empty story rows, so skipped rows do
// not break the chain of previous and current stories.
ColumnSection previousSection = null;
NodeMerger previousNode = null;
string previousStoryName = null;
for (cursor.RowIndex = 0; cursor.RowIndex < cursor.Rows.Length; cursor.RowIndex++)
{
WinMain.NameAreaFilter filter = new WinMain.NameAreaFilter();
(FramePlanItem, NodeMerger) entry = this.Results.Where(cursor.MatchesEntityPair).FirstOrDefault();
// FirstOrDefault gives a default tuple when nothing matches, so a null node means the row has no
// design result and is passed over.
if (entry.Item2 != null)
{
// Station starts at zero and stays zero when afuk is filtered.
filter.Station = 0d;
if (!this.Request.IsFiltered)
{
System.Collections.Generic.List<(string, int, double, string, double, double, string, double, string, double, string, string)> modalRows = WinMain.winMainThis.EtabsData.Segments;
// When no analysis segment matches, the row is skipped before any previous-story state is updated.
if (!modalRows.Any(cursor.MatchesRowA))
{
continue;
}
(string, int, double, string, double, double, string, double, string, double, string, string) lastRow = modalRows
.Where(cursor.MatchesRowB)
.Select(WinMain.DelegateCache.Instance.WrapRecordWithLength)
.OrderBy(xx => xx.Item1)
.Select(WinMain.DelegateCache.Instance.UnwrapRecord)
.Last();
// The matching segments are ordered by the wrapped key, and Item3 of the last one becomes the
// station.
filter.Station = lastRow.Item3;
}
// The result is discarded, but First throws when no section row matches, which stops the whole
// update.
WinMain.winMainThis.EtabsData.Sections.Where(cursor.MatchesRowC).First();
ColumnSection section = null;
if (WinMain.MBuilding.FrameDataByEntity.TryGetValue(entry.Item1.GetSection(), out section))
{
filter.FrameName = cursor.Rows[cursor.RowIndex].Item1;
(string, string, double, double, double, double, double, double, double)[] storyRows = WinMain.winMainThis.EtabsData.Sectors.Where(filter.NameEquals).ToArray();
// With no story rows the ratio step is skipped and the previous trackers keep their older values.
if (storyRows.Length != 0)
{
(string, string, double, double, double, double, double, double, double)[] matchingRows = storyRows.Where(filter.ValueEquals).ToArray();
// The value goes on the current node, and the X and Y ratios below go on the previous node.
double value = section.ComputeMaxDemandRatio(matchingRows, storyRows, WinMain.winMainThis.EtabsData, cursor.Rows[cursor.RowIndex].Item1, this.Request.IsFiltered);
entry.Item2.awwu = value;
ColumnSection currentSection = section;
// The first row and any row without an earlier tracked section only store awwu.
if (cursor.RowIndex > 0 && previousSection != null && currentSection != null && WinMain.winMainThis.EtabsData.LayerPlans != null)
{
System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, double>>> storyData = WinMain.winMainThis.EtabsData.LayerPlans;
System.Collections.Generic.Dictionary<string, System.ValueTuple<double, double>> storyForces = WinMain.winMainThis.EtabsData.Angles;
string previousStory = previousStoryName;
string currentStory = cursor.Rows[cursor.RowIndex].Item1;
// Values from both stories are merged and grouped by key. X and Y are summed per key, and the
// smallest sum is taken for each axis.
System.Collections.Generic.Dictionary<object, System.ValueTuple<double, double>> previousValues = WinMain.winMainThis.EtabsData.BuildAngleMap(storyData[previousStory], false, previousSection, true);
System.Collections.Generic.Dictionary<object, System.ValueTuple<double, double>> currentValues = WinMain.winMainThis.EtabsData.BuildAngleMap(storyData[currentStory], true, currentSection, true);
double minX = previousValues.Concat(currentValues).GroupBy(WinMain.DelegateCache.Instance.SelectGroupKey).Select(WinMain.DelegateCache.Instance.SumValueXGroup).Min();
double minY = previousValues.Concat(currentValues).GroupBy(pair => pair.Key).Select(WinMain.DelegateCache.Instance.SumValueYGroup).Min();
// The previous story's force is scaled by 1.2 and divided by the minimum sum, e.g. a force of 100
// with minX 600 gives 120 / 600 = 0.2.
double ratioX = (1.2 * storyForces[previousStory].Item1) / minX;
double ratioY = (1.2 * storyForces[previousStory].Item2) / minY;
previousNode.awwx = ratioX;
previousNode.awwy = ratioY;
}
// Updated only after a successful match, so the next row pairs with this story.
previousSection = section;
previousNode = entry.Item2;
previousStoryName = cursor.Rows[cursor.RowIndex].Item1;
}
}
}
}
}

}
/// <summary>
/// Layers are matched by name only, so two layers with equal names count as the same.
/// </summary>
private sealed class LayerNameMatcher4
{
public devDept.Eyeshot.Layer Layer;
public LayerNameMatcher4()
{
}
internal bool MatchesLayerName(devDept.Eyeshot.Layer b)
{
return b.Name == this.Layer.Name;
}
}
private sealed class NameSearchFilter
{
public string[] Names;
public int Offset;
public int Index;
public System.Func<ColumnSection, bool> Predicate;
public NameSearchFilter()
{
}
/// <summary>
/// Index plus Offset picks the name, and both sides are lower-cased for the comparison. Circular
/// sections never match.
/// </summary>
internal bool MatchesNameIgnoreCase(ColumnSection b)
{
return !b.IsCircular && b.GetName().ToLower() == this.Names[this.Index + this.Offset].ToLower();
}
}
/// <summary>
/// The comparisons are strict below and inclusive at or above, so every value passes exactly one of
/// the first two. The key tests use exact double equality.
/// </summary>
private sealed class ElevationLevel
{
public double Threshold;
public ElevationLevel()
{
}
internal bool IsBelowThreshold(double b)
{
return b < this.Threshold;
}
internal bool IsAtOrAboveThreshold(double b)
{
return b >= this.Threshold;
}
internal bool IsMeasureAtOrAboveThreshold(FrameAnalysis b)
{
return b.GetElevation() >= this.Threshold;
}
internal bool KeyMatchesKy(System.Linq.IGrouping<double, RegionProfile> b)
{
return b.Key == this.Threshold;
}
internal bool KeyMatchesSo(System.Linq.IGrouping<double, HatchFill> b)
{
return b.Key == this.Threshold;
}
internal bool KeyMatchesRr(System.Linq.IGrouping<double, BoundedGeometryItem> b)
{
return b.Key == this.Threshold;
}
internal bool KeyMatchesQu(System.Linq.IGrouping<double, DynamicValue> b)
{
return b.Key == this.Threshold;
}
internal bool KeyMatchesQuAlt(System.Linq.IGrouping<double, DynamicValue> b)
{
return b.Key == this.Threshold;
}
internal bool KeyMatchesElement(System.Linq.IGrouping<double, FramePlanItem> b)
{
return b.Key == this.Threshold;
}
internal bool KeyMatchesElementAlt(System.Linq.IGrouping<double, FramePlanItem> b)
{
return b.Key == this.Threshold;
}
}
private sealed class NamePairMatcher2
{
public string FirstName;
public string SecondName;
public NamePairMatcher2()
{
}
/// <summary>
/// A match needs both items equal, in order, so a pair with swapped names does not match.
/// </summary>
internal bool MatchesNamePair(System.ValueTuple<string, string> b)
{
System.ValueTuple<string, string> pair = b;
string first = this.FirstName;
string second = this.SecondName;
return pair.Item1 == first && pair.Item2 == second;
}
}
private sealed class NameMatcher3
{
public string Name;
public NameMatcher3()
{
}
internal bool MatchesItemName(ItemGroup b)
{
return b.Name == this.Name;
}
}
private sealed class LinePatternMatcher
{
public ReportLine Building2;
public devDept.Eyeshot.Layer Layer;
public LinePatternMatcher()
{
}
/// <summary>
/// The pattern name is compared with the first entry of Building2.parts, which must therefore have
/// at least one element.
/// </summary>
internal bool MatchesLinePattern(devDept.Eyeshot.LinePattern b)
{
return b.Name == this.Building2.parts[0];
}
internal bool MatchesLayer(devDept.Eyeshot.Layer b)
{
return b.Name == this.Layer.Name;
}
}
/// <summary>
/// This state machine finishes in one MoveNext with no awaits, so it always ends with State set to
/// -2.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
private struct RegistrySettingsLoader : System.Runtime.CompilerServices.IAsyncStateMachine
{
public int State;
public System.Runtime.CompilerServices.AsyncVoidMethodBuilder Builder;
public WinMain Window;
void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
{
WinMain window = this.Window;
try
{
// Options are rebuilt when absent or when IsVerified reports true, before the registry values are copied
// into them.
if (window.data_ProgramOptions == null || window.data_ProgramOptions.IsVerified())
{
window.data_ProgramOptions = new ProgramOptions(WinMain.building);
}
int countValue;
int delayValue;
int modeValue;
// When the key is absent Registry.GetValue returns null, and the ?? defaults below cover that case
// for the numeric values. The text value has no such fallback and stays null.
string textValue = (string)Microsoft.Win32.Registry.GetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796258), string.Empty);
countValue = (int)(Microsoft.Win32.Registry.GetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796175), (object)10) ?? 10);
delayValue = (int)(Microsoft.Win32.Registry.GetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796190), (object)1000) ?? 1000);
modeValue = (int)(Microsoft.Win32.Registry.GetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796203), (object)0) ?? 0);
window.data_ProgramOptions.SetCalcerLiteral(ProgramOptions.FolderPath, false, textValue);
window.data_ProgramOptions.SetCalcerLiteral(ProgramOptions.StartupOptionInfo, false, countValue);
window.data_ProgramOptions.SetCalcerLiteral(ProgramOptions.AutoSaveOptionInfo, false, delayValue);
// Mode values other than 0, 1 or 2 leave this option as it already was.
switch (modeValue)
{
case 0:
window.data_ProgramOptions.SetCalcerLiteral(ProgramOptions.FolderPathItemInfo, false, new ModeValue(ModeKind.Full));
break;
case 1:
window.data_ProgramOptions.SetCalcerLiteral(ProgramOptions.FolderPathItemInfo, false, new ModeValue(ModeKind.Partial));
break;
case 2:
window.data_ProgramOptions.SetCalcerLiteral(ProgramOptions.FolderPathItemInfo, false, new ModeValue(ModeKind.None));
break;
}
// The dialog is modal and owned by the window, so the code below runs only after it closes.
global::App.Views.ProgramOptionsWindow dialog = new global::App.Views.ProgramOptionsWindow(window.data_ProgramOptions, string.Empty){Owner = window};
dialog.ShowDialog();
// Nothing is written back to the registry unless the dialog sets Accepted.
if (dialog.Accepted)
{
textValue = window.data_ProgramOptions.GetValue(ProgramOptions.FolderPath);
countValue = (int)window.data_ProgramOptions.GetValue(ProgramOptions.StartupOptionInfo);
delayValue = (int)window.data_ProgramOptions.GetValue(ProgramOptions.AutoSaveOptionInfo);
ModeValue selectedMode = window.data_ProgramOptions.GetValue(ProgramOptions.FolderPathItemInfo);
switch (selectedMode.Kind)
{
case ModeKind.Full:
modeValue = 0;
break;
case ModeKind.Partial:
modeValue = 1;
break;
case ModeKind.None:
modeValue = 2;
break;
}
// The count is raised to at least 1 and the delay to at least 500 before saving, e.g. a delay of
// 200 is written as 500.
if (countValue < 1)
{
countValue = 1;
}
if (delayValue < 500)
{
delayValue = 500;
}
Microsoft.Win32.Registry.SetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796258), textValue, Microsoft.Win32.RegistryValueKind.String);
Microsoft.Win32.Registry.SetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796175), countValue);
Microsoft.Win32.Registry.SetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796203), modeValue);
Microsoft.Win32.Registry.SetValue(global::App.Views.UIChanger.GetFourthLabel(), StringDecoder.GetString(994796190), delayValue);
// The auto-save timer is reset only after the new values are written.
window.ResetAutoSaveTimer();
}
}
catch (System.Exception ex)
{
// Any exception is passed to the builder instead of being rethrown from MoveNext.
this.State = -2;
this.Builder.SetException(ex);
return;
}
this.State = -2;
this.Builder.SetResult();
}
[System.Diagnostics.DebuggerHidden]
void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine b)
{
this.Builder.SetStateMachine(b);
}
}

}
}
