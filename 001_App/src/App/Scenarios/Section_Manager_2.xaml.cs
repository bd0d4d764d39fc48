using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using BuildingDB.Commands.Scenarios;
using Microsoft.Win32;

namespace App.Scenarios
{

	public sealed partial class ScenarioWindow : Fluent.RibbonWindow, IF.AUDD, IComponentConnector
	{
		internal bool closeConfirmed;

		private DialogContext context;

		private static SelectionDetailsPanel activeDetailsPanel;

		private MultiSelectionContext multiSelection;

		private ItemDetails reportDetails = new ItemDetails(new ItemKey((byte)8, StringTable.Get(-1281008825)), StringTable.Get(-1281008774), StringTable.Get(-1281008873), string.Empty, default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>));

		internal List<object> previousItems = new List<object>();

		internal ScenarioWindow(DialogContext context)
		{
			this.InitializeComponent();
			((INotifyCollectionChanged)this.ScenarioListBox.Items).CollectionChanged += new NotifyCollectionChangedEventHandler(this.ScenarioItems_CollectionChanged);
			((ButtonBase)this.DeleteButton).Command = ComDelete.Delete;
			((ButtonBase)this.DuplicateButton).Command = ComDuplicate.Duplicate;
			((ButtonBase)this.StepButton1).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton2).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton6).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton3).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton7).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton4).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton8).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton5).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton9).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton10).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton11).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton12).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton13).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton14).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton15).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton16).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton17).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton18).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton19).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton20).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton21).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton22).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton23).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton25).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton26).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton27).Command = ComOneStep.OneStep;
			((ButtonBase)this.StepButton24).Command = ComOneStep.OneStep;
			((ButtonBase)this.SectionMultiNewButton).Command = ComSection.StartBuildSectionMultiNew;
			((ButtonBase)this.AddSubSectionButton).Command = ComSection.StartAddSubSection;
			this.context = context;
			base.DataContext = context;
			context.CM.Attach(this, false);
			SearchableItemsView factory = new SearchableItemsView(context.BuildExtraResults(), null);
			this.SearchBox.SetBinding(TextBox.TextProperty, factory.CreateSearchTextBinding());
			this.ScenarioListBox.SetBinding(ItemsControl.ItemsSourceProperty, factory.CreateSourceBinding());
			this.PropertiesPanel.DataContext = context.CM;
			WeakEventManager<IF.DUPIL, ItemsChangedArgs>.AddHandler((IF.DUPIL)context.CM, StringTable.Get(-1281011765), delegate(object sender, ItemsChangedArgs args)
			{
				if (args.Items.Where((IF.DUPI x) => x is IMarkedItem member && member.GetItemKey() is ItemKind.Section).Any())
				{
					this.ScenarioListBox.IsEnabled = false;
					this.SelectionPropertiesPanel.IsEnabled = false;
				}
				else
				{
					this.ScenarioListBox.IsEnabled = true;
					this.SelectionPropertiesPanel.IsEnabled = true;
				}
				if (args.Items.Where((IF.DUPI x) => x is IF.BCPPISSP).Any())
				{
					this.DetailsPanel.SetSectionItem(args.Items.Where((IF.DUPI x) => x is IF.BCPPISSP).First() as IF.BCPPISSP);
				}
				else
				{
					this.DetailsPanel.SetSectionItem(null);
				}
				if (args.Items.Where((IF.DUPI x) => x is IGroupItem groupItem && groupItem.GetNamedItem() == this.DetailsPanel.SelectedGroup).Any())
				{
					this.DetailsPanel.GroupItem = (IGroupItem)args.Items.Where((IF.DUPI x) => x is IGroupItem groupItem && groupItem.GetNamedItem() == this.DetailsPanel.SelectedGroup).First();
					return;
				}
				this.DetailsPanel.GroupItem = null;
			});
			this.Closing += delegate(object sender, CancelEventArgs args)
			{
				if (this.multiSelection != null)
				{
					((IF.DUDUI)this.multiSelection).Reset();
				}
			};
			this.DetailsPanel.DataContext = null;
			this.SelectionPropertiesPanel.DataContext = null;
			WeakEventManager<IF.DUPIL, ItemsChangedArgs>.AddHandler((IF.DUPIL)context.CM, StringTable.Get(-1281011765), new EventHandler<ItemsChangedArgs>(this.DetailsPanel.OnModelChanged));
			ScenarioWindow.activeDetailsPanel = this.DetailsPanel;
		}

		bool IF.AUDD.IsAccepted()
		{
			return this.closeConfirmed;
		}

		internal static void ForwardChange(ChangeRecord change)
		{
			ScenarioWindow.activeDetailsPanel.ApplyChange(change);
		}

		private void ScenarioItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			IEnumerable<object> added = this.ScenarioListBox.ItemsSource.Cast<object>().Except(this.previousItems);
			if (added.Count<object>() == 1)
			{
				this.ScenarioListBox.SelectedItem = added.First<object>();
			}
			this.previousItems = new List<object>(this.ScenarioListBox.ItemsSource.Cast<object>());
		}

		private void OkButton_Click(object sender, RoutedEventArgs args)
		{
			this.closeConfirmed = true;
			base.Close();
		}

		private void ApplyButton_Click(object sender, RoutedEventArgs args)
		{
			int num = this.context.GetUndoStack().GetCount();
			if (!this.context.CM.TryApply(this.ScenarioListBox.SelectedItem as ScenarioItem2))
			{
				this.context.GetUndoStack().RevertTo(num);
			}
			this.context.GetUndoStack().Commit();
		}

		private void ScenarioListBox_SelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			if (this.multiSelection != null)
			{
				((IF.DUDUI)this.multiSelection).Reset();
			}
			if (this.ScenarioListBox.SelectedItems.Count == 0)
			{
				this.DetailsPanel.DataContext = null;
				this.SelectionPropertiesPanel.DataContext = null;
				return;
			}
			if (this.ScenarioListBox.SelectedItems.Count == 1)
			{
				this.DetailsPanel.DataContext = this.ScenarioListBox.SelectedItem;
				this.SelectionPropertiesPanel.DataContext = this.ScenarioListBox.SelectedItem;
				return;
			}
			if (this.ScenarioListBox.SelectedItems.Count > 1)
			{
				this.multiSelection = new MultiSelectionContext(this.ScenarioListBox.SelectedItems.Cast<IF.DUPIL>().ToArray());
				this.DetailsPanel.DataContext = null;
				this.SelectionPropertiesPanel.DataContext = this.multiSelection;
			}
		}

		internal void RunWithUndo(string description, Func<bool> action)
		{
			this.context.CM.Refresh();
			this.PropertiesPanel.DoPause();
			int num = this.context.GetUndoStack().GetCount();
			StateSnapshot snapshot = this.context.GetUndoStack().TakeSnapshot();
			try
			{
				if (!action())
				{
					this.context.GetUndoStack().Restore(snapshot);
				}
			}
			catch
			{
				this.context.GetUndoStack().Restore(snapshot);
			}
			this.context.GetUndoStack().Commit(num);
			this.context.CM.Refresh();
			this.PropertiesPanel.DoUnPause();
			if (this.context.GetUndoStack().GetCount() > num)
			{
				this.context.GetUndoStack().Collapse(num);
				this.context.GetUndoStack().AddStopPoint(description);
			}
		}

		private void ExportButton_Click(object sender, RoutedEventArgs args)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = StringTable.Get(-1281008681),
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveFileDialog.ShowDialog().Value)
			{
				try
				{
					FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
					CodeFilters exporter = new CodeFilters(PrilaFens.WinMain.MBuilding, BuildingDB.DB.EtabsVersion.Etabs2016, fileInfo.FullName, false, true, null);
					if (exporter.GetCells().Any((SectionCalcReport item) => item.IsImported))
					{
						using (StreamWriter writer = new StreamWriter(fileInfo.FullName))
						{
							writer.WriteLine(StringTable.Get(-1281008647));
							writer.WriteLine();
							writer.WriteLine(StringTable.Get(-1281008725));
							writer.WriteLine();
							writer.WriteLine(StringTable.Get(-1281008921));
							writer.WriteLine(StringTable.Get(-1281009015) + PrilaFens.WinMain.winMainThis.Version + StringTable.Get(-1281022612));
							writer.WriteLine(StringTable.Get(-1281022701));
							writer.WriteLine(StringTable.Get(-1281022467));
							writer.WriteLine();
							writer.WriteLine(StringTable.Get(-1281022561));
							writer.WriteLine(StringTable.Get(-1281022548));
							writer.WriteLine(StringTable.Get(-1281022888));
							writer.WriteLine(StringTable.Get(-1281022855));
							writer.WriteLine(StringTable.Get(-1281022931));
							writer.WriteLine(StringTable.Get(-1281022784));
							writer.WriteLine();
							foreach (SectionCalcReport item in exporter.GetCells().Where((SectionCalcReport exportItem) => exportItem.IsImported))
							{
								foreach (string line in item.ReportLines)
								{
									writer.WriteLine(line);
								}
								writer.WriteLine();
							}
							writer.WriteLine(StringTable.Get(-1281022737));
						}
					}
				}
				catch (Exception ex)
				{
					Activation.ErrorDialog.ShowError(ex.ToString(), StringTable.Get(-1281022730));
				}
			}
		}

		private void SelectLowButton_Click(object sender, RoutedEventArgs args)
		{
			this.SelectByScope(SelectionScope.Low);
		}

		private void SelectMediumButton_Click(object sender, RoutedEventArgs args)
		{
			this.SelectByScope(SelectionScope.Medium);
		}

		private void SelectHighButton_Click(object sender, RoutedEventArgs args)
		{
			this.SelectByScope(SelectionScope.High);
		}

		private void SelectByScope(SelectionScope scope)
		{
			this.ScenarioListBox.UnselectAll();
			foreach (ScenarioItem2 item in this.ScenarioListBox.Items)
			{
				ObjectRef reference = item.GetValue(ScenarioItem2.SectionKey);
				SectionElement section = reference as SectionElement;
				if (section != null)
				{
					try
					{
						double moment = PrilaFens.WinMain.MBuilding.GetProperty(section, new PropertyKey[]
						{
							ObjectRef.MomentKey
						});
						double area = PrilaFens.WinMain.MBuilding.GetProperty(section, new PropertyKey[]
						{
							SectionElement.AreaKey
						});
						FrameInfo frame = PrilaFens.WinMain.MBuilding.GetProperty(item, new PropertyKey[]
						{
							ScenarioItem2.FrameKey
						});
						SelectionScope itemScope = item.Classify(PrilaFens.WinMain.MBuilding, frame.FrameType, Math.Sqrt(moment / area)).Item1;
						if (itemScope == SelectionScope.Failing && (scope == SelectionScope.Low || scope == SelectionScope.Medium || scope == SelectionScope.High))
						{
							this.ScenarioListBox.SelectedItems.Add(item);
						}
						else if ((itemScope == SelectionScope.Failing || itemScope == SelectionScope.Low) && (scope == SelectionScope.Medium || scope == SelectionScope.High))
						{
							this.ScenarioListBox.SelectedItems.Add(item);
						}
						else if ((itemScope == SelectionScope.Failing || itemScope == SelectionScope.Low || itemScope == SelectionScope.Medium) && scope == SelectionScope.High)
						{
							this.ScenarioListBox.SelectedItems.Add(item);
						}
					}
					catch
					{
					}
				}
			}
		}

		private void CopyReportButton_Click(object sender, RoutedEventArgs args)
		{
			RibbonContextMenu.ShowHelpWindow(new string[]
			{
				this.reportDetails.GetOwner().GetId().ToString(),
				StringTable.Get(-1281008864)
			});
		}

		private void CancelButton_Click(object sender, RoutedEventArgs args)
		{
			this.ScenarioListBox.SelectedItem = null;
			this.DetailsPanel.DataContext = null;
			this.DetailsPanel.SelectedGroup = null;
			this.closeConfirmed = false;
			base.Close();
		}
	}
}
