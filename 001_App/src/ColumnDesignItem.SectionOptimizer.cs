/*
 * Runs an automatic column design pass against an open CSi model. It reads this item's settings
 * into a ColumnRebarInput, groups the model's section rows by ToPoint key, builds candidate
 * sections for each group in parallel through DesignColumnLine, picks one candidate per group,
 * then defines any new frame sections through the CSi API and assigns them to frames. A Candidate
 * pairs a score with a list whose second item is a section and whose fourth item is the frame that
 * receives it. After assignment the run may patch a database table, adjust concrete design
 * preferences, rerun analysis and design, select frames left without a section and export results.
 * Nearly every step calls worker.ReportIndentedMessage and returns when it yields false, so a stop
 * request ends the run between steps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SectionRow = System.ValueTuple<string, string, int, SChord, string, double, string, System.ValueTuple<string>>;
using Candidate = System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int, ColumnSection, double, string>>>;

internal sealed partial class ColumnDesignItem : CalcItemBase
{
	internal override void Execute(CSiAPIv1.cSapModel model, PausableWorker worker, int level)
	{
		// The projector carries owner, worker and level into the filters and projections used
		// later (MatchesWithPoints, MatchesPointsOnly, ProjectSummaries), so it is filled before
		// any of them run.
		var projector = new PathProjector();
		projector.Owner = this;
		projector.Worker = worker;
		projector.Level = level;

		// keepNewData decides whether etabsData is set back to savedData at the exits that check
		// it; when no etabsData is loaded there is nothing to restore, so it is forced true.
		bool keepNewData = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { DefaultArgument });
		if (PrilaFens.WinMain.winMainThis.etabsData == null)
		{
			keepNewData = true;
		}
		// savedData keeps the reference taken before any later step that may replace etabsData.
		EtabsData2 savedData = PrilaFens.WinMain.winMainThis.etabsData;
		projector.IsActive = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { LockedFlag });
		bool adjustDesignPreferences = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { CollapseFlag });

		if (PrilaFens.WinMain.winMainThis.EtabsData.Sections != null)
		{
			var input = new ColumnRebarInput();
			input.Projector = projector;

			// When _points[15] is below the story count minus one, a message box is shown, and the
			// run stops there unless IsDisabled() returns true.
			if (PrilaFens.WinMain.winMainThis._points[15] < PrilaFens.WinMain.winMainThis.EtabsData.StoryLevels.Count - 1)
			{
				System.Windows.MessageBox.Show(StringDecoder.GetString2(995067292));
				if (!IsDisabled())
				{
					return;
				}
			}
			// A false result from ReportIndentedMessage is treated as a request to stop, here and
			// at each later report.
			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995066965), level, true))
			{
				return;
			}

			#region Settings
			input.MaxAggregateSize = GetValue(QuantityCell);
			input.PrimaryTolerance = GetValue(RatioCell);
			input.Padding = GetValue(AmountCell);
			input.MinClearSpacing = GetValue(CountCell);
			input.MaxClearSpacing = GetValue(LimitCell);
			input.Right = GetValue(CapCell);
			input.MaxDemandRatio = GetValue(FactorCell);
			input.TargetDemandRatio = GetValue(RateCell);
			input.Adjustment = GetValue(AdjustmentCell);
			// These three settings are entered as percentages and stored as fractions, so an entry
			// of 85 becomes 0.85.
			input.Width = 0.01 * GetValue(ThresholdCell);
			input.ScaleY = 0.01 * GetValue(MultiplierCell);
			input.Bottom = 0.01 * GetValue(ScaleCell);
			input.MatchBySignature = GetValue(ClipFlag);
			input.ExhaustiveSearch = GetValue(FreezeFlag);
			input.SelectionPercent = GetValue(LabelCell);
			string sizeText = GetValue(NameCell);
			input.IsReady = GetValue(HiddenFlag);
			input.Expand = GetValue(ExpandFlag);
			input.Options = GetValue(ResultCell);
			#endregion

			#region Size pairs
			input.Points = new List<(double, double)>();
			// The size text is split on spaces and on x or X, and numeric tokens are taken two at
			// a time, with the first divided by 10. "400x600 500x700" yields (40, 600) and (50,
			// 700). Tokens that don't parse, including empty ones from doubled separators, are
			// skipped, and a final unpaired number is dropped.
			string[] sizeParts = sizeText.Split(new char[] { ' ', 'x', 'X' });
			double pendingWidth = -1d;
			foreach (string part in sizeParts)
			{
				if (double.TryParse(part, out double value))
				{
					if (pendingWidth == -1d)
					{
						pendingWidth = value / 10d;
					}
					else
					{
						input.Points.Add((pendingWidth, value));
						pendingWidth = -1d;
					}
				}
			}
			#endregion

			#region Level ranges
			// Regions gets one entry per story step, each copying the settings of the item whose
			// upper level covers that step.
			input.Regions = new List<(bool, double[], double[], bool, bool, bool, int[])>();
			int filledLevels = 0;
			int itemCount = Items.Count;
			int itemIndex = 0;
			// Items are taken in ascending ReadValueAsInt order, so each one claims the story
			// levels above those already filled.
			foreach (LiteralCalcer item in Items.OrderBy(entry => entry.ReadValueAsInt()))
			{
				itemIndex++;
				double upperLevel = item.GetValue(LiteralCalcer.ValueProperty);
				bool required = item.GetValue(LiteralCalcer.IsRequiredProperty);
				string nameText = item.GetValue(LiteralCalcer.NameProperty);
				string captionText = item.GetValue(LiteralCalcer.CaptionProperty);
				string descriptionText = item.GetValue(LiteralCalcer.DescriptionProperty);
				bool visible = item.GetValue(LiteralCalcer.IsVisibleProperty);
				bool enabled = item.GetValue(LiteralCalcer.IsEnabledProperty);
				bool dirty = item.GetValue(LiteralCalcer.IsDirtyProperty);
				// Ids are parsed with scale 1 and truncated to int; caption and description values
				// are parsed with scale 0.1.
				int[] ids = ParseScaledValues(nameText, 1d, 0).Select(DelegateCache.Selectors.TruncateToInt).ToArray();
				double[] captionValues = ParseScaledValues(captionText, 0.1, 5);
				double[] descriptionValues = ParseScaledValues(descriptionText, 0.1, 5);
				foreach (KeyValuePair<string, (int, double, double)> storyLevel in PrilaFens.WinMain.winMainThis.EtabsData.StoryLevels.OrderBy(DelegateCache.Selectors.ReadCount))
				{
					// filledLevels counts the regions added so far, so a level is taken only if
					// its value is above that count and no higher than this item's upperLevel.
					// With levels 1 to 4 and items of upper level 2 and 4, the first item adds
					// levels 1 and 2 and the second adds 3 and 4.
					if (storyLevel.Value.Item1 > filledLevels && storyLevel.Value.Item1 <= upperLevel)
					{
						input.Regions.Add((required, captionValues, descriptionValues, visible, enabled, dirty, ids));
						filledLevels++;
					}
				}
				// After the last item, Regions is padded with copies of that item's settings until
				// it holds one entry fewer than there are story levels; with no items the loop
				// never runs and Regions stays empty.
				if (itemCount == itemIndex)
				{
					while (input.Regions.Count < PrilaFens.WinMain.winMainThis.EtabsData.StoryLevels.Count - 1)
					{
						input.Regions.Add((required, captionValues, descriptionValues, visible, enabled, dirty, ids));
					}
				}
			}
			#endregion

			input.Entries = new ConcurrentBag<ColumnSection>();
			// The foreach casts each Joints entry that passes IsSegment to ColumnSection;
			// ConcurrentBag is a thread-safe collection for adds and reads from several threads.
			foreach (ColumnSection section in PrilaFens.WinMain.winMainThis.EtabsData.Joints.Where(DelegateCache.Selectors.IsSegment))
			{
				input.Entries.Add(section);
			}

			// Each group holds the section rows that share one ToPoint key, sorted by
			// GetMarkerElevation. The group order fixed here is the index used by GroupCandidates,
			// GroupChoices and the assignment loop.
			List<SectionRow[]> sectionGroups = PrilaFens.WinMain.winMainThis.EtabsData.Sections
				.Where(projector.MatchesWithPoints)
				.GroupBy(DelegateCache.Selectors.ToPoint)
				.Select(group => group.OrderBy(DelegateCache.Selectors.GetMarkerElevation).ToArray())
				.ToList();

			// The pre-design rebar total is rounded to two decimals for the report; the same call
			// after design gives a second total.
			var rebarTotals = PrilaFens.WinMain.winMainThis.CalcRebars(true, false, false);
			double roundedTotal = Math.Round(rebarTotals.Item1, 2);
			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995066890) + roundedTotal.ToString() + StringDecoder.GetString2(995067115), level, false))
			{
				return;
			}
			// Each group's labels are joined into one string, so the distinct count is the number
			// of different label sequences across groups. The query is lazy and runs when Count is
			// called.
			IEnumerable<string> distinctLabels = sectionGroups
				.Select(group => string.Join<char>(StringDecoder.GetString2(994823885), group.SelectMany(row => DelegateCache.Selectors.ConcatLabel(row))))
				.Distinct();
			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067134) + distinctLabels.Count().ToString(), level, false))
			{
				return;
			}
			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067741) + sectionGroups.Count.ToString(), level, false))
			{
				return;
			}
			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067652), level, true))
			{
				return;
			}
			PrilaFens.WinMain.winMainThis.EtabsData.ComputeSectionAngles(true);

			var changedSections = new List<ColumnSection>();
			input.GroupCandidates = new List<List<Candidate>>();
			input.CandidatesByMarker = new Dictionary<string, List<Candidate>>();
			// DesignStories pairs each region with its position, keeps those whose first flag is
			// set, and maps the pairs through IncrementFirst.
			input.DesignStories = input.Regions
				.Select((region, index) => (index, region))
				.Where(pair => pair.region.Item1)
				.Select(DelegateCache.Selectors.IncrementFirst)
				.ToArray();
			string[] markerNames = sectionGroups
				.SelectMany(group => DelegateCache.Selectors.AsEnumerable(group))
				.Where(input.HasAllowedId)
				.Select(DelegateCache.Selectors.GetMarkerName)
				.ToArray();
			bool useSelection = GetValue(ShowTotalFlag);

			(string, int)[] selections = PrilaFens.WinMain.winMainThis.GetAllSelections(model);
			// The intersection with selected names of the second kind is always computed, but it
			// is kept only when useSelection is set; otherwise every marker name that passes
			// HasAllowedId is used.
			input.MarkerNames = markerNames
				.Intersect(selections.Where(DelegateCache.Selectors.IsSecondKind).Select(DelegateCache.Selectors.GetPairName))
				.ToArray();
			if (!useSelection)
			{
				input.MarkerNames = markerNames;
			}
			// Each group gets one list, stored both at its index in GroupCandidates and in
			// CandidatesByMarker under the first row's Item1. Candidates added through either path
			// therefore land in the same list. A later group with the same first key replaces the
			// earlier one in the dictionary only.
			foreach (SectionRow[] group in sectionGroups)
			{
				var candidates = new List<Candidate>();
				input.GroupCandidates.Add(candidates);
				input.CandidatesByMarker[group.First().Item1] = candidates;
			}
			// An empty MarkerNames list only triggers a report here; the run continues unless that
			// report returns false.
			if (input.MarkerNames.Length == 0 && !worker.ReportIndentedMessage(StringDecoder.GetString2(995067683), level, true))
			{
				return;
			}
			// Parallel.ForEach returns only after every group has been processed, so all candidate
			// lists are complete before the choice step reads them.
			Parallel.ForEach(sectionGroups, new Action<SectionRow[]>(input.DesignColumnLine));
			if (!worker.ReportIndentedMessage(string.Empty, level, true))
			{
				return;
			}

			#region Choose sections
			// bestScore starts at double.MaxValue so that the first complete path FindBestPath
			// finds scores better than it.
			double bestScore = double.MaxValue;
			input.GroupChoices = null;
			// The full search runs only when ExhaustiveSearch is set and SelectionPercent is
			// exactly 100; otherwise each group starts from its cheapest candidate.
			if (input.ExhaustiveSearch && input.SelectionPercent == 100d)
			{
				// holders collects the distinct ordinal groups of all candidates, keyed by anchor
				// ordinal with their distinct labels and sorted by GetIndex. FindBestPath walks
				// them from depth 0 to holders.Length and writes the best score and choices back
				// through its ref arguments.
				PointListHolder[] holders = input.GroupCandidates
					.SelectMany(list => DelegateCache.Selectors.AsSequence(list))
					.SelectMany(candidate => DelegateCache.Selectors.GroupByOrdinal(candidate))
					.Distinct()
					.GroupBy(DelegateCache.Selectors.GetAnchorOrdinal)
					.Select(group => new PointListHolder(group.Key, group.Select(DelegateCache.Selectors.GetLabel).Distinct().ToArray()))
					.OrderBy(holder => holder.GetIndex())
					.ToArray();
				FindBestPath(worker, level, input.GroupCandidates, 0, holders.Length, holders, ref bestScore, ref input.GroupChoices, input.MarkerNames);
				if (!worker.ReportIndentedMessage(string.Empty, level, true))
				{
					return;
				}
				// A null GroupChoices after the search means no path was accepted, and the run
				// stops before any section is assigned.
				if (input.GroupChoices == null)
				{
					worker.ReportIndentedMessage(StringDecoder.GetString2(995067858), level, true);
					return;
				}
			}
			else
			{
				input.GroupChoices = new List<Candidate>();
				for (int groupIndex = 0; groupIndex < input.GroupCandidates.Count; groupIndex++)
				{
					// A placeholder is added first so the index exists. A group with no candidates
					// keeps (0, null), and its frames later go to the unassigned list.
					input.GroupChoices.Add((0d, null));
					input.GroupChoices[groupIndex] = input.GroupCandidates[groupIndex].Any()
						? input.GroupCandidates[groupIndex].Select(DelegateCache.Selectors.WrapWithTotal).OrderBy(DelegateCache.Selectors.GetTotal).FirstOrDefault().Item1
						: (0d, null);
				}
				if (input.SelectionPercent < 100d)
				{
					var groupData = new ColumnGroupData();
					int groupCount = input.GroupCandidates.Count;
					// alow holds the projected summaries of each group, in group index order.
					groupData.alow = input.GroupCandidates.Select(projector.ProjectSummaries).ToArray();
					int[] emptyGroups = input.GroupCandidates
						.Select((list, index) => (index, list))
						.Where(DefaultLiteralInitializer.DelegateCache.DefaultInstance.HasNoEntries)
						.Select(pair => pair.index)
						.ToArray();
					var anchors = new Dictionary<int, int>();
					// Groups are clustered by shared names. Each group passing dnc becomes its own
					// anchor unless it already has one, and each later group passing dnc that
					// shares a name with it and has no anchor yet is tied to it. Anchors are not
					// chained: if group 1 shares with 0 and group 2 shares only with 1, the map is
					// 0→0, 1→0, 2→1, giving clusters {0, 1} and {2}.
					for (int first = 0; first < groupCount; first++)
					{
						if (CollectionHelpers.dnc(groupData.alow[first]))
						{
							if (!anchors.ContainsKey(first))
							{
								anchors[first] = first;
							}
							for (int second = first + 1; second < groupCount; second++)
							{
								if (CollectionHelpers.dnc(groupData.alow[second]))
								{
									IEnumerable<string> firstNames = groupData.alow[first].Select(DefaultLiteralInitializer.DelegateCache.DefaultInstance.GetName);
									IEnumerable<string> secondNames = groupData.alow[second].Select(entry => entry.Item2);
									bool shared = firstNames.Intersect(secondNames).Any();
									if (shared && !anchors.ContainsKey(second))
									{
										anchors[second] = first;
									}
								}
							}
						}
					}

					List<int[]> clusters = anchors.GroupBy(DelegateCache.Selectors.ValueOf).Select(DelegateCache.Selectors.KeysOf).ToList();
					// Groups with no candidates become clusters of their own.
					clusters.AddRange(emptyGroups.Select(DelegateCache.Selectors.Singleton));
					var batches = new List<int[]>();
					foreach (int[] cluster in clusters)
					{
						// Clusters shorter than 8 are kept whole. Larger ones are sorted by the
						// cost from WithCheapestCost and cut into windows of n / ceil(n / 8)
						// positions, truncated to int. 20 groups give a size of 6 and batches of
						// 6, 6, 6 and 2, while exactly 8 gives a single batch of 8.
						double batchSize = 8d;
						if (cluster.Length < batchSize)
						{
							batches.Add(cluster);
						}
						else
						{
							var splitter = new BatchWindow();
							(int, int, double)[] ordered = cluster
								.Select(new Func<int, int, (int, int, double)>(groupData.WithCheapestCost))
								.OrderBy(entry => entry.Item2)
								.ToArray();
							splitter.Size = (int)(ordered.Length / Math.Ceiling(ordered.Length / batchSize));
							splitter.Start = 0;
							while (splitter.Start < ordered.Length)
							{
								batches.Add(ordered.Where(splitter.Contains).Select(DefaultLiteralInitializer.DelegateCache.DefaultInstance.GetFirstId).ToArray());
								splitter.Start = splitter.Start + splitter.Size;
							}
						}
					}

					var picks = new List<(int, Candidate)>();
					foreach (int[] batch in batches)
					{
						// A single-group batch takes its cheapest candidate directly, or (0, null)
						// when it has none.
						if (batch.Length == 1)
						{
							int only = batch.First();
							Candidate best = input.GroupCandidates[only].Any()
								? input.GroupCandidates[only].Select(DelegateCache.Selectors.WrapWithTotal).OrderBy(entry => entry.Item2).FirstOrDefault().Item1
								: (0d, null);
							picks.AddRange(batch.Select(index => (index, best)).ToArray());
						}
						else
						{
							var split = new SplitResult();
							List<List<Candidate>> options = batch.Select(new Func<int, List<Candidate>>(input.GetGroupCandidates)).ToList();
							List<Candidate> firstChoices = batch.Select(new Func<int, Candidate>(input.GetGroupChoice)).ToList();
							// SelectBestGroups is asked to pick ceil(batch length ×
							// SelectionPercent / 100) groups, starting from the current choices,
							// so 6 groups at 50 percent gives 3. A null result is treated as a
							// stop and ends the run.
							split.alrv = SelectBestGroups(options, firstChoices, batch.Length == 1 ? 1 : (int)Math.Ceiling(batch.Length * input.SelectionPercent * 0.01), worker, level);
							if (split.alrv == null)
							{
								return;
							}
							picks.AddRange(batch.Select(new Func<int, int, (int, Candidate)>(split.PairWithPick)).ToArray());
						}
					}
					// Picks are put back into group-index order so that GroupChoices[i] lines up with
					// sectionGroups[i] when sections are assigned.
					input.GroupChoices = picks.OrderBy(DelegateCache.Selectors.IdOf).Select(DelegateCache.Selectors.PagesOf).ToList();
				}
			}
			#endregion

			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067807), level, true))
			{
				return;
			}

			#region Save copy
			bool saveCopy = GetValue(ReadOnlyFlag);
			if (saveCopy)
			{
				if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067828), level, true))
				{
					return;
				}
				// A null file name skips the copy. A missing file, or a nonzero result from Save,
				// reports and stops before any section is changed.
				string modelPath = model.GetModelFilename(true);
				if (modelPath != null)
				{
					if (!File.Exists(modelPath))
					{
						worker.ReportIndentedMessage(StringDecoder.GetString2(994804124), level, true);
						return;
					}
					string fileName = Path.GetFileNameWithoutExtension(modelPath);
					string extension = Path.GetExtension(modelPath);
					string directory = Path.GetDirectoryName(modelPath);
					// When the last underscore-separated part parses as an integer, it becomes the
					// counter's start and the remaining parts are rejoined as the base name.
					// Otherwise the counter starts at 0 and one trailing underscore is dropped.
					// The do-while always raises the counter at least once, so "Model_3" first
					// tries counter 4 and keeps moving up while a file with that name exists.
					string[] nameParts = fileName.Split(new char[] { '_' });
					int copyIndex = 0;
					string baseName = string.Empty;
					if (nameParts.Length > 1 && int.TryParse(nameParts.Last(), out int parsedIndex))
					{
						copyIndex = parsedIndex;
						baseName = string.Join(StringDecoder.GetString2(994823885), nameParts.Take(nameParts.Length - 1));
					}
					else
					{
						copyIndex = 0;
						if (fileName.Last() == '_')
						{
							baseName = fileName.Substring(0, fileName.Length - 1);
						}
						else
						{
							baseName = fileName;
						}
					}
					do
					{
						copyIndex++;
					} while (File.Exists(directory + StringDecoder.GetString2(994823733) + baseName + StringDecoder.GetString2(994823885) + copyIndex.ToString() + extension));
					string copyPath = directory + StringDecoder.GetString2(994823733) + baseName + StringDecoder.GetString2(994823885) + copyIndex.ToString() + extension;
					if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067473) + baseName + StringDecoder.GetString2(994823885) + copyIndex.ToString() + StringDecoder.GetString2(994835602), level, true))
					{
						return;
					}
					if (model.File.Save(copyPath) != 0)
					{
						worker.ReportIndentedMessage(StringDecoder.GetString2(994804124), level, true);
						return;
					}
				}
			}
			if (!saveCopy && !worker.ReportIndentedMessage(StringDecoder.GetString2(995067396), level, true))
			{
				return;
			}
			#endregion

			// The model is unlocked so that the property and frame assignments below can be made.
			PrilaFens.WinMain.etabs_cSapModel2020.SetModelIsLocked(false);
			if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067449), level, true))
			{
				return;
			}

			#region Assign sections
			var unassigned = new List<string>();
			for (int groupIndex = 0; groupIndex < input.GroupCandidates.Count; groupIndex++)
			{
				Candidate chosen = input.GroupChoices[groupIndex];
				// A group whose choice is null or empty contributes all its marker names to the
				// unassigned list and gets no section.
				if (chosen.Item2 == null || !chosen.Item2.Any())
				{
					unassigned.AddRange(sectionGroups[groupIndex].Select(DelegateCache.Selectors.GetMarkerName).ToArray());
				}
				else
				{
					for (int entryIndex = 0; entryIndex < chosen.Item2.Count; entryIndex++)
					{
						var record = new ColumnRecord();
						record.ChosenSection = chosen.Item2[entryIndex].Item2;
						// A section already in Joints that matches IsChosenSection is reused; only
						// when none matches is the chosen section defined in the model.
						FrameSectionData section = PrilaFens.WinMain.winMainThis.EtabsData.Joints.FirstOrDefault(record.IsChosenSection);
						if (section == null)
						{
							var createState = new ColumnCreateState();
							// A section whose corner bar differs from its main bar gets its table row patched below (as FrameSectionDesigner).
							if (record.ChosenSection.GetCornerRebarDiameter() != record.ChosenSection.GetRebarDiameter())
							{
								changedSections.Add(record.ChosenSection);
							}
							createState.TargetName = record.ChosenSection.GetName();
							// When the name is taken, a counter starting at 1 is appended with the
							// separator string until an unused name is found, and the section is
							// renamed before it is added.
							if (PrilaFens.WinMain.winMainThis.EtabsData.Joints.Any(createState.MatchesTarget))
							{
								int suffix = 1;
								while (true)
								{
									var matcher = new KeyMatcher();
									matcher.Key = createState.TargetName + StringDecoder.GetString2(994823885) + suffix.ToString();
									if (!PrilaFens.WinMain.winMainThis.EtabsData.Joints.Any(matcher.MatchesKey))
									{
										record.ChosenSection.SetName(matcher.Key);
										break;
									}
									suffix++;
								}
							}
							section = record.ChosenSection;
							// Adding the section to Joints before the API calls lets later entries
							// that choose the same section find it through IsChosenSection and
							// reuse it instead of defining it again.
							PrilaFens.WinMain.winMainThis.EtabsData.Joints.Add(section);
							createState.Origin = section as ColumnSection;
							if (createState.Origin != null)
							{
								// The rebar and tie size names come from the story whose
								// ComputeDeltaA or ComputeDeltaB result has the smallest second
								// item.
								string rebarSize = PrilaFens.WinMain.winMainThis.EtabsData.Stories
									.Select(createState.ComputeDeltaA)
									.OrderBy(entry => entry.Item2)
									.First().Item1.Item1;
								string tieSize = PrilaFens.WinMain.winMainThis.EtabsData.Stories
									.Select(createState.ComputeDeltaB)
									.OrderBy(entry => entry.Item2)
									.First().Item1.Item1;
								// The reinforcement is set from the section's own getters in the order FrameSectionDesigner passes them to SetRebarColumn.
								if (createState.Origin.IsCircular)
								{
									// SetCircle takes one dimension, so only the depth is passed;
									// SetRectangle below takes the depth and then the width.
									PrilaFens.WinMain.etabs_cSapModel2020.PropFrame.SetCircle(section.GetName(), section.GetMaterialName(), section.GetDepth(), -1, string.Empty, string.Empty);
									PrilaFens.WinMain.etabs_cSapModel2020.PropFrame.SetRebarColumn(section.GetName(), record.ChosenSection.GetLongitudinalMaterial(), record.ChosenSection.GetConfinementMaterial(), record.ChosenSection.GetPattern(), record.ChosenSection.GetConfineType(), record.ChosenSection.GetCover(), record.ChosenSection.GetCircularBarCount(), record.ChosenSection.GetR3BarCount(), record.ChosenSection.GetR2BarCount(), rebarSize, tieSize, record.ChosenSection.GetTieSpacing(), record.ChosenSection.GetTies2Count(), record.ChosenSection.GetTies3Count(), false);
								}
								else
								{
									PrilaFens.WinMain.etabs_cSapModel2020.PropFrame.SetRectangle(section.GetName(), section.GetMaterialName(), section.GetDepth(), section.GetWidth(), -1, string.Empty, string.Empty);
									PrilaFens.WinMain.etabs_cSapModel2020.PropFrame.SetRebarColumn(section.GetName(), record.ChosenSection.GetLongitudinalMaterial(), record.ChosenSection.GetConfinementMaterial(), record.ChosenSection.GetPattern(), record.ChosenSection.GetConfineType(), record.ChosenSection.GetCover(), record.ChosenSection.GetCircularBarCount(), record.ChosenSection.GetR3BarCount(), record.ChosenSection.GetR2BarCount(), rebarSize, tieSize, record.ChosenSection.GetTieSpacing(), record.ChosenSection.GetTies2Count(), record.ChosenSection.GetTies3Count(), false);
								}
							}
						}
						// Each entry's fourth item names the frame object that receives the
						// section, whether that section was reused or newly defined.
						PrilaFens.WinMain.etabs_cSapModel2020.FrameObj.SetSection(chosen.Item2[entryIndex].Item4, section.GetName(), CSiAPIv1.eItemType.Objects, 0d, 0d);
					}
				}
			}
			#endregion

			#region Update table
			// The table edit runs only when a changed section passes IsNotHidden.
			if (changedSections.Any(DefaultLiteralInitializer.DelegateCache.DefaultInstance.IsNotHidden))
			{
				var table = new TableEditContext();
				string groupName = string.Empty;
				int tableVersion = 0;
				string[] fieldKeys = null;
				int recordCount = 0;
				table.Cells = null;
				if (model.DatabaseTables.GetTableForEditingArray(StringDecoder.GetString2(994780111), groupName, ref tableVersion, ref fieldKeys, ref recordCount, ref table.Cells) == 0)
				{
					table.NameColumn = fieldKeys.Select((key, index) => (key, index)).First(DefaultLiteralInitializer.DelegateCache.DefaultInstance.MatchesPrimaryLabel).Item2;
					int valueColumn = fieldKeys.Select((key, index) => (key, index)).Where(DefaultLiteralInitializer.DelegateCache.DefaultInstance.MatchesSecondaryLabel).FirstOrDefault().Item2;
					fieldKeys.Select((key, index) => (key, index)).First(DefaultLiteralInitializer.DelegateCache.DefaultInstance.MatchesTertiaryLabel);
					table.RowStart = 0;
					// Cells is a flat array with fieldKeys.Length values per record, so RowStart
					// steps by that width. With 5 fields, the third record starts at 10 and its
					// value cell is at 10 + valueColumn.
					while (table.RowStart < table.Cells.Length)
					{
						var match = new MatchHolder();
						match.ChangedSection = changedSections.Where(table.IsRowSection).FirstOrDefault();
						if (match.ChangedSection != null)
						{
							// The value written is the name from the story whose WithOffset result
							// sorts lowest by GetTotalWeight.
							string storyName = PrilaFens.WinMain.winMainThis.EtabsData.Stories
								.Select(match.WithOffset)
								.OrderBy(DefaultLiteralInitializer.DelegateCache.DefaultInstance.GetTotalWeight)
								.First().Item1.Item1;
							table.Cells[table.RowStart + valueColumn] = storyName;
						}
						table.RowStart = table.RowStart + fieldKeys.Length;
					}
					// The edited array is written back, and ApplyEditedTables then commits the
					// edit to the model.
					model.DatabaseTables.SetTableForEditingArray(StringDecoder.GetString2(994780111), ref tableVersion, ref fieldKeys, recordCount, ref table.Cells);
					int fatalErrors = 0;
					int errorMessages = 0;
					int warningMessages = 0;
					int infoMessages = 0;
					string importLog = string.Empty;
					model.DatabaseTables.ApplyEditedTables(true, ref fatalErrors, ref errorMessages, ref warningMessages, ref infoMessages, ref importLog);
				}
			}
			#endregion

			// An empty path saves the model under its current file name.
			model.File.Save(string.Empty);

			#region Design preferences
			string designCode = string.Empty;
			PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.GetCode(ref designCode);
			// When adjustDesignPreferences is set and the design code equals one of two strings,
			// preference items 1 and 2 of the matching ACI318 design object are read and set to 72
			// and 33, but only when they differ from those values.
			if (adjustDesignPreferences)
			{
				if (designCode == StringDecoder.GetString2(994705089))
				{
					double firstPreference = 72d;
					PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_14.GetPreference(1, ref firstPreference);
					if (firstPreference != 72d)
					{
						PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_14.SetPreference(1, 72d);
					}
					double secondPreference = 33d;
					PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_14.GetPreference(2, ref secondPreference);
					if (secondPreference != 33d)
					{
						PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_14.SetPreference(2, 33d);
					}
				}
				else if (designCode == StringDecoder.GetString2(994705029))
				{
					double firstPreference = 72d;
					PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_19.GetPreference(1, ref firstPreference);
					if (firstPreference != 72d)
					{
						PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_19.SetPreference(1, 72d);
					}
					double secondPreference = 33d;
					PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_19.GetPreference(2, ref secondPreference);
					if (secondPreference != 33d)
					{
						PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.ACI318_19.SetPreference(2, 33d);
					}
				}
			}
			#endregion

			#region Analyze and design
			bool runAnalysis = GetValue(EnabledFlag);
			if (runAnalysis)
			{
				// Any exception thrown while analysing, designing or reloading is caught and
				// dropped, and the run goes on to the unassigned-frame step.
				try
				{
					if (!worker.ReportIndentedMessage(StringDecoder.GetString2(994780404), level, true))
					{
						return;
					}
					// Analysis runs before StartDesign, and ReadEtabsData2 then reloads the model
					// data before the second CalcRebars call, so that total comes from the
					// reloaded data.
					PrilaFens.WinMain.etabs_cSapModel2020.Analyze.RunAnalysis();
					PrilaFens.WinMain.etabs_cSapModel2020.SelectObj.ClearSelection();
					if (!worker.ReportIndentedMessage(StringDecoder.GetString2(994780327), level, true))
					{
						return;
					}
					PrilaFens.WinMain.etabs_cSapModel2020.DesignConcrete.StartDesign();
					PrilaFens.WinMain.winMainThis.ReadEtabsData2(true, true, false, false, null, level, false, false, false);
					var designedTotals = PrilaFens.WinMain.winMainThis.CalcRebars(true, false, false);
					double designedTotal = Math.Round(designedTotals.Item1, 2);
					if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995067618) + designedTotal.ToString() + StringDecoder.GetString2(995067115), level, false))
					{
						// On a stop request, the saved data is restored first when keepNewData is
						// false, matching the restore at the end of Execute.
						if (!keepNewData)
						{
							PrilaFens.WinMain.winMainThis.etabsData = savedData;
						}
						return;
					}
					// Designed groups are counted the same way as before design, but rows are
					// filtered by MatchesPointsOnly instead of MatchesWithPoints.
					IEnumerable<string> designedLabels = PrilaFens.WinMain.winMainThis.EtabsData.Sections
						.Where(projector.MatchesPointsOnly)
						.GroupBy(DelegateCache.Selectors.ToPoint)
						.Select(group => group.OrderBy(DelegateCache.Selectors.GetMarkerElevation).ToArray())
						.ToList()
						.Select(group => string.Join<char>(StringDecoder.GetString2(994823885), group.SelectMany(row => DelegateCache.Selectors.ConcatLabel(row))))
						.Distinct();
					if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995068227) + designedLabels.Count().ToString(), level, false))
					{
						if (!keepNewData)
						{
							PrilaFens.WinMain.winMainThis.etabsData = savedData;
						}
						return;
					}
				}
				catch
				{
				}
			}
			else if (!worker.ReportIndentedMessage(StringDecoder.GetString2(995068198), level, false))
			{
				if (!keepNewData)
				{
					PrilaFens.WinMain.winMainThis.etabsData = savedData;
				}
				return;
			}
			#endregion

			// When dnb(unassigned) holds, the model is saved and the frames from groups with no
			// section are selected before the view is refreshed. Otherwise the model is saved, the
			// view refreshed and a final message reported.
			if (CollectionHelpers.dnb(unassigned))
			{
				worker.ReportIndentedMessage(StringDecoder.GetString2(995068029), level, true);
				model.File.Save(string.Empty);
				foreach (string frameName in unassigned)
				{
					model.FrameObj.SetSelected(frameName, true, CSiAPIv1.eItemType.Objects);
				}
				model.View.RefreshView(0, false);
			}
			else
			{
				model.File.Save(string.Empty);
				model.View.RefreshView(0, false);
				worker.ReportIndentedMessage(StringDecoder.GetString2(995068780), level, true);
			}
		}

		// Reached when the Sections block finishes or is skipped; exits above that return directly
		// leave etabsData as it is unless they restore it themselves.
		if (!keepNewData)
		{
			PrilaFens.WinMain.winMainThis.etabsData = savedData;
		}

		#region Export results
		// Export runs whether or not the Sections block ran. It uses the first ArgumentPairReader
		// among the building's commands and does nothing when none is found.
		bool exportResults = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { ActiveFlag });
		if (exportResults)
		{
			var reader = PrilaFens.WinMain.building.CM.GetCommands().Where(dd => dd is ArgumentPairReader).FirstOrDefault() as ArgumentPairReader;
			if (reader != null)
			{
				BuildPass pass = default(BuildPass);
				reader.ProcessModelResults(PrilaFens.WinMain.etabs_cSapModel2020, out ExportDataSet exportData, false, false, true, pass);
				// The unit factors are passed to the segment and polygon loaders, which fill
				// exportData.segmentLabels and polylinePoints before MatchSegmentBounds and
				// AssignRegionLabels consume them.
				ArgumentPairReader.GetUnitConversionFactors(PrilaFens.WinMain.etabs_cSapModel2020, out double firstFactor, out double secondFactor);
				ArgumentPairReader.LoadFrameSegments(PrilaFens.WinMain.etabs_cSapModel2020, firstFactor, secondFactor, out exportData.segmentLabels, pass);
				ArgumentPairReader.ReadAreaPolygonsCsi(PrilaFens.WinMain.etabs_cSapModel2020, firstFactor, secondFactor, out exportData.polylinePoints);
				reader.MatchSegmentBounds(exportData.segmentLabels, exportData.vectorData, true, false);
				reader.AssignRegionLabels(exportData.polylinePoints);
			}
		}
		#endregion
	}

	/// <summary>
	/// One chunk of an ordered cluster: the entries whose position lies in [Start, Start + Size).
	/// </summary>
	private sealed class BatchWindow
	{
		/// <summary>
		/// Size stays fixed for one cluster, while Execute advances Start by Size after each batch
		/// it takes.
		/// </summary>
		public int Size;
		public int Start;

		/// <summary>
		/// index is the entry's position in the ordered array, passed by the Where overload that
		/// supplies it; with Start 6 and Size 6, positions 6 to 11 are kept.
		/// </summary>
		internal bool Contains((int, int, double) entry, int index)
		{
			return index >= Start && index < Start + Size;
		}
	}
}
