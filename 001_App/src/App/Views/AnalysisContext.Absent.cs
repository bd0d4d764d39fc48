using System.Collections.Generic;

namespace App.Views
{
    /// <summary>
    /// Members of the drawing model that the plan, 3D and section views call and no other file holds.
    /// </summary>
    public partial class AnalysisContext
    {
        /// <summary>
        /// Set by the section view when a property change touched the selected component (true) or
        /// only other items (false), before it redraws.
        /// </summary>
        internal bool SelectedComponentChanged;

        /// <summary>
        /// The snaps at the cursor (its indicated points and the objects at each): the model's snap
        /// index, which FindSnap keeps them in.
        /// </summary>
        internal SnapIndex ParentMouseHandle => SnapIndex;

        /// <summary>The drawing objects of a layer, by layer number (GetEntities).</summary>
        internal LayerEntities HitEntities => new LayerEntities(this);

        /// <summary>A view of the drawing objects of the model by layer number.</summary>
        internal sealed class LayerEntities
        {
            private readonly AnalysisContext context;

            internal LayerEntities(AnalysisContext context)
            {
                this.context = context;
            }

            internal IEnumerable<EntityBase2> this[int layer] => context.GetEntities(layer);
        }

        /// <summary>
        /// Shows which item the Space key cycled to: the tooltip names the current item (its entry
        /// in itemsDictionary, or the item itself), or is cleared when nothing is current.
        /// </summary>
        internal void ShowSelectedObjNames()
        {
            if (selectedItem == null)
            {
                ToolTip = null;
                return;
            }
            ToolTip = (itemsDictionary != null && itemsDictionary.TryGetValue(selectedItem, out object name) && name != null ? name : selectedItem).ToString();
        }

        /// <summary>Regenerates the drawn entities before an off-screen picture of the view is taken.</summary>
        internal void PrepareView()
        {
            Regen();
        }

        /// <summary>The region blocks made so far, by section outline (RegionWrapper compares outlines) and kind.</summary>
        private readonly Dictionary<(RegionWrapper, bool), string> regionBlocks = new Dictionary<(RegionWrapper, bool), string>();

        /// <summary>
        /// The name of the block that holds a wall section extruded by one unit along Z, made and added to the model's blocks
        /// the first time an outline is asked for: RegionEntityBuilder scales each reference along Z by the run's length and
        /// lays it along the run (FrameMemberBuilder sweeps its sections in the same steps). The two kinds of wall (the flag:
        /// a soil wall or another wall) keep blocks of their own, as the builder asks by both.
        /// </summary>
        internal string GetParameterorPileCapInBlockOrAddIt(RegionWrapper polygon, bool reset)
        {
            string name;
            if (regionBlocks.TryGetValue((polygon, reset), out name))
            {
                if (System.Linq.Enumerable.Any(Blocks, b => b.Name == name))
                {
                    return name;
                }
            }
            else
            {
                name = nameof(RegionWrapper) + (reset ? "S" : "W") + regionBlocks.Count.ToString();
            }
            devDept.Eyeshot.Block block = new devDept.Eyeshot.Block(name, new devDept.Geometry.Point3D(0, 0, 0));
            devDept.Eyeshot.Entities.Mesh body = polygon.GetRegion().ExtrudeAsMesh(new devDept.Geometry.Vector3D(0, 0, 1), 0.1, devDept.Eyeshot.Entities.Mesh.natureType.Plain);
            body.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byParent;
            block.Entities.Add(body);
            Blocks.Add(block);
            regionBlocks[(polygon, reset)] = name;
            return name;
        }
    }
}
