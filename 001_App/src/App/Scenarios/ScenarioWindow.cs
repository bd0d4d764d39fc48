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

	public sealed class ScenarioWindow : Fluent.RibbonWindow, IF.ICloseConfirmable, IComponentConnector
	{
		internal bool closeConfirmed;

		private DialogContext context;

		private static SelectionDetailsPanel activeDetailsPanel;

		private MultiSelectionContext multiSelection;

		internal ItemButton DeleteButton;

		internal ItemButton DuplicateButton;

		internal ItemButton StepButton1;

		internal ItemButton StepButton2;

		internal ItemButton StepButton3;

		internal ItemButton StepButton4;

		internal ItemButton StepButton5;

		internal ItemButton StepButton6;

		internal ItemButton StepButton7;

		internal ItemButton StepButton8;

		internal ItemButton StepButton9;

		internal ItemButton StepButton10;

		internal ItemButton StepButton11;

		internal ItemButton StepButton12;

		internal ItemButton StepButton13;

		internal ItemButton StepButton14;

		internal ItemButton StepButton15;

		internal ItemButton StepButton16;

		internal ItemButton StepButton17;

		internal ItemButton StepButton18;

		internal ItemButton StepButton19;

		internal ItemButton StepButton20;

		internal ItemButton StepButton21;

		internal ItemButton StepButton22;

		internal ItemButton StepButton23;

		internal ItemButton StepButton24;

		internal ItemButton StepButton25;

		internal ItemButton StepButton26;

		internal ItemButton StepButton27;

		internal ItemButton SectionMultiNewButton;

		internal ItemButton AddSubSectionButton;

		internal ItemButton SpareButton1;

		internal ItemButton SpareButton2;

		internal ItemButton SpareButton3;

		internal ItemButton SpareButton4;

		internal global::Fluent.Button CopyReportButton;

		internal global::PrilaFens.UI.UC_Properties PropertiesPanel;

		internal global::Xceed.Wpf.Toolkit.WatermarkTextBox SearchBox;

		internal global::System.Windows.Controls.ListBox ScenarioListBox;

		internal SelectionDetailsPanel DetailsPanel;

		internal global::PrilaFens.UI.UC_Properties SelectionPropertiesPanel;

		private bool contentLoaded;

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
			context.CM.RegisterWindow(this, false);
			BindingFactory factory = new BindingFactory(context.GetItemSource(), null);
			this.SearchBox.SetBinding(TextBox.TextProperty, factory.CreateFilterBinding());
			this.ScenarioListBox.SetBinding(ItemsControl.ItemsSourceProperty, factory.CreateItemsBinding());
			this.PropertiesPanel.DataContext = context.CM;
			WeakEventManager<IF.INotifyingItem, ChangeArgs>.AddHandler((IF.INotifyingItem)context.CM, StringTable.Get(-1281011765), delegate(object sender, ChangeArgs args)
			{
				if (args.ChangedItems.Where((IF.IChangeItem x) => x is IF.IMemberItem member && member.GetKind() == ItemKind.Section).Any())
				{
					this.ScenarioListBox.IsEnabled = false;
					this.SelectionPropertiesPanel.IsEnabled = false;
				}
				else
				{
					this.ScenarioListBox.IsEnabled = true;
					this.SelectionPropertiesPanel.IsEnabled = true;
				}
				if (args.ChangedItems.Where((IF.IChangeItem x) => x is IF.ISectionPartItem).Any())
				{
					this.DetailsPanel.SetSectionItem(args.ChangedItems.Where((IF.IChangeItem x) => x is IF.ISectionPartItem).First() as IF.ISectionPartItem);
				}
				else
				{
					this.DetailsPanel.SetSectionItem(null);
				}
				if (args.ChangedItems.Where((IF.IChangeItem x) => x is IF.IUniqueGroupItem groupItem && groupItem.GetGroup() == this.DetailsPanel.SelectedGroup).Any())
				{
					this.DetailsPanel.GroupItem = (IF.IUniqueGroupItem)args.ChangedItems.Where((IF.IChangeItem x) => x is IF.IUniqueGroupItem groupItem && groupItem.GetGroup() == this.DetailsPanel.SelectedGroup).First();
					return;
				}
				this.DetailsPanel.GroupItem = null;
			});
			this.Closing += delegate(object sender, CancelEventArgs args)
			{
				if (this.multiSelection != null)
				{
					((IF.IReleasable)this.multiSelection).Release();
				}
			};
			this.DetailsPanel.DataContext = null;
			this.SelectionPropertiesPanel.DataContext = null;
			WeakEventManager<IF.INotifyingItem, ChangeArgs>.AddHandler((IF.INotifyingItem)context.CM, StringTable.Get(-1281011765), new EventHandler<ChangeArgs>(this.DetailsPanel.OnModelChanged));
			ScenarioWindow.activeDetailsPanel = this.DetailsPanel;
		}

		bool IF.ICloseConfirmable.IsCloseConfirmed()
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
				((IF.IReleasable)this.multiSelection).Release();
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
				this.multiSelection = new MultiSelectionContext(this.ScenarioListBox.SelectedItems.Cast<IF.INotifyingItem>().ToArray());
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
				this.context.GetUndoStack().MergeFrom(num);
				this.context.GetUndoStack().SetLastDescription(description);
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
					ModelExporter exporter = new ModelExporter(PrilaFens.WinMain.MBuilding, BuildingDB.DB.EtabsVersion.Etabs2016, fileInfo.FullName, false, true, null);
					if (exporter.GetItems().Any((ExportItem item) => item.HasIssue))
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
							foreach (ExportItem item in exporter.GetItems().Where((ExportItem exportItem) => exportItem.HasIssue))
							{
								foreach (string line in item.Lines)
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
					ErrorLogger.Log(ex.ToString(), StringTable.Get(-1281022730));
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

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!this.contentLoaded)
			{
				this.contentLoaded = true;
				Uri uri = new Uri(StringTable.Get(-1281022801), UriKind.Relative);
				Application.LoadComponent(this, uri);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal Delegate CreateHandler(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.DeleteButton = (ItemButton)target;
				return;
			case 2:
				this.DuplicateButton = (ItemButton)target;
				return;
			case 3:
				this.StepButton1 = (ItemButton)target;
				return;
			case 4:
				this.StepButton2 = (ItemButton)target;
				return;
			case 5:
				this.StepButton3 = (ItemButton)target;
				return;
			case 6:
				this.StepButton4 = (ItemButton)target;
				return;
			case 7:
				this.StepButton5 = (ItemButton)target;
				return;
			case 8:
				this.StepButton6 = (ItemButton)target;
				return;
			case 9:
				this.StepButton7 = (ItemButton)target;
				return;
			case 10:
				this.StepButton8 = (ItemButton)target;
				return;
			case 11:
				this.StepButton9 = (ItemButton)target;
				return;
			case 12:
				this.StepButton10 = (ItemButton)target;
				return;
			case 13:
				this.StepButton11 = (ItemButton)target;
				return;
			case 14:
				this.StepButton12 = (ItemButton)target;
				return;
			case 15:
				this.StepButton13 = (ItemButton)target;
				return;
			case 16:
				this.StepButton14 = (ItemButton)target;
				return;
			case 17:
				this.StepButton15 = (ItemButton)target;
				return;
			case 18:
				this.StepButton16 = (ItemButton)target;
				return;
			case 19:
				this.StepButton17 = (ItemButton)target;
				return;
			case 20:
				this.StepButton18 = (ItemButton)target;
				return;
			case 21:
				this.StepButton19 = (ItemButton)target;
				return;
			case 22:
				this.StepButton20 = (ItemButton)target;
				return;
			case 23:
				this.StepButton21 = (ItemButton)target;
				return;
			case 24:
				this.StepButton22 = (ItemButton)target;
				return;
			case 25:
				this.StepButton23 = (ItemButton)target;
				return;
			case 26:
				this.StepButton24 = (ItemButton)target;
				return;
			case 27:
				this.StepButton25 = (ItemButton)target;
				return;
			case 28:
				this.StepButton26 = (ItemButton)target;
				return;
			case 29:
				this.StepButton27 = (ItemButton)target;
				return;
			case 30:
				this.SectionMultiNewButton = (ItemButton)target;
				return;
			case 31:
				this.AddSubSectionButton = (ItemButton)target;
				return;
			case 32:
				this.SpareButton1 = (ItemButton)target;
				return;
			case 33:
				this.SpareButton2 = (ItemButton)target;
				return;
			case 34:
				this.SpareButton3 = (ItemButton)target;
				return;
			case 35:
				this.SpareButton4 = (ItemButton)target;
				return;
			case 36:
				this.CopyReportButton = (global::Fluent.Button)target;
				((ButtonBase)this.CopyReportButton).Click += delegate(object sender, RoutedEventArgs args)
				{
					ItemContextMenu.Execute(new string[]
					{
						this.reportDetails.GetKey().GetId().ToString(),
						StringTable.Get(-1281008864)
					});
				};
				return;
			case 37:
				this.PropertiesPanel = (global::PrilaFens.UI.UC_Properties)target;
				return;
			case 38:
				this.SearchBox = (global::Xceed.Wpf.Toolkit.WatermarkTextBox)target;
				return;
			case 39:
				this.ScenarioListBox = (global::System.Windows.Controls.ListBox)target;
				this.ScenarioListBox.SelectionChanged += new SelectionChangedEventHandler(this.ScenarioListBox_SelectionChanged);
				return;
			case 40:
				this.DetailsPanel = (SelectionDetailsPanel)target;
				return;
			case 41:
				this.SelectionPropertiesPanel = (global::PrilaFens.UI.UC_Properties)target;
				return;
			case 42:
				((global::System.Windows.Controls.Button)target).Click += new RoutedEventHandler(this.OkButton_Click);
				return;
			case 43:
				((global::System.Windows.Controls.Button)target).Click += delegate(object sender, RoutedEventArgs args)
				{
					this.ScenarioListBox.SelectedItem = null;
					this.DetailsPanel.DataContext = null;
					this.DetailsPanel.SelectedGroup = null;
					this.closeConfirmed = false;
					base.Close();
				};
				return;
			default:
				this.contentLoaded = true;
				return;
			}
		}
	}
}
