using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	internal CalcItem<PolylineSketch> GetSupportedCombos()
	{
		this.ApplyCheckedFilter();
		return CalcItem<PolylineSketch>.GetOrCreate(true, CheckedLiteral, CheckedLiteral, this, false, true, (from b in this.Blocks
		where this.MatchesCheckState(b, null)
		select b).Cast<PolylineSketch>(), ColumnMode.Checkable, false, false, false, true, true, this.GetDocument(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
	}

	internal CalcItem<PolylineSketch> GetUnsupportedCombos()
	{
		this.ApplyUncheckedFilter();
		return CalcItem<PolylineSketch>.GetOrCreate(true, UncheckedLiteral, UncheckedLiteral, this, false, true, (from b in this.Blocks
		where this.IsEnabledByDefault(b)
		select b).Cast<PolylineSketch>(), ColumnMode.Checkable, false, false, false, true, true, this.GetDocument(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
	}

	/// <summary>The third list beside the two above (the deformation cases of WinMain.QuickAccessAndRefresh): the cleared literal,
	/// offered over the combinations IsEnabled passes.</summary>
	internal CalcItem<PolylineSketch> BuildCaseSequence()
	{
		this.ClearFilterLiteral();
		return CalcItem<PolylineSketch>.GetOrCreate(true, ClearedLiteral, ClearedLiteral, this, false, true, (from b in this.Blocks
		where this.IsEnabled(b)
		select b).Cast<PolylineSketch>(), ColumnMode.Checkable, false, false, false, true, true, this.GetDocument(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
	}

	private void ClearFilterLiteral()
	{
		if (this.Blocks != null && !IsValid(ClearedLiteral))
		{
			this.SetCalcerLiteral(ClearedLiteral, false, new Assignment[0]);
			this.GetDocument().CommitChange(StringDecoder.GetString(994743349));
			PrilaFens.WinMain.winMainThis.currSaved = this.GetDocument().GetSavedState();
		}
	}

	private void ApplyCheckedFilter()
	{
		if (this.Blocks != null && !IsValid(CheckedLiteral) && this.Blocks != null)
		{
			this.SetCalcerLiteral(CheckedLiteral, false, this.Blocks.Where(new Func<Assignment, bool>(this.IsForcedOn)).ToArray<Assignment>());
			this.GetDocument().CommitChange(StringDecoder.GetString(994743434));
			PrilaFens.WinMain.winMainThis.currSaved = this.GetDocument().GetSavedState();
		}
	}

	private void ApplyUncheckedFilter()
	{
		if (this.Blocks != null && !IsValid(UncheckedLiteral) && this.Blocks != null)
		{
			this.SetCalcerLiteral(UncheckedLiteral, false, this.Blocks.Where(new Func<Assignment, bool>(this.IsForcedOff)).ToArray<Assignment>());
			this.GetDocument().CommitChange(StringDecoder.GetString(994743434));
			PrilaFens.WinMain.winMainThis.currSaved = this.GetDocument().GetSavedState();
		}
	}

	internal bool IsSingleValueRow(Assignment b)
	{
		PolylineSketch sketch = b as PolylineSketch;
		if (sketch != null && sketch.LeadingTerms == null)
		{
			return false;
		}
		PolylineSketch sketch2 = b as PolylineSketch;
		if (sketch2 != null && sketch2.LeadingTerms.Nodes.GetCount() == 1)
		{
			foreach (BaseNode node in from e in sketch2.LeadingTerms.Nodes
			where e.GetProperty(Accessor.LoadCase).HasValue
			select e)
			{
				LoadCaseElement loadCase = node.GetProperty(Accessor.LoadCase);
				loadCase.ValueHolder.GetChild();
				if (((CalcItemHandle)loadCase.GetValue(LoadCaseElement.ActionKindProperty)).State == CheckStatus.Excluded)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	internal bool MatchesCheckState(Assignment b, bool? e)
	{
		PolylineSketch sketch = b as PolylineSketch;
		if (sketch != null && sketch.LeadingTerms == null)
		{
			return false;
		}
		PolylineSketch sketch2 = b as PolylineSketch;
		if (sketch2 != null && sketch2.LeadingTerms.Nodes.GetCount() > 0)
		{
			foreach (BaseNode node in from n in sketch2.LeadingTerms.Nodes
			where n.GetProperty(Accessor.LoadCase).HasValue
			select n)
			{
				LoadCaseElement loadCase = node.GetProperty(Accessor.LoadCase);
				EvaluatedItem evaluated = loadCase.ValueHolder.GetChild();
				CalcItemHandle handle = loadCase.GetValue(LoadCaseElement.ActionKindProperty);
				if (!(evaluated is ElementSchema))
				{
					return false;
				}
				if (e == true && handle.State != CheckStatus.Checked)
				{
					return false;
				}
				if (e == false && handle.State != CheckStatus.Unchecked)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public SortedObservableList<Assignment> BuildMenu()
	{
		return SortedObservableList<Assignment>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994743479)), StringDecoder.GetString(994744168), StringDecoder.GetString(994744168), StringDecoder.GetString(994818859), null), this.Blocks, true, CaseTexts, false, false, ViewMode.Default, new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994744187)), StringDecoder.GetString(994758978), string.Empty, string.Empty, null), this.RunDesignCheck, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994744108)), StringDecoder.GetString(994759022), string.Empty, string.Empty, null), this.RunSectionCheck, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994744257)), StringDecoder.GetString(994744314), string.Empty, string.Empty, null), this.RunCapacityCheck, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994744195)), StringDecoder.GetString(994744244), string.Empty, string.Empty, null), delegate(IEnumerable b)
			{
				new Comment(this.Blocks, this, this.NextFreeName(this.Blocks, StringDecoder.GetString(994744244), 1, false, true, string.Empty), RowKind.Default, PlacementMode.Default, null, new Dialogs.ICalcerHost[0]);
				this.GetDocument().RecordUndo(StringDecoder.GetString(994744376));
				this.GetDocument().Refresh();
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994743880)), StringDecoder.GetString(994743933), string.Empty, string.Empty, null), delegate(IEnumerable b)
			{
				new NTColumn(this.Blocks, this, this.NextFreeName(this.Blocks, StringDecoder.GetString(994744514), 1, false, true, string.Empty), 0.05, 0.0, NTSectionColumn.Default, DisplayMode2.Default, null, new Dialogs.ICalcerHost[0]);
				this.GetDocument().RecordUndo(StringDecoder.GetString(994744531));
				this.GetDocument().Refresh();
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994743839)), StringDecoder.GetString(994743856), string.Empty, string.Empty, null), this.UpdateFlows, StringDecoder.GetString(994743382), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994743977)), StringDecoder.GetString(994744642), string.Empty, string.Empty, null), this.PromptNewElements, StringDecoder.GetString(994743382), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994744599)), StringDecoder.GetString(994744776), string.Empty, string.Empty, null), delegate(IEnumerable b)
			{
				List<LabelPair> pairs = new List<LabelPair>();
				foreach (PolylineSketch sketch in from e in this.Blocks
				where e is PolylineSketch
				select e)
				{
					foreach (BaseNode node in from e in sketch.LeadingTerms.Nodes
					where e.GetProperty(Accessor.LoadCase).HasValue
					select e)
					{
						LoadCaseElement loadCase = node.GetProperty(Accessor.LoadCase);
						if (loadCase.GetName() != sketch.GetName())
						{
							pairs.Add(new LabelPair(sketch, loadCase));
						}
					}
				}
				App.Views.CheckListDialog dialog = new App.Views.CheckListDialog(this, from pair in pairs
				orderby pair.First.GetName() descending
				select pair, StringDecoder.GetString(994745110));
				dialog.Owner = PrilaFens.WinMain.winMainThis.GetToppestDialog();
				dialog.ShowDialog();
				if (dialog.GetDialogAccepted())
				{
					IEnumerable<object> selected = dialog.GetSelectedItems();
					if (selected != null && selected.Count<object>() > 0)
					{
						foreach (LabelPair pair in selected)
						{
							pair.First.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, pair.Second.GetName());
						}
					}
				}
				this.GetDocument().RecordUndo(StringDecoder.GetString(994745343));
				this.GetDocument().Refresh();
			}, StringDecoder.GetString(994744711), null, string.Empty)
		}, null, null, new NaturalOrderComparer<Assignment>(), false);
	}

	private void RunDesignCheck(IEnumerable b)
	{
		new PolylineSketch((BlockList)this.Blocks, this, this.NextFreeName(this.Blocks, StringDecoder.GetString(994744725), 1, false, true, string.Empty), PlacementMode.Default, null, new Dialogs.ICalcerHost[0]);
		this.GetDocument().RecordUndo(StringDecoder.GetString(994744747));
		this.GetDocument().Refresh();
	}

	private void RunSectionCheck(IEnumerable b)
	{
		new PolylineSketch((BlockList)this.Blocks, this, this.NextFreeName(this.Blocks, StringDecoder.GetString(994744389), 1, false, true, string.Empty), null, SketchMode.Default, null, this.Blocks.Where(new Func<Assignment, bool>((Assignment e) => e is Comment)).Cast<Comment>().FirstOrDefault<Comment>(), LinkMode.Default, new Dialogs.ICalcerHost[0]);
		this.GetDocument().RecordUndo(StringDecoder.GetString(994744410));
		this.GetDocument().Refresh();
	}

	private void RunCapacityCheck(IEnumerable b)
	{
		new PolylineSketch((BlockList)this.Blocks, this, this.NextFreeName(this.Blocks, StringDecoder.GetString(994744433), 1, false, true, string.Empty), null, SketchMode.Default, null, null, LinkMode.Default, new Dialogs.ICalcerHost[0]);
		this.GetDocument().RecordUndo(StringDecoder.GetString(994744324));
		this.GetDocument().Refresh();
	}
}
