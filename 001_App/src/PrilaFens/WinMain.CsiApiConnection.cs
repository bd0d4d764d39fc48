/*
 * Links the main window to three external analysis applications through the CSiAPIv1 Helper, and
 * exchanges drawing data with child processes. A timer tick moves to the UI thread and, for each
 * application in turn, probes the held model object or tries to attach; on any failure it clears
 * that application's api, helper and model fields together and resets its toggle button. The
 * IsConnected properties read those same fields. DwgWrite and DwgRead pass an XPFData graph to or
 * from a child process through a named memory-mapped file and a wait for the process to exit.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CSiAPIv1;
using Vector = System.Windows.Vector;
using System.Windows.Interop;


using PrilaFens;
using XPF;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using PrilaFens.UI.Daftarchehs;
using System.Windows.Data;
using App.Views;
using Aspose.Words;
using Paragraph = Aspose.Words.Paragraph;
using System.Security.Cryptography;
using Point = System.Windows.Point;
using Binding = System.Windows.Data.Binding;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Media.Converters;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using MathNet.Numerics.LinearAlgebra;
using System.Drawing;
using Color = System.Drawing.Color;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using MessageBoxButton = System.Windows.MessageBoxButton;
using Size = System.Windows.Size;
using System.Diagnostics;
using System.Windows.Controls;

namespace PrilaFens
{
    public partial class WinMain : Fluent.RibbonWindow
    {
        /// <summary>
        /// Builds a portrait A4 report with 72-point margins on every side and two text blocks in
        /// one shared font context. It saves the first page as a JPEG and all pages as a PDF to the
        /// path held in str, then opens that PDF through the shell.
        /// </summary>
        internal static void Test1()
        {
            var str = StringDecoder.GetString(994799918);

            var wd = new ReportBuilder(System.Drawing.Color.White, Aspose.Words.Orientation.Portrait, Aspose.Words.PaperSize.A4, new(72, 72, 72, 72));



            // One BuildContext is passed to both AddText calls, so both paragraphs share its font,
            // size 10, justified alignment and black colour.
            var fontMain = new BuildContext(StringDecoder.GetString(994799931), StringDecoder.GetString(994832327), 10, false, false, ParagraphAlignment.Justify, System.Drawing.Color.Black);

            wd.AddText(StringDecoder.GetString(994800092), fontMain, true, false, 0);


            wd.AddText(StringDecoder.GetString(994800123), fontMain, true, false, 0);



            // The JPEG export is limited to PageRegion.FirstPage, so only one page is rendered.
            // The PDF below uses AllPages and goes to str, which is the file that Process.Start
            // opens afterwards.
            wd.SaveToFile(StringDecoder.GetString(994800024), SaveFormat.Jpeg, PageRegion.FirstPage, StringDecoder.GetString(994800036), StringDecoder.GetString(994800063), StringDecoder.GetString(994800054), StringDecoder.GetString(994799689));

            wd.SaveToFile(str, SaveFormat.Pdf, PageRegion.AllPages, StringDecoder.GetString(994800036), StringDecoder.GetString(994800063), StringDecoder.GetString(994800054), StringDecoder.GetString(994799689));

            System.Diagnostics.Process.Start(str);
        }

        /// <summary>
        /// Serializes the model's layers, text styles, line types, filtered entities and blocks
        /// into a named memory-mapped file. It then runs a child process with path as its only
        /// argument and blocks until that process exits. When isFlatShot is true, the first
        /// viewport's camera and size settings are stored as well.
        /// </summary>
        internal static void DwgWrite(AnalysisContext model1, string path, Boolean isFlatShot)
        {
            // Only the first viewport is used. An empty Viewports collection makes First() throw
            // before anything is written.
            var activeViewport = model1.Viewports.First();
            var camera = activeViewport.Camera;

            // GetBlocks replaces each block's entity list in place. This snapshot is what the
            // finally block uses to put the original entities back, so the caller's model is
            // unchanged once serialization ends, whether it succeeds or fails.
            var savedBlockEntities = model1.Blocks.Select(b => (block: b, entities: b.Entities.ToArray())).ToArray();
            XPF.XPFData ret = null;
            if (isFlatShot)
            {
                ret = new XPF.XPFData(model1.Layers.ToArray(),
                                    model1.TextStyles.ToArray(),
                                    model1.LineTypes.ToArray(),
                                    GetEntities(model1.Entities, model1, isFlatShot),
                                    GetBlocks(model1.Blocks, model1, isFlatShot),
                                    camera.ProjectionMode, camera.Location, activeViewport.Size, activeViewport.Width, activeViewport.Height,
                                    activeViewport.ClipToBounds, camera.Anaglyph3D, camera.FocalLength, camera.Distance, camera.Rotation, camera.ZoomFactor,
                                    camera.Target, camera.FlowDirection, camera.Frame);
            }
            else
            {
                ret = new XPF.XPFData(model1.Layers.ToArray(),
                                    model1.TextStyles.ToArray(),
                                    model1.LineTypes.ToArray(),
                                    GetEntities(model1.Entities, model1, isFlatShot),
                                    GetBlocks(model1.Blocks, model1, isFlatShot));
            }

            // The map is created or opened by name with a 50,000,000-byte capacity. A serialized
            // graph larger than that capacity makes Serialize throw.
            var mmf = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(StringDecoder.GetString(994799680), 50000000, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.ReadWrite);
            var mms = mmf.CreateViewStream();
            var writer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            try
            {
                writer.Serialize(mms, ret);
                // Only the view stream is closed here. The map itself must stay open until the
                // child process has exited, because the process reads the data from the map by its
                // name.
                mms.Dispose();
            }
            catch { mms.Dispose(); mmf.Dispose(); throw; }
            finally
            {
                // Runs on both success and failure, after the catch has rethrown, so the blocks
                // are restored even when serialization throws.
                foreach (var saved in savedBlockEntities)
                {
                    saved.block.Entities.Clear();
                    saved.block.Entities.AddRange(saved.entities);
                }
            }

            var myProcess = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = StringDecoder.GetString(994799702),
                    Arguments = path,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            // Priority can only be set once Start has returned, because before that there is no
            // process to adjust.
            myProcess.PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
            // Blocks the calling thread until the child process ends, and the map is released only
            // after that.
            myProcess.WaitForExit();

            mms.Dispose();
            mmf.Dispose();
        }

        /// <summary>
        /// Rewrites every block's entity list with the output of GetEntities and returns the same
        /// Block objects, not copies. Because of this, callers that need the original contents must
        /// save them first, as DwgWrite does.
        /// </summary>
        private static Block[] GetBlocks(IEnumerable<Block> blocks, Model model, Boolean isFlatShot)
        {
            foreach (var b in blocks)
            {
                var processedEntities = GetEntities(b.Entities, model, isFlatShot);

                b.Entities.Clear();
                b.Entities.AddRange(processedEntities);
            }

            return blocks.ToArray();
        }

        /// <summary>
        /// Filters and transforms entities in up to three passes, each of which feeds its result to
        /// the next. The first two passes run only when isFlatShot is true. An empty input gives an
        /// empty array.
        /// </summary>
        private static Entity[] GetEntities(IEnumerable<Entity> entities, Model model, Boolean isFlatShot)
        {
            var processedEntities = new List<Entity>();
            {
                if (isFlatShot)
                {
                    // Flat-shot pass one turns each Text into curve entities. Each curve inherits
                    // the text's layer, line type, line weight and colour settings, so it is drawn
                    // the same way as the text it replaces. Curves that are not Entity instances
                    // are dropped.
                    foreach (var en in entities)
                    {
                        if (en is devDept.Eyeshot.Entities.Text text)
                        {
                            foreach (var icrv in text.ConvertToCurves(model))
                            {
                                if (icrv is Entity ent)
                                {
                                    // map the original text attributes to the new entities derived from it
                                    ent.LayerName = text.LayerName;
                                    ent.LineTypeName = text.LineTypeName;
                                    ent.LineTypeMethod = text.LineTypeMethod;
                                    ent.LineTypeScale = text.LineTypeScale;
                                    ent.LineWeight = text.LineWeight;
                                    ent.LineWeightMethod = text.LineWeightMethod;
                                    ent.Color = text.Color;
                                    ent.ColorMethod = text.ColorMethod;

                                    processedEntities.Add(ent);
                                }
                            }
                        }
                        else
                            processedEntities.Add(en);
                    }
                    // The pass result becomes the input of the next pass, and a fresh list
                    // collects that pass's output.
                    entities = processedEntities.ToArray();
                    processedEntities = new List<Entity>();
                }
            }
            {
                if (isFlatShot)
                {
                    foreach (var en in entities)
                    {
                        // Flat-shot pass two swaps the dash-dot line type for the dash-dot-dot
                        // one. It changes a clone, so the entity that is still held by the model
                        // keeps its line type.
                        if (en.LineTypeName == AnalysisDrawing.DashDotLineType)
                        {
                            var clone = (Entity)en.Clone();
                            clone.LineTypeName = AnalysisDrawing.DashDotDotLineType;
                            processedEntities.Add(clone);
                        }
                        else
                        {
                            processedEntities.Add(en);
                        }
                    }
                    entities = processedEntities.ToArray();
                    processedEntities = new List<Entity>();
                }
            }
            // Final pass, which always runs. LabeledPoint entities are dropped. Entities that
            // carry EntityData are cloned and the clone's data is cleared, so the model's own
            // instance keeps its data. Entities without data are passed on as the same instances.
            foreach (var en in entities)
            {
                if (en is LabeledPoint) continue;
                if (en.EntityData != null)
                {
                    var enCloned = (Entity)en.Clone();
                    enCloned.EntityData = null;
                    processedEntities.Add(enCloned);
                }
                else
                {
                    processedEntities.Add(en);
                }
            }
            return processedEntities.ToArray();
        }



        /// <summary>
        /// Opens the named map before starting the child process, passes path as its argument and
        /// waits for it to exit. It then deserializes the XPFData that the process left in the map.
        /// Both the stream and the map are disposed before any post-processing runs.
        /// </summary>
        internal static XPFData DwgRead(string path, Boolean fixMultiLines)
        {
            var _mmf = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(StringDecoder.GetString(994799719), 50000000, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.ReadWrite);

            var myProcess = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = StringDecoder.GetString(994799738),
                    Arguments = path,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
            myProcess.WaitForExit();

            var mms = _mmf.CreateViewStream();
            // The XPF KnownTypesBinder is set as the formatter's Binder, so it is consulted when
            // the serialized types are resolved.
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new XPF.KnownTypesBinder() };
            var ret = (XPF.XPFData)bf.Deserialize(mms);
            mms.Dispose();
            _mmf.Dispose();

            // Removes every occurrence of one character from the text of each MultilineText: the
            // string is split on that character and the pieces are joined with an empty separator.
            // For example, with that character as the separator, "ab" + c + "cd" becomes "abcd".
            // ToArray takes the matching entities before any text is changed.
            if (fixMultiLines)
            {
                foreach (var multiline in ret.Entities.Where(q => q is devDept.Eyeshot.Entities.MultilineText).ToArray())
                {
                    ((devDept.Eyeshot.Entities.Text)multiline).TextString = string.Join(string.Empty, ((devDept.Eyeshot.Entities.Text)multiline).TextString.Split(StringDecoder.GetString(994821018)[0]));
                }
            }

            return ret;
        }




        /// <summary>
        /// Opens the settings dialog for the current building. The callback passed to DialogShow
        /// sets IsInSubDialogDaftarcheh from the boolean it receives.
        /// </summary>
        private void Button_Daftarcheh_Setting_Click(object sender, RoutedEventArgs e)
        {
            var win = new Win_Daftarcheh(building);
            DialogShow(win, winMainThis, StringDecoder.GetString(994799624), b => IsInSubDialogDaftarcheh = b);
        }

        /// <summary>
        /// Runs the drift workflow. It resets etabsData and reads the shape. When connected, it
        /// also reads loads for the drift pass. It then seeds and shows the drift dialog, and on
        /// confirmation computes drift and shows the results. Any read failure reports through
        /// ErrRead and stops.
        /// </summary>
        private void Button_Drift_Click(object sender, RoutedEventArgs e)
        {
            this.etabsData = new EtabsData2();

            // These are the starting values. If CalcDrift does not change them, the results window
            // receives RatioX 1 and zero for both Ux and Uy.
            double Ux = 0, Uy = 0, RatioX = 1;

            Dictionary<string, (string name, double height, double A, double B, double C1, string stories, int number, double center_of_mass)> dicPlace
                  = new Dictionary<string, (string name, double height, double A, double B, double C1, string stories, int number, double center_of_mass)>();

            Dictionary<string, (string name, double height, double A, double B, double C1, string stories, int number, double center_of_mass)> dicCg
                = new Dictionary<string, (string name, double height, double A, double B, double C1, string stories, int number, double center_of_mass)>();


            // The calculator is created only once and reused on later clicks, so values entered in
            // the dialog are kept from one run to the next.
            if (tempData_Drift == null)
            {
                tempData_Drift = new ScenarioCalcer(building);
            }
            XReadShape();
            if (IsConnectedEtabs)
            {
                // Loads are read only while the model object is connected. Without a connection,
                // the method goes straight on to the Columns check below.
                if (!XReadLoads2020(etabs_cSapModel2020, BuildPass.Drift))
                {
                    ErrRead();
                    return;
                }
            }

            // A null Columns means no data was loaded, so the dialog is never shown.
            if (etabsData.Columns == null)
            {
                ErrRead();
                return;
            }

            // The default page names are the column keys whose case name ends with a fixed suffix.
            // The default tag names are the keys whose value has at least one direction flag set.
            tempData_Drift.SetPageNamesDefault(etabsData.Columns.Where(b => b.Key.ToCaseName().EndsWith(StringDecoder.GetString(994800128))).Select(b => b.Key).Distinct().ToArray());
            tempData_Drift.SetTagNamesDefault(etabsData.Columns.Where(b => !b.Value.GetDirectionFlags().NoneSet()).Select(b => b.Key).Distinct().ToArray());
            var win1 = new DriftDialog(tempData_Drift, StringDecoder.GetString(994799669));
            win1.ShowDialog();

            // Nothing is calculated if the dialog is cancelled. ApplyCalcerValues runs before any
            // Read call, so CalcDrift sees the values that were confirmed in the dialog.
            if (win1.IsConfirmed)
            {
                tempData_Drift.ApplyCalcerValues();

                // CalcDrift returns RatioX, Ux and Uy by ref and fills both dictionaries. The
                // results window then shows them together with the two slots and the mode.
                CalcDrift(tempData_Drift.ReadPageNames(), tempData_Drift.ReadTagNames(),
                          tempData_Drift.ReadMode(), tempData_Drift.ReadLevel(), tempData_Drift.ReadFirstNumber(),
                          tempData_Drift.ReadSecondNumber(), tempData_Drift.ReadFirstSlot().GetDriftFactor(), tempData_Drift.ReadSecondSlot().GetDriftFactor(),
                          ref RatioX, ref Ux, ref Uy
                          , false, dicPlace, dicCg);

                var win2 = new ResultsWindow(RatioX, Ux, Uy, tempData_Drift.ReadFirstSlot(), tempData_Drift.ReadSecondSlot(), tempData_Drift.ReadMode(), dicPlace, dicCg);
                win2.Owner = this;

                win2.ShowDialog();

            }
        }



        /// <summary>
        /// Each flag is true only while the matching model field is non-null. The timer and connect
        /// methods set that field to null whenever a probe fails.
        /// </summary>
        internal static Boolean IsConnectedEtabs => etabs_cSapModel2020 != null;
        internal static Boolean IsConnectedSafe => safe_cSapModel2020 != null;
        internal static Boolean IsConnectedSap => sap_cSapModel2020 != null;



        /// <summary>
        /// Runs on a System.Timers thread. The three checks change buttons, so the work is queued
        /// to the window's dispatcher at ContextIdle priority. The tick is skipped while an earlier
        /// check is still running or while IsInSubDialogsAlllll is true.
        /// </summary>
        private void TimerAPI_Elapsed(Object sender, ElapsedEventArgs e)
        {
            if (isInAPICalc || IsInSubDialogsAlllll) return;

            // The flag is set before queuing, so ticks that arrive while the work waits in the
            // dispatcher queue return early and do not stack up.
            isInAPICalc = true;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // The applications are checked in a fixed order. Any exception that reaches
                    // this block skips the remaining checks for this tick and is discarded.
                    Etabs_TimerAPI_Elapsed();

                    Safe_TimerAPI_Elapsed();

                    Sap_TimerAPI_Elapsed();
                }
                catch { }

                // This sits outside the try, so the flag is reset even after an exception, and the
                // next tick can run.
                isInAPICalc = false;

            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }



        /// <summary>
        /// When a model object is held, GetModelIsLocked acts as a liveness probe and the version
        /// string refreshes the button label. A throw from either one clears the three fields and
        /// shows the disconnected label. When no model is held, a new connection is tried on every
        /// tick.
        /// </summary>
        private void Etabs_TimerAPI_Elapsed()
        {
            if (etabs_cSapModel2020 != null)
            {
                try
                {
                    etabs_cSapModel2020.GetModelIsLocked();

                    try
                    {
                        this.btn_EtabsAPI.Content = GetEtabsVersion2020();
                    }
                    catch
                    {
                        // The version call failed even though the probe succeeded. This is treated
                        // exactly like a lost connection.
                        etabs_oAPI2020 = null;
                        etabs_cHelper2020 = null;
                        etabs_cSapModel2020 = null;

                        if (this.btn_EtabsAPI.IsChecked.GetValueOrDefault() || this.btn_EtabsAPI.Content != (object)StringDecoder.GetString(994799832))
                        {
                            this.btn_EtabsAPI.IsChecked = false;
                            this.btn_EtabsAPI.Content = StringDecoder.GetString(994799832);
                        }
                    }
                }
                catch
                {
                    etabs_oAPI2020 = null;
                    etabs_cHelper2020 = null;
                    etabs_cSapModel2020 = null;

                    if (this.btn_EtabsAPI.IsChecked.GetValueOrDefault() || this.btn_EtabsAPI.Content != (object)StringDecoder.GetString(994799832))
                    {
                        this.btn_EtabsAPI.IsChecked = false;
                        this.btn_EtabsAPI.Content = StringDecoder.GetString(994799832);
                    }
                }
            }
            else
            {
                ConnectEtabsAPI();
            }
        }

        /// <summary>
        /// Works the same way as Etabs_TimerAPI_Elapsed, but uses the safe_ fields, the btn_SafeAPI
        /// button and its own label.
        /// </summary>
        private void Safe_TimerAPI_Elapsed()
        {
            if (safe_cSapModel2020 != null)
            {
                try
                {
                    safe_cSapModel2020.GetModelIsLocked();

                    try
                    {
                        this.btn_SafeAPI.Content = GetSafeVersion2020();
                    }
                    catch
                    {
                        safe_oAPI2020 = null;
                        safe_cHelper2020 = null;
                        safe_cSapModel2020 = null;

                        if (this.btn_SafeAPI.IsChecked.GetValueOrDefault() || this.btn_SafeAPI.Content != (object)StringDecoder.GetString(994799850))
                        {
                            this.btn_SafeAPI.IsChecked = false;
                            this.btn_SafeAPI.Content = StringDecoder.GetString(994799850);
                        }
                    }
                }
                catch
                {
                    safe_oAPI2020 = null;
                    safe_cHelper2020 = null;
                    safe_cSapModel2020 = null;

                    if (this.btn_SafeAPI.IsChecked.GetValueOrDefault() || this.btn_SafeAPI.Content != (object)StringDecoder.GetString(994799850))
                    {
                        this.btn_SafeAPI.IsChecked = false;
                        this.btn_SafeAPI.Content = StringDecoder.GetString(994799850);
                    }
                }
            }
            else
            {
                ConnectSafeAPI();
            }
        }

        /// <summary>
        /// Works the same way as Etabs_TimerAPI_Elapsed, but uses the sap_ fields, the btn_SapAPI
        /// button and its own label.
        /// </summary>
        private void Sap_TimerAPI_Elapsed()
        {
            if (sap_cSapModel2020 != null)
            {
                try
                {
                    sap_cSapModel2020.GetModelIsLocked();

                    try
                    {
                        this.btn_SapAPI.Content = GetSapVersion2020();
                    }
                    catch
                    {
                        sap_oAPI2020 = null;
                        sap_cHelper2020 = null;
                        sap_cSapModel2020 = null;

                        if (this.btn_SapAPI.IsChecked.GetValueOrDefault() || this.btn_SapAPI.Content != (object)StringDecoder.GetString(994799861))
                        {
                            this.btn_SapAPI.IsChecked = false;
                            this.btn_SapAPI.Content = StringDecoder.GetString(994799861);
                        }
                    }
                }
                catch
                {
                    sap_oAPI2020 = null;
                    sap_cHelper2020 = null;
                    sap_cSapModel2020 = null;

                    if (this.btn_SapAPI.IsChecked.GetValueOrDefault() || this.btn_SapAPI.Content != (object)StringDecoder.GetString(994799861))
                    {
                        this.btn_SapAPI.IsChecked = false;
                        this.btn_SapAPI.Content = StringDecoder.GetString(994799861);
                    }
                }
            }
            else
            {
                ConnectSapAPI();
            }
        }




        private void btn_EtabsAPI_Checked(Object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Attaches to a running instance through Helper.GetObject. The connection counts as made
        /// only if GetObject returns an object and both GetModelIsLocked and GetEtabsVersion2020
        /// succeed. Every failure path clears all three fields and shows the disconnected label.
        /// </summary>
        private void ConnectEtabsAPI()
        {
            try
            {
                etabs_cHelper2020 = new Helper();
                etabs_oAPI2020 = etabs_cHelper2020.GetObject(StringDecoder.GetString(994799749));

                if (etabs_oAPI2020 != null)
                {
                    etabs_cSapModel2020 = etabs_oAPI2020.SapModel;
                    // This probes the new model object straight away. If it throws, the catch
                    // below resets the fields before any caller treats the connection as live.
                    etabs_cSapModel2020.GetModelIsLocked();
                    this.btn_EtabsAPI.Content = GetEtabsVersion2020();

                    if (!this.btn_EtabsAPI.IsChecked.GetValueOrDefault() && this.btn_EtabsAPI.IsChecked.HasValue)
                    {
                        this.btn_EtabsAPI.IsChecked = true;
                    }
                }
                else
                {
                    etabs_oAPI2020 = null;
                    etabs_cHelper2020 = null;
                    etabs_cSapModel2020 = null;
                    if (this.btn_EtabsAPI.IsChecked.GetValueOrDefault())
                    {
                        this.btn_EtabsAPI.IsChecked = false;
                    }

                    this.btn_EtabsAPI.Content = StringDecoder.GetString(994799832);
                }
            }
            catch
            {
                etabs_oAPI2020 = null;
                etabs_cHelper2020 = null;
                etabs_cSapModel2020 = null;
                if (this.btn_EtabsAPI.IsChecked.GetValueOrDefault())
                {
                    this.btn_EtabsAPI.IsChecked = false;
                }
                this.btn_EtabsAPI.Content = StringDecoder.GetString(994799832);
            }

            // The button's checked state is finally set to match the connection result, whichever
            // path was taken above.
            try
            {
                if (etabs_cSapModel2020 == null)
                {
                    this.btn_EtabsAPI.IsChecked = false;
                }
                else
                {
                    this.btn_EtabsAPI.IsChecked = true;
                }
            }
            catch { }
        }

        private void btn_EtabsAPI_Unchecked(Object sender, RoutedEventArgs e)
        {
        }

        private void btn_SafeAPI_Checked(Object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Works the same way as ConnectEtabsAPI, but stores into the safe_ fields and updates
        /// btn_SafeAPI.
        /// </summary>
        private void ConnectSafeAPI()
        {
            try
            {
                safe_cHelper2020 = new Helper();
                safe_oAPI2020 = safe_cHelper2020.GetObject(StringDecoder.GetString(994799781));

                if (safe_oAPI2020 != null)
                {
                    safe_cSapModel2020 = safe_oAPI2020.SapModel;
                    safe_cSapModel2020.GetModelIsLocked();
                    this.btn_SafeAPI.Content = GetSafeVersion2020();

                    if (!this.btn_SafeAPI.IsChecked.GetValueOrDefault() && this.btn_SafeAPI.IsChecked.HasValue)
                    {
                        this.btn_SafeAPI.IsChecked = true;
                    }
                }
                else
                {
                    safe_oAPI2020 = null;
                    safe_cHelper2020 = null;
                    safe_cSapModel2020 = null;
                    if (this.btn_SafeAPI.IsChecked.GetValueOrDefault())
                    {
                        this.btn_SafeAPI.IsChecked = false;
                    }

                    this.btn_SafeAPI.Content = StringDecoder.GetString(994799850);
                }
            }
            catch
            {
                safe_oAPI2020 = null;
                safe_cHelper2020 = null;
                safe_cSapModel2020 = null;
                if (this.btn_SafeAPI.IsChecked.GetValueOrDefault())
                {
                    this.btn_SafeAPI.IsChecked = false;
                }
                this.btn_SafeAPI.Content = StringDecoder.GetString(994799850);
            }

            try
            {
                if (safe_cSapModel2020 == null)
                {
                    this.btn_SafeAPI.IsChecked = false;
                }
                else
                {
                    this.btn_SafeAPI.IsChecked = true;
                }
            }
            catch { }
        }

        private void btn_SafeAPI_Unchecked(Object sender, RoutedEventArgs e)
        {
        }

        private void btn_SapAPI_Checked(Object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Works the same way as ConnectEtabsAPI, but stores into the sap_ fields and updates
        /// btn_SapAPI.
        /// </summary>
        private void ConnectSapAPI()
        {
            try
            {
                sap_cHelper2020 = new Helper();
                sap_oAPI2020 = sap_cHelper2020.GetObject(StringDecoder.GetString(994800458));

                if (sap_oAPI2020 != null)
                {
                    sap_cSapModel2020 = sap_oAPI2020.SapModel;
                    sap_cSapModel2020.GetModelIsLocked();
                    this.btn_SapAPI.Content = GetSapVersion2020();

                    if (!this.btn_SapAPI.IsChecked.GetValueOrDefault() && this.btn_SapAPI.IsChecked.HasValue)
                    {
                        this.btn_SapAPI.IsChecked = true;
                    }
                }
                else
                {
                    sap_oAPI2020 = null;
                    sap_cHelper2020 = null;
                    sap_cSapModel2020 = null;
                    if (this.btn_SapAPI.IsChecked.GetValueOrDefault())
                    {
                        this.btn_SapAPI.IsChecked = false;
                    }

                    this.btn_SapAPI.Content = StringDecoder.GetString(994799861);
                }
            }
            catch
            {
                sap_oAPI2020 = null;
                sap_cHelper2020 = null;
                sap_cSapModel2020 = null;
                if (this.btn_SapAPI.IsChecked.GetValueOrDefault())
                {
                    this.btn_SapAPI.IsChecked = false;
                }
                this.btn_SapAPI.Content = StringDecoder.GetString(994799861);
            }

            try
            {
                if (sap_cSapModel2020 == null)
                {
                    this.btn_SapAPI.IsChecked = false;
                }
                else
                {
                    this.btn_SapAPI.IsChecked = true;
                }
            }
            catch { }
        }

        private void btn_SapAPI_Unchecked(Object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Gets the version text through the ref parameter and ignores the numeric version. A null
        /// or empty text is turned into an exception, which the callers treat as a lost connection.
        /// The returned label is a prefix, then the version text, then a suffix.
        /// </summary>
        private string GetEtabsVersion2020()
        {
            var ret = string.Empty;
            double version = 0;
            etabs_cSapModel2020.GetVersion(ref ret, ref version);
            if (ret == null || ret == string.Empty)
            {
                throw new Exception(StringDecoder.GetString(994800490));
            }
            return StringDecoder.GetString(994800503) + ret + StringDecoder.GetString(994829768);
        }

        /// <summary>
        /// Builds the label in the same way from safe_cSapModel2020, using its own prefix. An empty
        /// version also throws here.
        /// </summary>
        private string GetSafeVersion2020()
        {
            var ret = string.Empty;
            double version = 0;
            safe_cSapModel2020.GetVersion(ref ret, ref version);
            if (ret == null || ret == string.Empty)
            {
                throw new Exception(StringDecoder.GetString(994800490));
            }
            return StringDecoder.GetString(994800389) + ret + StringDecoder.GetString(994829768);
        }

        /// <summary>
        /// Builds the label in the same way from sap_cSapModel2020, using its own prefix. An empty
        /// version also throws here.
        /// </summary>
        private string GetSapVersion2020()
        {
            var ret = string.Empty;
            double version = 0;
            sap_cSapModel2020.GetVersion(ref ret, ref version);
            if (ret == null || ret == string.Empty)
            {
                throw new Exception(StringDecoder.GetString(994800490));
            }
            return StringDecoder.GetString(994800408) + ret + StringDecoder.GetString(994829768);
        }

        private void btn_Drawing1_Click(Object sender, RoutedEventArgs e)
        {
            btn_Drawing1();
        }

        /// <summary>
        /// Exports the drawing as plain text lines. It refuses to run unless ShowRealBeamsPlan is
        /// set. The drawing is built only after a file has been chosen.
        /// </summary>
        private void btn_Drawing1()
        {
            if (!ShowRealBeamsPlan)
            {
                MessageBox.Show(StringDecoder.GetString(994800428), StringDecoder.GetString(994805244), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            var sfd = new SaveFileDialog();
            sfd.Filter = StringDecoder.GetString(994800551);
            sfd.AddExtension = true;
            sfd.CheckPathExists = true;

            // ShowDialog returns a nullable bool. Cancelling gives false, so nothing is built or
            // written.
            if (sfd.ShowDialog().Value)
            {
                var str = BuildDrawing();

                // StreamWriter creates or overwrites the chosen file. The using declaration closes
                // it when the method returns, after every flattened line has been written.
                using var writer = new StreamWriter(sfd.FileName);
                foreach (var item in str.FlattenLines())
                {
                    writer.WriteLine(item);
                }
            }
        }

        private void btn_Dwg_ClickDwg(Object sender, RoutedEventArgs e)
        {
            // Passes false to btn_DrawingDwg. The PDF handler below passes true.
            btn_DrawingDwg(false);
        }

        private void btn_Pdf_ClickDwg(Object sender, RoutedEventArgs e)
        {
            btn_DrawingDwg(true);
        }

        /// <summary>
        /// Builds a name from a prefix, five characters and a suffix. Each character is taken from
        /// a fixed alphabet, using a cryptographic random byte modulo the alphabet length. For
        /// example, with an alphabet of length 10, the byte 237 picks index 7.
        /// </summary>
        private static string UnicString5()
        {
            char[] plainText = new char[5];
            var crypto = RandomNumberGenerator.Create();
            int space = StringDecoder.GetString(994800198).Length;
            try
            {
                var data = new byte[5];
                crypto.GetBytes(data);
                for (int i = 0; i < 5; i++)
                {
                    plainText[i] = StringDecoder.GetString(994800198)[(int)(data[i] % space)];
                }
            }
            finally
            {
                crypto?.Dispose();
            }
            return (StringDecoder.GetString(994800255) + new string(plainText) + StringDecoder.GetString(994832696));
        }

        /// <summary>
        /// Builds a name from a millisecond timestamp written in base N, where N is the alphabet's
        /// length, and places it between the same prefix and suffix as UnicString5. The static
        /// prevTimeStamp makes each value larger than the one before, so calls in the same
        /// millisecond still give different names.
        /// </summary>
        private static string UnicString()
        {
            int count = StringDecoder.GetString(994800198).Length;
            // Subtracting 1,000,000,000,000 ms makes the number smaller, so the encoded part has
            // fewer digits.
            Int64 timestamp = (Int64)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000000000000);
            // If the clock has not advanced, or has moved backwards, the last value plus one is
            // used instead. For example, two calls that both read 500 give 500 and then 501.
            if (timestamp <= prevTimeStamp)
            {
                timestamp = prevTimeStamp + 1;
            }
            prevTimeStamp = timestamp;

            var ret = string.Empty;
            // Digits are produced from least to most significant and are prepended, so the most
            // significant digit comes first. For example, with N = 10, 705 becomes the alphabet
            // characters at indices 7, 0 and 5. A value of zero or less produces an empty middle
            // part.
            while (timestamp > 0)
            {
                ret = StringDecoder.GetString(994800198)[(int)(timestamp % count)] + ret;
                timestamp /= count;
            }
            return (StringDecoder.GetString(994800255) + ret + StringDecoder.GetString(994832696));
        }


    }
}
