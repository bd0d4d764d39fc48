/*
 * Builds and returns the sorted list of annotations that belongs to parentLayer, together with
 * three item commands that act on that layer. The first command adds one annotation with a unique
 * name. The second removes every annotation the layer holds. The third opens a dialog and, if the
 * user accepts it, builds four named combinations. Each combination gets a weighted entry for
 * every case field on the class that is set, and each may also get a linked copy. Every command
 * finishes by calling AddStopPoint and then Commit on the property context, so each user action is
 * recorded as one committed step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	public SortedObservableList<Annotation2> BuildCommandGroup()
	{
		// The list comes from GetOrCreate, with parentLayer as its source and the three commands
		// below as its actions. The NaturalOrderComparer passed last decides the order in which
		// annotations appear.
		return SortedObservableList<Annotation2>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994730156)), StringDecoder.GetString(994730817), StringDecoder.GetString(994730817), StringDecoder.GetString(994818859), default(ValueTuple<bool, byte, byte, byte, byte>?)), parentLayer, true, CaseTextSource, false, false, ViewMode.Default, new ItemCommand[3]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730871)), StringDecoder.GetString(994745824), string.Empty, string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), delegate(IEnumerable b)
			{
				// The new instance is not kept in a local variable. parentLayer and this are
				// handed to its constructor. The name comes from GetUniqueName with a start index
				// of 1, so repeated clicks give a new name each time.
				new Annotation2((CalcerNode)(object)parentLayer, this, GetUniqueName(parentLayer, StringDecoder.GetString(994797241), 1, false, true, string.Empty), false, false, false, false, AnnotationFlags.None, false, false, true);
				// A stop point is added before Commit, in the same order as in the other two
				// commands. This way each command ends as one committed step under its own label.
				GetPropertyContext().AddStopPoint(StringDecoder.GetString(994730507));
				GetPropertyContext().Commit();
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730792)), StringDecoder.GetString(994745446), string.Empty, string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), delegate(IEnumerable b)
			{
				// The loop runs over a copy made with ToArray. This lets TryRemove change
				// parentLayer without disturbing the enumeration. If the layer is empty, nothing
				// is removed, but the stop point and the commit below still run.
				Annotation2[] array = parentLayer.ToArray();
				foreach (Annotation2 item in array)
				{
					parentLayer.TryRemove(item);
				}
				GetPropertyContext().AddStopPoint(StringDecoder.GetString(994730552));
				GetPropertyContext().Commit();
			}, StringDecoder.GetString(994835995), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730973)), StringDecoder.GetString(994730998), string.Empty, string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), delegate(IEnumerable b)
			{
				// The top-most open dialog is set as the owner, so this dialog opens over whatever
				// window is already in front.
				App.Views.LabelDialog dialog = new App.Views.LabelDialog(StringDecoder.GetString(994730943), false)
				{
					Owner = PrilaFens.WinMain.winMainThis.GetToppestDialog()
				};
				// ShowDialog blocks until the dialog closes, so IsAccepted is read only after the
				// user has finished with it.
				dialog.ShowDialog();
				// If the dialog is cancelled, no combination is created. The stop point and the
				// commit after this block run either way.
				if (dialog.IsAccepted())
				{
					// ResolveCallSites is called before any combination is built, so it runs ahead
					// of every CreateEntry and CloneCombination call below.
					ResolveCallSites();
					dialog.GetFirstNumber();
					dialog.GetSecondNumber();
					dialog.GetFourthNumber();
					dialog.GetThirdNumber();
					dialog.IsSwitchChecked();
					// The entered name is the shared prefix for all four combinations and their
					// linked copies. Each one adds its own suffix, which keeps the eight possible
					// names apart.
					string text = dialog.GetNameText();
					// first is built with the factors of the first combination: base and plot
					// cases at 1.0, ghost cases at 0.2, and LinkedPlotA at +1.0.
					Annotation2 first = new Annotation2((CalcerNode)(object)parentLayer, this, text + StringDecoder.GetString(994730931), false, false, false, false, AnnotationFlags.None, false, false, true);
					// Each case field is checked before use, so a case that is unset simply leaves
					// its term out. For example, if only BaseLayerOne and GhostLayerOne are set,
					// first gets two entries, with factors 1.0 and 0.2.
					if (BaseLayerOne != null)
					{
						first.CreateEntry((Assignment)(object)BaseLayerOne, 1.0, false, false);
					}
					if (BaseLayerTwo != null)
					{
						first.CreateEntry((Assignment)(object)BaseLayerTwo, 1.0, false, false);
					}
					if (BaseLayerThree != null)
					{
						first.CreateEntry((Assignment)(object)BaseLayerThree, 1.0, false, false);
					}
					if (BaseLayerFour != null)
					{
						first.CreateEntry((Assignment)(object)BaseLayerFour, 1.0, false, false);
					}
					if (GhostLayerOne != null)
					{
						// The group of cases from GhostLayerOne through GhostLayerFive uses 0.2, while the
						// surrounding groups use 1.0. Keep this split identical across all four
						// combinations.
						first.CreateEntry((Assignment)(object)GhostLayerOne, 0.2, false, false);
					}
					if (GhostLayerTwo != null)
					{
						first.CreateEntry((Assignment)(object)GhostLayerTwo, 0.2, false, false);
					}
					if (GhostLayerThree != null)
					{
						first.CreateEntry((Assignment)(object)GhostLayerThree, 0.2, false, false);
					}
					if (GhostLayerFour != null)
					{
						first.CreateEntry((Assignment)(object)GhostLayerFour, 0.2, false, false);
					}
					// Entries are added in the order written, and GhostLayerSix comes before
					// GhostLayerFive here. This order is repeated in the second combination.
					if (GhostLayerSix != null)
					{
						first.CreateEntry((Assignment)(object)GhostLayerSix, 0.2, false, false);
					}
					if (GhostLayerFive != null)
					{
						first.CreateEntry((Assignment)(object)GhostLayerFive, 0.2, false, false);
					}
					// From PlotSeriesA onward the factor returns to 1.0. With every field set,
					// each combination ends up with 16 entries: 4 base, 6 ghost, PlotSeriesA,
					// LinkedPlotA and 4 marker entries.
					if (PlotSeriesA != null)
					{
						first.CreateEntry((Assignment)(object)PlotSeriesA, 1.0, false, false);
					}
					if (LinkedPlotA != null)
					{
						first.CreateEntry((Assignment)(object)LinkedPlotA, 1.0, false, false);
					}
					if (MarkerPlotB != null)
					{
						first.CreateEntry((Assignment)(object)MarkerPlotB, 1.0, false, false);
					}
					if (MarkerPlotC != null)
					{
						first.CreateEntry((Assignment)(object)MarkerPlotC, 1.0, false, false);
					}
					if (MarkerPlotD != null)
					{
						first.CreateEntry((Assignment)(object)MarkerPlotD, 1.0, false, false);
					}
					if (MarkerPlotE != null)
					{
						first.CreateEntry((Assignment)(object)MarkerPlotE, 1.0, false, false);
					}
					// The link is added only when LinkedPlotB exists. It pairs LinkedPlotA with
					// LinkedPlotB, and its factor must match the sign LinkedPlotA was given in this
					// combination, here +1.0.
					if (LinkedPlotB != null)
					{
						// CloneCombination is called only after all entries of first have been
						// added, so it works from the finished combination. It receives a
						// one-element array that pairs LinkedPlotA with LinkedPlotB and gives the
						// pair a factor.
						CloneCombination(first, text + StringDecoder.GetString(994730570), null, false, false, true, new ValueTuple<Assignment, Assignment, double>[1]
						{
							new ValueTuple<Assignment, Assignment, double>((Assignment)(object)LinkedPlotA, (Assignment)(object)LinkedPlotB, 1.0)
						});
					}
					// The second combination repeats the first term for term, except for the sign
					// on LinkedPlotA and on its link.
					Annotation2 second = new Annotation2((CalcerNode)(object)parentLayer, this, text + StringDecoder.GetString(994730589), false, false, false, false, AnnotationFlags.None, false, false, true);
					// The same null checks as in first apply, so second holds exactly the cases
					// first holds.
					if (BaseLayerOne != null)
					{
						second.CreateEntry((Assignment)(object)BaseLayerOne, 1.0, false, false);
					}
					if (BaseLayerTwo != null)
					{
						second.CreateEntry((Assignment)(object)BaseLayerTwo, 1.0, false, false);
					}
					if (BaseLayerThree != null)
					{
						second.CreateEntry((Assignment)(object)BaseLayerThree, 1.0, false, false);
					}
					if (BaseLayerFour != null)
					{
						second.CreateEntry((Assignment)(object)BaseLayerFour, 1.0, false, false);
					}
					if (GhostLayerOne != null)
					{
						second.CreateEntry((Assignment)(object)GhostLayerOne, 0.2, false, false);
					}
					if (GhostLayerTwo != null)
					{
						second.CreateEntry((Assignment)(object)GhostLayerTwo, 0.2, false, false);
					}
					if (GhostLayerThree != null)
					{
						second.CreateEntry((Assignment)(object)GhostLayerThree, 0.2, false, false);
					}
					if (GhostLayerFour != null)
					{
						second.CreateEntry((Assignment)(object)GhostLayerFour, 0.2, false, false);
					}
					if (GhostLayerSix != null)
					{
						second.CreateEntry((Assignment)(object)GhostLayerSix, 0.2, false, false);
					}
					if (GhostLayerFive != null)
					{
						second.CreateEntry((Assignment)(object)GhostLayerFive, 0.2, false, false);
					}
					if (PlotSeriesA != null)
					{
						second.CreateEntry((Assignment)(object)PlotSeriesA, 1.0, false, false);
					}
					// Only LinkedPlotA changes sign between the four combinations: +1.0 in the first and
					// third, −1.0 in the second and fourth. Every other case keeps the same factor
					// in all four.
					if (LinkedPlotA != null)
					{
						second.CreateEntry((Assignment)(object)LinkedPlotA, -1.0, false, false);
					}
					if (MarkerPlotB != null)
					{
						second.CreateEntry((Assignment)(object)MarkerPlotB, 1.0, false, false);
					}
					if (MarkerPlotC != null)
					{
						second.CreateEntry((Assignment)(object)MarkerPlotC, 1.0, false, false);
					}
					if (MarkerPlotD != null)
					{
						second.CreateEntry((Assignment)(object)MarkerPlotD, 1.0, false, false);
					}
					if (MarkerPlotE != null)
					{
						second.CreateEntry((Assignment)(object)MarkerPlotE, 1.0, false, false);
					}
					// Same link as for the first combination, but with −1.0 to match LinkedPlotA's −1.0
					// factor above.
					if (LinkedPlotB != null)
					{
						// The suffix here differs from the one used for first's copy, so the two
						// linked copies get separate names under the same prefix.
						CloneCombination(second, text + StringDecoder.GetString(994730580), null, false, false, true, new ValueTuple<Assignment, Assignment, double>[1]
						{
							new ValueTuple<Assignment, Assignment, double>((Assignment)(object)LinkedPlotA, (Assignment)(object)LinkedPlotB, -1.0)
						});
					}
					// The third combination repeats the first, except that GhostLayerSeven replaces
					// GhostLayerFive.
					Annotation2 third = new Annotation2((CalcerNode)(object)parentLayer, this, text + StringDecoder.GetString(994730607), false, false, false, false, AnnotationFlags.None, false, false, true);
					// third uses the same prefix as the others with its own suffix. Its entries
					// follow the same null-checked pattern, so an unset case is again left out.
					if (BaseLayerOne != null)
					{
						third.CreateEntry((Assignment)(object)BaseLayerOne, 1.0, false, false);
					}
					if (BaseLayerTwo != null)
					{
						third.CreateEntry((Assignment)(object)BaseLayerTwo, 1.0, false, false);
					}
					if (BaseLayerThree != null)
					{
						third.CreateEntry((Assignment)(object)BaseLayerThree, 1.0, false, false);
					}
					if (BaseLayerFour != null)
					{
						third.CreateEntry((Assignment)(object)BaseLayerFour, 1.0, false, false);
					}
					if (GhostLayerOne != null)
					{
						third.CreateEntry((Assignment)(object)GhostLayerOne, 0.2, false, false);
					}
					if (GhostLayerTwo != null)
					{
						third.CreateEntry((Assignment)(object)GhostLayerTwo, 0.2, false, false);
					}
					if (GhostLayerThree != null)
					{
						third.CreateEntry((Assignment)(object)GhostLayerThree, 0.2, false, false);
					}
					if (GhostLayerFour != null)
					{
						third.CreateEntry((Assignment)(object)GhostLayerFour, 0.2, false, false);
					}
					if (GhostLayerSix != null)
					{
						third.CreateEntry((Assignment)(object)GhostLayerSix, 0.2, false, false);
					}
					// The third and fourth combinations take GhostLayerSeven at 0.2, where the first two take
					// GhostLayerFive. Keep both pairs in step with each other when editing.
					if (GhostLayerSeven != null)
					{
						third.CreateEntry((Assignment)(object)GhostLayerSeven, 0.2, false, false);
					}
					if (PlotSeriesA != null)
					{
						third.CreateEntry((Assignment)(object)PlotSeriesA, 1.0, false, false);
					}
					if (LinkedPlotA != null)
					{
						third.CreateEntry((Assignment)(object)LinkedPlotA, 1.0, false, false);
					}
					if (MarkerPlotB != null)
					{
						third.CreateEntry((Assignment)(object)MarkerPlotB, 1.0, false, false);
					}
					if (MarkerPlotC != null)
					{
						third.CreateEntry((Assignment)(object)MarkerPlotC, 1.0, false, false);
					}
					if (MarkerPlotD != null)
					{
						third.CreateEntry((Assignment)(object)MarkerPlotD, 1.0, false, false);
					}
					if (MarkerPlotE != null)
					{
						third.CreateEntry((Assignment)(object)MarkerPlotE, 1.0, false, false);
					}
					// Link factor +1.0, matching LinkedPlotA's +1.0 in the third combination.
					if (LinkedPlotB != null)
					{
						// This is built in the same way as the copies of first and second. The
						// source annotation is third and the name ends with third's suffix.
						CloneCombination(third, text + StringDecoder.GetString(994730598), null, false, false, true, new ValueTuple<Assignment, Assignment, double>[1]
						{
							new ValueTuple<Assignment, Assignment, double>((Assignment)(object)LinkedPlotA, (Assignment)(object)LinkedPlotB, 1.0)
						});
					}
					// The fourth combination repeats the third with LinkedPlotA and its link negated, so
					// the four cover both signs with either case set.
					Annotation2 fourth = new Annotation2((CalcerNode)(object)parentLayer, this, text + StringDecoder.GetString(994730617), false, false, false, false, AnnotationFlags.None, false, false, true);
					// fourth completes the set. Over the four combinations, LinkedPlotA runs
					// through +1.0 and −1.0 with GhostLayerFive, and then +1.0 and −1.0 with
					// GhostLayerSeven.
					if (BaseLayerOne != null)
					{
						fourth.CreateEntry((Assignment)(object)BaseLayerOne, 1.0, false, false);
					}
					if (BaseLayerTwo != null)
					{
						fourth.CreateEntry((Assignment)(object)BaseLayerTwo, 1.0, false, false);
					}
					if (BaseLayerThree != null)
					{
						fourth.CreateEntry((Assignment)(object)BaseLayerThree, 1.0, false, false);
					}
					if (BaseLayerFour != null)
					{
						fourth.CreateEntry((Assignment)(object)BaseLayerFour, 1.0, false, false);
					}
					if (GhostLayerOne != null)
					{
						fourth.CreateEntry((Assignment)(object)GhostLayerOne, 0.2, false, false);
					}
					if (GhostLayerTwo != null)
					{
						fourth.CreateEntry((Assignment)(object)GhostLayerTwo, 0.2, false, false);
					}
					if (GhostLayerThree != null)
					{
						fourth.CreateEntry((Assignment)(object)GhostLayerThree, 0.2, false, false);
					}
					if (GhostLayerFour != null)
					{
						fourth.CreateEntry((Assignment)(object)GhostLayerFour, 0.2, false, false);
					}
					if (GhostLayerSix != null)
					{
						fourth.CreateEntry((Assignment)(object)GhostLayerSix, 0.2, false, false);
					}
					// GhostLayerSeven takes the slot that GhostLayerFive holds in the first two
					// combinations, keeping the same 0.2 factor and the same place in the entry
					// order.
					if (GhostLayerSeven != null)
					{
						fourth.CreateEntry((Assignment)(object)GhostLayerSeven, 0.2, false, false);
					}
					if (PlotSeriesA != null)
					{
						fourth.CreateEntry((Assignment)(object)PlotSeriesA, 1.0, false, false);
					}
					if (LinkedPlotA != null)
					{
						fourth.CreateEntry((Assignment)(object)LinkedPlotA, -1.0, false, false);
					}
					if (MarkerPlotB != null)
					{
						fourth.CreateEntry((Assignment)(object)MarkerPlotB, 1.0, false, false);
					}
					if (MarkerPlotC != null)
					{
						fourth.CreateEntry((Assignment)(object)MarkerPlotC, 1.0, false, false);
					}
					if (MarkerPlotD != null)
					{
						fourth.CreateEntry((Assignment)(object)MarkerPlotD, 1.0, false, false);
					}
					if (MarkerPlotE != null)
					{
						fourth.CreateEntry((Assignment)(object)MarkerPlotE, 1.0, false, false);
					}
					// Link factor −1.0, matching LinkedPlotA's −1.0 in the fourth combination.
					if (LinkedPlotB != null)
					{
						// This is the last CloneCombination call. After it, control leaves the
						// accepted branch and reaches the shared stop point.
						CloneCombination(fourth, text + StringDecoder.GetString(994730608), null, false, false, true, new ValueTuple<Assignment, Assignment, double>[1]
						{
							new ValueTuple<Assignment, Assignment, double>((Assignment)(object)LinkedPlotA, (Assignment)(object)LinkedPlotB, -1.0)
						});
					}
				}
				// This point is reached whether the dialog was accepted or not, so even a
				// cancelled dialog ends with a stop point and a commit.
				GetPropertyContext().AddStopPoint(StringDecoder.GetString(994746002));
				GetPropertyContext().Commit();
			}, StringDecoder.GetString(994743382), null, string.Empty)
		}, null, null, new NaturalOrderComparer<Annotation2>(), false);
	}
}
