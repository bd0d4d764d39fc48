/*
 * Handles a set of main-window ribbon and UI events: applying saved selection sets, launching a
 * bundled tool, self-updating over FTP, clamping and saving UI sizes, and exporting punching and
 * take-off reports. The updater works in three stages. ListFiles inventories the installed files
 * with their versions. Download compares that inventory with a manifest on the server, fetches
 * only the entries that differ into a staging folder, then mirrors the staging folder into the
 * common application-data folder. The punching report first renders an off-screen 3D picture,
 * which hands the calculator list to the drawing code, and then writes a table and per-entry
 * details from that same list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using App.Views;
using Aspose.Words;
using BuildingDB.Commands.Scenarios;
using Color = System.Drawing.Color;
using projectionType = devDept.Graphics.projectionType;
using viewType = devDept.Eyeshot.viewType;

namespace PrilaFens
{
	public partial class WinMain : Fluent.RibbonWindow
	{
		#region Windows Represent Functions

		/// <summary>
		/// Rebuilds the shared static selection registry from the chosen group, so earlier picks
		/// from another set are discarded rather than merged.
		/// </summary>
		private void selectionSet_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var selectedItem = this.comb_selectionSet.SelectedItem as ItemGroup;
			if (selectedItem != null)
			{
				this.stackSelections.Children.Clear();
				// The registry is wired to this window's refresh and add/remove callbacks, so
				// ProcessItems below triggers UI updates through them.
				WinMain.masterSelectObject = new ItemRegistry(new Action(this.OnChangeShowOptions), new Action<NodeBase, bool, ChangeArgs>(this.OnSelectionAddRemove), false, false);
				selectedItem.ProcessItems(WinMain.masterSelectObject);
				this.ResetSelections(selectedItem);
				this.OnChangeShowOptions();
			}
			// Clearing the selection raises SelectionChanged again with a null item, which the
			// null check above ignores. This lets the combo act as a list of one-shot commands,
			// and picking the same set twice still fires.
			this.comb_selectionSet.SelectedItem = null;
		}

		#endregion

		#region Elements
		/// <summary>
		/// Starts an executable that sits next to the application binaries; if the file is absent,
		/// the click does nothing and shows no message.
		/// </summary>
		private void btn_CSI_Exolorer(object sender, RoutedEventArgs e)
		{
			var shortcutDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "C5.exe");
			if (File.Exists(shortcutDir))
			{
				Process.Start(shortcutDir);
			}
		}
		#endregion

		#region Button Events

		private void btnUpdate_Click(object sender, RoutedEventArgs e)
		{
			var currFiles = this.ListFiles();
			this.Download(currFiles);
		}

		/// <summary>
		/// Returns one (ProductVersion, relative path) pair per file under the base directory,
		/// recursing into subfolders, for Download to compare against the server manifest.
		/// </summary>
		private List<(string version, string filePath)> ListFiles()
		{
			List<(string version, string filePath)> files = new List<(string version, string filePath)>();
			var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			FileInfo[] fileInfos = folder.GetFiles("*.*", SearchOption.AllDirectories);
			foreach (var file in fileInfos)
			{
				// These three names are skipped case-insensitively, so they never take part in the
				// comparison and are always re-fetched when listed in the manifest.
				if (file.Name.ToLower() == "Newtonsoft.Json.dll".ToLower()
					|| file.Name.ToLower() == "Update.txt".ToLower() || file.Name.ToLower() == "CsiLogo.bmp".ToLower())
					continue;
				// Files without version resources, such as data files, get an empty version rather
				// than null. A manifest entry for them therefore matches only if its version line
				// is empty.
				var ver = FileVersionInfo.GetVersionInfo(file.FullName).ProductVersion;
				if (ver == null) ver = string.Empty;
				// Strips the base-directory prefix so the path has the same relative form the
				// manifest uses for its file entries.
				files.Add((ver, file.FullName.Substring(folder.FullName.Length)));
			}
			return files;
		}

		/// <summary>
		/// Reads the server's update.txt. The first line is a dotted major.minor.patch version;
		/// after it come pairs of lines, a version and then a relative path.
		/// </summary>
		private void Download(List<(string version, string filePath)> currFiles)
		{
			var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			var cusfolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\C5");
			var cusFFold = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\C5 Temp");
			var FilesToChange = new List<(string version, string filePath)>();

			// update gates both the manifest scan and the downloads; the copy from staging to the
			// target folder that follows runs either way.
			var update = false;

			var userId = "UPDATE_USER_PLACEHOLDER";
			var password = "UPDATE_PASSWORD_PLACEHOLDER";

			try
			{
				var ftpRequest = (FtpWebRequest)WebRequest.Create(UpdateServer + "update.txt");
				ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
				ftpRequest.Credentials = new NetworkCredential(userId, password);

				using (FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse())
				using (Stream responseStream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(responseStream))
				{
					string currLine;
					// Parses the first manifest line into integers. A line with fewer than three
					// parts, or with non-numeric parts, throws and ends in the error message
					// below.
					var ver = reader.ReadLine().Split('.').Select(p => int.Parse(p)).ToArray();
					// Compares level by level: server 2.1.0 against local 2.0.5 sets update
					// because the minors differ (1 > 0), while 2.0.5 against 2.0.5 leaves it
					// false.
					if (ver[0] > this.FormatVersionMajor) update = true;
					else if (ver[0] == this.FormatVersionMajor && ver[1] > this.FormatVersionMinor) update = true;
					else if (ver[0] == this.FormatVersionMajor && ver[1] == this.FormatVersionMinor && ver[2] > this.FormatVersionPatch) update = true;
					(string version, string filePath) newv = (string.Empty, string.Empty);
					// Reads entries two lines at a time. A trailing version line with no path line
					// after it is dropped.
					if (update)
						while ((currLine = reader.ReadLine()) != null)
						{
							newv.version = currLine;
							if ((currLine = reader.ReadLine()) != null)
							{
								newv.filePath = currLine;

								// An entry is skipped only when an installed file has both the
								// same relative path and the same version string; any difference
								// queues it for download.
								if (currFiles.Any(p => p.filePath == newv.filePath && p.version == newv.version)) continue;
								FilesToChange.Add(newv);
							}
						}
				}

				if (update)
				{
					foreach (var f in FilesToChange)
					{
						// The manifest path is used twice: appended to the server address to
						// fetch, and under the staging folder to store.
						var lookup = UpdateServer + f.filePath;
						var save = Path.GetFullPath(cusFFold.FullName + @"\" + f.filePath);
						var saveRoot = Path.GetFullPath(cusFFold.FullName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
						// Resolves the target path and skips any entry that would land outside the
						// staging folder, for example one whose path climbs out with "..".
						if (!save.StartsWith(saveRoot, StringComparison.OrdinalIgnoreCase))
							continue;
						// Creates nested folders named in the relative path, since FileStream
						// cannot create missing directories.
						Directory.CreateDirectory(Path.GetDirectoryName(save));


						var ftpRequest2 = (FtpWebRequest)WebRequest.Create(lookup);
						ftpRequest2.Method = WebRequestMethods.Ftp.DownloadFile;
						ftpRequest2.Credentials = new NetworkCredential(userId, password);

						using (FtpWebResponse response = (FtpWebResponse)ftpRequest2.GetResponse())
						using (Stream responseStream = response.GetResponseStream())
						using (FileStream outputStream = new FileStream(save, FileMode.Create))
						{
							responseStream.CopyTo(outputStream);
						}
					}
				}
				// Everything currently in the staging folder is mirrored, including files left
				// there by earlier runs. A missing staging folder makes GetFiles throw, which
				// leads to the error message.
				var sourceDir = cusFFold.FullName;
				var targetDir = cusfolder.FullName;

				if (!Directory.Exists(targetDir))
				{
					Directory.CreateDirectory(targetDir);
				}

				// Copy all files from sourceDir and its subdirectories to targetDir
				foreach (string file in Directory.GetFiles(sourceDir))
				{
					string fileName = Path.GetFileName(file);
					string targetFilePath = Path.Combine(targetDir, fileName);
					File.Copy(file, targetFilePath, true);
				}

				// Recursively copy all subdirectories
				foreach (string subDir in Directory.GetDirectories(sourceDir))
				{
					string subDirName = Path.GetFileName(subDir);
					string targetSubDir = Path.Combine(targetDir, subDirName);
					CopyDirectory(subDir, targetSubDir);
				}
				// This message appears after any successful pass, including one where no newer
				// version was found.
				System.Windows.MessageBox.Show("Torsavex Auto Etabs has been Updated, please restart the program", "Torsavex",
					MessageBoxButton.OK, MessageBoxImage.Information);

			}
			catch (Exception er)
			{
				// Any failure (network, parse, I/O) is reported with its exception message. Files
				// already copied before the failure stay in place.
				System.Windows.MessageBox.Show(@"Error While Updating: " + er.Message, "Error",
					MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Recursively mirrors sourceDir into destinationDir, creating folders as needed and
		/// overwriting same-named files; files that exist only at the destination are left alone.
		/// </summary>
		static void CopyDirectory(string sourceDir, string destinationDir)
		{
			var dir = new DirectoryInfo(sourceDir);

			if (!dir.Exists)
			{
				// Fails fast on a missing source, so an empty destination folder is not created
				// first.
				throw new DirectoryNotFoundException("Source directory not found: " + sourceDir);
			}

			if (!Directory.Exists(destinationDir))
			{
				Directory.CreateDirectory(destinationDir);
			}

			// Copy all files from the source directory to the destination directory
			foreach (var file in dir.GetFiles())
			{
				var targetFilePath = Path.Combine(destinationDir, file.Name);
				file.CopyTo(targetFilePath, overwrite: true);
			}

			// Recursively copy all subdirectories
			foreach (var subDir in dir.GetDirectories())
			{
				var targetSubDir = Path.Combine(destinationDir, subDir.Name);
				CopyDirectory(subDir.FullName, targetSubDir);
			}
		}

		/// <summary>
		/// Only updates the status label; the checked state itself is read elsewhere.
		/// </summary>
		private void btn_ShowAtLevelChecked(object sender, RoutedEventArgs e)
		{
			lbl_Level.Content = "Show At Level: ON";
		}

		private void btn_ShowAtLevelUnChecked(object sender, RoutedEventArgs e)
		{
			lbl_Level.Content = string.Empty;
		}

		/// <summary>
		/// Exports the report for the currently selected merged nodes that carry a FramePlanItem
		/// entry, resolving each node back to its plan item through a lookup built from the whole
		/// model.
		/// </summary>
		private void Button_JointShear_Click(object sender, RoutedEventArgs e)
		{
			var bty = new ItemLookup();

			if (SelectedObjects != null)
			{
				// The lookup is filled with every FramePlanItem in the model, including nested
				// children, so FindItemByKey can resolve the selected nodes.
				bty.Items = MBuilding.GetAllItemsWithChildren().Where(b => b is FramePlanItem).Distinct().ToArray();
				// A selected object qualifies only if it is a NodeMerger whose SafeList contains a
				// key equal to the FramePlanItem type name; Distinct removes nodes that resolve to
				// the same item.
				var selectedPiers = SelectedObjects.Where(b => (b as NodeMerger)?.SafeList.Any(p => p.Key == typeof(FramePlanItem).Name) == true).Cast<NodeMerger>()
					.Select(bty.FindItemByKey).Distinct().ToArray();
				if (selectedPiers.Any())
				{
					ReportExportBase.ExportFontReport(selectedPiers);
					return;
				}
			}
			// Reached when nothing is selected or no selected object qualifies.
			System.Windows.MessageBox.Show(@"A P_ier must be Selected before calling this command", "" + @"Torsavex",
				MessageBoxButton.OK, MessageBoxImage.Information);

		}

		private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Prompts for a new UI font size, clamps it to 10–30, then stores it in the registry
		/// store, the DaFontSize field and the ribbon text box so all three stay in step.
		/// </summary>
		private void tbx_UI_FontSize_MouseDown(object sender, MouseButtonEventArgs e)
		{

			var inputBox = new InputDialog("Please Enter Torsavex",
				"Enter the New Font Size (10-30)", DaFontSize.ToString())
			{ WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = this };
			inputBox.ShowDialog();
			if (inputBox.IsConfirmed)
			{
				var daStr = inputBox.ResultText;
				if (daStr != null)
				{
					// Text that does not parse as a number is ignored without feedback, and the
					// previous size stays.
					if (double.TryParse(daStr, out var daVal))
					{
						// Clamping order: 42 gives Max(42,10)=42 then Min(42,30)=30; 4 gives
						// Max(4,10)=10 then Min(10,30)=10.
						daVal = Math.Max(daVal, 10);
						daVal = Math.Min(daVal, 30);
						RegistryStore.WriteValue("Torsavex_UI_ControlPoints", "Torsavex_UI_FontSize", daVal.ToString());
						DaFontSize = (float)daVal;
						WinMain.winMainThis.tbx_UI_FontSize.Text = daVal.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Same flow as the font-size prompt, with the object-snap size clamped to 6–12, for
		/// example 3 becomes 6 and 15 becomes 12.
		/// </summary>
		private void tbx_UI_OSnapSize_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var inputBox = new InputDialog("Please Enter Torsavex",
				"Enter the New Object Snap Size (6 - 12)", DaOSnapSize.ToString())
			{ WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = this };
			inputBox.ShowDialog();
			if (inputBox.IsConfirmed)
			{
				var daStr = inputBox.ResultText;
				if (daStr != null)
				{
					if (double.TryParse(daStr, out var daVal))
					{
						daVal = Math.Max(daVal, 6);
						daVal = Math.Min(daVal, 12);
						RegistryStore.WriteValue("Torsavex_UI_ControlPoints", "Torsavex_UI_OSnapSize", daVal.ToString());
						DaOSnapSize = (float)daVal;
						WinMain.winMainThis.tbx_UI_OSnapSize.Text = daVal.ToString();
					}
				}
			}
		}

		private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// These three handlers share one body and differ only in event-argument type. Each reruns
		/// the live analysis when the live-analyze button itself raised the event or live analysis
		/// is already switched on.
		/// </summary>
		private void btn_cc(object sender, SelectionChangedEventArgs e)
		{
			if (sender == btn_LiveAnalyze || ShowLiveAnalyze)
				ComOneStep.OneStep.Execute("LiveAnalyze", this);
		}

		private void btn_cc2(object sender, RoutedEventArgs e)
		{
			if (sender == btn_LiveAnalyze || ShowLiveAnalyze)
				ComOneStep.OneStep.Execute("LiveAnalyze", this);
		}

		private void btn_cc3(object sender, SelectionChangedEventArgs e)
		{
			if (sender == btn_LiveAnalyze || ShowLiveAnalyze)
				ComOneStep.OneStep.Execute("LiveAnalyze", this);
		}

		/// <summary>
		/// The Word export builds a fresh region model from the selected entry first, whereas the
		/// PDF export below passes the existing MBuilding member instead.
		/// </summary>
		private void btn_Punch_Word_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "doc files (*.doc)|*.doc",
				AddExtension = true,
				CheckPathExists = true
			};
			// ShowDialog returns a nullable bool; cancelling yields false, so nothing is built or
			// written.
			if (saveDialog.ShowDialog().Value)
			{
				var mBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
				mBuilding.ModeL(true, true, false, null, null, true, true, false, false);

				D_Punch_Word(saveDialog.FileName, false, mBuilding);
			}
		}

		private void btn_Punch_Pdf_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "pdf files (*.pdf)|*.pdf",
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveDialog.ShowDialog().Value)
				D_Punch_Word(saveDialog.FileName, true, MBuilding);
		}

		/// <summary>
		/// Builds the punching report on top of a template document loaded from the Object Files
		/// folder. The order is: the cover picture (which also hands punchDaftarche to the drawing
		/// code), the summary table, then one detail block per calculator.
		/// </summary>
		private void D_Punch_Word(string path, bool isPdf, RegionBuilder2 mBuilding)
		{
			var cstDoc = new Document(AppDomain.CurrentDomain.BaseDirectory + @"\Object Files\Formatted Punch.doc");


			var builder = new DocumentBuilder(cstDoc);
			var estBook = new Aspose.Cells.Workbook();

			var punchDaftarche = new List<SectionCalculator>();
			// BuildTotalPicture must run before the table and the loop below, because both read
			// punchDaftarche after it has been passed to the drawing call.
			var bitmap1 = BuildTotalPicture(mBuilding, punchDaftarche);
			builder.Writeln();
			DocumentHelpers.WriteFormattedText(builder, "       Sample Project", "B Lotus", "B Lotus", 30, false,
				ParagraphAlignment.Center, true, Color.Black, false, null);
			builder.Writeln();
			builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
			// Width always becomes 400 and height keeps the aspect ratio in integer math. The
			// 3000×3000 render gives 400×400; a 3000×1500 bitmap would give 400×200.
			builder.InsertImage(bitmap1, bitmap1.Width * 400 / bitmap1.Width, bitmap1.Height * 400 / bitmap1.Width);
			builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
			builder.Writeln();

			DocumentHelpers.WriteHeading(builder, "گزارش نهایی آنالیز- تفکیک بخشهای مختلف سازه");

			// Header labels for the summary table; each row array below must keep the same
			// nine-column order.
			var xx = new[]
			{
				"Story",
				"Location",
				"Max Drift",
				"SD",
				"Shear Stress",
				"Principal Stress",
				"Potential Cracking",
				"Crushing",
				"(R_D+R_L)/R_F(U_i)"
			};
			// One summary row per calculator. Every numeric value is scaled by a fixed factor and
			// passed through RRRound before being shown as text.
			var yy = punchDaftarche.Select(p => new[]
			{
				p.ComponentCount.ToString(),
				p.Result.LocationName,
				RRRound(p.Result.MaxDrift * 1e-2,5).ToString(),
				RRRound((p.Result.ShearDemandX + p.Result.ShearDemandY) * 1e-3,5).ToString(),
				RRRound(p.Result.ShearStress * 1e-5,5).ToString(),
				RRRound(p.Result.PrincipalStress * 1e-5,5).ToString(),
				RRRound(p.Result.CrackingRatio * 10,5).ToString(),
				RRRound(p.Result.CrushingRatio * 10,5).ToString(),
				RRRound(p.Result.UtilizationFactor,5).ToString()
			});
			DocumentHelpers.WriteSimpleTable(builder, xx, yy);
			builder.Writeln();
			DocumentHelpers.WriteHeading(builder, "جزئیات گزارشات- نقاط ضعف طراحی");
			builder.Writeln();


			// Writes a detail block for each calculator in list order, built from labelled lines
			// whose values are scaled and rounded the same way as the table.
			foreach (var x in punchDaftarche)
			{
				DocumentHelpers.WriteFormattedText(builder, "Pier Label: " + x.ComponentCount.ToString() + "         PUNCH CHECK",
					"B Lotus", "B Lotus", 15, true, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.ParagraphFormat.KeepWithNext = true;
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"(Ruc/Ru(," + RRRound(x.Margin * 1e-2, 5) + ") = (Ruc/Ru(" + RRRound(x.Result.MaxDrift * 1e-2, 5) + ",0.0359) = " +
					RRRound(x.Result.RuRatio * 1e-4, 5) + " < 1.0) => OK", "B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();
				DocumentHelpers.WriteFormattedText(builder,
					"S22 = " + RRRound(x.Result.Stress1 * 1.0E-8, 5) + " + S22= " + RRRound(x.Result.Stress2 * 1.0E-8, 5) +
					" + S33= " + RRRound(x.Result.Stress3 * 1.0E-8, 5) + ")", "B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"As= " + RRRound(x.Result.SteelArea * 1e-2, 5) + "   As,eff= " + RRRound(x.Result.EffectiveSteelArea * 1e-2, 5) +
					"   Bcx= " + RRRound(x.Result.CoreWidthX * 1e-2, 5) + "   Bcy= " + RRRound(x.Result.CoreWidthY * 1e-2, 5) + "", "B Lotus",
					"B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"Pua = " + x.Result.AxialLoad, "B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"    " + RRRound(x.Result.ShearDemandX * 1.0E-3, 5) + " < " + RRRound(x.Result.ShearDemandY * 1.0E-3, 5) +
					"", "B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"(U_i)= Max(((vuc/Ru(" + RRRound((x.Result.ShearDemandX + x.Result.ShearDemandY) * 1.0E-3, 5) + ")),((S11/T11)^C+(S22/T22)^C))= " +
					RRRound(x.Result.VucStress / x.Result.CapacityT11 * 1.0E-5, 5) + "   " + RRRound(x.Result.S22Stress / x.Result.CapacityT22 * 1.0E-5, 5) +
					"", "B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder, "T11= " + RRRound(x.Result.CapacityT11, 5) + "     T22= " + RRRound(x.Result.CapacityT22, 5),
					"B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"vuc= " + RRRound(x.Result.VucStress * 1.0E-5, 5) + " MPa     S22= " + RRRound(x.Result.S22Stress * 1.0E-5, 5) +
					" MPa" + "     U_12=NA    U_13=NA", "B Lotus", "B Lotus", 11, false, alignment: ParagraphAlignment.Left,
					colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"Ru= 0.33*Sqrt(Fc)= mm> " + RRRound(x.Result.RuLimit, 5) + " mm >65 mm  ,       Ru=5 fc= " +
					RRRound(x.Result.RuFcLimit, 5) + " >325 mm       Rd= " + RRRound(x.Result.RdValue, 5) + " (9.11-2)", "B Lotus",
					"B Lotus", 11, false, alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				DocumentHelpers.WriteFormattedText(builder,
					"Rd/Svuc=" + RRRound(x.Result.CrackingRatio, 5) + "[(N/mm^2)/(N/mm^2) < 1.00],        Rd/Scc= " +
					RRRound(x.Result.CrushingRatio, 5) + " (9.11-2)", "B Lotus", "B Lotus", 11, false,
					alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				// The opening section appears only when the result lists opening types, so entries
				// without openings skip the counts and the Cx, Cy and hx lines.
				if (x.Result.OpeningTypes.Any())
				{
					// Groups identical opening types and prints one count per group: types [A, A,
					// B] produce "A = 2" and "B = 1". The "Opening Data" line is repeated before
					// each group.
					foreach (var group in x.Result.OpeningTypes.GroupBy(p => p))
					{
						builder.Writeln("Opening Data");
						DocumentHelpers.WriteFormattedText(builder, "Opening Type: " + group.Key + " = " + group.Count(), "B Lotus", "B Lotus", 11, false,
							alignment: ParagraphAlignment.Left, colour: Color.Black);
						builder.Writeln();
					}

					DocumentHelpers.WriteFormattedText(builder, "Cx=" + RRRound(x.Result.OpeningCx * 1e-3, 5) + " m", "B Lotus", "B Lotus", 11, false,
						alignment: ParagraphAlignment.Left, colour: Color.Black);
					builder.Writeln();
					DocumentHelpers.WriteFormattedText(builder, "Cy=" + RRRound(x.Result.OpeningCy * 1e-3, 5) + " m", "B Lotus", "B Lotus", 11, false,
						alignment: ParagraphAlignment.Left, colour: Color.Black);
					builder.Writeln();
					DocumentHelpers.WriteFormattedText(builder, "hx=" + RRRound(x.Result.OpeningHx * 1e-3, 5) + " m", "B Lotus", "B Lotus", 11, false,
						alignment: ParagraphAlignment.Left, colour: Color.Black);
					builder.Writeln();

				}

				DocumentHelpers.WriteFormattedText(builder, "F= " + RRRound(x.Result.UtilizationFactor, 5), "B Lotus", "B Lotus", 11, false,
					alignment: ParagraphAlignment.Left, colour: Color.Black);
				builder.Writeln();

				builder.Writeln();
			}


			// The output format follows the isPdf flag, not the extension of the chosen path.
			if (isPdf)
				cstDoc.Save(path, SaveFormat.Pdf);
			else
				cstDoc.Save(path, SaveFormat.Docx);
		}

		/// <summary>
		/// Renders the whole model off screen to a 3000×3000 bitmap viewed from the left in
		/// perspective. The caller owns the returned bitmap; the temporary context is disposed
		/// here.
		/// </summary>
		private System.Drawing.Bitmap BuildTotalPicture(RegionBuilder2 mBuilding, List<SectionCalculator> punchDaftarche)
		{
			var env = new AnalysisContext();
			// Viewports must exist before a grid can be added to the first one, and CreateControl
			// is needed before the context can render.
			env.InitializeViewports();
			env.Viewports[0].Grids.Add(new devDept.Eyeshot.Grid());

			env.Size = new System.Drawing.Size(3000, 3000);
			env.CreateControl();
			env.GetGrid().Visible = false;
			var dcv = new ViewDisplayState();
			// Draws from the first model item and passes punchDaftarche in; First throws if the
			// model has no items.
			AnalysisDrawing.DrawPier(dcv, mBuilding.GetItems().First(), false, mBuilding.GetItems().First().Spec.GetMaterialType(), env, null, false, punchDaftarche, true);

			env.DrawBuilding(dcv, mBuilding, 1, true);
			env.SetView(viewType.Left);
			env.Camera.ProjectionMode = projectionType.Perspective;
			// Near/far planes are fitted before ZoomFit, then znear is forced to zero and the
			// bounding box refreshed, so the render covers the fitted scene.
			env.AdjustNearAndFarPlanes();
			env.ZoomFit();


			env.SetZnearToZero();
			env.Entities.UpdateBoundingBox();
			System.Drawing.Bitmap picture = env.RenderToBitmap(new System.Drawing.Size(3000, 3000), false, true);
			env.Dispose();
			return picture;
		}



		/// <summary>
		/// Formats the value with the round-trip specifier plus the digit count, parses that text
		/// back to a double and formats it again, all in the current culture.
		/// </summary>
		internal string RRRound(double value, int nDigits)
		{
			return Convert.ToDouble(value.ToString("R" + nDigits)).ToString();
		}



		/// <summary>
		/// Loads one XML license text into a single memory stream and applies it to the Words,
		/// Cells and CAD components in turn.
		/// </summary>
		internal void SetAsposeLicense()
		{

			var xmlLicense = "ASPOSE_LICENSE_XML_PLACEHOLDER";

			//MemoryStream

			var memoryStream = new MemoryStream();

			//StreamWriter

			var streamWriter = new StreamWriter(memoryStream);

			//Write buffer to memory

			streamWriter.Write(xmlLicense);

			//flush buffer
			streamWriter.Flush();
			// Each SetLicense call reads from the stream's current position, so the stream is
			// rewound to the start before every one of the three calls.
			memoryStream.Position = 0;

			var asponseWord = new Aspose.Words.License();
			asponseWord.SetLicense(memoryStream);

			memoryStream.Position = 0;
			var asponseCells = new Aspose.Cells.License();
			asponseCells.SetLicense(memoryStream);

			memoryStream.Position = 0;
			var asponseCAD = new Aspose.CAD.License();
			asponseCAD.SetLicense(memoryStream);
			streamWriter.Close();
			memoryStream.Close();


		}

		/// <summary>
		/// The take-off handlers below rebuild the region model with the third ModeL flag true,
		/// unlike the punching export. They pass only items marked IsSymmetric to D_Metreh.
		/// </summary>
		private void btn_RunMetreh_Click(object sender, RoutedEventArgs e)
		{
		}

		private void btn_RunMetreh_Word_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "doc files (*.doc)|*.doc",
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveDialog.ShowDialog().Value)
			{
				var mBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
				mBuilding.ModeL(true, true, true, null, null, true, true, false, false);

				// In these handlers the D_Metreh flags are: second argument true for the PDF
				// handlers, third argument true for the spreadsheet handler, both false for Word.
				D_Metreh(saveDialog.FileName, false, false, mBuilding.GetAllItemsWithChildren().Where(p => p.IsSymmetric));
			}
		}

		private void btn_RunMetreh_Pdf_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "pdf files (*.pdf)|*.pdf",
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveDialog.ShowDialog().Value)
			{
				var mBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
				mBuilding.ModeL(true, true, true, null, null, true, true, false, false);
				D_Metreh(saveDialog.FileName, true, false, mBuilding.GetAllItemsWithChildren().Where(p => p.IsSymmetric));
			}
		}

		/// <summary>
		/// Despite its "pdf files" label, the filter offers only .xls, and the third flag routes
		/// the output to the spreadsheet form.
		/// </summary>
		private void btn_RunMetreh_Excell_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog1 = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "pdf files (*.xls)|*.xls",
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveDialog1.ShowDialog().Value)
			{
				var mBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
				mBuilding.ModeL(true, true, true, null, null, true, true, false, false);

				D_Metreh(saveDialog1.FileName, false, true, mBuilding.GetAllItemsWithChildren().Where(b => b.IsSymmetric));
			}
		}

		/// <summary>
		/// Does the same work as btn_RunMetreh_Word_Click, and btn_RunMetreh_Pdf2_Click below
		/// mirrors btn_RunMetreh_Pdf_Click, so changes to one pair should be matched in the other.
		/// </summary>
		private void btn_RunMetreh_Word2_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog1 = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "doc files (*.doc)|*.doc",
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveDialog1.ShowDialog().Value)
			{
				var mBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
				mBuilding.ModeL(true, true, true, null, null, true, true, false, false);

				D_Metreh(saveDialog1.FileName, false, false, mBuilding.GetAllItemsWithChildren().Where(b => b.IsSymmetric));
			}
		}

		private void btn_RunMetreh_Pdf2_Click(object sender, RoutedEventArgs e)
		{
			var saveDialog1 = new Microsoft.Win32.SaveFileDialog
			{
				Filter = "pdf files (*.pdf)|*.pdf",
				AddExtension = true,
				CheckPathExists = true
			};
			if (saveDialog1.ShowDialog().Value)
			{
				var mBuilding = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
				mBuilding.ModeL(true, true, true, null, null, true, true, false, false);
				D_Metreh(saveDialog1.FileName, true, false, mBuilding.GetAllItemsWithChildren().Where(b => b.IsSymmetric));
			}
		}
		#endregion

	}
}
