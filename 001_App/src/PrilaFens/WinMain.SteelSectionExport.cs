/*
 * Exports the building's frame sections into a connected ETABS model. ExportAllSections refreshes
 * the ETABS data and unlocks the model. It then runs ExportSteelSections, which writes a numbered
 * section file next to the model file and imports its metric sections. After that it matches each
 * column and beam entry of the building against the ETABS frame list, building or renaming
 * sections as needed. Beam sections built along the way drive an edit of one ETABS database table,
 * and any exception in that flow ends in an error message box.
 */
using Aspose.Cells;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ETABSv1;
using Fluent;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using GongSolutions.Wpf.DragDrop;

namespace PrilaFens
{
	public partial class WinMain : RibbonWindow, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Returns at once when no ETABS connection exists. Otherwise the rest runs inside one try
		/// block, so a failure at any step stops the remaining steps.
		/// </summary>
		private void ExportAllSections()
		{
			_ = WinMain.winMainThis.EtabsData;
			if (!WinMain.IsConnectedEtabs)
			{
				return;
			}
			try
			{
				ReadEtabsData2(false, false, false, false, null, 0, false, false, false);
				// The model is unlocked before any section or table edit, because ETABS rejects
				// changes to a locked model.
				bool locked = etabs_cSapModel2020.GetModelIsLocked();
				if (locked)
				{
					etabs_cSapModel2020.SetModelIsLocked(false);
				}
				// A null filter is passed here, so section selection rests entirely on how
				// ActiveFilter treats null Sections.
				ExportSteelSections(null);
				mBuilding.BuildEntityData();
				List<ColumnSection> column_EtabsSections = new List<ColumnSection>();
				List<ColumnSection> beam_EtabsSections = new List<ColumnSection>();
				// Columns are looked up first by their entry key and then by section match. A new
				// ETABS section is built only when both lookups fail; otherwise ChangeName is
				// called on the match that was found.
				foreach (KeyValuePair<NamedItem3, ColumnSection> keyValuePair in mBuilding.FrameDataByEntity)
				{
					ColumnEntryMatcher sectionColumn = new ColumnEntryMatcher();
					sectionColumn.Pair = keyValuePair;
					ColumnSectionMatcher ETsectionCol = new ColumnSectionMatcher();
					ETsectionCol.Section = sectionColumn.Pair.Value;
					FrameSectionData item = WinMain.winMainThis.EtabsData.Joints.Where(new Func<FrameSectionData, bool>(sectionColumn.MatchesPairKey)).FirstOrDefault<FrameSectionData>();
					// An entry whose key matches but whose section differs falls through to the
					// section-based lookup, just like an entry with no key match.
					if (item == null || !ETsectionCol.Section.Equals(item))
					{
						FrameSectionData etabsSection_ColumnNew = WinMain.winMainThis.EtabsData.Joints.Where(new Func<FrameSectionData, bool>(ETsectionCol.MatchesSection)).FirstOrDefault<FrameSectionData>();
						if (etabsSection_ColumnNew == null)
						{
							// The two lists are local and are passed only to these build calls, so
							// beam_EtabsSections stays empty unless the builders add to it.
							EtabsBuildSectionColumn(ETsectionCol.Section, etabs_cSapModel2020, column_EtabsSections, beam_EtabsSections);
						}
						else
						{
							etabsSection_ColumnNew.ChangeName();
						}
					}
					else
					{
						item.ChangeName();
					}
				}
				foreach (KeyValuePair<NamedItem3, RebarBeamSection> keyValuePair2 in mBuilding.BeamDataByEntity)
				{
					BeamEntryMatcher sectionBeam = new BeamEntryMatcher();
					sectionBeam.Pair = keyValuePair2;
					BeamSectionMatcher ETsectionBeam = new BeamSectionMatcher();
					ETsectionBeam.Section = sectionBeam.Pair.Value;
					FrameSectionData item2 = WinMain.winMainThis.EtabsData.Joints.Where(new Func<FrameSectionData, bool>(sectionBeam.PairKeyMatches)).FirstOrDefault<FrameSectionData>();
					if (item2 == null || !ETsectionBeam.Section.Equals(item2))
					{
						FrameSectionData etabsSection_BeamNew = WinMain.winMainThis.EtabsData.Joints.Where(new Func<FrameSectionData, bool>(ETsectionBeam.MatchesSection)).FirstOrDefault<FrameSectionData>();
						if (etabsSection_BeamNew == null)
						{
							EtabsBuildSectionBeam(ETsectionBeam.Section, etabs_cSapModel2020, column_EtabsSections, beam_EtabsSections);
						}
						else
						{
							etabsSection_BeamNew.ChangeName();
						}
					}
					else
					{
						item2.ChangeName();
					}
				}
				// The table edit runs only when a non-circular beam section exists. Circular ones
				// are also skipped when rows are matched below.
				if (beam_EtabsSections.Any(delegate (ColumnSection b)
				{
					return !b.IsCircular;
				}))
				{
					int num3;
					int num4;
					string text = string.Empty;
					int num = 0;
					string[] names = null;
					int numberNameSets = 0;
					string[] fieldsKeysIncluded = null;
					// A return value of 0 means ETABS returned the table. names holds the field
					// names, and fieldsKeysIncluded holds every row flattened end to end.
					int ret = etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(StringDecoder.GetString(994780111), text, ref num, ref names, ref numberNameSets, ref fieldsKeysIncluded);
					if (ret == 0)
					{
						// First throws when no column matches; the catch below then ends the whole
						// export and shows the error.
						num3 = names.Select(new Func<string, int, ValueTuple<string, int>>(DelegateCache.Instance.MakeNameIntKey)).First(new Func<ValueTuple<string, int>, bool>(DelegateCache.Instance.IsNamedTypeA)).Item2;
						// If no field passes IsNamedTypeB, FirstOrDefault yields a default tuple,
						// so num2 becomes 0, the first field of each row.
						int num2 = names.Select((string b, int e) => new ValueTuple<string, int>(b, e)).Where(new Func<ValueTuple<string, int>, bool>(DelegateCache.Instance.IsNamedTypeB)).FirstOrDefault<ValueTuple<string, int>>().Item2;
						names.Select(new Func<string, int, ValueTuple<string, int>>(DelegateCache.Instance.MakeNameIntKeyAlt)).First(new Func<ValueTuple<string, int>, bool>(DelegateCache.Instance.IsNamedTypeC));
						num4 = 0;
						// num4 is the start of the current row and advances by one row width each
						// pass. For example, with 5 fields and 3 rows, it takes the values 0, 5
						// and 10.
						while (num4 < fieldsKeysIncluded.Length)
						{
							// The row's name field is compared case-insensitively with each
							// section name to find the beam section for that row.
							ColumnSection etbeam = beam_EtabsSections.Where(new Func<ColumnSection, bool>(b => !b.IsCircular && b.GetName().ToLower() == fieldsKeysIncluded[num4 + num3].ToLower())).FirstOrDefault<ColumnSection>();
							if (etbeam != null)
							{
								// Picks the story whose third value is closest to the section's
								// dimension. For a dimension of 3.0 and stories at 2.8 and 3.5,
								// the differences are 0.2 and 0.5, so the first story's name is
								// written.
								string name = WinMain.winMainThis.EtabsData.Stories
									.Select(b => new ValueTuple<ValueTuple<string, double, double>, double>(b, Math.Abs(b.Item3 - etbeam.GetDimensionImg())))
									.OrderBy(new Func<ValueTuple<ValueTuple<string, double, double>, double>, double>(DelegateCache.Instance.SelectWeightValue))
									.First<ValueTuple<ValueTuple<string, double, double>, double>>().Item1.Item1;
								fieldsKeysIncluded[num4 + num2] = name;
							}
							num4 += names.Length;
						}
						etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(StringDecoder.GetString(994780111), ref num, ref names, numberNameSets, ref fieldsKeysIncluded);
						int fillImportLog = 0;
						int numFatalErrors = 0;
						int numErrorMsgs = 0;
						int numWarnMsgs = 0;
						string importLog = string.Empty;
						// ApplyEditedTables commits the edited array to the model. Its counts and
						// log are not checked.
						etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref fillImportLog, ref numFatalErrors, ref numErrorMsgs, ref numWarnMsgs, ref importLog);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure shows only the exception message, and changes already sent to ETABS
				// stay in place.
				MessageBox.Show(ex.Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// sections narrows which reports are written and imported, through the ActiveFilter
		/// predicates.
		/// </summary>
		private void ExportSteelSections(string[] sections)
		{
			ActiveFilter filter = new ActiveFilter();
			filter.Sections = sections;
			string modelPath = etabs_cSapModel2020.GetModelFilename(true);
			int i = 0;
			string newPath = string.Empty;
			// Counts up from 1 until a file name is free. If files 1 and 2 exist, file 3 is used,
			// so earlier exports are never overwritten.
			do
			{
				i++;
				newPath = Path.Combine(Path.GetDirectoryName(modelPath), StringDecoder.GetString(994780036) + i.ToString() + StringDecoder.GetString(994788590));
			}
			while (File.Exists(newPath));

			CodeFilters inf = new CodeFilters(MBuilding, BuildingDB.DB.EtabsVersion.Etabs2016, newPath, false, true, null, true, null);

			List<string> list2 = new List<string>();
			// The model-file check and all writing happen only when at least one report passes
			// IsActiveAllowed; otherwise nothing is written or imported.
			if (inf.GetCells().Any(new Func<SectionCalcReport, bool>(filter.IsActiveAllowed)))
			{

				if (!File.Exists(modelPath))
				{
					MessageBox.Show(StringDecoder.GetString(994780058), StringDecoder.GetString(994807438), MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

				// The writer is disposed before the import loop, so the file is complete and
				// closed when ETABS reads it.
				using (StreamWriter streamWriter = new StreamWriter(newPath))
				{
					streamWriter.WriteLine(StringDecoder.GetString(994819081));
					streamWriter.WriteLine();
					streamWriter.WriteLine(StringDecoder.GetString(994819135));
					streamWriter.WriteLine();
					streamWriter.WriteLine(StringDecoder.GetString(994819963));
					streamWriter.WriteLine(StringDecoder.GetString(994819865) + WinMain.winMainThis.Version + StringDecoder.GetString(994820066));
					streamWriter.WriteLine(StringDecoder.GetString(994820007));
					streamWriter.WriteLine(StringDecoder.GetString(994819597));
					streamWriter.WriteLine();
					streamWriter.WriteLine(StringDecoder.GetString(994819603));
					streamWriter.WriteLine(StringDecoder.GetString(994819618));
					streamWriter.WriteLine(StringDecoder.GetString(994819822));
					streamWriter.WriteLine(StringDecoder.GetString(994819721));
					streamWriter.WriteLine(StringDecoder.GetString(994819773));
					streamWriter.WriteLine(StringDecoder.GetString(994804054));
					streamWriter.WriteLine();
					bool flag = false;
					foreach (string item in list2)
					{
						streamWriter.WriteLine(item);
					}
					// Each non-metric report shows an error box and is left out of the file. Only
					// metric reports add their lines, each followed by a blank line.
					foreach (SectionCalcReport iranSections in inf.GetCells().Where(new Func<SectionCalcReport, bool>(filter.IsActiveAllowedB)))
					{
						if (!iranSections.IsMetric && !flag)
						{
							MessageBox.Show(StringDecoder.GetString(994804067), StringDecoder.GetString(994804196), MessageBoxButton.OK, MessageBoxImage.Hand);
						}
						else
						{
							foreach (string line in iranSections.ReportLines)
							{
								streamWriter.WriteLine(line);
							}
							streamWriter.WriteLine();
						}
					}
					streamWriter.WriteLine(StringDecoder.GetString(994804215));
				}
				// Only metric reports are imported, which matches what was written to the file.
				// Each one uses its label as both the section name and the name to look up in the
				// file.
				foreach (SectionCalcReport iranSections2 in inf.GetCells().Where(new Func<SectionCalcReport, bool>(filter.IsActiveAllowedC)))
				{
					if (iranSections2.IsMetric)
					{
						etabs_cSapModel2020.PropFrame.ImportProp(iranSections2.GetElementLabel(), iranSections2.GetMaterial().ToEtabsIranSteelSection(), newPath, iranSections2.GetElementLabel(), -1, string.Empty, string.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Forwards the click to ExportSections.
		/// </summary>
		private void Button_ExportSections(object sender, RoutedEventArgs e)
		{
			ExportSections();
		}
		
	}
}
