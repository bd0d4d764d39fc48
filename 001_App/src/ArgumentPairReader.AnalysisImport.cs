/*
 * Rebuilds the calculation model held in calcModel from an ExportDataSet, optionally wiping the
 * model's collections first. Data moves in a fixed order: columns from textRows, then mode, scale
 * and factor entries on the first secondary model, then primary items and their entries, then path
 * dialogs, then sections of six kinds from compositeRecords, and last two sets of combinations
 * from detailRows. The order matters because each later stage finds earlier objects by name:
 * factors and entries need columns, sections need primary items and parent sections, and
 * combinations need sections. Records whose references are not there yet are retried in repeated
 * passes over the same rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;
using UI.Base.Settings;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
	/// <summary>
	/// Imports every record group from data into calcModel. When clearExisting is false nothing is
	/// removed, and records whose names already exist are skipped or reused rather than duplicated.
	/// Throws when a text row's category has no matching CalcItemHandle. When clearing was
	/// requested it has already happened by then, so the model is left partly rebuilt.
	/// </summary>
	private void ImportDataSet(ExportDataSet data, bool clearExisting)
	{
		// Called before anything touches calcModel.
		GetHost();
		// Only on request; otherwise existing objects stay and are matched by name in the stages
		// below.
		if (clearExisting)
		{
			calcModel.GetLayout().Reset();
			calcModel.BindingSources.ClearItems();
			calcModel.GetSecondLayout().ResetItems();
			calcModel.GetThirdLayout().ResetItems();
			calcModel.GetFourthLayout().ResetItems();
			// ClearItems is called again until Any reports the collection empty, so the code does
			// not assume that one call is enough. The next four loops follow the same pattern.
			while (calcModel.BuildingStore.Any())
			{
				calcModel.BuildingStore.ClearItems();
			}
			while (calcModel.braceRows.Any())
			{
				calcModel.braceRows.ClearItems();
			}
			while (calcModel.Annotations.Any())
			{
				calcModel.Annotations.ClearItems();
			}
			while (calcModel.parentLayer.Any())
			{
				calcModel.parentLayer.ClearItems();
			}
			while (calcModel.Elements.Any())
			{
				calcModel.Elements.ClearItems();
			}
			// The active-item key is set to null here, before the primary items are cleared at the
			// end of this block; the group stage may set it again later.
			calcModel.SetCalcerLiteral(AnnotationToolCommand.ActiveItemKey, false, null);
			// Only the children of each secondary model are cleared; the secondary models stay,
			// and the code below takes SecondaryItems.First(), so at least one must exist.
			foreach (SecondaryModel secondaryModel in calcModel.SecondaryItems)
			{
				secondaryModel.Children.ClearItems();
			}
			// Each block is removed from a ToArray snapshot because removing from the live
			// collection while enumerating it would throw; the outer while repeats until none are
			// left.
			while (calcModel.Blocks.Any())
			{
				foreach (Assignment block in calcModel.Blocks.ToArray())
				{
					calcModel.Blocks.RemoveItem(block);
				}
			}
			// Entries are emptied on each primary item before the primary items themselves are
			// cleared further down.
			foreach (DynamicResult30 primaryItem in calcModel.PrimaryItems)
			{
				primaryItem.Entries.ClearItems();
			}
			// Columns are removed the same way as blocks, from a snapshot, until none are left.
			while (calcModel.Columns.Any())
			{
				foreach (LoadCaseElement column in calcModel.Columns.ToArray())
				{
					calcModel.Columns.RemoveItem(column);
				}
			}
			// Reads the active-item key after the removals; the value read is not kept.
			calcModel.GetCalcerValue(AnnotationToolCommand.ActiveItemKey);
			calcModel.PrimaryItems.ClearItems();
			calcModel.valves.ClearItems();
		}

		// Holds the distinct first labels of the text rows, one per column still to be created.
		// The projection delegate is built on first use and cached in a static field of
		// DelegateCache, as every DelegateCache.X ?? (...) below is. Example: rows A (linked to B)
		// and B (no link) in that order; pass one skips A and creates B, pass two creates A, and
		// the list is then empty.
		List<string> list = new List<string>(data.textRows.Select(DelegateCache.JoinLabelParts ?? (DelegateCache.JoinLabelParts = new Func<ValueTuple<string, string, double, string, double, string>, string>(DelegateCache.Instance.GetFirstLabel))).Distinct());
		// When a pass strikes no name, as when a row links to a column that is never created, the
		// loop ends and the columns still pending are not created.
		while (CollectionHelpers.HasItems(list))
		{
			// Count before the pass, compared after it to see whether the pass made progress.
			int pending = list.Count;
			foreach (var textRow in data.textRows)
			{
				// The filter captures the current row so its match methods can serve as LINQ
				// predicates.
				ComplexFilter filter = new ComplexFilter();
				filter.spec = textRow;
				// A column with this name already exists, so its name is struck and nothing is
				// created. Otherwise a column is created only if the row has no link (empty Item4)
				// or its linked column already exists, which keeps the NodeLoadRecord target below
				// resolvable.
				if (calcModel.Columns.Any(filter.MatchesSpecName))
				{
					list.Remove(list.Where(filter.MatchesSpecNameText).FirstOrDefault());
				}
				else if (filter.spec.Item4 == string.Empty || calcModel.Columns.Where(filter.MatchesSpecSecondName).FirstOrDefault() != null)
				{
					LoadCaseElement column = null;
					// The row's category must match a known CalcItemHandle; the else branch throws
					// if none does.
					CalcItemHandle handle = CalcItemHandle.GetAll().Where(filter.MatchesCategory).FirstOrDefault();
					if (handle != null)
					{
						// The column takes its name from Item1 and its initial value from Item3.
						column = new LoadCaseElement(calcModel.Columns, calcModel, filter.spec.Item1, handle.Kind, filter.spec.Item3, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
						// Striking the name is what lets the pass count as progress.
						list.Remove(filter.spec.Item1);
						// FirstOrDefault on value tuples returns a default tuple whose Item1 is
						// null when no table row matches, and the check below then skips the
						// schema.
						var tableRow = data.tableRows.Where(filter.MatchesFirstItem).FirstOrDefault();
						if (tableRow.Item1 != null && tableRow.Item1 != string.Empty)
						{
							// Marks the column Standard. When the row is also linked, the Linked
							// state set below comes later and wins.
							column.SetCalcerLiteral(LoadCaseElement.StateProperty, false, new CalcerState(AttributeCode.Standard));
							// Each boolean is true when any token in the row's Item4 list,
							// upper-cased, equals one particular token, so the match ignores case.
							new ElementSchema(column.ValueHolder, calcModel, tableRow.Item3,
								tableRow.Item4.Any(DelegateCache.IsTextA ?? (DelegateCache.IsTextA = new Func<string, bool>(DelegateCache.Instance.MatchesUpperToken1))),
								tableRow.Item4.Any(DelegateCache.IsTextB ?? (DelegateCache.IsTextB = new Func<string, bool>(DelegateCache.Instance.MatchesUpperToken2))),
								tableRow.Item4.Any(DelegateCache.IsTextC ?? (DelegateCache.IsTextC = new Func<string, bool>(DelegateCache.Instance.MatchesUpperToken3))),
								tableRow.Item4.Any(token => token.ToUpper() == StringDecoder.GetString(994826559)),
								tableRow.Item4.Any(DelegateCache.IsTextE ?? (DelegateCache.IsTextE = new Func<string, bool>(DelegateCache.Instance.MatchesUpperToken4))),
								tableRow.Item4.Any(DelegateCache.IsTextF ?? (DelegateCache.IsTextF = new Func<string, bool>(DelegateCache.Instance.MatchesUpperToken5))),
								tableRow.Item7, tableRow.Rest.Item1, Array.Empty<ICalcerHost>());
						}
						if (filter.spec.Item4 != string.Empty)
						{
							column.SetCalcerLiteral(LoadCaseElement.StateProperty, false, new CalcerState(AttributeCode.Linked));
							// Links the new column to the existing column named by Item4. The
							// lower-cased Item6 chooses Primary or Secondary, and any other value
							// also gives Secondary; Item5 is passed as the record's value.
							new NodeLoadRecord(column.ValueHolder, calcModel, calcModel.Columns.Where(filter.MatchesExactSpecName).FirstOrDefault(), (filter.spec.Item6.ToLower() == StringDecoder.GetString(994823860)) ? RowKind2.Primary : RowKind2.Secondary, filter.spec.Item5, Array.Empty<ICalcerHost>());
						}
					}
					else
					{
						// Raised when no handle matches the category; the import stops here.
						throw new Exception(StringDecoder.GetString(994758557));
					}
				}
			}
			if (list.Count == pending)
			{
				break;
			}
		}

		// First() throws when there is no secondary model; clearing keeps the secondary models, so
		// one survives a clear.
		SecondaryModel model = calcModel.SecondaryItems.First();
		// Tertiary is the default, so a title that matches none of the three strings ends up the
		// same as an explicit Tertiary.
		TitleMode titleMode = TitleMode.Tertiary;
		// Upper-casing makes the title comparison case-insensitive.
		string title = data.title.ToUpper();
		if (title == StringDecoder.GetString(994758586))
		{
			titleMode = TitleMode.Primary;
		}
		else if (title == StringDecoder.GetString(994758223))
		{
			titleMode = TitleMode.Tertiary;
		}
		else if (title == StringDecoder.GetString(994758239))
		{
			titleMode = TitleMode.Secondary;
		}
		// The chosen mode is wrapped in DynamicResult29 before it is stored.
		model.SetCalcerLiteral(SecondaryModel.ModeKey, false, new DynamicResult29(titleMode));
		model.SetCalcerLiteral(SecondaryModel.ScaleKey, false, data.scale);

		// Adds a factor entry to the secondary model for each named value whose column exists.
		// Unknown column names are skipped without error. When an entry for the same column name
		// already exists, the new weight is dropped and the first weight stays.
		foreach (ValueTuple<string, double> namedValue in data.namedValues)
		{
			ItemArgs args = new ItemArgs();
			args.nameWeight = namedValue;
			LoadCaseElement column = calcModel.Columns.Where(args.MatchesNameWeight).FirstOrDefault();
			if (column != null)
			{
				bool flag = false;
				// Duplicates are found by comparing column names, not object identity.
				foreach (FactorEntry entry in model.Children)
				{
					LoadCaseElement target = entry.GetCalcerValue(FactorEntry.TargetKey);
					if (column.GetName() == target.GetName())
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					new FactorEntry(model.Children, calcModel, model, column, args.nameWeight.Item2, Array.Empty<ICalcerHost>());
				}
			}
		}

		// Each group record finds its primary item by a case-insensitive name match, or creates
		// one, and then applies its flag pairs.
		foreach (var group in data.groupRecords)
		{
			DynamicResult30 item = calcModel.PrimaryItems.Where(candidate => candidate.GetName().ToLower() == group.Item1.ToLower()).FirstOrDefault();
			if (item == null)
			{
				item = new DynamicResult30(calcModel.PrimaryItems, calcModel, group.Item1, Array.Empty<ICalcerHost>());
			}
			foreach (var flagPair in group.Item2)
			{
				// The upper-cased key picks which switch the pair sets. Two different keys both
				// set SwitchKey1, and unknown keys are ignored. Each switch becomes true only when
				// the upper-cased value equals one fixed string; any other value sets it false.
				string key = flagPair.Item1.ToUpper();
				if (key == StringDecoder.GetString(994758248))
				{
					item.SetCalcerLiteral(DynamicResult30.SwitchKey4, false, flagPair.Item2.ToUpper() == StringDecoder.GetString(994799370));
				}
				else if (key == StringDecoder.GetString(994758262) || key == StringDecoder.GetString(994758202))
				{
					item.SetCalcerLiteral(DynamicResult30.SwitchKey1, false, flagPair.Item2.ToUpper() == StringDecoder.GetString(994799370));
				}
				else if (key == StringDecoder.GetString(994758175))
				{
					item.SetCalcerLiteral(DynamicResult30.SwitchKey5, false, flagPair.Item2.ToUpper() == StringDecoder.GetString(994799370));
				}
				else if (key == StringDecoder.GetString(994758365))
				{
					item.SetCalcerLiteral(DynamicResult30.SwitchKey2, false, flagPair.Item2.ToUpper() == StringDecoder.GetString(994799370));
				}
				else if (key == StringDecoder.GetString(994758375))
				{
					item.SetCalcerLiteral(DynamicResult30.SwitchKey3, false, flagPair.Item2.ToUpper() == StringDecoder.GetString(994799370));
				}
				else if (key == StringDecoder.GetString(994758387))
				{
					// A matching value makes this item the active one. A non-matching value leaves
					// the key as it is, and when several groups match, the last one wins.
					if (flagPair.Item2.ToUpper() == StringDecoder.GetString(994799370))
					{
						calcModel.SetCalcerLiteral(AnnotationToolCommand.ActiveItemKey, false, item);
					}
				}
			}
		}

		// Each record finds or creates a primary item by name and adds one load-case entry per
		// weight.
		foreach (var pairEntry in data.pairWithValues)
		{
			ItemNameClosure itemClosure = new ItemNameClosure();
			itemClosure.Item = pairEntry;
			DynamicResult30 item = calcModel.PrimaryItems.Where(itemClosure.MatchesItemName).FirstOrDefault();
			if (item == null)
			{
				item = new DynamicResult30(calcModel.PrimaryItems, calcModel, itemClosure.Item.Item1, Array.Empty<ICalcerHost>());
			}
			ValueTuple<string, double>[] weights = itemClosure.Item.Item2;
			// Each weight names a column; the entry gets the weight's Item2 value.
			for (int i = 0; i < weights.Length; i++)
			{
				KeyEntry keyEntry = new KeyEntry();
				keyEntry.weight = weights[i];
				LoadCaseElement column = calcModel.Columns.Where(keyEntry.MatchesWeightName).FirstOrDefault();
				bool flag2 = false;
				foreach (LoadCaseEntry factor in item.Entries)
				{
					LoadCaseElement target = factor.GetCalcerValue(LoadCaseEntry.LoadCaseKey);
					// A null column never counts as a duplicate, but the check below still
					// prevents a null column from getting an entry.
					if (column != null && column.GetName() == target.GetName())
					{
						flag2 = true;
						break;
					}
				}
				// Skips weights whose column is missing or already has an entry on this item, so a
				// repeated import adds nothing twice.
				if (!flag2 && column != null)
				{
					new LoadCaseEntry(item.Entries, calcModel, item, column, keyEntry.weight.Item2, Array.Empty<ICalcerHost>());
				}
			}
		}

		foreach (var tagRecord in data.tagRecords)
		{
			NameMatchFilter nameFilter = new NameMatchFilter();
			nameFilter.NameTuple = tagRecord;
			// Creates a dialog only when no valve with this name exists and both Item2 and Item4,
			// upper-cased, equal their fixed strings. The double negations amount to two equality
			// tests.
			if (!calcModel.valves.Any(nameFilter.MatchesNameItem) && !(nameFilter.NameTuple.Item2.ToUpper() != StringDecoder.GetString(994758275)) && !(nameFilter.NameTuple.Item4.ToUpper() != StringDecoder.GetString(994758288)))
			{
				SummaryDialog dialog = new SummaryDialog(calcModel.valves, calcModel, nameFilter.NameTuple.Item1, Array.Empty<ICalcerHost>());
				// Item3 becomes the dialog's value.
				dialog.SetCalcerLiteral(IPathSegment.ValueKey, false, nameFilter.NameTuple.Item3);
				// One series calculator is added per (x, y) point in Item5, in the order given.
				foreach (ValueTuple<double, double> point in nameFilter.NameTuple.Item5)
				{
					new BandSeriesCalculator(dialog.items, calcModel, dialog, point.Item1, point.Item2, Array.Empty<ICalcerHost>());
				}
			}
		}

		// Sections can name a parent section or a linked section. Each pass creates the sections
		// whose references already exist, and a section whose reference is missing waits for a
		// later pass. When a pass creates nothing, as with a reference that is never satisfied or
		// a kind that is not known, the loop ends and those sections are not created.
		List<string> list2 = new List<string>(data.compositeRecords.Select(record => record.Item1).Distinct());
		while (CollectionHelpers.HasItems(list2))
		{
			int pending = list2.Count;
			foreach (var compositeRecord in data.compositeRecords)
			{
				// In each record, Item1 is the section name, Item2 the kind, Item3 a list of (key,
				// value) properties, Item4 the terms and Item5 the summaries (used by one kind
				// only).
				ComponentFilter component = new ComponentFilter();
				component.componentTemplate = compositeRecord;
				// A block with this name already exists, so the name is struck and the record is
				// not built again.
				if (calcModel.Blocks.Any(component.MatchesComponentName))
				{
					list2.Remove(component.componentTemplate.Item1);
					continue;
				}
				// The kind string picks one of six branches.
				string kind = component.componentTemplate.Item2;
				if (kind == StringDecoder.GetString(994758309))
				{
					DynamicEqualityClosure valueClosure = new DynamicEqualityClosure();
					// The parent property's value decides the parent mode. Either of two fixed
					// values means no parent; any other value names a parent block that must
					// already exist, or the record is skipped with continue until a later pass.
					valueClosure.Value = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757962)).FirstOrDefault().Item2;
					ParentMode parentMode = (valueClosure.Value == StringDecoder.GetString(994758960) || valueClosure.Value == StringDecoder.GetString(994758586)) ? ParentMode.None : ParentMode.Named;
					TermSection parent = null;
					if (parentMode == ParentMode.Named)
					{
						// The cast means the matched block must be a TermSection, or an
						// InvalidCastException is thrown.
						parent = (TermSection)calcModel.Blocks.Where(valueClosure.MatchesDynamicValue).FirstOrDefault();
						if (parent == null)
						{
							continue;
						}
					}
					// Builds a Comment block of the Primary row kind. Its name is struck only
					// after the block exists, so skipped records stay pending.
					Comment comment = new Comment(calcModel.Blocks, calcModel, component.componentTemplate.Item1, RowKind.Primary, parentMode, parent, Array.Empty<ICalcerHost>());
					list2.Remove(component.componentTemplate.Item1);
					// The handle property is optional. An unmatched handle leaves the block
					// without one rather than throwing, unlike column creation.
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedB ?? (DelegateCache.IsTaggedB = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey1))))
					{
						LabelMatcher labelMatcher = new LabelMatcher();
						labelMatcher.Label = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedC ?? (DelegateCache.IsTaggedC = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey2))).FirstOrDefault().Item2;
						CalcItemHandle handle = CalcItemHandle.GetAll().Where(labelMatcher.MatchesLabel).FirstOrDefault();
						if (handle != null)
						{
							comment.SetCalcerLiteral(Assignment.HandleKey, false, handle);
						}
					}
					// Terms are dispatched on Item1, and terms with any other Item1 are ignored.
					// One kind adds a group node bound to the column named by Item2; the other
					// adds a threshold node bound to an offset item. Item3 gives the value and
					// Item4, upper-cased, the enabled flag.
					foreach (var term in component.componentTemplate.Item4)
					{
						DynamicTupleClosure2 termClosure = new DynamicTupleClosure2();
						termClosure.Tuple = term;
						if (termClosure.Tuple.Item1 == StringDecoder.GetString(994759111))
						{
							ChildGroupNode groupNode = new ChildGroupNode(comment.Entries.Children, calcModel, comment.Entries, Array.Empty<ICalcerHost>());
							// When no column matches, null is stored as the node's start value.
							LoadCaseElement column = calcModel.Columns.Where(termClosure.MatchesDynamicTupleValue2).FirstOrDefault();
							groupNode.SetCalcerLiteral(ChildGroupNode.StartDescriptor, false, column);
							groupNode.SetCalcerLiteral(ChildGroupNode.ValueDescriptor, false, termClosure.Tuple.Item3);
							groupNode.SetCalcerLiteral(ChildGroupNode.EnabledDescriptor, false, ((string)termClosure.Tuple.Item4).ToUpper() == StringDecoder.GetString(994799370));
						}
						else if (termClosure.Tuple.Item1 == StringDecoder.GetString(994759125))
						{
							ItemThresholdNode offsetNode = new ItemThresholdNode(comment.Extras.Children, calcModel, comment.Entries, Array.Empty<ICalcerHost>());
							// The offset item is picked from the IOffsetItem catalog by Item2.
							IOffsetItem offsetItem = IOffsetItem.GetAll().Where(termClosure.MatchesDynamicTupleItem2).FirstOrDefault();
							offsetNode.SetCalcerLiteral(ItemThresholdNode.ItemLiteral, false, offsetItem);
							offsetNode.SetCalcerLiteral(ItemThresholdNode.ThresholdLiteral, false, termClosure.Tuple.Item3);
							offsetNode.SetCalcerLiteral(ItemThresholdNode.EnabledLiteral, false, ((string)termClosure.Tuple.Item4).ToUpper() == StringDecoder.GetString(994799370));
						}
					}
				}
				else if (kind == StringDecoder.GetString(994758321))
				{
					// Item2 of a property is dynamic here, so the comparisons with the fixed
					// strings below are bound at run time.
					dynamic parentName = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedD ?? (DelegateCache.IsTaggedD = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey3))).FirstOrDefault().Item2;
					ParentMode parentMode = (parentName == StringDecoder.GetString(994758960) || parentName == StringDecoder.GetString(994758586)) ? ParentMode.None : ParentMode.Named;
					TermSection parent = null;
					if (parentMode == ParentMode.Named)
					{
						// The call site is created on first use and cached in
						// CallSiteCache2.Negate. It invokes a member named at run time on
						// parentName, and the result is compared with the block's lower-cased
						// name.
						parent = (TermSection)calcModel.Blocks.Where(block =>
						{
							if (CallSiteCache2.Negate == null)
							{
								CallSiteCache2.Negate = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994758543), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
								{
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
								}));
							}
							return block.GetName().ToLower() == (dynamic)CallSiteCache2.Negate.Target(CallSiteCache2.Negate, (object)parentName);
						}).FirstOrDefault();
						if (parent == null)
						{
							continue;
						}
					}
					// Same flow as the previous kind, but the Comment gets the Secondary row kind
					// and its terms go to Evaluations and Bindings.
					Comment comment = new Comment(calcModel.Blocks, calcModel, component.componentTemplate.Item1, RowKind.Secondary, parentMode, parent, Array.Empty<ICalcerHost>());
					list2.Remove(component.componentTemplate.Item1);
					if (component.componentTemplate.Item3.Any(pair => pair.Item1 == StringDecoder.GetString(994757979)))
					{
						KeyMatcher keyMatcher = new KeyMatcher();
						keyMatcher.Key = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757979)).FirstOrDefault().Item2;
						CalcItemHandle handle = CalcItemHandle.GetAll().Where(keyMatcher.MatchesKey).FirstOrDefault();
						if (handle != null)
						{
							comment.SetCalcerLiteral(Assignment.HandleKey, false, handle);
						}
					}
					foreach (var term in component.componentTemplate.Item4)
					{
						DynamicTupleClosure termClosure = new DynamicTupleClosure();
						termClosure.Tuple = term;
						if (termClosure.Tuple.Item1 == StringDecoder.GetString(994759111))
						{
							// The column and minimum are set directly. The maximum, Item4, is
							// typed only as object, so the setter is called through a cached
							// dynamic call site that resolves the overload from its runtime type.
							ArrayEvaluationNode evaluationNode = new ArrayEvaluationNode(comment.Evaluations.Children, calcModel, comment.Evaluations, Array.Empty<ICalcerHost>());
							LoadCaseElement column = calcModel.Columns.Where(termClosure.MatchesDynamicTupleValue).FirstOrDefault();
							evaluationNode.SetCalcerLiteral(ArrayEvaluationNode.PageInfo, false, column);
							evaluationNode.SetCalcerLiteral(ArrayEvaluationNode.MinimumLimit, false, termClosure.Tuple.Item3);
							if (CallSiteCache2.AssignIndexed == null)
							{
								// The first three arguments bind by their compile-time types, and
								// the false flag is marked constant. Only the value is bound by
								// its runtime type; the result is discarded.
								CallSiteCache2.AssignIndexed = CallSite<Action<CallSite, ArrayEvaluationNode, TypedValueNode, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994759145), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
								{
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
								}));
							}
							CallSiteCache2.AssignIndexed.Target(CallSiteCache2.AssignIndexed, evaluationNode, ArrayEvaluationNode.MaximumLimit, false, (object)termClosure.Tuple.Item4);
						}
						else if (termClosure.Tuple.Item1 == StringDecoder.GetString(994759125))
						{
							// Mirrors the evaluation node: the offset item and minimum are set
							// directly, and the maximum goes through a second cached dynamic call
							// site.
							ConcreteBinding binding = new ConcreteBinding(comment.Bindings.Children, calcModel, comment.Evaluations, Array.Empty<ICalcerHost>());
							IOffsetItem offsetItem = IOffsetItem.GetAll().Where(termClosure.MatchesDynamicTupleItem).FirstOrDefault();
							binding.SetCalcerLiteral(ConcreteBinding.PageCacheDefinition, false, offsetItem);
							binding.SetCalcerLiteral(ConcreteBinding.MinimumValue, false, termClosure.Tuple.Item3);
							if (CallSiteCache2.AssignField == null)
							{
								CallSiteCache2.AssignField = CallSite<Action<CallSite, ConcreteBinding, TypedValueNode, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994759138), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
								{
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
								}));
							}
							CallSiteCache2.AssignField.Target(CallSiteCache2.AssignField, binding, ConcreteBinding.MaximumValue, false, (object)termClosure.Tuple.Item4);
						}
					}
				}
				else if (kind == StringDecoder.GetString(994758978))
				{
					// Builds a TermSection that has only a parent reference, with no linked
					// comment, result or expected kind.
					DynamicNameClosure nameClosure = new DynamicNameClosure();
					nameClosure.Value = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedG ?? (DelegateCache.IsTaggedG = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey4))).FirstOrDefault().Item2;
					ParentMode parentMode = (nameClosure.Value == StringDecoder.GetString(994758960) || nameClosure.Value == StringDecoder.GetString(994758586)) ? ParentMode.None : ParentMode.Named;
					TermSection parent = null;
					if (parentMode == ParentMode.Named)
					{
						parent = (TermSection)calcModel.Blocks.Where(nameClosure.MatchesDynamicName).FirstOrDefault();
						if (parent == null)
						{
							continue;
						}
					}
					TermSection section = new TermSection(calcModel.Blocks, calcModel, component.componentTemplate.Item1, parentMode, parent, Array.Empty<ICalcerHost>());
					list2.Remove(component.componentTemplate.Item1);
					// Looks for the code property on the record, then reads its value through a
					// separate cached predicate.
					if (component.componentTemplate.Item3.Any(pair => pair.Item1 == StringDecoder.GetString(994757979)))
					{
						CodeClosure2 codeClosure = new CodeClosure2();
						codeClosure.Code = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedI ?? (DelegateCache.IsTaggedI = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey5))).FirstOrDefault().Item2;
						CalcItemHandle handle = CalcItemHandle.GetAll().Where(codeClosure.MatchesCode2).FirstOrDefault();
						if (handle != null)
						{
							section.SetCalcerLiteral(Assignment.HandleKey, false, handle);
						}
					}
					foreach (var term in component.componentTemplate.Item4)
					{
						// Copied into a local so the lambdas below capture this iteration's term.
						var currentTerm = term;
						if (currentTerm.Item1 == StringDecoder.GetString(994759111))
						{
							// A leading accessor stores the matched column, or null when none
							// matches, together with Item3 as its factor.
							Accessor accessor = new Accessor(section.LeadingTerms.Children, calcModel, section.LeadingTerms, Array.Empty<ICalcerHost>());
							LoadCaseElement column = calcModel.Columns.Where(candidate =>
							{
								if (CallSiteCache2.Promote == null)
								{
									CallSiteCache2.Promote = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994758543), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
									{
										CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
									}));
								}
								// Uses its own cached call site, Promote, built the same way as
								// Negate, to get the comparison value from Item2.
								return candidate.GetName().ToLower() == (dynamic)CallSiteCache2.Promote.Target(CallSiteCache2.Promote, (object)currentTerm.Item2);
							}).FirstOrDefault();
							accessor.SetCalcerLiteral(Accessor.ColumnKey, false, column);
							accessor.SetCalcerLiteral(Accessor.FactorKey, false, currentTerm.Item3);
						}
						else if (currentTerm.Item1 == StringDecoder.GetString(994759125))
						{
							Axis2 axis = new Axis2(section.TrailingTerms.Children, calcModel, section.TrailingTerms, Array.Empty<ICalcerHost>());
							// A trailing axis matches its offset item by comparing GetLabel with
							// Item2 dynamically; Item3 is its weight.
							IOffsetItem offsetItem = IOffsetItem.GetAll().Where(candidate => candidate.GetLabel() == (dynamic)currentTerm.Item2).FirstOrDefault();
							axis.SetCalcerLiteral(Axis2.SelectedItem, false, offsetItem);
							axis.SetCalcerLiteral(Axis2.Weight, false, currentTerm.Item3);
						}
					}
				}
				else if (kind == StringDecoder.GetString(994759022))
				{
					// Like the earlier kinds, this needs an existing parent, and it may also need
					// an existing linked Comment named by a code property. If either is missing,
					// the record waits for a later pass.
					dynamic parentName = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757962)).FirstOrDefault().Item2;
					ParentMode2 parentMode = (parentName == StringDecoder.GetString(994758960) || parentName == StringDecoder.GetString(994758586)) ? ParentMode2.None : ParentMode2.Named;
					TermSection parent = null;
					if (parentMode == ParentMode2.Named)
					{
						parent = (TermSection)calcModel.Blocks.Where(block =>
						{
							if (CallSiteCache2.Box == null)
							{
								CallSiteCache2.Box = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994758543), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
								{
									CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
								}));
							}
							return block.GetName().ToLower() == (dynamic)CallSiteCache2.Box.Target(CallSiteCache2.Box, (object)parentName);
						}).FirstOrDefault();
						if (parent == null)
						{
							continue;
						}
					}
					Comment linkedComment = null;
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedK ?? (DelegateCache.IsTaggedK = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey6))))
					{
						CodeFilter codeFilter = new CodeFilter();
						codeFilter.ExpectedCode = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757994)).FirstOrDefault().Item2;
						// The linked block must be a Comment, or the cast throws.
						linkedComment = (Comment)calcModel.Blocks.Where(codeFilter.MatchesCode).FirstOrDefault();
						if (linkedComment == null)
						{
							continue;
						}
					}
					// Default expected kind, replaced when the record names one from the
					// ExpectedNamed catalog.
					ExpectedNamed expected = new ExpectedNamed(NamedKind.Default);
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedM ?? (DelegateCache.IsTaggedM = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey7))))
					{
						IndexRecord indexRecord = new IndexRecord();
						indexRecord.ExpectedKind = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedN ?? (DelegateCache.IsTaggedN = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey8))).FirstOrDefault().Item2;
						expected = ExpectedNamed.GetAll().Where(indexRecord.MatchesKind).FirstOrDefault();
					}
					// Built with no result; a result is attached afterwards only when a primary
					// item matches. This is why primary items are imported before sections.
					TermSection section = new TermSection(calcModel.Blocks, calcModel, component.componentTemplate.Item1, (DynamicResult30)null, parentMode, parent, linkedComment, expected.Value, Array.Empty<ICalcerHost>());
					list2.Remove(component.componentTemplate.Item1);
					if (component.componentTemplate.Item3.Any(pair => pair.Item1 == StringDecoder.GetString(994757979)))
					{
						LinkRecord linkRecord = new LinkRecord();
						linkRecord.Code = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedP ?? (DelegateCache.IsTaggedP = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey9))).FirstOrDefault().Item2;
						CalcItemHandle handle = CalcItemHandle.GetAll().Where(linkRecord.MatchesTypeCode).FirstOrDefault();
						if (handle != null)
						{
							section.SetCalcerLiteral(Assignment.HandleKey, false, handle);
						}
					}
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedQ ?? (DelegateCache.IsTaggedQ = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey10))))
					{
						ExtraRecord extraRecord = new ExtraRecord();
						extraRecord.Label = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757893)).FirstOrDefault().Item2;
						DynamicResult30 result = calcModel.PrimaryItems.Where(extraRecord.MatchesLabel).FirstOrDefault();
						if (result != null)
						{
							section.SetCalcerLiteral(Assignment.ResultKey, false, result);
						}
					}
					// Terms work as in the third kind: accessors for columns and axes for offset
					// items, with Item3 as factor or weight.
					foreach (var term in component.componentTemplate.Item4)
					{
						OptionEntry option = new OptionEntry();
						option.KeyValueTuple = term;
						if (option.KeyValueTuple.Item1 == StringDecoder.GetString(994759111))
						{
							Accessor accessor = new Accessor(section.LeadingTerms.Children, calcModel, section.LeadingTerms, Array.Empty<ICalcerHost>());
							LoadCaseElement column = calcModel.Columns.Where(option.MatchesConvertedValue).FirstOrDefault();
							accessor.SetCalcerLiteral(Accessor.ColumnKey, false, column);
							accessor.SetCalcerLiteral(Accessor.FactorKey, false, option.KeyValueTuple.Item3);
						}
						else if (option.KeyValueTuple.Item1 == StringDecoder.GetString(994759125))
						{
							Axis2 axis = new Axis2(section.TrailingTerms.Children, calcModel, section.TrailingTerms, Array.Empty<ICalcerHost>());
							IOffsetItem offsetItem = IOffsetItem.GetAll().Where(option.MatchesKeyAndItem).FirstOrDefault();
							axis.SetCalcerLiteral(Axis2.SelectedItem, false, offsetItem);
							axis.SetCalcerLiteral(Axis2.Weight, false, option.KeyValueTuple.Item3);
						}
					}
				}
				else if (kind == StringDecoder.GetString(994759031))
				{
					// Like the third kind with an expected kind and result, plus the summaries in
					// Item5.
					ContextHolder context = new ContextHolder();
					context.Target = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757962)).FirstOrDefault().Item2;
					ParentMode2 parentMode = (context.Target == StringDecoder.GetString(994758960) || context.Target == StringDecoder.GetString(994758586)) ? ParentMode2.None : ParentMode2.Named;
					TermSection parent = null;
					if (parentMode == ParentMode2.Named)
					{
						parent = (TermSection)calcModel.Blocks.Where(context.MatchesSetting).FirstOrDefault();
						if (parent == null)
						{
							continue;
						}
					}
					ExpectedNamed expected = new ExpectedNamed(NamedKind.Default);
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedT ?? (DelegateCache.IsTaggedT = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey11))))
					{
						ListRecord listRecord = new ListRecord();
						listRecord.ExpectedName = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedU ?? (DelegateCache.IsTaggedU = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey12))).FirstOrDefault().Item2;
						expected = ExpectedNamed.GetAll().Where(listRecord.MatchesExpectedName).FirstOrDefault();
					}
					TermSection section = new TermSection(calcModel.Blocks, calcModel, component.componentTemplate.Item1, (DynamicResult30)null, parentMode, parent, expected.Value, Array.Empty<ICalcerHost>());
					list2.Remove(component.componentTemplate.Item1);
					if (component.componentTemplate.Item3.Any(pair => pair.Item1 == StringDecoder.GetString(994757979)))
					{
						CodeOnlyClosure codeOnly = new CodeOnlyClosure();
						codeOnly.Code = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757979)).FirstOrDefault().Item2;
						CalcItemHandle handle = CalcItemHandle.GetAll().Where(codeOnly.MatchesCodeOnly).FirstOrDefault();
						if (handle != null)
						{
							section.SetCalcerLiteral(Assignment.HandleKey, false, handle);
						}
					}
					if (component.componentTemplate.Item3.Any(pair => pair.Item1 == StringDecoder.GetString(994757893)))
					{
						NameOnlyClosure nameOnly = new NameOnlyClosure();
						nameOnly.Name = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedY ?? (DelegateCache.IsTaggedY = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey13))).FirstOrDefault().Item2;
						DynamicResult30 result = calcModel.PrimaryItems.Where(nameOnly.MatchesNameOnly).FirstOrDefault();
						if (result != null)
						{
							section.SetCalcerLiteral(Assignment.ResultKey, false, result);
						}
					}
					foreach (var summary in component.componentTemplate.Item5)
					{
						// One summary calcer per summary. The item-count property is read with
						// First(), so it is required and a missing one throws.
						SummaryCalcer calcer = new SummaryCalcer(section.Summaries.Children, calcModel, section.Summaries, Array.Empty<ICalcerHost>());
						if (CallSiteCache2.AssignByName == null)
						{
							// Cached dynamic call site, built like the maximum setters, that
							// stores the item count whatever its runtime type.
							CallSiteCache2.AssignByName = CallSite<Action<CallSite, SummaryCalcer, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994759159), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
							{
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
							}));
						}
						CallSiteCache2.AssignByName.Target(CallSiteCache2.AssignByName, calcer, CalcerKeys2.ItemCountKey, false, (object)summary.Item2.Where(pair => pair.Item1 == StringDecoder.GetString(994757908)).First().Item2);
						// The weight defaults to 0.0 and the enabled flag to true when the summary
						// lacks those properties.
						double weight = 0.0;
						if (summary.Item2.Any(DelegateCache.IsTaggedAa ?? (DelegateCache.IsTaggedAa = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey14))))
						{
							weight = summary.Item2.Where(DelegateCache.IsTaggedAb ?? (DelegateCache.IsTaggedAb = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey15))).FirstOrDefault().Item2;
						}
						calcer.SetCalcerLiteral(SummaryCalcer.DefaultWeight, false, weight);
						bool enabled = true;
						if (summary.Item2.Any(DelegateCache.IsTaggedAc ?? (DelegateCache.IsTaggedAc = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey16))))
						{
							// Enabled only when the property's value equals one fixed string; any
							// other value disables the calcer.
							enabled = summary.Item2.Where(DelegateCache.IsTaggedAd ?? (DelegateCache.IsTaggedAd = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey17))).FirstOrDefault().Item2 == StringDecoder.GetString(994828780);
						}
						calcer.SetCalcerLiteral(SummaryCalcer.IsEnabled, false, enabled);
						// Each pipe row becomes one bound child node holding a phase, a code, an
						// optional shape and a length.
						foreach (var pipeRow in summary.Item3)
						{
							PipeShapeFilter pipeFilter = new PipeShapeFilter();
							pipeFilter.pipe = pipeRow;
							BoundChildNode childNode = new BoundChildNode(calcer.Body.Children, calcModel, calcer.Body, Array.Empty<ICalcerHost>());
							// A null or unrecognised lower-cased Item1 leaves the phase at Stage0.
							Group2 phase = new Group2(Phase.Stage0);
							if (pipeFilter.pipe.Item1 != null)
							{
								string phaseName = pipeFilter.pipe.Item1.ToLower();
								if (phaseName == StringDecoder.GetString(994759048))
								{
									phase = new Group2(Phase.Stage0);
								}
								else if (phaseName == StringDecoder.GetString(994759060))
								{
									phase = new Group2(Phase.Stage1);
								}
								else if (phaseName == StringDecoder.GetString(994759101))
								{
									phase = new Group2(Phase.Stage2);
								}
								else if (phaseName == StringDecoder.GetString(994758721))
								{
									phase = new Group2(Phase.Stage3);
								}
							}
							childNode.SetCalcerLiteral(BoundChildNode.PhaseKey, false, phase);
							// Primary is the default code; only one other value selects Secondary.
							Code code = new Code(ResultKind.Primary);
							if (pipeFilter.pipe.Item2 != null)
							{
								string codeName = pipeFilter.pipe.Item2.ToLower();
								if (codeName == StringDecoder.GetString(994758738))
								{
									code = new Code(ResultKind.Primary);
								}
								else if (codeName == StringDecoder.GetString(994781274))
								{
									code = new Code(ResultKind.Secondary);
								}
							}
							childNode.SetCalcerLiteral(BoundChildNode.CodeKey, false, code);
							object shape = null;
							// With a Primary code the shape comes from ReportRules and is stored
							// under ShapeKey; otherwise it comes from ElementRules and is stored
							// under StoryKey. A null Item3 sets neither key.
							if (pipeFilter.pipe.Item3 != null)
							{
								if (code.Kind == ResultKind.Primary)
								{
									shape = calcModel.ReportRules.Where(pipeFilter.MatchesPipeLabel).FirstOrDefault();
									childNode.SetCalcerLiteral(BoundChildNode.ShapeKey, false, shape);
								}
								else
								{
									shape = calcModel.ElementRules.Where(pipeFilter.MatchesPipeLabelSource).FirstOrDefault();
									childNode.SetCalcerLiteral(BoundChildNode.StoryKey, false, shape);
								}
							}
							// The length is set on every node, whether or not a shape was found.
							childNode.SetCalcerLiteral(BoundChildNode.LengthKey, false, pipeFilter.pipe.Item4);
						}
					}
				}
				else if (kind == StringDecoder.GetString(994758952))
				{
					// Builds a column-like block with no parent. Its only dependency is an
					// optional linked Comment, matched by label ignoring case, and when that is
					// missing the record waits.
					Comment linkedComment = null;
					if (component.componentTemplate.Item3.Any(pair => pair.Item1 == StringDecoder.GetString(994757994)))
					{
						LabelClosure labelClosure = new LabelClosure();
						labelClosure.Label = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994757994)).FirstOrDefault().Item2;
						linkedComment = (Comment)calcModel.Blocks.Where(labelClosure.MatchesLabelIgnoreCase).FirstOrDefault();
						if (linkedComment == null)
						{
							continue;
						}
					}
					// Defaults of 0.05 and 0.0 apply when the properties are absent. A present
					// value is converted to double at run time, which throws
					// RuntimeBinderException if the runtime type cannot be converted.
					double ratio = 0.05;
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAg ?? (DelegateCache.IsTaggedAg = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey18))))
					{
						dynamic ratioValue = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedAh ?? (DelegateCache.IsTaggedAh = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey19))).FirstOrDefault().Item2;
						ratio = (double)ratioValue;
					}
					double offset = 0.0;
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAi ?? (DelegateCache.IsTaggedAi = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey20))))
					{
						dynamic offsetValue = component.componentTemplate.Item3.Where(pair => pair.Item1 == StringDecoder.GetString(994758101)).FirstOrDefault().Item2;
						offset = (double)offsetValue;
					}
					// The group kind and display mode come from the GroupInfo and NTSectionBeam
					// catalogs when the record names them, and stay at their defaults otherwise.
					NTSectionColumn groupKind = NTSectionColumn.Default;
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAk ?? (DelegateCache.IsTaggedAk = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey21))))
					{
						CodeRecord codeRecord = new CodeRecord();
						codeRecord.Value = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedAl ?? (DelegateCache.IsTaggedAl = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey22))).FirstOrDefault().Item2;
						groupKind = GroupInfo.GetAll().Where(codeRecord.MatchesValue).FirstOrDefault().Kind;
					}
					DisplayMode2 displayMode = DisplayMode2.Default;
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAm ?? (DelegateCache.IsTaggedAm = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey23))))
					{
						LabelRecord labelRecord = new LabelRecord();
						labelRecord.Size = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedAn ?? (DelegateCache.IsTaggedAn = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey24))).FirstOrDefault().Item2;
						displayMode = NTSectionBeam.GetAll().Where(labelRecord.MatchesSize).FirstOrDefault().SectionType;
					}
					new ExpectedNamed(NamedKind.Default);
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAo ?? (DelegateCache.IsTaggedAo = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey25))))
					{
						FormatRecord formatRecord = new FormatRecord();
						formatRecord.Path = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedAp ?? (DelegateCache.IsTaggedAp = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey26))).FirstOrDefault().Item2;
						ExpectedNamed.GetAll().Where(formatRecord.MatchesPath).FirstOrDefault();
					}
					// Ratio, offset, group kind, display mode and the linked comment all go to the
					// constructor; the handle and result are attached afterwards when they match.
					NTColumn tendon = new NTColumn(calcModel.Blocks, calcModel, component.componentTemplate.Item1, ratio, offset, groupKind, displayMode, linkedComment, Array.Empty<ICalcerHost>());
					list2.Remove(component.componentTemplate.Item1);
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAq ?? (DelegateCache.IsTaggedAq = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey27))))
					{
						CodeOnlyClosure2 codeOnly = new CodeOnlyClosure2();
						codeOnly.Code = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedAr ?? (DelegateCache.IsTaggedAr = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey28))).FirstOrDefault().Item2;
						CalcItemHandle handle = CalcItemHandle.GetAll().Where(codeOnly.MatchesCodeOnly2).FirstOrDefault();
						if (handle != null)
						{
							tendon.SetCalcerLiteral(Assignment.HandleKey, false, handle);
						}
					}
					if (component.componentTemplate.Item3.Any(DelegateCache.IsTaggedAs ?? (DelegateCache.IsTaggedAs = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey29))))
					{
						CaptionRecord caption = new CaptionRecord();
						caption.ExpectedName = component.componentTemplate.Item3.Where(DelegateCache.IsTaggedAt ?? (DelegateCache.IsTaggedAt = new Func<ValueTuple<string, object>, bool>(DelegateCache.Instance.MatchesPropertyKey30))).FirstOrDefault().Item2;
						DynamicResult30 result = calcModel.PrimaryItems.Where(caption.MatchesText).FirstOrDefault();
						if (result != null)
						{
							tendon.SetCalcerLiteral(Assignment.ResultKey, false, result);
						}
					}
					// Only terms of the offset kind add cursor keys. Each pairs a body from
					// BodyRegistry with the valve named by the term, from Item3 to Item4, and
					// Item4 is converted to double.
					foreach (var term in component.componentTemplate.Item4)
					{
						ArgumentRecord argument = new ArgumentRecord();
						argument.TupleValue = term;
						if (argument.TupleValue.Item1 == StringDecoder.GetString(994759125))
						{
							BodyRegistry body = BodyRegistry.GetAll().Where(argument.MatchesTaggedValue).FirstOrDefault();
							IPathSegment segment = calcModel.valves.Where(argument.MatchesTaggedName).FirstOrDefault();
							double start = argument.TupleValue.Item3;
							double end = (double)argument.TupleValue.Item4;
							new CursorKeys(tendon.sheet.Children, calcModel, tendon.sheet, body, segment, start, end, Array.Empty<ICalcerHost>());
						}
					}
				}
			}
			if (list2.Count == pending)
			{
				break;
			}
		}

		// Combination parts may refer to sections or to other combinations, so both are gathered.
		// The array is rebuilt after each new combination so a later row in the same pass can use
		// it.
		Assignment[] combinationSources = calcModel.Blocks.Concat<Assignment>(calcModel.BuildingStore.Cast<Assignment>()).ToArray();
		// Names of the detail rows still to be built as combinations.
		List<string> list3 = new List<string>(data.detailRows.Select(DelegateCache.BuildItemLabel ?? (DelegateCache.BuildItemLabel = new Func<ValueTuple<string, string, string[], string[], string[], string[], ValueTuple<string, double>[]>, string>(DelegateCache.Instance.GetSourceLabel))).Distinct());
		while (CollectionHelpers.HasItems(list3))
		{
			foreach (var detailRow in data.detailRows)
			{
				ItemMatcher matcher = new ItemMatcher();
				matcher.ItemTuple = detailRow;
				// The row is dropped when the store already holds a matching entry, checked first
				// with one predicate and then with a second one below.
				if (calcModel.BuildingStore.Any(matcher.MatchesItemType))
				{
					list3.Remove(matcher.ItemTuple.Item1);
					continue;
				}
				List<ValueTuple<Assignment, double>> parts = new List<ValueTuple<Assignment, double>>();
				bool flagDC = !calcModel.BuildingStore.Any(matcher.MatchesItemName);
				if (!flagDC)
				{
					list3.Remove(matcher.ItemTuple.Item1);
					continue;
				}
				// Every part must resolve by name to an existing source. On the first missing part
				// the row waits. If no pending row carries that name, the part can never appear,
				// so the row's own name is struck and the row is dropped. Example: C = A + B where
				// A exists and B is pending, so C waits; if B is pending nowhere, C is dropped.
				foreach (ValueTuple<string, double> partRow in matcher.ItemTuple.Item7)
				{
					LabelEntry entry = new LabelEntry();
					entry.NameValueWeight = partRow;
					Assignment source = combinationSources.Where(entry.MatchesValueName).FirstOrDefault();
					if (source == null)
					{
						if (!list3.Any(entry.MatchesValueNameExact))
						{
							list3.Remove(matcher.ItemTuple.Item1);
						}
						flagDC = false;
						break;
					}
					parts.Add(new ValueTuple<Assignment, double>(source, entry.NameValueWeight.Item2));
				}
				// Only rows whose parts all resolved are built. The four flags record whether
				// particular values appear in Item3, Item4 and Item5.
				if (flagDC)
				{
					bool flagA = matcher.ItemTuple.Item3.Any(DelegateCache.IsTextG ?? (DelegateCache.IsTextG = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue1)));
					bool flagB = matcher.ItemTuple.Item4.Any(DelegateCache.IsTextH ?? (DelegateCache.IsTextH = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue2)));
					bool flagC = matcher.ItemTuple.Item4.Any(DelegateCache.IsTextI ?? (DelegateCache.IsTextI = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue3)));
					bool flagD = matcher.ItemTuple.Item5.Any(DelegateCache.IsTextJ ?? (DelegateCache.IsTextJ = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue4)));
					// The result is discarded, but First() throws when no DynamicResult32 entry
					// matches the row, so a match is required.
					_ = DynamicResult32.GetAll().Where(matcher.MatchesItemIndex).First().Value;
					list3.Remove(matcher.ItemTuple.Item1);
					// Built with the combination flags and false as its first trailing switch; the
					// brace pass passes true there.
					Annotation2 combination = new Annotation2(calcModel.BuildingStore, calcModel, matcher.ItemTuple.Item1, flagA, flagB, flagC, flagD, AnnotationFlags.None, false, false, false);
					foreach (ValueTuple<Assignment, double> part in parts)
					{
						// One cell per resolved part, carrying the part's weight.
						new Cell3(combination.Items, calcModel, combination, part.Item1, part.Item2, false, false, Array.Empty<ICalcerHost>());
					}
					combinationSources = calcModel.Blocks.Concat<Assignment>(calcModel.BuildingStore.Cast<Assignment>()).ToArray();
				}
			}
		}

		// Runs the same detail rows again to build a parallel set of combinations in braceRows,
		// with blocks and existing brace rows as part sources.
		Assignment[] braceSources = calcModel.Blocks.Concat<Assignment>(calcModel.braceRows.Cast<Assignment>()).ToArray();
		List<string> list4 = new List<string>(data.detailRows.Select(row => row.Item1).Distinct());
		while (CollectionHelpers.HasItems(list4))
		{
			foreach (var detailRow in data.detailRows)
			{
				MultiFieldClosure record = new MultiFieldClosure();
				record.Record = detailRow;
				if (calcModel.braceRows.Any(record.MatchesRecordName))
				{
					list4.Remove(record.Record.Item1);
					continue;
				}
				List<ValueTuple<Assignment, double>> parts = new List<ValueTuple<Assignment, double>>();
				// Mirrors the second check of the previous pass, here against braceRows.
				bool flagmxjcUL = !calcModel.braceRows.Any(record.MatchesRecordName2);
				if (!flagmxjcUL)
				{
					list4.Remove(record.Record.Item1);
					continue;
				}
				foreach (ValueTuple<string, double> partRow in record.Record.Item7)
				{
					LabelHolder holder = new LabelHolder();
					holder.NameValue = partRow;
					// As before, a missing part makes the row wait, or drops it when no pending
					// row could supply that part.
					Assignment source = braceSources.Where(holder.MatchesNameValue).FirstOrDefault();
					if (source == null)
					{
						if (!list4.Any(holder.MatchesNameText))
						{
							list4.Remove(record.Record.Item1);
						}
						flagmxjcUL = false;
						break;
					}
					parts.Add(new ValueTuple<Assignment, double>(source, holder.NameValue.Item2));
				}
				if (flagmxjcUL)
				{
					bool flagA = record.Record.Item3.Any(DelegateCache.IsTextK ?? (DelegateCache.IsTextK = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue5)));
					bool flagB = record.Record.Item4.Any(DelegateCache.IsTextL ?? (DelegateCache.IsTextL = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue6)));
					bool flagC = record.Record.Item4.Any(DelegateCache.IsTextM ?? (DelegateCache.IsTextM = new Func<string, bool>(DelegateCache.Instance.MatchesExactValue7)));
					// The fourth flag is matched inline against a fixed string rather than through
					// a cached delegate.
					bool flagD = record.Record.Item5.Any(value => value == StringDecoder.GetString(994824017));
					_ = DynamicResult32.GetAll().Where(record.MatchesRecordSummary).First().Value;
					list4.Remove(record.Record.Item1);
					// Same construction as the previous pass, but into braceRows and with true as
					// the first trailing switch.
					Annotation2 combination = new Annotation2(calcModel.braceRows, calcModel, record.Record.Item1, flagA, flagB, flagC, flagD, AnnotationFlags.None, true, false, false);
					foreach (ValueTuple<Assignment, double> part in parts)
					{
						new Cell3(combination.Items, calcModel, combination, part.Item1, part.Item2, false, false, Array.Empty<ICalcerHost>());
					}
					// Refreshed so brace combinations built in this pass can serve as parts for
					// later rows.
					braceSources = calcModel.Blocks.Concat<Assignment>(calcModel.braceRows.Cast<Assignment>()).ToArray();
				}
			}
		}
	}
}
