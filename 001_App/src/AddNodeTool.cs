/*
 * Adds structural nodes to a building model. It runs either at picked points or along a chosen set
 * of lines, and gives each new node the restraint held in Settings. An entry command (AddNewNode
 * or AddNewNodeMagic) resets the tool and saves the current selection. In point mode, each
 * PointTwoD click adds nodes at the picked position shifted by the X/Y offsets. In line mode, Ok
 * adds one node per chosen line, using that line's own coordinates. Cancel restores the saved
 * selection, and the property panel is rebuilt lazily from fields the commands reset.
 */
using PrilaFens;
using System;
using System.Collections.Generic;
using System.Linq;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using Dialogs;

internal sealed class AddNodeTool : ToolBase {
/// <summary>
/// Cached panel items; setting this to null makes the next GetItems call rebuild the list.
/// </summary>
private List<IPropertyItem> lastPropertyItems;
internal RestraintSettings Settings;
/// <summary>
/// The lines picked by AddNewNodeMagic. Null means point mode, which makes PointTwoD active and
/// shows X/Y in the panel instead of the boolean setting.
/// </summary>
private Physic[] selectdLines;
/// <summary>
/// Offset added to the picked point's width coordinate; Y is added to its height coordinate.
/// </summary>
private DoubleValueItem X = new DoubleValueItem(0d, AnnotationToolCommand.Length);
private DoubleValueItem Y = new DoubleValueItem(0d, AnnotationToolCommand.Length);
internal AddNodeTool(ToolContext b) : base(b, b.GetRT())
{
}

public override string ToString()
{
return StringDecoder.GetString(994766020);
}

/// <summary>
/// Clears the mode, cache and saved selection, then rebuilds Settings before Refresh so the panel
/// binds to the new object.
/// </summary>
internal override void ResetState()
{
string tag=string.Empty;
selectdLines=null;
lastPropertyItems=null;
SavedSelection=null;
X.ValueDouble=0.0d;
Y.ValueDouble=0.0d;
// The restraint named NodeNameText is preferred. If none matches, the first restraint is used, and
// First throws when the drawing has no restraints.
tag=ComEleNode.NodeNameText;
DynamicResult11 lineDataForUI = (GetLayout() as StopLayout).GetDrawing().Restraints.FirstOrDefault((DynamicResult11 r) => (r.GetName() == tag));
if (lineDataForUI==null) {
lineDataForUI=((GetLayout() as StopLayout).GetDrawing().Restraints.First());
}
Settings=new RestraintSettings(lineDataForUI);
Refresh();
}

/// <summary>
/// The full command set: the two entry commands plus the in-tool commands.
/// </summary>
internal override IEnumerable<System.Windows.Input.ICommand> GetCommands() => new System.Windows.Input.ICommand[] {ComEleNode.AddNewNode, ComEleNode.AddNewNodeMagic, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick};

/// <summary>
/// Built once per cache cycle. Because selectdLines decides which rows appear, the cache must be
/// cleared whenever the mode changes.
/// </summary>
internal override IEnumerable<IPropertyItem> GetItems() {
if (lastPropertyItems==null) {
lastPropertyItems=new List<IPropertyItem>();
lastPropertyItems.Add(new PropertyItem2(DrawMode.Draw));
lastPropertyItems.Add(new KeyedPropertyItem(StringDecoder.GetString(994776841), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994766036)), StringDecoder.GetString(994776841), StringDecoder.GetString(994776841), StringDecoder.GetString(994776841), default(ValueTuple<bool, byte, byte, byte, byte>?)), Settings, StringDecoder.GetString(994776841), typeof(DynamicResult11), false, true, (GetLayout() as StopLayout).GetDrawing().GetRestraintChoices(), false, StringDecoder.GetString(994812518), false));
if (selectdLines!=null) {
lastPropertyItems.Add(new PropertyItem(StringDecoder.GetString(994765961), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765976)), StringDecoder.GetString(994765961), StringDecoder.GetString(994765961), StringDecoder.GetString(994765961), default(ValueTuple<bool, byte, byte, byte, byte>?)), Settings, StringDecoder.GetString(994776953), typeof(bool), false, true));
}
if (selectdLines==null) {
lastPropertyItems.Add(new PropertyItem(StringDecoder.GetString(994762801), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762952)), StringDecoder.GetString(994762801), StringDecoder.GetString(994762801), StringDecoder.GetString(994802098), default(ValueTuple<bool, byte, byte, byte, byte>?)), X, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
lastPropertyItems.Add(new PropertyItem(StringDecoder.GetString(994763005), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762996)), StringDecoder.GetString(994763005), StringDecoder.GetString(994763005), StringDecoder.GetString(994802098), default(ValueTuple<bool, byte, byte, byte, byte>?)), Y, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
}
lastPropertyItems.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), default(ValueTuple<bool, byte, byte, byte, byte>?)), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, StringDecoder.GetString(994777250)));
lastPropertyItems.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), default(ValueTuple<bool, byte, byte, byte, byte>?)), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, StringDecoder.GetString(994777867)));
}
return lastPropertyItems;
}

/// <summary>
/// Only the entry commands are checked here: AddNewNode needs a StoryInfo parameter and
/// AddNewNodeMagic a non-empty sequence. The in-tool commands are enabled in UpdateCommandState.
/// </summary>
internal override bool CanExecuteCommand(CommandState b) {
if ((b.GetCommand()==ComEleNode.AddNewNode)&&(b.GetCommandParameter() is StoryInfo)) {
return (true);
}
if (b.GetCommand()==ComEleNode.AddNewNodeMagic) {
IEnumerable<object> CommandArguments=b.GetCommandParameter() as IEnumerable<object>;
if ((CommandArguments!=null)&&(CommandArguments.Any<object>())) {
return (true);
}
}
return false;
}

internal override void UpdateCommandState(CommandState b) {
// KeepOpen lets the tool stay active after a click, Ok or Cancel, so nodes can be added
// repeatedly.
if (((((b.GetCommand()==BuildingCommands.PointTwoD)||(b.GetCommand()==CommonCommandsDa.Ok))||(b.GetCommand()==CommonCommandsDa.Cancel))||(b.GetCommand()==CommonCommandsDa.RightClick))) {
b.SetEnabled(true);
b.SetKeepOpen(true);
}
}

internal override CommandResult ExecuteCommand(CommandState b) {
IEnumerator<StoryInfo> enumerator;
IEnumerable<object> enumerable;
List<Physic> lst;
object ob;
SceneObject pu;
int jj;
// ResetState runs before the selection is captured and the lines are stored, so a new invocation
// starts from a clean state.
if (b.GetCommand()==ComEleNode.AddNewNodeMagic) {
ResetState();
SavedSelection=GetRT().CaptureSelection();
enumerable=(b.GetCommandParameter() as IEnumerable<object>);
if (((enumerable!=null)&&(enumerable.Any<object>()))) {
lst=new List<Physic>();
// Keeps only Physic items whose owner is a SceneObject, so the cast in the next lambda cannot
// fail.
Physic[] array=enumerable.Where<object>(new Func<object, bool>(IsLinkedCandidate)).Cast<Physic>().ToArray<Physic>();
enumerator=GetBuilding().ElementRules.GetEnumerator();
try {
while (enumerator.MoveNext()) {
StoryInfo parent=enumerator.Current;
// A line is kept once for each story whose children include its source element. A line outside
// every story is dropped, and one found in two stories appears twice.
IEnumerable<Physic> source=array.Where<Physic>((Physic p) => parent.GetChildrenCache().Contains<object>((p.GetOwner() as SceneObject).GetSourceInfo()));
lst.AddRange(source.ToArray<Physic>());
}
} finally {
if (enumerator!=null) {
enumerator.Dispose();
}
}
selectdLines=lst.ToArray();
}
b.SetEnabled(true);
return CommandResult.Success;
}
if (((b.GetCommand()==ComEleNode.AddNewNode)&&(b.GetCommandParameter() is StoryInfo))) {
ResetState();
SavedSelection=GetRT().CaptureSelection();
b.SetEnabled(true);
return CommandResult.Success;
}
// In line mode a PointTwoD click is ignored and falls through to the final Executed.
if ((b.GetCommand()==BuildingCommands.PointTwoD)) {
ob=b.GetCommandParameter();
if ((ob is ProfileSpec)) {
ProfileSpec yy=(ProfileSpec)ob;
if (selectdLines==null) {
// If the spec's items include its first kind, one node is added per distinct owner node of those
// items. Otherwise a single node goes to the first kind's owner node. For example, width 4.0 with
// X 1.5 places the node at 5.5.
if (((yy.GetItems()!=null)&&(yy.GetItems().Contains<StoryInfo>(yy.GetFirstKind())))) {
foreach (BuildingElement item in yy.GetItems().Select<StoryInfo, BuildingElement>((StoryInfo ff) => ff.GetOwnerNode()).Distinct<BuildingElement>()) {
item.AddNode(item, yy.GetWidth()+X.ValueDouble, yy.GetHeight()+Y.ValueDouble, WinMain.CurrentLevel, 0).SetCalcerLiteral(Annotation.PropertyStyle, false, Settings.Restraint);
}
} else {
yy.GetFirstKind().GetOwnerNode().AddNode(yy.GetFirstKind().GetOwnerNode(), yy.GetWidth()+X.ValueDouble, yy.GetHeight()+Y.ValueDouble, WinMain.CurrentLevel, 0).SetCalcerLiteral(Annotation.PropertyStyle, false, Settings.Restraint);
}
b.SetEnabled(true);
// Forces the panel to rebuild after each placed node.
lastPropertyItems=null;
return CommandResult.Success;
}
}
}
// In point mode selectdLines is null, so Ok only returns Executed.
if ((b.GetCommand()==CommonCommandsDa.Ok)) {
if (((selectdLines!=null)&&(CollectionHelpers.IsNotEmpty<Physic>(selectdLines)))) {
foreach (Physic line in selectdLines) {
pu=line.GetOwner() as SceneObject;
if (pu!=null) {
BuildingElement SelectOne=pu.GetSourceInfo();
// The story whose children contain the line's element supplies the frame for GetX/GetY and the
// base order for AutoStory.
StoryInfo OneStory=SelectOne.GetBuilding().GetCommand().ElementRules.FirstOrDefault<StoryInfo>((StoryInfo j) => j.GetChildrenCache().Contains<object>(SelectOne));
int step=line.GetStoryOffset();
double XData=line.GetX(OneStory, false);
double YData=line.GetY(OneStory, false);
BuildingElement jiedian=SelectOne;
StoryInfo targetStory=OneStory;
BuildingLevel level=line.GetLevel();
jj=step;
// With AutoStory, the offset becomes a story jump: base order 3 with step 2 targets order 5, and
// the node is added there with offset 0. It goes to the element itself if that story contains it,
// otherwise to the story's owner node.
if (Settings.AutoStory) {
targetStory=GetBuilding().ElementRules.FirstOrDefault<StoryInfo>((StoryInfo sd) => sd.GetOrder()==(OneStory.GetOrder()+step));
if (targetStory!=null) {
jiedian=((targetStory.GetChildrenCache().Contains<object>(SelectOne)) ? SelectOne : targetStory.GetOwnerNode());
}
jj=0;
}
// A null target means the base story or the jumped-to story was not found; that line is skipped.
if (targetStory!=null) {
jiedian.AddNode(SelectOne, XData, YData, level, jj).SetCalcerLiteral(Annotation.PropertyStyle, false, Settings.Restraint);
}
}
}
}
b.SetEnabled(true);
return CommandResult.Executed;
}
if ((b.GetCommand() == CommonCommandsDa.RightClick)) {
b.SetEnabled(true);
return CommandResult.Executed;
}
// Puts back the selection saved when the entry command ran; the tool's other state is left
// unchanged.
if ((b.GetCommand()==CommonCommandsDa.Cancel)) {
GetRT().RestoreSelection(SavedSelection);
b.SetEnabled(true);
return CommandResult.Executed;
}
return CommandResult.Executed;
}

/// <summary>
/// Filter used by AddNewNodeMagic.
/// </summary>
private bool IsLinkedCandidate(object b) {
Physic se=b as Physic;
return (se!=null)&&(se.GetOwner() is SceneObject);
}

}
