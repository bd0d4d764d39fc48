// Stand-in for devDept.Geometry.Size2D of the Eyeshot CAD library, which no registry serves.
// Written from the callers: a width and a height (a camera frame carried by XPF.XPFData).
using System;

namespace devDept.Geometry
{
    [Serializable]
    public struct Size2D
    {
        public Size2D(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }
}
