using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;

public sealed class ExportApplication : Application
{
	private void HandleStartup(object sender, StartupEventArgs e)
	{
		if (ArgumentChecks.bv<string>(e.Args))
		{
			string fileName = string.Join(StringDecoder.bd(-1554370455), e.Args);
			try
			{
				MemoryMappedFile memoryMappedFile = MemoryMappedFile.CreateOrOpen(StringDecoder.bd(-1554370463), 50000000L, MemoryMappedFileAccess.ReadWrite);
				MemoryMappedViewStream memoryMappedViewStream = memoryMappedFile.CreateViewStream();
				BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new XPF.KnownTypesBinder() };
				XPF.XPFData data = (XPF.XPFData)binaryFormatter.Deserialize(memoryMappedViewStream);
				memoryMappedViewStream.Dispose();
				memoryMappedFile.Dispose();
				Model model = new Model();
				model.InitializeViewports();
				model.Viewports[0].Grids.Add(new Grid());
				model.Size = new System.Drawing.Size(2000, 2000);
				model.CreateControl();
				model.GetGrid().Visible = false;
				model.SetView(viewType.Left);
				model.Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;
				model.AdjustNearAndFarPlanes();
				model.ZoomFit();
				model.Invalidate();
				model.Entities.UpdateBoundingBox();
				LinePattern[] linePatterns = data.LinePatterns;
				foreach (LinePattern pattern in linePatterns)
				{
					if (!model.LineTypes.Any((LinePattern linePattern) => linePattern == pattern))
					{
						model.LineTypes.Add(pattern);
					}
				}
				TextStyle[] textStyles = data.TextStyles;
				foreach (TextStyle style in textStyles)
				{
					if (!model.TextStyles.Any((TextStyle textStyle) => textStyle == style))
					{
						model.TextStyles.Add(style);
					}
				}
				Layer[] layers = data.Layers;
				foreach (Layer newLayer in layers)
				{
					try
					{
						if (!model.Layers.Any((Layer layer) => layer == newLayer))
						{
							model.Layers.Add(newLayer);
						}
					}
					catch
					{
					}
				}
				Block[] blocks = data.Blocks;
				foreach (Block block in blocks)
				{
					model.Blocks.Add(block);
				}
				Entity[] entities = (from entity in data.Entities
				where (entity as InfiniteLine) == null
				select entity).ToArray();
				foreach (Entity item in entities)
				{
					try
					{
						model.Entities.Add(item);
					}
					catch
					{
					}
				}
				if (data.IsFlatShot)
				{
					model.AdjustNearAndFarPlanes();
					model.ZoomFit();
					model.Invalidate();
					model.Entities.UpdateBoundingBox();
					Viewport viewport = model.Viewports.First();
					viewport.Camera.ProjectionMode = data.ProjectionMode;
					viewport.Camera.Location = data.Location;
					viewport.Size = data.Size;
					viewport.Width = data.Width;
					viewport.Height = data.Height;
					viewport.ClipToBounds = data.ClipToBounds;
					viewport.Camera.Anaglyph3D = data.Anaglyph3D;
					viewport.Camera.FocalLength = data.FocalLength;
					viewport.Camera.Distance = data.Distance;
					viewport.Camera.Rotation = data.Rotation;
					viewport.Camera.ZoomFactor = data.ZoomFactor;
					viewport.Camera.Location = data.Location;
					viewport.Camera.Target = data.Target;
					viewport.Camera.FlowDirection = data.FlowDirection;
					viewport.Camera.Frame = data.Frame;
					HiddenLinesViewOnFileAutodesk hiddenLinesViewOnFileAutodesk = new HiddenLinesViewOnFileAutodesk(new HiddenLinesViewSettings(viewport, model)
					{
						KeepEntityColor = true
					}, fileName, WriteAutodesk.versionType.Ac1027, true);
					hiddenLinesViewOnFileAutodesk.LineWeightUnits = devDept.Geometry.lineWeightUnitsType.Inches;
					hiddenLinesViewOnFileAutodesk.HdlViewSettings.IgnoreTransparency = true;
					hiddenLinesViewOnFileAutodesk.Scale = (float)(hiddenLinesViewOnFileAutodesk.Scale / 100.0);
					hiddenLinesViewOnFileAutodesk.DoWork();
				}
				else
				{
					WriteAutodesk writeAutodesk = new WriteAutodesk(new WriteAutodeskParams(model, null, false, false, 1.0)
					{
						Version = WriteAutodesk.versionType.Ac1027,
						ExplodeViews = true,
						LineWeightUnits = devDept.Geometry.lineWeightUnitsType.Inches,
						Purge = true
					}, fileName);
					writeAutodesk.DoWork();
				}
			}
			catch
			{
			}
			ReadAutodesk.OnApplicationExit(null, null);
		}
		if (base.MainWindow != null)
		{
			base.MainWindow.Close();
		}
		global::System.Environment.Exit(0);
	}

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	public void RegisterStartup()
	{
		base.Startup += HandleStartup;
	}

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	[STAThread]
	public static void Main()
	{
		if (StartupGuard.di())
		{
			ExportApplication application = new ExportApplication();
			application.RegisterStartup();
			application.Run();
		}
	}
}
