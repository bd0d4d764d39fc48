/*
 * Sorts the blocks of this command into named slot properties by matching the case element that
 * each block's accessor nodes target against case elements looked up from scoreBoard.
 * ResolveCallSites first nulls the slots, then reads 27 case elements by key, then walks the
 * source-entity blocks in order. Each block fills at most one slot and each slot takes at most one
 * block, so calling it again rebuilds the assignment from scratch rather than adding to an earlier
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	/// <summary>
	/// Runs as a single pass with no return value: its only results are the slot properties left
	/// set or null.
	/// </summary>
	private void ResolveCallSites()
	{
		// The slots must be nulled before matching, because every match test below only fills a
		// slot that is still null; left over values from an earlier run would block new
		// assignments.
		this.BaseLayerOne = null;
		this.BaseLayerTwo = null;
		this.BaseLayerThree = null;
		this.BaseLayerFour = null;
		this.GhostLayerOne = null;
		this.GhostLayerTwo = null;
		this.GhostLayerThree = null;
		this.GhostLayerFour = null;
		this.GhostLayerFive = null;
		this.GhostLayerSix = null;
		this.GhostLayerSeven = null;
		this.GhostLayerEight = null;
		this.GhostLayerNine = null;
		this.GhostLayerTen = null;
		this.GhostLayerEleven = null;
		this.LinkedPlotE = null;
		this.LinkedPlotF = null;
		this.PlotSeriesA = null;
		this.PlotSeriesB = null;
		this.PlotSeriesC = null;
		this.PlotSeriesD = null;
		this.PlotSeriesE = null;
		this.PlotSeriesF = null;
		this.MarkerPlotA = null;
		this.MarkerPlotB = null;
		this.MarkerPlotC = null;
		this.MarkerPlotD = null;
		this.MarkerPlotE = null;
		this.LinkedPlotE = null;
		this.LinkedPlotA = null;
		this.LinkedPlotB = null;
		this.LinkedPlotF = null;
		this.LinkedPlotC = null;
		this.LinkedPlotD = null;
		// Holds the blocks already given a slot. The Contains test below checks it, so a block
		// that appears more than once in Blocks is only placed once.
		List<TermEquation> list = new List<TermEquation>();
		// Each argN is the element stored under CaseKeyN. The match tests below compare a node's
		// target against these, so a slot's case is fixed by which argN its test uses, not by its
		// position in this list.
		LoadCaseElement arg = scoreBoard.GetValue(ArgumentFlags.CaseKey01);
		LoadCaseElement arg2 = scoreBoard.GetValue(ArgumentFlags.CaseKey02);
		LoadCaseElement arg3 = scoreBoard.GetValue(ArgumentFlags.CaseKey03);
		LoadCaseElement arg4 = scoreBoard.GetValue(ArgumentFlags.CaseKey04);
		LoadCaseElement arg5 = scoreBoard.GetValue(ArgumentFlags.CaseKey05);
		LoadCaseElement arg6 = scoreBoard.GetValue(ArgumentFlags.CaseKey06);
		LoadCaseElement arg7 = scoreBoard.GetValue(ArgumentFlags.CaseKey07);
		LoadCaseElement arg8 = scoreBoard.GetValue(ArgumentFlags.CaseKey08);
		LoadCaseElement arg9 = scoreBoard.GetValue(ArgumentFlags.CaseKey09);
		LoadCaseElement arg10 = scoreBoard.GetValue(ArgumentFlags.CaseKey10);
		LoadCaseElement arg11 = scoreBoard.GetValue(ArgumentFlags.CaseKey11);
		LoadCaseElement arg12 = scoreBoard.GetValue(ArgumentFlags.CaseKey12);
		LoadCaseElement arg13 = scoreBoard.GetValue(ArgumentFlags.CaseKey13);
		LoadCaseElement arg14 = scoreBoard.GetValue(ArgumentFlags.CaseKey14);
		LoadCaseElement arg15 = scoreBoard.GetValue(ArgumentFlags.CaseKey15);
		LoadCaseElement arg16 = scoreBoard.GetValue(ArgumentFlags.CaseKey16);
		LoadCaseElement arg17 = scoreBoard.GetValue(ArgumentFlags.CaseKey17);
		LoadCaseElement arg18 = scoreBoard.GetValue(ArgumentFlags.CaseKey18);
		LoadCaseElement arg19 = scoreBoard.GetValue(ArgumentFlags.CaseKey19);
		LoadCaseElement arg20 = scoreBoard.GetValue(ArgumentFlags.CaseKey20);
		LoadCaseElement arg21 = scoreBoard.GetValue(ArgumentFlags.CaseKey21);
		LoadCaseElement arg22 = scoreBoard.GetValue(ArgumentFlags.CaseKey22);
		LoadCaseElement arg23 = scoreBoard.GetValue(ArgumentFlags.CaseKey23);
		LoadCaseElement arg24 = scoreBoard.GetValue(ArgumentFlags.CaseKey24);
		LoadCaseElement arg25 = scoreBoard.GetValue(ArgumentFlags.CaseKey25);
		LoadCaseElement arg26 = scoreBoard.GetValue(ArgumentFlags.CaseKey26);
		LoadCaseElement arg27 = scoreBoard.GetValue(ArgumentFlags.CaseKey27);
		// Only blocks that DelegateCache reports as source entities are considered, taken in
		// Blocks order. So for any slot, the first qualifying block whose accessor matches wins
		// it, and later matching blocks are passed over for that slot.
		foreach (TermEquation entry in from item in this.Blocks
		where DelegateCache.Instance.IsSourceEntity(item)
		select item)
		{
			if (!list.Contains(entry))
			{
				// Only Accessor nodes among the block's leading terms are examined, in node order;
				// other node kinds never decide a slot.
				using (IEnumerator<BaseNode> enumerator = (from node in entry.LeadingTerms.Nodes
				where node is Accessor
				select node).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						BaseNode current = enumerator.Current;
						// The accessor's TargetKey argument is what each test below compares,
						// using ==, with the case elements read above.
						LoadCaseElement value = current.GetArgument(Accessor.TargetKey);
						// The tests run in this fixed order and the first one that passes wins;
						// break then stops scanning this block's nodes, so a block lands in one
						// slot only. For example, a block whose first accessor targets arg3
						// becomes BaseLayerTwo if that slot is still empty. If it is taken, the
						// remaining tests and then the next accessor are tried, and a block with
						// no match is left out of list.
						if (this.BaseLayerOne == null && value == arg)
						{
							this.BaseLayerOne = entry;
							list.Add(entry);
							break;
						}
						// The keys do not follow slot order here: BaseLayerTwo takes arg3 and
						// BaseLayerThree takes arg2, so swapping these tests would change which
						// block lands where only if two keys yield the same element.
						if (this.BaseLayerTwo == null && value == arg3)
						{
							this.BaseLayerTwo = entry;
							list.Add(entry);
							break;
						}
						if (this.BaseLayerThree == null && value == arg2)
						{
							this.BaseLayerThree = entry;
							list.Add(entry);
							break;
						}
						if (this.BaseLayerFour == null && value == arg4)
						{
							this.BaseLayerFour = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerOne == null && value == arg6)
						{
							this.GhostLayerOne = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerTwo == null && value == arg7)
						{
							this.GhostLayerTwo = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerThree == null && value == arg8)
						{
							this.GhostLayerThree = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerFour == null && value == arg9)
						{
							this.GhostLayerFour = entry;
							list.Add(entry);
							break;
						}
						// GhostLayerSix takes arg5 and is tested before GhostLayerFive, which
						// takes arg10; GhostLayerEleven then takes arg13.
						if (this.GhostLayerSix == null && value == arg5)
						{
							this.GhostLayerSix = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerSeven == null && value == arg11)
						{
							this.GhostLayerSeven = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerFive == null && value == arg10)
						{
							this.GhostLayerFive = entry;
							list.Add(entry);
							break;
						}
						if (this.GhostLayerEleven == null && value == arg13)
						{
							this.GhostLayerEleven = entry;
							list.Add(entry);
							break;
						}
						// PlotSeriesA takes arg12, while PlotSeriesD to F take arg18 to arg20, and
						// MarkerPlotA takes arg21 ahead of MarkerPlotB to E with arg14 to arg17.
						if (this.PlotSeriesA == null && value == arg12)
						{
							this.PlotSeriesA = entry;
							list.Add(entry);
							break;
						}
						if (this.PlotSeriesD == null && value == arg18)
						{
							this.PlotSeriesD = entry;
							list.Add(entry);
							break;
						}
						if (this.PlotSeriesE == null && value == arg19)
						{
							this.PlotSeriesE = entry;
							list.Add(entry);
							break;
						}
						if (this.PlotSeriesF == null && value == arg20)
						{
							this.PlotSeriesF = entry;
							list.Add(entry);
							break;
						}
						if (this.MarkerPlotA == null && value == arg21)
						{
							this.MarkerPlotA = entry;
							list.Add(entry);
							break;
						}
						if (this.MarkerPlotB == null && value == arg14)
						{
							this.MarkerPlotB = entry;
							list.Add(entry);
							break;
						}
						if (this.MarkerPlotC == null && value == arg15)
						{
							this.MarkerPlotC = entry;
							list.Add(entry);
							break;
						}
						if (this.MarkerPlotD == null && value == arg16)
						{
							this.MarkerPlotD = entry;
							list.Add(entry);
							break;
						}
						if (this.MarkerPlotE == null && value == arg17)
						{
							this.MarkerPlotE = entry;
							list.Add(entry);
							break;
						}
						// The linked slots take arg22 to arg27 in the order E, A, B, F, C, D.
						if (this.LinkedPlotE == null && value == arg22)
						{
							this.LinkedPlotE = entry;
							list.Add(entry);
							break;
						}
						if (this.LinkedPlotA == null && value == arg23)
						{
							this.LinkedPlotA = entry;
							list.Add(entry);
							break;
						}
						if (this.LinkedPlotB == null && value == arg24)
						{
							this.LinkedPlotB = entry;
							list.Add(entry);
							break;
						}
						if (this.LinkedPlotF == null && value == arg25)
						{
							this.LinkedPlotF = entry;
							list.Add(entry);
							break;
						}
						if (this.LinkedPlotC == null && value == arg26)
						{
							this.LinkedPlotC = entry;
							list.Add(entry);
							break;
						}
						if (this.LinkedPlotD == null && value == arg27)
						{
							this.LinkedPlotD = entry;
							list.Add(entry);
							break;
						}
					}
				}
			}
		}
	}
}
