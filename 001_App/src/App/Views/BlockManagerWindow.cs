/*
 * Runs a dialog for loading, copying and trimming block sources, each shown in a 3D viewport. Add
 * and Edit each build a new BlockSource inside an undo transaction and select it, and Apply moves
 * a block's non-EmptyEntityData entities into AddedEntities. Any exception in these steps reverts
 * the transaction by its begin number and is swallowed. Cancel puts back entity data saved by the
 * viewport and re-adds the entities Apply removed. OK and Cancel queue the close through the
 * dispatcher, and the Closing handler then disposes the viewport scene.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using devDept.Eyeshot.Entities;
using Fluent;

namespace App.Views
{
	public sealed partial class BlockManagerWindow : RibbonWindow, Dialogs.AUDD
	{
		/// <summary>
		/// Reported through AUDD.IsAccepted; only OK sets it to true, so any other way of closing
		/// leaves it false.
		/// </summary>
		internal bool DialogAccepted;

		private AnnotationToolCommand owner;

		/// <summary>
		/// Entities that Apply took out of each block, so Cancel can add them back; repeated Apply
		/// on the same block appends to the same list.
		/// </summary>
		internal Dictionary<BlockSource, List<Entity>> AddedEntities = new Dictionary<BlockSource, List<Entity>>();

		internal BlockManagerWindow(AnnotationToolCommand b)
		{
			this.InitializeComponent();
			this.RemoveButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
			this.owner = b;
			base.DataContext = b.SlabDeck();
			b.CommandSet.Attach(this, false);
			this.PropertiesPanel.DataContext = b.CommandSet;
			// Runs on every close path, including OK and Cancel, so the scene is disposed exactly
			// when the window goes away.
			this.Closing += delegate(object i, CancelEventArgs e)
			{
				this.Viewport.Scene.Dispose();
				this.Viewport.Scene = null;
			};
			// After a pick in the viewport, the list selection is re-sent so views bound to it
			// update.
			this.Viewport.PickCompleted = new Func<int>(this.RefreshSelection);
		}

		bool Dialogs.AUDD.IsAccepted()
		{
			return this.DialogAccepted;
		}

		/// <summary>
		/// Setting the same item again raises no change, so it is cleared first and restored,
		/// forcing a SelectionChanged. Returns 0 only to fit the Func&lt;int&gt; callback.
		/// </summary>
		internal int RefreshSelection()
		{
			object selectedItem = this.EntityList.SelectedItem;
			this.EntityList.SelectedItem = null;
			this.EntityList.SelectedItem = selectedItem;
			return 0;
		}

		private void OkButton_Click(object b, RoutedEventArgs e)
		{
			this.DialogAccepted = true;
			// Close is queued rather than called here, so it runs after this click handler
			// returns.
			Application.Current.Dispatcher.BeginInvoke(new Action(this.CloseWindow), DispatcherPriority.Render, null);
		}

		private void EditButton_Click(object b, RoutedEventArgs e)
		{
			BlockSource selected = this.EntityList.SelectedItem as BlockSource;
			if (selected != null)
			{
				// The transaction number lets the catch block undo everything done since this
				// point.
				int num = this.owner.GetHistory().BeginTransaction();
				try
				{
					BlockSource value = new BlockSource(this.owner.FinalSteps, this.owner, selected.GetCaption(), selected);
					// EndChange comes before RecordChange so the recorded step covers everything
					// done since BeginTransaction.
					this.owner.GetHistory().EndChange();
					this.EntityList.SelectedItem = value;
					this.owner.GetHistory().RecordChange(StringDecoder.GetString(994815874));
				}
				catch
				{
					this.owner.GetHistory().RevertChange(num);
				}
			}
		}

		private void AddButton_Click(object b, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
			{
				Filter = StringDecoder.GetString(994815934),
				Multiselect = false,
				AddExtension = true,
				CheckFileExists = true,
				CheckPathExists = true
			};
			bool? dialog = openFileDialog.ShowDialog();
			bool flag = dialog.Value;
			if (flag)
			{
				int num = this.owner.GetHistory().BeginTransaction();
				try
				{
					BlockSource value = new BlockSource(this.owner.FinalSteps, this.owner, openFileDialog.FileName, null);
					this.owner.GetHistory().EndChange();
					this.EntityList.SelectedItem = value;
					this.owner.GetHistory().RecordChange(StringDecoder.GetString(994815557));
				}
				catch
				{
					this.owner.GetHistory().RevertChange(num);
				}
			}
		}

		private void ApplyButton_Click(object b, RoutedEventArgs e)
		{
			BlockSource selected = this.EntityList.SelectedItem as BlockSource;
			if (selected != null)
			{
				// Apply does nothing unless the block holds at least one EmptyEntityData entity.
				if (selected.ContentBlock.Entities.Any((Entity dj) => dj.EntityData is EmptyEntityData))
				{
					int num = this.owner.GetHistory().BeginTransaction();
					try
					{
						// This query is lazy, so it is consumed by AddRange or the new List before
						// SetEntities runs. Example: entities [A(empty), B, C] put [B, C] into
						// AddedEntities and leave the block with [A].
						IEnumerable<Entity> untagged = selected.ContentBlock.Entities.Where((Entity dj) => !(dj.EntityData is EmptyEntityData));
						if (this.AddedEntities.ContainsKey(selected))
						{
							this.AddedEntities[selected].AddRange(untagged);
						}
						else
						{
							this.AddedEntities[selected] = new List<Entity>(untagged);
						}
						// The counter goes up once for each Apply that reaches this point.
						selected.Counter.SetValue(selected.Counter.GetValue() + 1);
						selected.SetEntities(selected.ContentBlock.Entities.Where((Entity dj) => dj.EntityData is EmptyEntityData).ToArray<Entity>());
						this.owner.GetHistory().EndChange();
						this.owner.GetHistory().RecordChange(StringDecoder.GetString(994815918));
					}
					catch
					{
						this.owner.GetHistory().RevertChange(num);
					}
				}
			}
		}

		private void FirstModeToggle_Click(object b, RoutedEventArgs e)
		{
			// The two modes exclude each other: checking one clears the other, but both may be
			// unchecked, and the viewport then gets both flags.
			if (this.FirstModeToggle.IsChecked.GetValueOrDefault())
			{
				this.SecondModeToggle.IsChecked = new bool?(false);
			}
			this.Viewport.IsHidingEntities = this.FirstModeToggle.IsChecked.Value;
			this.Viewport.IsDetachingEntities = this.SecondModeToggle.IsChecked.Value;
			this.Viewport.RefreshInteractivity();
		}

		private void SecondModeToggle_Click(object b, RoutedEventArgs e)
		{
			if (this.SecondModeToggle.IsChecked.GetValueOrDefault())
			{
				this.FirstModeToggle.IsChecked = new bool?(false);
			}
			this.Viewport.IsHidingEntities = this.FirstModeToggle.IsChecked.Value;
			this.Viewport.IsDetachingEntities = this.SecondModeToggle.IsChecked.Value;
			this.Viewport.RefreshInteractivity();
		}

		private void EntityList_SelectionChanged(object b, SelectionChangedEventArgs e)
		{
		}

		private void CancelButton_Click(object x, RoutedEventArgs y)
		{
			this.DialogAccepted = false;
			// Restores each entity's data from the viewport's backup, then appends the entities
			// Apply removed after those still in the block.
			foreach (KeyValuePair<Entity, object> keyValuePair in this.Viewport.EntityDataBackup)
			{
				keyValuePair.Key.EntityData = keyValuePair.Value;
			}
			foreach (KeyValuePair<BlockSource, List<Entity>> keyValuePair2 in this.AddedEntities)
			{
				keyValuePair2.Key.ContentBlock.Entities.AddRange(keyValuePair2.Value);
			}
			Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
			{
				base.Close();
			}), DispatcherPriority.Render, null);
		}

		private void CloseWindow()
		{
			base.Close();
		}
	}
}
