// Stand-in for the Eyeshot CAD library (devDept.*), which no registry serves: the parameter
// range of a curve (its Domain), written from how the translators use it.

namespace devDept.Geometry
{
    using System;

    [Serializable]
    public class Interval : ICloneable
    {
        public double t0;
        public double t1;

        public Interval() { }
        public Interval(double t0, double t1) { this.t0 = t0; this.t1 = t1; }

        public double Low => Math.Min(t0, t1);
        public double High => Math.Max(t0, t1);
        public double Mid => (t0 + t1) / 2;
        public double Length => Math.Abs(t1 - t0);
        public bool Includes(double t) => t >= Low && t <= High;
        public object Clone() => new Interval(t0, t1);
        public override string ToString() => "[" + t0 + ", " + t1 + "]";
    }
}
