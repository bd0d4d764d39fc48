/*
 * Builds an uplift report with one row per load combination. The constructor turns the model's
 * polylines into a footprint region set and adds one grid row per named grid entry. RunAnalysis
 * reads a results table for the selected combinations and stores each record in modelData.Lengths,
 * keyed by X, Y and combination. It then samples a coarse grid over the model points, snaps each
 * covered sample to its nearest result point, and works out per-combination averages, minima and a
 * share of values. ResultsGrid_SelectionChanged then summarises the selected rows in the text
 * fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Point = devDept.Geometry.Point3D;
namespace App.Views {
public sealed partial class UpliftReportWindow : Fluent.RibbonWindow {
private AnnotationToolCommand annotationTool;
private ModelData2 modelData;
private CSiAPIv1.cSapModel sapModel;
private ObservableCollection<LoadCaseResult> rows = new ObservableCollection<LoadCaseResult>();
/// <summary>
/// Footprint used by every RegionCoverage call: the union of polylines whose Item2 is false, minus
/// the union of those whose Item2 is true.
/// </summary>
private Region[] regions;
internal UpliftReportWindow(AnnotationToolCommand tool,ModelData2 data, CSiAPIv1.cSapModel model) {
this.annotationTool = tool;
this.modelData = data;
this.sapModel = model;
regions=(AnnotationToolCommand.UnionRegions(data.Polylines.Where(c=> (c.Item2 == false)).Select(a=> AnnotationToolCommand.CreateRegion(a.Item3,0.5,false,false,false)),0.00001,false)).ToArray();
Region[] r2=(AnnotationToolCommand.UnionRegions(data.Polylines.Where(c=> c.Item2).Select(a=> AnnotationToolCommand.CreateRegion(a.Item3,0.5,false,false,false)),0.00001,false)).ToArray();
// Because the subtraction comes last, a point inside a true-flagged outline counts as uncovered
// even where a false-flagged outline also encloses it.
regions=AnnotationToolCommand.SubtractRegions(regions,r2,0.5,true).ToArray();
this.InitializeComponent();
// Natural ordering puts a key such as A2 before A10, which plain string ordering would reverse.
foreach(KeyValuePair<string,Column> kv in data.Grids.OrderBy(a=>a.Key,new NaturalOrderComparer<string>())) {
this.rows.Add(new LoadCaseResult(kv.Key,StringDecoder.GetString(994814044),StringDecoder.GetString(994829768),StringDecoder.GetString(994829768), kv.Value.FormatLoadCases()));
}
ResultsGrid.ItemsSource=rows;
}
private void RunButton_Click(object sender, RoutedEventArgs e) {
RunAnalysis();
}
internal void RunAnalysis() {
// Coordinates are multiplied by @as and values divided by its square, so at 1 both stay unchanged.
double @as=1;
string[] l=new string[] {};
// The pattern and case lists are empty, so the fetched table is limited to the combinations of the
// selected grid rows.
sapModel.DatabaseTables.SetLoadPatternsSelectedForDisplay(ref l);
string[] l2=new string[] {};
sapModel.DatabaseTables.SetLoadCasesSelectedForDisplay(ref l2);
List<string> lc=new List<string>();
foreach(LoadCaseResult r in ResultsGrid.SelectedItems){
lc.Add(r.LoadCombination);
}
string[] l3=lc.ToArray();
sapModel.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref l3);
string[] fieldKeyList=null;
string groupName=StringDecoder.GetString(994814032);
int tableVersion=0;
string[] FieldsKeysIncluded=new string[] {};
int NumberRecords=0;
string[] TableData=new string[] {};
int HITOP=0,stpos=0,ComboPos=0,ElemOptPos=0; NumberRecords=0;
// The table comes back flat, as NumberRecords records of itemCount fields each, in
// FieldsKeysIncluded order. A nonzero return skips parsing, but the aggregation below still runs
// on whatever Lengths already holds.
if(sapModel.DatabaseTables.GetTableForDisplayArray(StringDecoder.GetString(994814058),ref fieldKeyList,groupName,ref tableVersion,ref FieldsKeysIncluded,ref NumberRecords,ref TableData)==0){
int itemCount=FieldsKeysIncluded.Length;
int i,m;
// The column indices start at 0, so a field key that is not found reads column 0.
for(i=0;i<itemCount;i++){
string Astrs=FieldsKeysIncluded[i];
if(Astrs==StringDecoder.GetString(994814065)){
HITOP=i;
}
else if(Astrs==StringDecoder.GetString(994813959)){
stpos=i;
}
else if(Astrs==StringDecoder.GetString(994813973)){
ComboPos=i;
}
else if(Astrs==StringDecoder.GetString(994813988)){
ElemOptPos=i;
}
}
for(m=0;m<NumberRecords;m++){
// Field k of record m sits at m*itemCount+k; with 4 fields, field 1 of record 2 is at index 9.
string combo=TableData[(m * itemCount) + ComboPos];
double opel1=(double.Parse(TableData[(m * itemCount) + HITOP])) * @as;
double opel2=(double.Parse(TableData[(m * itemCount) + stpos])) * @as;
double value=((double.Parse(TableData[(m * itemCount) + ElemOptPos]) * 1) / ((@as * @as)));
// The indexer overwrites, so a repeated X, Y and combination keeps the last record's value.
modelData.Lengths[(opel1,opel2,combo)]=value;
}
}
// Distinct result locations; the ones RegionCoverage places on or inside the footprint become
// probe points.
var tol=modelData.Lengths.Select(ol=>(ol.Key.Item1,ol.Key.Item2)).Distinct().ToArray();
var ans=tol.Where(b=>RegionCoverage(b.Item1,b.Item2,regions)==1).ToArray();
var bkw=tol.Where(b=>RegionCoverage(b.Item1,b.Item2,regions)==0.5).ToArray();
var probePoints=ans.Concat(bkw).ToArray();
double minX=modelData.PointsByKey.Min(c=>((Point2D)c.Value.Item3).X);
double maxX=modelData.PointsByKey.Max(c=>((Point2D)c.Value.Item3).X);
double minY=modelData.PointsByKey.Min(c=>((Point2D)c.Value.Item3).Y);
double maxY=modelData.PointsByKey.Max(c=>((Point2D)c.Value.Item3).Y);
// The step is a fiftieth of the extent, kept within 10 to 30; a width of 2000 gives 40, capped to
// 30, and a width of 300 gives 6, raised to 10.
double xInc=Math.Min(30,(maxX - minX) / 50);
if (xInc < 10) {
xInc=10;
}
double yInc=Math.Min(30,(maxY - minY) / 50);
if (yInc < 10) {
yInc=10;
}
var samples=new ConcurrentBag<((double,double),double)>();
List<(double,double)> @try=new List<(double,double)>();
for(double i=minX;i <= maxX;i += xInc){
for(double j=minY;j <= maxY;j += yInc){
@try.Add((i,j));
}
}
// Each covered sample adds its nearest probe point to the bag, so a probe point appears once per
// sample that picks it. ConcurrentBag lets the parallel iterations add without a lock.
Parallel.ForEach(@try,b=> {
if (probePoints.Length > 0 && RegionCoverage(b.Item1,b.Item2,regions) > 0) {
var gtj=probePoints.OrderBy(a=>Distance(a,b)).First();
samples.Add((gtj,RegionCoverage(gtj.Item1,gtj.Item2,regions)));
}
});
var fo=samples.AsParallel().SelectMany(a=> {
var ap=a;
// Pairs each sampled probe point with every combination's value there, scaled by its coverage.
return modelData.Lengths.Where(c=> ((c.Key.Item1 == ap.Item1.Item1))&&((c.Key.Item2 == ap.Item1.Item2))).Select(mjd=> (ap.Item1,mjd.Key.Item3,(ap.Item2 * mjd.Value)));
}).ToArray();
// Per combination, a7 averages the sampled values below -0.01 and aa is the share of samples above
// -0.01. Values -0.5, -0.1 and 0.2 give -0.3 and 1/3.
var a7=fo.Where(b=> b.Item3 < (- 0.01)).GroupBy(b=>b.Item2).Select(a=>(a.Key,a.Sum(b=>b.Item3) / a.Count())).ToArray();
var aa=fo.GroupBy(b=>b.Item2).Select(a=>(a.Key,(double)a.Count(c=> c.Item3 > (- 0.01)) / a.Count())).ToArray();
// The lowest stored value below -0.01 per combination, taken from all result points, not just
// sampled ones.
var ab=modelData.Lengths.Where(b=> b.Value < (- 0.01)).GroupBy(b=>b.Key.Item3).Select(a=>(a.Key,a.Min(b=> b.Value))).ToArray();
foreach(var r in rows) {
var b3=a7.FirstOrDefault(b=>b.Item1 == r.LoadCombination);
var ab1=aa.FirstOrDefault(b=>b.Item1 == r.LoadCombination);
var ab2=ab.FirstOrDefault(b=>b.Item1 == r.LoadCombination);
// A combination with no sampled value below -0.01 gets a default tuple with a null key and keeps
// its earlier text.
if (((b3.Item1 != null))&&(b3.Item1 != string.Empty)) {
r.StressAve=(Math.Round(b3.Item2,3)).ToString();
r.StressMax=(Math.Round(ab2.Item2,3)).ToString();
// Shown as a percentage, so 0.25 becomes 25.
r.Uplift=(Math.Round(ab1.Item2 * 100,0)).ToString();
}
}
System.Windows.Data.CollectionViewSource.GetDefaultView(ResultsGrid.ItemsSource).Refresh();
// Called with nulls so the summary fields update after the run; the handler does not use its
// arguments.
this.ResultsGrid_SelectionChanged(null,null);
}
private double Distance((double,double) b, (double,double) e){
double x=Math.Sqrt((Math.Pow((b.Item1 - e.Item1),2)) + (Math.Pow((b.Item2 - e.Item2),2)));
return x;
}
/// <summary>
/// Returns 1 for a point within 0.5 of any region contour or inside any region, and 0 otherwise.
/// </summary>
private double RegionCoverage(double xp, double yp, Region[] ax){
Point p=new Point(xp,yp,0);
if (ax.Any(b=>b.IsPointOnContour(p,0.5))) {
return 1;
}
if (ax.Any(b=>b.IsPointInside(p))) {
return 1;
}
return 0;
}
private void ResultsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
MinAveCombo.Text=StringDecoder.GetString(994814001);
MinAveStress.Text=StringDecoder.GetString(994814001);
List<LoadCaseResult> iy=new List<LoadCaseResult>();
foreach(LoadCaseResult r in ResultsGrid.SelectedItems) {
// Rows whose StressAve text does not parse as a number are left out of the summary.
if (double.TryParse(r.StressAve,out double o)==true) {
iy.Add(r);
}
}
if (iy.Any()==true) {
// Ascending order puts the lowest average and the lowest minimum first; the highest uplift is
// taken from the end.
MinAveCombo.Text=iy.OrderBy(b=>double.Parse(b.StressAve)).First().LoadCombination;
MinAveStress.Text=iy.OrderBy(b=>double.Parse(b.StressAve)).First().StressAve + StringDecoder.GetString(994814149);
MinMaxCombo.Text=iy.OrderBy(b=>double.Parse(b.StressMax)).First().LoadCombination;
MinMaxStress.Text=iy.OrderBy(b=>double.Parse(b.StressMax)).First().StressMax + StringDecoder.GetString(994814149);
MaxUpliftCombo.Text=iy.OrderBy(b=>double.Parse(b.Uplift)).Last().LoadCombination;
MaxUpliftValue.Text=iy.OrderBy(b=>double.Parse(b.Uplift)).Last().Uplift + StringDecoder.GetString(994814171);
}
}
}
}
