// Stand-in for the Eyeshot CAD library (devDept.Eyeshot, devDept.Eyeshot.Translators), which no
// registry serves: the base classes of long-running jobs (work units) and of file readers and
// writers, and the hidden-line view settings, as the project's translators use them. A work
// unit runs its DoWork synchronously when called directly.

namespace devDept.Eyeshot
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;

    /// <summary>A job that can run on a background worker or directly.</summary>
    public abstract class WorkUnit
    {
        /// <summary>The job itself.</summary>
        protected abstract void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs);

        /// <summary>Runs the job on the calling thread.</summary>
        public void DoWork() => DoWork(null, null);

        /// <summary>True when the worker asked the job to stop (marks the event as cancelled).</summary>
        protected bool Cancelled(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            if (worker == null || !worker.CancellationPending) return false;
            if (doWorkEventArgs != null) doWorkEventArgs.Cancel = true;
            return true;
        }

        /// <summary>Reports progress to the worker, when there is one.</summary>
        protected void UpdateProgress(int value, int max, BackgroundWorker worker)
        {
            if (worker != null && worker.WorkerReportsProgress && max > 0) worker.ReportProgress(Math.Min(100, value * 100 / max));
        }

        /// <summary>Called on the caller's side when the job is over; does nothing here.</summary>
        public virtual void WorkCompleted(object sender) { }
    }
}

namespace devDept.Eyeshot.Translators
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;

    /// <summary>A job reading a file.</summary>
    public abstract class ReadFileAsync : WorkUnit
    {
        protected ReadFileAsync(string fileName) { FileName = fileName; }
        public string FileName { get; }
        /// <summary>The entities read (empty until the job has run).</summary>
        public Entity[] Entities { get; protected set; } = new Entity[0];
    }

    /// <summary>A job reading a drawing: entities with their layers, styles, line types and blocks.</summary>
    public abstract class ReadFileAsyncWithDrawings : ReadFileAsync
    {
        protected ReadFileAsyncWithDrawings(string fileName) : base(fileName) { }
        public List<Layer> Layers { get; protected set; } = new List<Layer>();
        public List<TextStyle> TextStyles { get; protected set; } = new List<TextStyle>();
        public List<LinePattern> LineTypes { get; protected set; } = new List<LinePattern>();
        public List<Block> Blocks { get; protected set; } = new List<Block>();

        /// <summary>Puts what was read into a model (tables first, then the entities).</summary>
        public void AddToScene(Model model)
        {
            model.Layers.AddRange(Layers); model.TextStyles.AddRange(TextStyles);
            model.LineTypes.AddRange(LineTypes); model.Blocks.AddRange(Blocks);
            model.Entities.AddRange(Entities);
        }
    }

    /// <summary>A job writing a file.</summary>
    public abstract class WriteFileAsync : WorkUnit
    {
        protected WriteFileAsync(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    /// <summary>What a hidden-line view export works on: a viewport of a model.</summary>
    public class HiddenLinesViewSettings
    {
        public HiddenLinesViewSettings(Viewport viewport, Model model) { Viewport = viewport; Model = model; }
        public Viewport Viewport { get; }
        public Model Model { get; }
        public bool KeepEntityColor { get; set; }
        public bool IgnoreTransparency { get; set; }
    }

    /// <summary>A region filled with a hatch pattern.</summary>
    [Serializable]
    public class HatchRegion : Region
    {
        public HatchRegion(params ICurve[] contours) : base(contours) { }
        public HatchRegion(IEnumerable<ICurve> contours) : base(contours) { }
        public HatchRegion(ICurve[] contours, Plane plane, string hatchName) : base(contours, plane) { HatchName = hatchName; }

        public string HatchName { get; set; }
        public double HatchScale { get; set; } = 1;
        public double HatchAngle { get; set; }

        /// <summary>Names of the built-in patterns (none is drawn here, so only the solid fill).</summary>
        public static readonly HashSet<string> PredefinedHatchNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "SOLID" };
    }
}
