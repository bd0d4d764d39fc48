namespace Dialogs
{
    using System.Collections.Generic;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;

    /// <summary>
    /// The regions of one load case or owner, as a section or a slab is cut into them.
    /// </summary>
    internal interface BodySet
    {
        IEnumerable<Region> GetRegions();

        OperatorKind GetOwner();

        /// <summary>
        /// A moved copy; this set stays as it is.
        /// </summary>
        BodySet Transform(Transformation transformation);
    }
}
