/*
 * Chooses column sections for clusters of frame members and writes the result into the ETABS model
 * through the CSiAPIv1 interface. Sections and constraints are first collected through the add
 * methods. Optimize runs a depth-first walk over SearchNode states and records the cost of each
 * complete one. BuildGroups clusters constraints that share geometry, runs a best-first SplitNode
 * search per cluster, then creates any missing rectangular sections, assigns them to frame objects
 * and patches corner bar sizes through a database table. It ends by rerunning analysis and
 * concrete design. FindBestMatch is the shared lookup that ranks a geometry's providers against
 * all constraints.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using System.Windows;

internal sealed class FrameSectionDesigner
{
    private EtabsData2 model;

    /// <summary>
    /// Holds the cost of each complete search state. Assigning by key means a state equal to one
    /// already stored replaces its cost instead of adding an entry.
    /// </summary>
    private SortedList<SearchNode, double> results;

    /// <summary>
    /// Candidate sections. The index that AddSection returns points into this list, and the list's
    /// count sizes the root search state.
    /// </summary>
    private readonly List<IndexedNode> sections = new List<IndexedNode>();

    /// <summary>
    /// Constraints consulted by both searches and by FindBestMatch. Reset and the grouping pass
    /// visit them in list order.
    /// </summary>
    private readonly List<ProcessorBase> constraints = new List<ProcessorBase>();

    public FrameSectionDesigner(EtabsData2 model)
    {
        this.model = model;
    }

    internal List<IndexedNode> GetSections()
    {
        return this.sections;
    }

    internal List<ProcessorBase> GetConstraints()
    {
        return this.constraints;
    }

    internal EtabsData2 GetModel()
    {
        return this.model;
    }

    internal void SetModel(EtabsData2 model)
    {
        this.model = model;
    }

    /// <summary>
    /// Returns the new section's index, which is the count minus one, so the first section added
    /// gets 0.
    /// </summary>
    internal int AddSection(IndexedNode section)
    {
        this.sections.Add(section);
        return this.sections.Count - 1;
    }

    internal void AddConstraint(ProcessorBase constraint)
    {
        this.constraints.Add(constraint);
    }

    /// <summary>
    /// Each run starts fresh: the results are replaced and every constraint is reset before the
    /// root state is visited.
    /// </summary>
    internal void Optimize()
    {
        this.results = new SortedList<SearchNode, double>();
        this.ResetConstraints();
        SearchNode searchNode = new SearchNode(this, null, this.sections.Count, null, null);
        this.VisitNode(searchNode);
    }

    /// <summary>
    /// A state that passes all constraints and is complete is recorded with its cost and not
    /// expanded further. Any other state, including one that failed its constraints, is expanded
    /// through PropagateSingletons, which receives whether the constraints passed; each child is
    /// then visited recursively.
    /// </summary>
    internal void VisitNode(SearchNode node)
    {
        bool flag = true;
        if (node.ApplyConstraints(this.constraints))
        {
            if (node.IsComplete())
            {
                this.results[node] = node.ResetAndGetCost();
                return;
            }
        }
        else
        {
            flag = false;
        }
        using (IEnumerator<SearchNode> enumerator = node.PropagateSingletons(flag).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                SearchNode child = enumerator.Current;
                this.VisitNode(child);
            }
        }
    }

    internal void ResetConstraints()
    {
        foreach (ProcessorBase constraint in this.constraints)
        {
            constraint.Reset();
        }
    }

    /// <summary>
    /// Runs in two passes. Constraints are first merged into disjoint clusters whose geometry sets
    /// overlap, then each cluster is solved and written to the model. The table patch and the
    /// analysis and design calls run once, after all clusters.
    /// </summary>
    internal void BuildGroups()
    {
        List<ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>>> list = new List<ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>>>();
        // Works like incremental union. Constraint A over {g1,g2} opens a cluster and B over {g3}
        // opens another. C over {g2,g3} touches both, so they are removed and replaced by one
        // cluster holding A, B, C and g1 to g3. A constraint with no geometry children joins no
        // cluster and is never checked in the split search.
        foreach (ProcessorBase constraint in this.constraints)
        {
            IEnumerable<ScaledGeometryBase> geometries = (from b in constraint.GetChildren()
                                                          where b is ScaledGeometryBase
                                                          select b).Cast<ScaledGeometryBase>();
            if (geometries != null && geometries.Any<ScaledGeometryBase>())
            {
                ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>>[] source = (from b in list
                                                                                            where b.Item2.Any(c => geometries.Contains(c))
                                                                                            select b).ToArray<ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>>>();
                if (source.Length == 0)
                {
                    HashSet<ScaledGeometryBase> hashSet = new HashSet<ScaledGeometryBase>(geometries);
                    HashSet<ProcessorBase> hashSet2 = new HashSet<ProcessorBase>();
                    hashSet2.Add(constraint);
                    list.Add(new ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>>(hashSet2, hashSet));
                }
                else if (source.Length == 1)
                {
                    source[0].Item2.UnionWith(geometries);
                    source[0].Item1.Add(constraint);
                }
                else
                {
                    HashSet<ScaledGeometryBase> hashSet3 = new HashSet<ScaledGeometryBase>(from b in source
                                                                                           from c in b.Item2
                                                                                           select c);
                    HashSet<ProcessorBase> hashSet4 = new HashSet<ProcessorBase>(from b in source
                                                                                 from c in b.Item1
                                                                                 select c);
                    hashSet3.UnionWith(geometries);
                    hashSet4.Add(constraint);
                    foreach (ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>> item in source)
                    {
                        list.Remove(item);
                    }
                    list.Add(new ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>>(hashSet4, hashSet3));
                }
            }
        }

        List<ColumnSection> resizedSections = new List<ColumnSection>();
        foreach (ValueTuple<HashSet<ProcessorBase>, HashSet<ScaledGeometryBase>> group in list)
        {
            List<SplitNode> open = new List<SplitNode>();
            // Geometries are ordered by Index and given consecutive sort keys 0, 1, 2 and so on.
            // This gives the split search a dense ordering even when the Index values have gaps.
            ScaledGeometryBase[] ordered = group.Item2.OrderBy(b => b.Index).ToArray();
            for (int k = 0; k < ordered.Length; k++)
            {
                ordered[k].SetSortKey(k);
            }
            SplitNode root = new SplitNode(this, ordered, null);
            open.Add(root);
            // Best-first search: the cheapest open state is expanded, and a child is kept only if
            // it costs less than FarDistance and every constraint in this cluster accepts it. The
            // loop ends once any open state is complete, or earlier when CollectionHelpers.dnb
            // returns false for the open list.
            do
            {
                SplitNode current = open.OrderBy(b => b.GetCost()).First();
                open.Remove(current);
                foreach (SplitNode child in current.GetChildren().Where(c => c.GetCost() < IndexedNode.FarDistance && !group.Item1.Any(d => !d.Accepts(c))))
                {
                    open.Add(child);
                }
                if (!CollectionHelpers.dnb(open))
                {
                    break;
                }
            }
            while (!open.Any(b => b.IsComplete()));

            // The cheapest complete state wins. When none is found, the user gets a message and
            // this cluster leaves the model unchanged.
            SplitNode best = open.Where(b => b.IsComplete()).OrderBy(b => b.GetCost()).FirstOrDefault();
            if (best != null)
            {
                // Each index up to GetLastIndex pairs the section at that position in GetSources
                // with the frame segment at the same position in GetSegments.
                for (int index = 0; index <= best.GetLastIndex(); index++)
                {
                    PrilaFens.WinMain.etabs_cSapModel2020.SetModelIsLocked(false);
                    ColumnSection section = ((ValueHolder)best.GetSources()[index]).GetInner();
                    // A model section equal to the chosen one is reused, so identical sections are
                    // defined only once across segments and clusters.
                    FrameSectionData existing = PrilaFens.WinMain.winMainThis.EtabsData.Joints.FirstOrDefault(b => b.Equals(section));
                    if (existing == null)
                    {
                        // A section whose corner bar diameter differs from its main bar diameter
                        // is noted here. The rebar call below passes a single bar size, and the
                        // corner size is patched later through the database table.
                        if (section.GetCornerRebarDiameter() != section.GetRebarDiameter())
                        {
                            resizedSections.Add(section);
                        }
                        string baseName = section.GetName();
                        // A name clash is resolved with a decoded separator and a counter. If the
                        // base name and the name with suffix 1 are both taken, the section gets
                        // suffix 2.
                        if (PrilaFens.WinMain.winMainThis.EtabsData.Joints.Any(b => b.GetName() == baseName))
                        {
                            int suffix = 1;
                            while (true)
                            {
                                string name = baseName + StringDecoder.GetString(994823885) + suffix.ToString();
                                if (!PrilaFens.WinMain.winMainThis.EtabsData.Joints.Any(b => b.GetName() == name))
                                {
                                    section.SetName(name);
                                    break;
                                }
                                suffix++;
                            }
                        }
                        existing = section;
                        PrilaFens.WinMain.winMainThis.EtabsData.Joints.Add(existing);
                        // The section is added to the local list, then defined in the model as a
                        // rectangle of its depth and width and given its column rebar layout.
                        PrilaFens.WinMain.etabs_cSapModel2020.PropFrame.SetRectangle(existing.GetName(), existing.GetMaterialName(), existing.GetDepth(), existing.GetWidth(), -1, string.Empty, string.Empty);
                        PrilaFens.WinMain.etabs_cSapModel2020.PropFrame.SetRebarColumn(existing.GetName(), section.GetLongitudinalMaterial(), section.GetConfinementMaterial(), section.GetPattern(), section.GetConfineType(), section.GetCover(), section.GetCircularBarCount(), section.GetR3BarCount(), section.GetR2BarCount(), section.GetRebarSize(), section.GetTieSize(), section.GetTieSpacing(), section.GetTies2Count(), section.GetTies3Count(), section.GetToBeDesigned());
                    }
                    // Assignment runs for reused and new sections alike and targets the frame
                    // object named by the segment's label.
                    PrilaFens.WinMain.etabs_cSapModel2020.FrameObj.SetSection(((ScaledFeature)best.GetSegments()[index]).GetLabel(), existing.GetName(), CSiAPIv1.eItemType.Objects, 0.0, 0.0);
                }
            }
            else
            {
                MessageBox.Show(StringDecoder.GetString(995076318));
            }
        }

        // The table edit runs only when some new section was noted for a differing corner bar. The
        // table name and column keys come from StringDecoder.
        if (CollectionHelpers.dnb(resizedSections))
        {
            string groupName = string.Empty;
            int tableVersion = 0;
            string[] fieldKeys = null;
            int recordCount = 0;
            string[] tableData = null;
            if (PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(StringDecoder.GetString(994780111), groupName, ref tableVersion, ref fieldKeys, ref recordCount, ref tableData) == 0)
            {
                // Column positions are found by case-insensitive key match, and First throws if
                // either key is missing.
                int nameColumn = fieldKeys.Select((b, e) => new ValueTuple<string, int>(b, e)).First(b => b.Item1.ToLower() == StringDecoder.GetString(994810479)).Item2;
                int valueColumn = fieldKeys.Select((b, e) => new ValueTuple<string, int>(b, e)).First(b => b.Item1.ToLower() == StringDecoder.GetString(995076300)).Item2;
                // The table arrives as one flat array with a record every fieldKeys.Length
                // entries. With 5 fields, records start at 0, 5 and 10, and a record's cell sits
                // at row plus column.
                for (int row = 0; row < tableData.Length; row += fieldKeys.Length)
                {
                    ColumnSection match = resizedSections.Where(b => b.GetName().ToLower() == tableData[row + nameColumn].ToLower()).FirstOrDefault();
                    if (match != null)
                    {
                        tableData[row + valueColumn] = match.GetCornerRebarSize();
                    }
                }
                // The edited array is written back and then applied. The counts and log from
                // ApplyEditedTables are not inspected.
                PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(StringDecoder.GetString(994780111), ref tableVersion, ref fieldKeys, recordCount, ref tableData);
                int fatalErrors = 0;
                int errorMessages = 0;
                int warningMessages = 0;
                int infoMessages = 0;
                string importLog = string.Empty;
                PrilaFens.WinMain.etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref fatalErrors, ref errorMessages, ref warningMessages, ref infoMessages, ref importLog);
            }
        }
        // Analysis and concrete design rerun whether or not any cluster found a solution.
        PrilaFens.WinMain.etabs_cSapModel2020.Analyze.RunAnalysis();
        PrilaFens.WinMain.etabs_cSapModel2020.SelectObj.ClearSelection();
        PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.StartDesign();
    }

    /// <summary>
    /// Returns the provider with the lowest default value among those every constraint accepts for
    /// this state and geometry, or null when none is accepted.
    /// </summary>
    internal ZeroValueProvider FindBestMatch(SplitNode node, ScaledGeometryBase geometry)
    {
        return (from m in (from m in geometry.GetProviders()
                           where !this.constraints.Any(c => !c.Accepts(node, geometry, m))
                           select m)
                orderby m.GetDefaultValue()
                select m).FirstOrDefault<ZeroValueProvider>();
    }
}
