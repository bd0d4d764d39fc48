/*
 * Supplies default settings for a calculation item and the handlers behind its command list, each
 * of which edits a set of bar rows. InitializeLiterals fills only literals that are not yet valid,
 * so stored values survive, and three defaults are derived from related literals.
 * CreateCommandItems pairs each handler with a descriptor. Every handler shown casts its input to
 * BarItem rows, changes them, and then records a named change on the document and commits it. Rows
 * are filled either from values held in static WinMain fields or, in one handler, from sections
 * read from the shared model data.
 */
using PrilaFens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase
{
	/// <summary>
	/// Runs the base initialization first, then for each literal sets a default only when IsValid
	/// reports it unset, so a value already present is never overwritten; the second
	/// SetCalcerLiteral argument is false throughout. The three derived values at the end read
	/// their source literals through GetLiteral.
	/// </summary>
	internal override void InitializeLiterals()
	{
		base.InitializeLiterals();
		bool flag = !this.IsValid(DefaultLiteralInitializer.ShowTotalsFlag);
		if (flag)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.ShowTotalsFlag, false, true);
		}
		bool flag2 = !this.IsValid(DefaultLiteralInitializer.HideZeroFlag);
		if (flag2)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.HideZeroFlag, false, false);
		}
		bool flag3 = !this.IsValid(DefaultLiteralInitializer.WrapTextFlag);
		if (flag3)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.WrapTextFlag, false, true);
		}
		bool flag4 = !this.IsValid(DefaultLiteralInitializer.DiscountColumn);
		if (flag4)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.DiscountColumn, false, 1.0);
		}
		bool flag5 = !this.IsValid(DefaultLiteralInitializer.TitleSetting);
		if (flag5)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.TitleSetting, false, 100.0);
		}
		bool flag6 = !this.IsValid(DefaultLiteralInitializer.RateColumn);
		if (flag6)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.RateColumn, false, 0.0);
		}
		bool flag7 = !this.IsValid(DefaultLiteralInitializer.FeeColumn);
		if (flag7)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.FeeColumn, false, 0.3);
		}
		bool flag8 = !this.IsValid(DefaultLiteralInitializer.TaxColumn);
		if (flag8)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.TaxColumn, false, 8.0);
		}
		bool flag9 = !this.IsValid(DefaultLiteralInitializer.NoteField);
		if (flag9)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.NoteField, false, StringDecoder.GetString(995077917));
		}
		bool flag10 = !this.IsValid(DefaultLiteralInitializer.FreezeHeaderFlag);
		if (flag10)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.FreezeHeaderFlag, false, false);
		}
		bool flag11 = !this.IsValid(DefaultLiteralInitializer.LockedFlag);
		if (flag11)
		{
			this.SetCalcerLiteral(DefaultLiteralInitializer.LockedFlag, false, true);
		}
		// When HandlingColumn is unset, it is seeded from SpareColumn scaled by 100 if that
		// literal is valid, or else from the fixed 3.15. For example, a SpareColumn of 0.0315
		// gives 3.15, the same as the fallback.
		bool flag12 = !this.IsValid(DefaultLiteralInitializer.HandlingColumn);
		if (flag12)
		{
			bool flag13 = !this.IsValid(DefaultLiteralInitializer.SpareColumn);
			if (flag13)
			{
				this.SetCalcerLiteral(DefaultLiteralInitializer.HandlingColumn, false, 3.15);
			}
			else
			{
				double arg = base.GetLiteral(DefaultLiteralInitializer.SpareColumn);
				this.SetCalcerLiteral(DefaultLiteralInitializer.HandlingColumn, false, 100.0 * arg);
			}
		}
		// StorageColumn follows the same rule with InsuranceColumn as its source: 0.05 there
		// yields 5.0, and an unset source yields 3.15.
		bool flag15 = !this.IsValid(DefaultLiteralInitializer.StorageColumn);
		if (flag15)
		{
			bool flag16 = !this.IsValid(DefaultLiteralInitializer.InsuranceColumn);
			if (flag16)
			{
				this.SetCalcerLiteral(DefaultLiteralInitializer.StorageColumn, false, 3.15);
			}
			else
			{
				double arg2 = base.GetLiteral(DefaultLiteralInitializer.InsuranceColumn);
				this.SetCalcerLiteral(DefaultLiteralInitializer.StorageColumn, false, 100.0 * arg2);
			}
		}
		// ReturnColumn uses RushColumn the same way, but its fallback is 0.98, so a RushColumn of
		// 0.0098 produces the same value as the fallback.
		bool flag18 = !this.IsValid(DefaultLiteralInitializer.ReturnColumn);
		if (flag18)
		{
			bool flag19 = !this.IsValid(DefaultLiteralInitializer.RushColumn);
			if (flag19)
			{
				this.SetCalcerLiteral(DefaultLiteralInitializer.ReturnColumn, false, 0.98);
			}
			else
			{
				double arg3 = base.GetLiteral(DefaultLiteralInitializer.RushColumn);
				this.SetCalcerLiteral(DefaultLiteralInitializer.ReturnColumn, false, 100.0 * arg3);
			}
		}
	}

	/// <summary>
	/// Builds fourteen commands in display order, each binding a descriptor made from a ResourceKey
	/// and decoded strings to one handler in this class. The first eight pass an empty final
	/// argument and the last six share one decoded final string. Every command from
	/// CopyRebarDataToItems onward also shares the same decoded third argument.
	/// </summary>
	private ItemCommand[] CreateCommandItems()
	{
		return new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994647925)), StringDecoder.GetString(995081757), StringDecoder.GetString(995081780), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyLastSelection), StringDecoder.GetString(994774351), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995081923)), StringDecoder.GetString(995081972), StringDecoder.GetString(995081901), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplySelectionCommand), StringDecoder.GetString(994774351), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995081918)), StringDecoder.GetString(995066195), StringDecoder.GetString(994725760), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplySecondaryChecks), StringDecoder.GetString(994725776), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066126)), StringDecoder.GetString(995066147), StringDecoder.GetString(994725830), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyPrimaryChecks), StringDecoder.GetString(994725844), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994647854)), StringDecoder.GetString(995066332), StringDecoder.GetString(994725470), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ClearDependentLiterals), StringDecoder.GetString(994835995), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066347)), StringDecoder.GetString(995066268), StringDecoder.GetString(995065945), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ComputeEtabsRebarStats), StringDecoder.GetString(994661446), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995065960)), StringDecoder.GetString(995065885), StringDecoder.GetString(994774222), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyRebarCommand), StringDecoder.GetString(995065906), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066076)), StringDecoder.GetString(995066097), StringDecoder.GetString(995066030), string.Empty), new Action<global::System.Collections.IEnumerable>(this.CopyRebarDataToItems), StringDecoder.GetString(994774226), null, ""),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066019)), StringDecoder.GetString(995066708), StringDecoder.GetString(995066737), string.Empty), new Action<global::System.Collections.IEnumerable>(this.CopyRebarCountToItems), StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066648)), StringDecoder.GetString(995066829), StringDecoder.GetString(995066856), string.Empty), new Action<global::System.Collections.IEnumerable>(this.CopyEdgeRebarsToItems), StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066865)), StringDecoder.GetString(995066794), StringDecoder.GetString(995066439), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyCornerRebars), StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066478)), StringDecoder.GetString(995066371), StringDecoder.GetString(995066416), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyLowerRebarDiameter), StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995066584)), StringDecoder.GetString(995066509), StringDecoder.GetString(995066558), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyLowerRebarNumber), StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(995067200)), StringDecoder.GetString(995067253), StringDecoder.GetString(995066439), string.Empty), new Action<global::System.Collections.IEnumerable>(this.ApplyDifferentCornerBar), StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312))
		};
	}

	/// <summary>
	/// Inserts a bar after the last row of the selection, falling back to the last child when
	/// nothing is selected. The foreach casts every element to BarItem, so a sequence holding
	/// anything else throws InvalidCastException before any change is made.
	/// </summary>
	private void ApplyLastSelection(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		bool flag = list.Count == 0;
		if (flag)
		{
			// With no selection and no children, LastOrDefault yields null, and that null is what
			// InsertBar receives.
			list.Add(Children.LastOrDefault<BarItem>());
		}
		// The change is recorded and committed only when InsertBar returns a row; a null result
		// means this handler records nothing.
		bool flag2 = this.InsertBar(list.LastOrDefault<BarItem>()) != null;
		if (flag2)
		{
			base.GetDocument().RecordChange(StringDecoder.GetString(994648022));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Renumbers the selected rows through RenumberAscending. An empty selection returns before
	/// anything is recorded, so no empty commit is made.
	/// </summary>
	private void ApplyPrimaryChecks(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		bool flag = list.Count == 0;
		if (!flag)
		{
			this.RenumberAscending(list);
			base.GetDocument().RecordChange(StringDecoder.GetString(994647941));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Mirrors ApplyPrimaryChecks but uses RenumberDescending; both handlers record the change
	/// under the same decoded label.
	/// </summary>
	private void ApplySecondaryChecks(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		bool flag = list.Count == 0;
		if (!flag)
		{
			this.RenumberDescending(list);
			base.GetDocument().RecordChange(StringDecoder.GetString(994647941));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Passes the selection to UpdateWithRollback even when it is empty, but records and commits
	/// only when at least one row was given.
	/// </summary>
	private void ClearDependentLiterals(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		this.UpdateWithRollback(list);
		bool flag = list.Count > 0;
		if (flag)
		{
			base.GetDocument().RecordChange(StringDecoder.GetString(994647980));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Ignores the passed selection and rebuilds rows from the shared model data. Every current
	/// child is first sent through UpdateWithRollback, and then one new row is created per group of
	/// sections. Without a connection, or if reading or building throws, a message is shown and the
	/// method returns without recording a change, after UpdateWithRollback has already run on the
	/// existing rows.
	/// </summary>
	private void ComputeEtabsRebarStats(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		// Children is copied before any new rows are built, so the list holds only rows that
		// existed beforehand.
		foreach (BarItem row in Children)
		{
			list.Add(row);
		}
		this.UpdateWithRollback(list);
		int createdCount = 0;
		bool flag = WinMain.IsConnectedEtabs;
		if (flag)
		{
			try
			{
				// Refreshes WinMain.winMainThis data before the sections are read; every flag
				// passed is false, the count is 0 and the remaining argument is null.
				WinMain.winMainThis.ReadEtabsData2(false, false, false, false, null, 0, false, false, false);
				// Groups sections by how many '-'-separated parts their first item has and visits
				// the largest count first. For example, "C1-2-3" falls in group 3 and "C1" in
				// group 1.
				foreach (IGrouping<int, ValueTuple<string, string, int, FrameLine, string, double, string, ValueTuple<string>>> grouping in from s in WinMain.winMainThis.EtabsData.Sections
				group s by s.Item1.Split(new char[] { '-' }, StringSplitOptions.None).Length into s
				orderby s.Key descending
				select s)
				{
					bool flag2 = grouping.Key != 0;
					if (flag2)
					{
						// The three sets collect distinct bar counts, bar diameters and corner
						// diameters across one group, so sections that share a value add it only
						// once.
						HashSet<double> hashSet = new HashSet<double>();
						HashSet<double> hashSet2 = new HashSet<double>();
						HashSet<double> hashSet3 = new HashSet<double>();
						bool flag3 = false;
						using (IEnumerator<ValueTuple<string, string, int, FrameLine, string, double, string, ValueTuple<string>>> enumerator2 = grouping.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								ValueTuple<string, string, int, FrameLine, string, double, string, ValueTuple<string>> valueTuple9 = enumerator2.Current;
								// Looks up the joint entry whose Name equals the text before the
								// first '-'. When none matches, or the match is not a
								// ColumnSection, the cast gives null and the section is skipped.
								ColumnSection section = WinMain.winMainThis.EtabsData.Joints.Where((FrameSectionData dy) => dy.Name == valueTuple9.Item1.Split(new char[] { '-' }, StringSplitOptions.None)[0]).FirstOrDefault<FrameSectionData>() as ColumnSection;
								bool flag4 = section != null;
								if (flag4)
								{
									// Counts bars around a rectangular perimeter with each corner
									// counted once: 3 bars along R3 and 4 along R2 give 3*2 + 4*2
									// - 4 = 10.
									hashSet.Add(section.GetR3BarCount() * 2 + section.GetR2BarCount() * 2 - 4);
									// Diameters are scaled by 10 before they are stored, so 1.6
									// becomes 16.
									hashSet2.Add(section.GetRebarDiameter() * 10.0);
									hashSet3.Add(section.GetCornerRebarDiameter() * 10.0);
									// A single section whose corner diameter differs from its main
									// diameter sets the flag for the whole group.
									bool flag5 = section.GetCornerRebarDiameter() != section.GetRebarDiameter();
									if (flag5)
									{
										flag3 = true;
									}
								}
							}
						}
						// Each set is sorted ascending and joined with the same decoded separator.
						// The diameters use the "N2" format, which gives two decimals, such as
						// 16.00, under the current culture.
						string text = string.Join(StringDecoder.GetString(994829768), from dy in hashSet
						orderby dy
						select dy.ToString());
						string text2 = string.Join(StringDecoder.GetString(994829768), from dy in hashSet2
						orderby dy
						select dy.ToString("N2"));
						string text3 = string.Join(StringDecoder.GetString(994829768), from dy in hashSet3
						orderby dy
						select dy.ToString("N2"));
						// Creates a row under Children. It writes the group key both as an integer
						// and as a double, stores the three joined texts, puts true into two flag
						// columns and sets the corner flag.
						BarItem newRow = new BarItem(Children, base.GetContext(), this, Array.Empty<Dialogs.ICalcerHost>());
						newRow.SetCalcerLiteral(BarItem.KeyColumn, false, grouping.Key);
						newRow.SetCalcerLiteral(BarItem.KeyValueColumn, false, (double)grouping.Key);
						newRow.SetCalcerLiteral(BarItem.IdColumn, false, text);
						newRow.SetCalcerLiteral(BarItem.EdgeRebarsColumn, false, text2);
						newRow.SetCalcerLiteral(BarItem.DescriptionColumn, false, text3);
						newRow.SetCalcerLiteral(BarItem.IsVisibleColumn, false, true);
						newRow.SetCalcerLiteral(BarItem.LowerRebarNumberColumn, false, true);
						newRow.SetCalcerLiteral(BarItem.DifferentCornerBarColumn, false, flag3);
						createdCount++;
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show(StringDecoder.GetString(995067180));
				return;
			}
		}
		else
		{
			MessageBox.Show(StringDecoder.GetString(995067351));
			return;
		}
		// A change is recorded when rows existed before the read or new rows were created from
		// the model.
		bool flag6 = list.Count > 0 || createdCount > 0;
		if (flag6)
		{
			base.GetDocument().RecordChange(StringDecoder.GetString(994647980));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Writes the six values held in the static WinMain copyData fields into every selected row, so
	/// each row receives identical values. An empty selection changes nothing and records nothing.
	/// </summary>
	private void CopyRebarDataToItems(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		foreach (BarItem row in list)
		{
			// IdColumn takes the rebar count, EdgeRebarsColumn the edge rebars and
			// DescriptionColumn the corner rebars. These are the same columns filled from the
			// joined texts when rows are built from the model.
			row.SetCalcerLiteral(BarItem.IdColumn, false, WinMain.copyData_RebarsNumber);
			row.SetCalcerLiteral(BarItem.EdgeRebarsColumn, false, WinMain.copyData_EdgeRebars);
			row.SetCalcerLiteral(BarItem.DescriptionColumn, false, WinMain.copyData_CornerRebars);
			row.SetCalcerLiteral(BarItem.IsVisibleColumn, false, WinMain.copyData_LowerRebarDiameter);
			row.SetCalcerLiteral(BarItem.LowerRebarNumberColumn, false, WinMain.copyData_LowerRebarNumber);
			row.SetCalcerLiteral(BarItem.DifferentCornerBarColumn, false, WinMain.copyData_DifferentCornerBar);
		}
		bool flag = list.Count > 0;
		if (flag)
		{
			base.GetDocument().RecordChange(StringDecoder.GetString(994647980));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Copies only the stored rebar count into IdColumn of each selected row and leaves the other
	/// columns as they are.
	/// </summary>
	private void CopyRebarCountToItems(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		foreach (BarItem row in list)
		{
			row.SetCalcerLiteral(BarItem.IdColumn, false, WinMain.copyData_RebarsNumber);
		}
		bool flag = list.Count > 0;
		if (flag)
		{
			base.GetDocument().RecordChange(StringDecoder.GetString(994647980));
			base.GetDocument().Commit();
		}
	}

	/// <summary>
	/// Copies only the stored edge rebars into EdgeRebarsColumn of each selected row. Like the
	/// other copy handlers, it records a change only when the selection is non-empty.
	/// </summary>
	private void CopyEdgeRebarsToItems(global::System.Collections.IEnumerable b)
	{
		List<BarItem> list = new List<BarItem>();
		foreach (BarItem item in b)
		{
			list.Add(item);
		}
		foreach (BarItem row in list)
		{
			row.SetCalcerLiteral(BarItem.EdgeRebarsColumn, false, WinMain.copyData_EdgeRebars);
		}
		bool flag = list.Count > 0;
		if (flag)
		{
			base.GetDocument().RecordChange(StringDecoder.GetString(994647980));
			base.GetDocument().Commit();
		}
	}
}
