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
    public partial class AnalysisContext : devDept.Eyeshot.Model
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
            MouseRightButtonUp += (sender, args) => rightClick?.Invoke(HoverObject);
            MouseMove += (sender, args) =>
            {
                System.Windows.Point position = args.GetPosition(this);
                MousePosition = new System.Drawing.Point((int)position.X, (int)position.Y);
                ActionRegen?.Invoke(this, true, false);
            };
            MouseLeave += (sender, args) => ActionRegen?.Invoke(this, false, false);
        }

        internal SnapIndex Snaps => SnapIndex;

        internal SnapIndex DynamicLines
        {
            get => SnapIndex;
            set => SnapIndex = value;
        }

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

        /// <summary>
        /// Builds the drawing objects of one layer against the building and puts what they give into the view:
        /// entities and labels an object no longer gives are taken out, new ones are added (each standing for
        /// its object in itemsDictionary). With refresh, the entities are regenerated and the view redrawn.
        /// </summary>
        internal void DrawBuilding(ViewDisplayState state, RegionBuilder2 building, int layer, bool refresh)
        {
            if (operations.TryGetValue(layer, out List<object> list))
            {
                foreach (EntityBase2 operation in list.OfType<EntityBase2>().ToList())
                {
                    var (removedEntities, addedEntities, removedLabels, addedLabels) = operation.ClassifyItems(state, building);
                    foreach (devDept.Eyeshot.Entities.Entity entity in removedEntities)
                    {
                        Entities.Remove(entity);
                        itemsDictionary.Remove(entity);
                    }
                    foreach (devDept.Eyeshot.Labels.Label label in removedLabels)
                    {
                        Labels.Remove(label);
                        itemsDictionary.Remove(label);
                    }
                    AddItems(operation, addedEntities, addedLabels);
                }
            }
            if (refresh)
            {
                DrawAll(true);
            }
        }

        /// <summary>The drawing objects of one layer that build entities and labels.</summary>
        internal IEnumerable<EntityBase2> GetEntities(int layer)
        {
            return operations.TryGetValue(layer, out List<object> list) ? list.OfType<EntityBase2>().ToList() : new List<EntityBase2>();
        }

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

        /// <summary>Brings the shown entities up to date after a batch of them was added or changed; the views redraw after it.</summary>
        internal void FinalizeUpdate()
        {
            Entities.Regen();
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

        private EntityBase2 sectionBuilder;

        /// <summary>Puts the entities and labels an object gives into the view, each standing for that object.</summary>
        private void AddItems(EntityBase2 owner, IEnumerable<devDept.Eyeshot.Entities.Entity> entities, IEnumerable<devDept.Eyeshot.Labels.Label> labels)
        {
            foreach (devDept.Eyeshot.Entities.Entity entity in entities)
            {
                Entities.Add(entity);
                itemsDictionary[entity] = owner;
            }
            foreach (devDept.Eyeshot.Labels.Label label in labels)
            {
                Labels.Add(label);
                itemsDictionary[label] = owner;
            }
        }

        /// <summary>
        /// Puts a level's section drawing into the view in place of the previous one: what the previous builder
        /// gave is taken out, what the new one gives is added (standing for it in itemsDictionary). With refresh,
        /// the view is redrawn.
        /// </summary>
        internal void SetSectionBuilder(ViewDisplayState state, RegionBuilder2 model, EntityBase2 builder, bool refresh)
        {
            foreach (object item in itemsDictionary.Where(pair => sectionBuilder != null && pair.Value == sectionBuilder).Select(pair => pair.Key).ToList())
            {
                if (item is devDept.Eyeshot.Entities.Entity entity)
                {
                    Entities.Remove(entity);
                }
                else if (item is devDept.Eyeshot.Labels.Label label)
                {
                    Labels.Remove(label);
                }
                itemsDictionary.Remove(item);
            }
            sectionBuilder = builder;
            if (builder != null)
            {
                var (_, addedEntities, _, addedLabels) = builder.ClassifyItems(state, model);
                AddItems(builder, addedEntities, addedLabels);
            }
            if (refresh)
            {
                DrawAll(true);
            }
        }

        /// <summary>Whether a change of the building only reloads the view's drawing; the views clear it while they hide or detach entities, so each change rebuilds the whole scene.</summary>
        internal bool IsInteractive;

        /// <summary>The plane the grids lie on and the cursor is read on (SetWorkingPlane).</summary>
        private Plane workingPlane = Plane.XY;

        /// <summary>Lays the grids of every viewport on the plane.</summary>
        internal void SetWorkingPlane(Plane plane)
        {
            workingPlane = plane;
            InitializeViewports();
            foreach (devDept.Eyeshot.Viewport viewport in Viewports)
            {
                foreach (devDept.Eyeshot.Grid grid in viewport.Grids)
                {
                    grid.Plane = plane;
                }
            }
        }

        /// <summary>The view shows a plan; the 3D and elevation views leave it off.</summary>
        internal bool IsPlanView;

        /// <summary>A window selection draws its rectangle while the mouse is dragged.</summary>
        internal bool isDrawRectangle;

        /// <summary>A grip of the selected object is being dragged.</summary>
        internal bool IsHandlePressOn;

        /// <summary>With HideSmall on, entities smaller than SmallSize pixels on screen are skipped while drawing.</summary>
        internal bool HideSmall;

        internal int SmallSize;

        /// <summary>The shown item under the cursor, or null.</summary>
        internal object HoverObject;

        /// <summary>The deformed model drawn over the building, or null when none is shown.</summary>
        internal object Deformation;

        /// <summary>Redraws the temporary preview: the view, whether the mouse is in it, whether it is over the toolbar.</summary>
        internal Action<AnalysisContext, bool, bool> ActionRegen;

        /// <summary>Runs when a window selection ends, with its two corners in screen pixels.</summary>
        internal Action<AnalysisContext, System.Drawing.Point, System.Drawing.Point> ActActionSelection;

        private Action<object> rightClick;

        /// <summary>Adds a handler of a right click in the view; it gets the shown item clicked, or null.</summary>
        internal void AddDaRightClick(Action<object> handler)
        {
            rightClick += handler;
        }

        internal System.Drawing.Point GetCursorPosition() => MousePosition;

        /// <summary>The model point under the cursor: its screen position on the working plane (the last picked point when it cannot be projected there).</summary>
        internal Point3D GetMouseWorldPoint() => ScreenToPlane(MousePosition, workingPlane, out Point3D point) && point != null ? point : GetLastPoint();

        /// <summary>What the selected entities stand for (their item in itemsDictionary, else their own data), each once.</summary>
        internal IEnumerable<object> GetSelectedObjects()
        {
            return Entities.Where(entity => entity.Selected).Select(GetItem).Where(item => item != null).Distinct().ToList();
        }

        /// <summary>Selects exactly the entities that stand for the given items, then redraws.</summary>
        internal void ObjSelectionOverride(IEnumerable<object> items)
        {
            HashSet<object> wanted = new HashSet<object>(items ?? Enumerable.Empty<object>());
            foreach (devDept.Eyeshot.Entities.Entity entity in Entities)
            {
                entity.Selected = wanted.Contains(GetItem(entity));
            }
            Invalidate();
        }

        /// <summary>Adds the entities that stand for the given items to the selection, then redraws.</summary>
        internal void AddSelection_Draw(IEnumerable<object> items)
        {
            HashSet<object> wanted = new HashSet<object>(items ?? Enumerable.Empty<object>());
            foreach (devDept.Eyeshot.Entities.Entity entity in Entities)
            {
                if (wanted.Contains(GetItem(entity)))
                {
                    entity.Selected = true;
                }
            }
            Invalidate();
        }

        /// <summary>The drawing objects of one layer that stand for shown entities or labels (the items GetSelectedObjects gives), each once.</summary>
        internal IEnumerable<object> Map_FindSelectablesInLayer(int layer)
        {
            if (!operations.TryGetValue(layer, out List<object> list))
            {
                return Enumerable.Empty<object>();
            }
            return list.Where(operation => itemsDictionary.ContainsValue(operation)).Distinct().ToList();
        }

        private object GetItem(devDept.Eyeshot.Entities.Entity entity)
        {
            return itemsDictionary.TryGetValue(entity, out object item) ? item : entity.EntityData;
        }

        /// <summary>The screen pixel a model point shows at.</summary>
        internal System.Drawing.Point yhs(Point3D point)
        {
            Point3D screen = WorldToScreen(point);
            return new System.Drawing.Point((int)Math.Round(screen.X), (int)Math.Round(screen.Y));
        }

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
