using System.Collections.Generic;
using System.Xml.Linq;
using CSiAPIv1;
using devDept.Geometry;
using System.Windows.Input;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    // The reader sits in the layout's command list only so that the main window can find it
    // there by type (WinMain: CM.GetCommands().Where(dd => dd is ArgumentPairReader)) and call
    // its import methods directly; it answers no command of its own.
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[0];
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        return false;
    }

    internal override void UpdateCommandState(CommandState state)
    {
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        return CommandResult.None;
    }

    /// <summary>
    /// The model's stories as the builder takes them (name, position in the order the model gives
    /// them, height, elevation), the lengths scaled by <paramref name="lengthFactor"/>: the same
    /// query as WinMain.ReadStories_2020. A failed read leaves the list empty.
    /// </summary>
    internal static bool ReadStoryLevelsCsi(cSapModel model, double lengthFactor, double forceFactor, out List<(string, int, double, double)> stories)
    {
        stories = new List<(string, int, double, double)>();
        try
        {
            int number = 0;
            string[] names = null;
            double[] elevations = null;
            double[] heights = null;
            bool[] isMasterStory = null;
            string[] similarToStory = null;
            bool[] spliceAbove = null;
            double[] spliceHeight = null;
            if (model.Story.GetStories(ref number, ref names, ref elevations, ref heights, ref isMasterStory, ref similarToStory, ref spliceAbove, ref spliceHeight) != 0)
            {
                return false;
            }
            for (int index = 0; index < names.Length; index++)
            {
                stories.Add((names[index], index, heights[index] * lengthFactor, elevations[index] * lengthFactor));
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The model's frames as the builder takes them (name, axis, section, pier, spandrel, local
    /// angle), the coordinates scaled by <paramref name="lengthFactor"/>; on a locked model a
    /// concrete design section replaces the property, as WinMain.ReadFrame_2020 reads the same
    /// frames. Every pass takes every frame (the twin reads them whatever the pass).
    /// </summary>
    internal static bool LoadFrameSegments(cSapModel model, double lengthFactor, double forceFactor, out List<(string, Segment3D, string, string, string, double)> frames, BuildPass pass)
    {
        frames = new List<(string, Segment3D, string, string, string, double)>();
        try
        {
            int n = 0;
            string[] names = null;
            string[] prop = null;
            string[] story = null;
            string[] pointName1 = null;
            string[] pointName2 = null;
            double[] p1 = null;
            double[] p2 = null;
            double[] p3 = null;
            double[] p4 = null;
            double[] p5 = null;
            double[] p6 = null;
            double[] p7 = null;
            double[] p8 = null;
            double[] p9 = null;
            double[] p10 = null;
            double[] p11 = null;
            double[] p12 = null;
            double[] p13 = null;
            int[] p14 = null;
            if (model.FrameObj.GetAllFrames(ref n, ref names, ref prop, ref story, ref pointName1,
                    ref pointName2, ref p1, ref p2, ref p3, ref p4, ref p5, ref p6, ref p7, ref p8, ref p9,
                    ref p10, ref p11, ref p12, ref p13, ref p14, StringDecoder.GetString(994798772)) != 0)
            {
                return false;
            }
            bool modelIsLocked = model.GetModelIsLocked();
            for (int index = 0; index < n; index++)
            {
                Point3D start = new Point3D(p1[index] * lengthFactor, p2[index] * lengthFactor, p3[index] * lengthFactor);
                Point3D end = new Point3D(p4[index] * lengthFactor, p5[index] * lengthFactor, p6[index] * lengthFactor);
                string section = prop[index];
                if (modelIsLocked)
                {
                    string designSection = string.Empty;
                    if (model.DesignConcrete.GetDesignSection(names[index], ref designSection) == 0 && designSection != string.Empty)
                    {
                        section = designSection;
                    }
                }
                string pier = string.Empty;
                model.FrameObj.GetPier(names[index], ref pier);
                string spandrel = string.Empty;
                model.FrameObj.GetSpandrel(names[index], ref spandrel);
                frames.Add((names[index], new Segment3D(start, end), section, pier, spandrel, p7[index]));
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The model's areas as the builder takes them (name, outline, property, pier, spandrel, local
    /// angle), the coordinates scaled by <paramref name="lengthFactor"/>; an area whose property
    /// cannot be read is left out, as WinMain.ReadShell_2020 reads the same areas.
    /// </summary>
    internal static bool ReadAreaPolygonsCsi(cSapModel model, double lengthFactor, double forceFactor, out List<(string, List<Point3D>, string, string, string, double)> areas)
    {
        areas = new List<(string, List<Point3D>, string, string, string, double)>();
        try
        {
            int n = 0;
            string[] names = null;
            eAreaDesignOrientation[] orientations = null;
            int boundaryPoints = 0;
            int[] delimiter = null;
            string[] pointNames = null;
            double[] x = null;
            double[] y = null;
            double[] z = null;
            if (model.AreaObj.GetAllAreas(ref n, ref names, ref orientations, ref boundaryPoints, ref delimiter, ref pointNames, ref x, ref y, ref z) != 0)
            {
                return false;
            }
            int first = 0;
            for (int index = 0; index < n; index++)
            {
                // delimiter[index] is the index of the area's last point in the flat arrays.
                int last = delimiter[index];
                List<Point3D> points = new List<Point3D>();
                for (int point = first; point <= last; point++)
                {
                    points.Add(new Point3D(x[point] * lengthFactor, y[point] * lengthFactor, z[point] * lengthFactor));
                }
                first = last + 1;
                string property = string.Empty;
                int read = model.AreaObj.GetProperty(names[index], ref property);
                double angle = 0;
                bool advanced = false;
                model.AreaObj.GetLocalAxes(names[index], ref angle, ref advanced);
                if (read == 0)
                {
                    string pier = string.Empty;
                    model.AreaObj.GetPier(names[index], ref pier);
                    string spandrel = string.Empty;
                    model.AreaObj.GetSpandrel(names[index], ref spandrel);
                    areas.Add((names[index], points, property, pier, spandrel, angle));
                }
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    private sealed partial class FrameCursor
    {
        /// <summary>
        /// A section of a property file whose first child element holds the current frame's name
        /// (the file's entries carry their name in their first child, as ReadElementValues reads it).
        /// </summary>
        internal bool MatchesFirstChildValue(XElement b)
        {
            return (b.FirstNode as XElement)?.Value == KeyTable.tokens[Index];
        }
    }
}
