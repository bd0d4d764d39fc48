using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Graphics;
using devDept.Geometry;
using Fluent;
using OxyPlot;
using OxyPlot.Series;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Controls;
using static Xceed.Wpf.Toolkit.MessageBox;
using dc = Xceed.Wpf.Toolkit.MessageBox;
using PdfSharp.Pdf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Management;
using System.IO.Compression;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using CSiAPIv1;
using transform = devDept.Geometry.Transformation;
using Point = devDept.Geometry.Point3D;
using Point2 = devDept.Geometry.Point2D;
using Timer = System.Timers.Timer;
#if WPF || WPFNC
using MenuItem = System.Windows.Controls.MenuItem;
#else
using MenuItem = System.Windows.Forms.MenuItem;
#endif
using Microsoft.Win32;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using Color = System.Windows.Media.Color;
using Fluent.Localization;
using System.Xml.Linq;
using static PrilaFens.WinMain;
using System.Dynamic;
using Xceed.Wpf;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml.
    /// </summary>
    public partial class WinMain : RibbonWindow, System.Windows.Markup.IComponentConnector
    {
        private sealed class DesignRequest
        {
            public double LoadFactor;
            public bool AnalysisFlag;
            public bool DesignFlag;
            public bool UseShear;
            public Column[] Elements;
            public DynamicValue[] Outlines;
            public DesignResultSet CheckType;
            public CheckSet SectionProperties;
            public string[] Names;
            public List<string> PriorityGroups;
            public WinMain Owner;

            internal dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd ComputeCapacity(SectionCalcReport report)
            {
                return report.GetElement().CreateRegionInput(LoadFactor, AnalysisFlag, false);
            }

            internal void ProcessGroup(IGrouping<dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd, SectionCalcReport> group)
            {
                dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd forces = group.Key;
                (double, double, double, Dictionary<double, List<(double, double, double)>>) demand = group.First().GetElement().ComputeScaledGrid(forces, LoadFactor, DesignFlag, UseShear, AnalysisFlag, false);
                foreach (SectionCalcReport report in group)
                {
                    FloorMatcher floor = new FloorMatcher();
                    floor.Report = report;
                    floor.Report.Forces = group.Key;
                    floor.Report.Gap = double.MinValue;
                    foreach (Column column in Elements)
                    {
                        SettingsMatcher matcher = new SettingsMatcher();
                        matcher.Context = floor;
                        matcher.TargetEntity = column;
                        foreach (var row in WinMain.winMainThis.EtabsData.Corners.Where(matcher.MatchesSettings))
                        {
                            double dx = -demand.Item1 * row.Item6;
                            double dy = demand.Item2 * row.Rest.Item3;
                            double dz = demand.Item3 * row.Rest.Item4;
                            Point3D point;
                            (int, double, double)[] profile;
                            double ratio = FrameSectionData.ComputeInteraction(out point, out profile, demand.Item1, demand.Item2, demand.Item3, 0d, false, dx, dy, dz, demand.Item4, false, AnalysisFlag, true, AnalysisMode.Biaxial);
                            (double, Point3D, Point3D) existing;
                            if (matcher.Context.Report.SegmentsByName.TryGetValue(matcher.TargetEntity.Name, out existing))
                            {
                                if (ratio > existing.Item1)
                                {
                                    matcher.Context.Report.SegmentsByName[matcher.TargetEntity.Name] = (ratio, new Point3D(row.Item6, row.Rest.Item3, row.Rest.Item4), point);
                                }
                            }
                            else
                            {
                                matcher.Context.Report.SegmentsByName[matcher.TargetEntity.Name] = (ratio, new Point3D(row.Item6, row.Rest.Item3, row.Rest.Item4), point);
                            }
                            if (ratio > matcher.Context.Report.Gap)
                            {
                                matcher.Context.Report.Gap = ratio;
                            }
                        }
                    }

                    (DynamicValue, double)[] ordered = Outlines.Where(floor.MatchesLayerAndType).Cast<DynamicValue>()
                        .Select(outline => (outline, ((Point2D)outline.GetPointList()[0]).X + ((Point2D)outline.GetPointList()[0]).Y + ((Point2D)outline.GetPointList()[1]).X + ((Point2D)outline.GetPointList()[1]).Y))
                        .OrderBy(pair => pair.Item2)
                        .ToArray();
                    if (CollectionHelpers.HasItems(ordered))
                    {
                        floor.Report.Entries = ordered.Select(pair => pair.Item1).ToArray();
                        (DynamicValue, double) first = ordered.First();
                        foreach ((DynamicValue, double) pair in ordered)
                        {
                            ((object)pair.Item1.GetPrimaryKey() as ArcEntity).Ratio = floor.Report.Gap;
                            ((object)pair.Item1.GetPrimaryKey() as ArcEntity).Report = floor.Report;
                            ((object)pair.Item1.GetPrimaryKey() as ArcEntity).IsEnabled = ReferenceEquals(pair.Item1, first.Item1);
                        }
                    }
                }
            }

            internal void ProcessDesign(ModelData model)
            {
                NamePairMatcher matcher = new NamePairMatcher();
                matcher.Target = model.root;
                matcher.Target.Moments = matcher.Target.GetElement().CreateRegionInput(0d, AnalysisFlag, true);
                (double, double, double, Dictionary<double, List<(double, double, double)>>) demand = matcher.Target.GetElement().ComputeScaledGrid(matcher.Target.Moments, 0d, true, false, false, true);
                matcher.Target.Results = CheckType;
                matcher.Target.Checks = SectionProperties;
                matcher.Target.Names = Names;
                matcher.Target.Codes = PriorityGroups.ToArray();
                bool hasSeveralLevels = Owner.etabsData.Openings.Where(matcher.MatchesNames).Select(row => row.Item5).Distinct().Count() > 1;
                foreach (var group in Owner.etabsData.Corners.Where(matcher.Filter ?? (matcher.Filter = matcher.MatchesPrefixed)).GroupBy(row => row.Item3))
                {
                    foreach (var row in group.Where(r => r.Item5.ToLower() == StringDecoder.GetString(994810737)))
                    {
                        double axial = -demand.Item1 * row.Item6;
                        double momentX = demand.Item2 * row.Rest.Item3;
                        double momentY = demand.Item3 * row.Rest.Item4;
                        double resultant = Math.Sqrt(row.Rest.Item3 * row.Rest.Item3 + row.Rest.Item4 * row.Rest.Item4);
                        if (CheckType.Mode == AnalysisMode.Biaxial)
                        {
                            Point3D point;
                            (int, double, double)[] profile;
                            double capacity = Math.Abs(FrameSectionData.ComputeInteraction(out point, out profile, demand.Item1, demand.Item2, demand.Item3, 0d, false, axial, momentX, momentY, demand.Item4, true, true, true, CheckType.Mode));
                            double factor = 1d;
                            double rawFactor = 1d;
                            if (model.sizeX / model.originX > 1.5)
                            {
                                rawFactor = Math.Abs(capacity / Math.Sqrt(row.Rest.Item3 * row.Rest.Item3 + row.Rest.Item4 * row.Rest.Item4));
                                factor = Math.Max(1.5, rawFactor);
                                if (factor > 100d)
                                {
                                    factor = 100d;
                                }
                            }
                            double current;
                            if (model.sectionsByName.TryGetValue(group.Key, out current))
                            {
                                if (factor > current || factor == current && model.extentsByName.ContainsKey(group.Key) && rawFactor > model.extentsByName[group.Key].Item1)
                                {
                                    model.extentsByName[group.Key] = (rawFactor, row.Item6, row.Rest.Item3, row.Rest.Item4);
                                    model.sectionsByName[group.Key] = factor;
                                    model.massesByName[group.Key] = capacity;
                                    matcher.Target.ProfilesByName[group.Key] = profile;
                                    matcher.Target.OffsetsByName[group.Key] = (capacity, point);
                                }
                            }
                            else
                            {
                                model.extentsByName[group.Key] = (rawFactor, row.Item6, row.Rest.Item3, row.Rest.Item4);
                                model.sectionsByName[group.Key] = factor;
                                model.massesByName[group.Key] = capacity;
                                matcher.Target.ProfilesByName[group.Key] = profile;
                                matcher.Target.OffsetsByName[group.Key] = (capacity, point);
                            }
                            model.boundsByName[group.Key] = (double.MaxValue, 0d, 0d, 0d);
                            model.stiffnessByName[group.Key] = double.MaxValue;
                            model.loadsByName[group.Key] = double.MaxValue;
                            matcher.Target.PositionsByName[group.Key] = (double.MaxValue, null);
                        }
                        else
                        {
                            if (hasSeveralLevels)
                            {
                                Point3D pointX;
                                (int, double, double)[] profileX;
                                double capacityX = Math.Abs(FrameSectionData.ComputeInteraction(out pointX, out profileX, demand.Item1, demand.Item2, demand.Item3, 0d, false, axial, momentX >= 0d ? 1000 : -1000, 0d, demand.Item4, true, true, true, CheckType.Mode));
                                double factorX = 1d;
                                double rawFactorX = 1d;
                                if (model.sizeX / model.originX > 1.5)
                                {
                                    rawFactorX = Math.Abs(capacityX / (hasSeveralLevels ? row.Rest.Item3 : resultant));
                                    factorX = Math.Max(1.5, rawFactorX);
                                    if (factorX > 100d)
                                    {
                                        factorX = 100d;
                                    }
                                }
                                double currentX;
                                if (model.stiffnessByName.TryGetValue(group.Key, out currentX))
                                {
                                    if (factorX > currentX || factorX == currentX && model.boundsByName.ContainsKey(group.Key) && rawFactorX > model.boundsByName[group.Key].Item1)
                                    {
                                        model.boundsByName[group.Key] = (rawFactorX, row.Item6, row.Rest.Item3, row.Rest.Item4);
                                        model.stiffnessByName[group.Key] = factorX;
                                        model.loadsByName[group.Key] = capacityX;
                                        matcher.Target.PositionsByName[group.Key] = (capacityX, pointX);
                                    }
                                }
                                else
                                {
                                    model.boundsByName[group.Key] = (rawFactorX, row.Item6, row.Rest.Item3, row.Rest.Item4);
                                    model.stiffnessByName[group.Key] = factorX;
                                    model.loadsByName[group.Key] = capacityX;
                                    matcher.Target.PositionsByName[group.Key] = (capacityX, pointX);
                                }
                            }
                            else
                            {
                                model.boundsByName[group.Key] = (double.MaxValue, 0d, 0d, 0d);
                                model.stiffnessByName[group.Key] = double.MaxValue;
                                model.loadsByName[group.Key] = double.MaxValue;
                                matcher.Target.PositionsByName[group.Key] = (double.MaxValue, null);
                            }

                            Point3D pointY;
                            (int, double, double)[] profileY;
                            double capacityY = Math.Abs(FrameSectionData.ComputeInteraction(out pointY, out profileY, demand.Item1, demand.Item2, demand.Item3, 0d, false, axial, 0d, momentY >= 0d ? 1000 : -1000, demand.Item4, true, true, true, CheckType.Mode));
                            double factorY = 1d;
                            double rawFactorY = 1d;
                            if (model.sizeX / model.originY > 1.5)
                            {
                                rawFactorY = Math.Abs(capacityY / (hasSeveralLevels ? row.Rest.Item4 : resultant));
                                factorY = Math.Max(1.5, rawFactorY);
                                if (factorY > 100d)
                                {
                                    factorY = 100d;
                                }
                            }
                            double currentY;
                            if (model.sectionsByName.TryGetValue(group.Key, out currentY))
                            {
                                if (factorY > currentY || factorY == currentY && model.extentsByName.ContainsKey(group.Key) && rawFactorY > model.extentsByName[group.Key].Item1)
                                {
                                    model.extentsByName[group.Key] = (rawFactorY, row.Item6, row.Rest.Item3, row.Rest.Item4);
                                    model.sectionsByName[group.Key] = factorY;
                                    model.massesByName[group.Key] = capacityY;
                                    matcher.Target.OffsetsByName[group.Key] = (capacityY, pointY);
                                }
                            }
                            else
                            {
                                model.extentsByName[group.Key] = (rawFactorY, row.Item6, row.Rest.Item3, row.Rest.Item4);
                                model.sectionsByName[group.Key] = factorY;
                                model.massesByName[group.Key] = capacityY;
                                matcher.Target.OffsetsByName[group.Key] = (capacityY, pointY);
                            }
                        }
                    }
                    foreach (KeyValuePair<string, double> entry in model.sectionsByName)
                    {
                        matcher.Target.DimensionsByName[entry.Key] = (Math.Max(1.5, model.stiffnessByName[entry.Key]), Math.Max(1.5, model.sectionsByName[entry.Key]), model.boundsByName[entry.Key].Item1, model.extentsByName[entry.Key].Item1, model.extentsByName[entry.Key].Item2, model.extentsByName[entry.Key].Item3, model.extentsByName[entry.Key].Item4);
                    }
                }

                if (model.sizeX / model.originY < 2d)
                {
                    model.scaleX = 1d;
                }
                else if (model.sizeY <= 6d)
                {
                    model.scaleX = 0.9 + model.sizeY / 10d;
                }
                else
                {
                    model.scaleX = Math.Min(1.8, 1.3 + model.sizeY / 30d);
                }
                model.scaleY = Math.Min(model.scaleX, Math.Min(1.8, 1.2 + model.sizeY / 50d));
                matcher.Target.Area = model.scaleX;
                matcher.Target.InertiaMajor = model.scaleY;
                foreach (string key in model.sectionsByName.Keys)
                {
                    if (PriorityGroups.Contains(key))
                    {
                        model.notesByName[key] = Math.Abs(model.sectionsByName[key] * model.scaleY);
                        model.labelsByName[key] = Math.Abs(model.stiffnessByName[key] * model.scaleY);
                    }
                    else
                    {
                        model.notesByName[key] = Math.Abs(model.sectionsByName[key] * model.scaleX);
                        model.labelsByName[key] = Math.Abs(model.stiffnessByName[key] * model.scaleX);
                    }
                }
            }
        }

        private sealed class ElementMatchFilter
        {
            public BuildingElement TargetGroup;

            internal bool MatchesTargetGroup(StoryInfo story)
            {
                return ReferenceEquals(story.GetOwnerNode(), TargetGroup);
            }
        }

        private sealed class LayerNameFilter3
        {
            public Layer TargetLayer;

            internal bool HasSameLayerName(Layer layer)
            {
                return layer.Name == TargetLayer.Name;
            }
        }

        private sealed class ElementKindFilter
        {
            public BuildingElement TargetElement;

            internal bool MatchesTargetKind(StoryInfo story)
            {
                return ReferenceEquals(story.GetOwnerNode(), TargetElement);
            }
        }

        private sealed class TextAlignmentFilter2
        {
            public string TargetText;

            internal bool MatchesTargetText((devDept.Eyeshot.Entities.Text.alignmentType, string) item)
            {
                return item.Item2 == TargetText;
            }
        }

        private sealed class SectionMatchFilter
        {
            public double Size1;
            public double Size2;
            public double Size3;
            public string Key1;
            public string Key2;
            public int Rank;

            internal bool MatchesSection((string, string, int, double, double, double, double, double, double, double, double, double) item)
            {
                return item.Item4 == Size1 && item.Item5 == Size2 && item.Item6 == Size3 && item.Item1 == Key1 && item.Item2 == Key2 && item.Item3 == Rank;
            }
        }

        private sealed partial class ColumnDesignState
        {
            public (FramePlanItem, NodeMerger)[] Results;
            public AnalysisRequest Request;
        }
    }
}
