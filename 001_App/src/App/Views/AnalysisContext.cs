using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace App.Views
{
    /// <summary>
    /// The CAD view of a plan, 3D, elevation or paper view: the Eyeshot model with what the views
    /// draw over it. Drawing objects (labels, leaders, dimensions, block instances) are added per
    /// layer and kept until the layer is cleared; the snap index holds the points and lines the
    /// cursor snaps to; the tools read the last picked points from it.
    /// </summary>
    public class AnalysisContext : devDept.Eyeshot.Model
    {
        private readonly SortedDictionary<int, List<object>> operations = new SortedDictionary<int, List<object>>();

        /// <summary>The snap sources of this view (lines, curves and points per drawing layer).</summary>
        internal SnapIndex SnapIndex = new SnapIndex(true);

        /// <summary>The objects shown in the view, each with what it stands for.</summary>
        internal Dictionary<object, object> itemsDictionary = new Dictionary<object, object>();

        /// <summary>The object the cursor cycles to (Space), one of itemsDictionary's keys.</summary>
        internal object selectedItem;

        /// <summary>The highlighted grid path, or null.</summary>
        internal object tempGrid;

        internal Point3D pointCurrent;
        internal Point3D pointPrev;
        internal Point3D tempPoint;
        internal bool IsDrawing;
        internal bool isInDrawingMode;
        internal double SelectedStoriesElevation;
        private double baseElevation;

        /// <summary>Where the cursor is, in screen pixels, and the model point last picked.</summary>
        internal System.Drawing.Point MousePosition;
        internal Point3D PickPoint;

        internal event EventHandler InitializeScene;

        internal event Action<SelectionSender, IEnumerable<object>> DaSelectionChanged;

        public AnalysisContext()
        {
            Loaded += (sender, args) =>
            {
                InitializeViewports();
                InitializeScene?.Invoke(this, EventArgs.Empty);
            };
        }

        internal SnapIndex Snaps => SnapIndex;

        internal SnapIndex DynamicLines => SnapIndex;

        internal SnapIndex yer => SnapIndex;

        internal SnapIndex SnapIndexer
        {
            get => SnapIndex;
            set => SnapIndex = value;
        }

        internal SnapIndex GetSnapIndex() => SnapIndex;

        internal SnapIndex GetSnapper() => SnapIndex;

        /// <summary>Adds a drawing object to a layer of the view; lower layers are drawn first.</summary>
        internal void AddOperation(int layer, object operation)
        {
            if (!operations.TryGetValue(layer, out List<object> list))
            {
                list = new List<object>();
                operations.Add(layer, list);
            }
            list.Add(operation);
        }

        internal void ygf(int layer, object operation) => AddOperation(layer, operation);

        /// <summary>The drawing objects of every layer, lowest layer first.</summary>
        internal IEnumerable<object> GetOperations() => operations.Values.SelectMany(list => list);

        /// <summary>Removes every drawing object, snap source and shown item, then redraws.</summary>
        internal void AllItems_FullRedraw()
        {
            operations.Clear();
            itemsDictionary.Clear();
            selectedItem = null;
            tempGrid = null;
            Entities.Clear();
            Invalidate();
        }

        internal void DrawAll(bool refresh)
        {
            if (refresh)
            {
                Entities.Regen();
            }
            Invalidate();
        }

        /// <summary>Sets (or clears, with null) the highlighted grid path.</summary>
        internal void SetGridPath(ViewDisplayState state, object model, object path, bool refresh)
        {
            tempGrid = path;
            if (refresh)
            {
                Invalidate();
            }
        }

        internal Point3D yhs(Point3D point) => WorldToScreen(point);

        internal Point3D GetLastPoint() => pointCurrent ?? PickPoint ?? new Point3D(0, 0, 0);

        internal double GetBaseElevation() => baseElevation;

        internal void SetBaseElevation(double elevation)
        {
            baseElevation = elevation;
        }

        /// <summary>Tells the view's listeners that the selection changed and why.</summary>
        internal void OnSelectionChanged(SelectionSender sender, IEnumerable<object> selected)
        {
            DaSelectionChanged?.Invoke(sender, selected);
        }
    }
}
