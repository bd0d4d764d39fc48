using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using System;
using System.Drawing;
using System.Windows;
using Size = System.Drawing.Size;

namespace XPF
{
    /// <summary>
    /// Representation of an object to save/load.
    /// </summary>
    [Serializable]
    public class XPFData
    {
        #region Attributes
        /// <summary>
        /// OtherData.
        /// </summary>
        private object[] otherData;
        /// <summary>
        /// Layers.
        /// </summary>
        private Layer[] layers;
        /// <summary>
        /// TextStyles.
        /// </summary>
        private TextStyle[] textStyles;
        /// <summary>
        /// LinePatterns.
        /// </summary>
        private LinePattern[] linePatterns;
        /// <summary>
        /// Blocks.
        /// </summary>
        private Block[] blocks;
        /// <summary>
        /// Entities.
        /// </summary>
        private Entity[] entities;
        /// <summary>
        /// IsFlatShot flags if the object refers a FlatShot or a FlatShotConfiguration saving.
        /// </summary>
        private bool isFlatShot;
        /// <summary>
        /// ProjectionMode.
        /// </summary>
        private projectionType projectionMode;
        /// <summary>
        /// Location.
        /// </summary>
        private Point3D location;
        /// <summary>
        /// Size.
        /// </summary>
        private Size size;
        /// <summary>
        /// Width.
        /// </summary>
        private double width;
        /// <summary>
        /// Height.
        /// </summary>
        private double height;
        /// <summary>
        /// ClipToBounds.
        /// </summary>
        private bool clipToBounds;
        /// <summary>
        /// Anaglyph3D.
        /// </summary>
        private bool anaglyph3D;
        /// <summary>
        /// FocalLength.
        /// </summary>
        private double focalLength;

        /* For FlatShotConfiguration projections */
        /// <summary>
        /// Distance.
        /// </summary>
        private double distance;
        /// <summary>
        /// Rotation.
        /// </summary>
        private Quaternion rotation;
        /// <summary>
        /// ZoomFactor.
        /// </summary>
        private double zoomFactor;
        /// <summary>
        /// Target.
        /// </summary>
        private Point3D target;
        /// <summary>
        /// FlowDirection.
        /// </summary>
        private FlowDirection flowDirection;
        /// <summary>
        /// Frame.
        /// </summary>
        private Size2D frame;
        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets Layers.
        /// </summary>
        public Layer[] Layers
        {
            get
            {
                // The live array is returned, so callers can change stored layers in place.
                return this.layers;
            }
            set
            {
                // Assigning replaces the reference only. The old array is not copied or cleared.
                this.layers = value;
            }
        }

        /// <summary>
        /// Gets/sets TextStyles.
        /// </summary>
        public TextStyle[] TextStyles
        {
            get
            {
                return this.textStyles;
            }
            set
            {
                this.textStyles = value;
            }
        }

        /// <summary>
        /// Gets/sets LinePatterns.
        /// </summary>
        public LinePattern[] LinePatterns
        {
            get
            {
                return this.linePatterns;
            }
            set
            {
                this.linePatterns = value;
            }
        }

        /// <summary>
        /// Gets/sets Entities.
        /// </summary>
        public Entity[] Entities
        {
            get
            {
                return this.entities;
            }
            set
            {
                this.entities = value;
            }
        }

        /// <summary>
        /// Gets/sets Blocks.
        /// </summary>
        public Block[] Blocks
        {
            get
            {
                return this.blocks;
            }
            set
            {
                this.blocks = value;
            }
        }

        /// <summary>
        /// Gets/sets ProjectionMode.
        /// </summary>
        public projectionType ProjectionMode
        {
            get
            {
                return this.projectionMode;
            }
            set
            {
                this.projectionMode = value;
            }
        }

        /// <summary>
        /// Gets/sets Location.
        /// </summary>
        public Point3D Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
            }
        }

        /// <summary>
        /// Gets/sets Size.
        /// </summary>
        public Size Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        /// <summary>
        /// Gets/sets Width.
        /// </summary>
        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// Gets/sets Height.
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// Gets/sets ClipToBounds.
        /// </summary>
        public bool ClipToBounds
        {
            get
            {
                return this.clipToBounds;
            }
            set
            {
                this.clipToBounds = value;
            }
        }

        /// <summary>
        /// Gets/sets Anaglyph3D.
        /// </summary>
        public bool Anaglyph3D
        {
            get
            {
                return this.anaglyph3D;
            }
            set
            {
                this.anaglyph3D = value;
            }
        }

        /// <summary>
        /// Gets/sets FocalLength.
        /// </summary>
        public double FocalLength
        {
            get
            {
                return this.focalLength;
            }
            set
            {
                this.focalLength = value;
            }
        }

        /// <summary>
        /// Gets/sets Distance.
        /// </summary>
        public double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }

        /// <summary>
        /// Gets/sets Rotation.
        /// </summary>
        public Quaternion Rotation
        {
            get
            {
                return this.rotation;
            }
            set
            {
                this.rotation = value;
            }
        }

        /// <summary>
        /// Gets/sets ZoomFactor.
        /// </summary>
        public double ZoomFactor
        {
            get
            {
                return this.zoomFactor;
            }
            set
            {
                this.zoomFactor = value;
            }
        }

        /// <summary>
        /// Gets/sets Target.
        /// </summary>
        public Point3D Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
            }
        }

        /// <summary>
        /// Gets/sets FlowDirection.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                return this.flowDirection;
            }
            set
            {
                this.flowDirection = value;
            }
        }

        /// <summary>
        /// Gets/sets Frame.
        /// </summary>
        public Size2D Frame
        {
            get
            {
                return this.frame;
            }
            set
            {
                this.frame = value;
            }
        }

        /// <summary>
        /// Gets/sets IsFlatShot.
        /// </summary>
        public bool IsFlatShot
        {
            get
            {
                return this.isFlatShot;
            }
            set
            {
                // Setting this to true by hand does not fill the projection fields. They keep
                // whatever was assigned before, or their defaults.
                this.isFlatShot = value;
            }
        }

        /// <summary>
        /// Gets/sets OtherData.
        /// </summary>
        public object[] OtherData
        {
            get
            {
                return this.otherData;
            }
            set
            {
                // Each element must itself be serializable for the object to be saved, since the
                // class is marked [Serializable] and this array is stored with the rest of the
                // fields.
                this.otherData = value;
            }
        }
        #endregion

        /// <summary>
        /// XPFData constructor.
        /// </summary>
        /// <param name="layers">Layers.</param>
        /// <param name="textStyles">TextStyles.</param>
        /// <param name="linePatterns">LinePatterns.</param>
        /// <param name="entities">Entities.</param>
        /// <param name="blocks">Blocks.</param>
        public XPFData(Layer[] layers, TextStyle[] textStyles, LinePattern[] linePatterns, Entity[] entities, Block[] blocks)
        {
            // The arrays are stored as given, not copied, so later changes the caller makes to
            // their elements show up in this object and in what is saved from it. A null argument
            // is kept as null.
            this.layers = layers;
            this.textStyles = textStyles;
            this.linePatterns = linePatterns;
            // Entities and blocks are taken in the opposite order to the fields' declaration.
            // Callers must pass entities fourth and blocks fifth, and both types are arrays of
            // different element types, so a swap fails to compile rather than silently misfiling.
            this.entities = entities;
            this.blocks = blocks;
        }

        /// <summary>
        /// XPFData constructor. Used to save/load a FlatShotConfiguration projection.
        /// </summary>
        /// <param name="layers">Layers.</param>
        /// <param name="textStyles">TextStyles.</param>
        /// <param name="linePatterns">LinePatterns.</param>
        /// <param name="entities">Entities.</param>
        /// <param name="blocks">Blocks.</param>
        /// <param name="projectionMode">ProjectionMode.</param>
        /// <param name="location">Location.</param>
        /// <param name="size">Size.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height</param>
        /// <param name="clipToBounds">ClipToBounds.</param>
        /// <param name="anaglyph3D">Anaglyph3D.</param>
        /// <param name="focalLength">FocalLength.</param>
        /// <param name="distance">Distance.</param>
        /// <param name="rotation">Rotation.</param>
        /// <param name="zoomFactor">ZoomFactor.</param>
        /// <param name="target">Target.</param>
        /// <param name="flowDirection">FlowDirection.</param>
        /// <param name="frame">Frame.</param>
        public XPFData(Layer[] layers, TextStyle[] textStyles, LinePattern[] linePatterns, Entity[] entities, Block[] blocks,
            projectionType projectionMode, Point3D location, Size size, double width, double height, bool clipToBounds, bool anaglyph3D, double focalLength,
            double distance, Quaternion rotation, double zoomFactor, Point3D target, FlowDirection flowDirection, Size2D frame)
            : this (layers, textStyles, linePatterns, entities, blocks)
        {
            // Only this constructor sets the flag, so an instance built with the five-argument
            // constructor stays false. Its projection fields then hold only their type defaults
            // (zero, false, default structs), and a reader should check this flag before using
            // them.
            this.isFlatShot = true;
            this.projectionMode = projectionMode;
            this.location = location;
            // Size is the System.Drawing integer size picked by the using alias, not the WPF one.
            // Width and Height below are separate doubles, and nothing here keeps them in step
            // with it.
            this.size = size ;
            this.width = width;
            // No range check is applied: zero or negative sizes are stored as they come.
            this.height= height;
            this.clipToBounds = clipToBounds;
            this.anaglyph3D = anaglyph3D;
            this.focalLength = focalLength;
            this.distance = distance;
            // The rotation is stored as given. Nothing here normalizes it or checks it is a unit
            // quaternion.
            this.rotation = rotation;
            this.zoomFactor = zoomFactor;
            // Target and location are separate points. Both are kept as passed, and neither is
            // derived from the other or from distance.
            this.target = target;
            this.flowDirection = flowDirection;
            // Frame is the last value a flat-shot save carries. Adding a field to this class
            // changes what a serialized instance contains, so older saved data may lack it.
            this.frame = frame;
        }
    }
}
