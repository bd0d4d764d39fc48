/*
 * Tests whether two 3D segments are collinear and overlap, returning the overlap as parameters
 * along each segment and values interpolated between p and r; also maps a load case element to its
 * paired element.
 */
using System;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper {

  internal static (bool, double, double, double, double, double, double, bool) IntersectSegments(Point3D b, Point3D e, Point3D i, Point3D m, double p, double r) {
    double s, x;
    // Parameters of i and m along b-e use one coordinate: X if b-e spans more than 1 in X, else Y,
    // else Z.
    if (Math.Abs(b.X - e.X) > 1d) {
      s = (i.X - b.X)/(e.X - b.X);
      x = (m.X - b.X)/(e.X - b.X);
    }
    else if (Math.Abs(b.Y - e.Y) > 1d) {
      s = (i.Y - b.Y)/(e.Y - b.Y);
      x = (m.Y - b.Y)/(e.Y - b.Y);
    }
    else {
      s = (i.Z - b.Z)/(e.Z - b.Z);
      x = (m.Z - b.Z)/(e.Z - b.Z);
    }
    double @do = Math.Sqrt(Math.Pow(b.X-i.X + (e.X-b.X)*s,2) + Math.Pow(b.Y-i.Y + (e.Y-b.Y)*s,2) + Math.Pow(b.Z-i.Z + (e.Z-b.Z)*s,2));
    double y;
    double z;
    double da = Math.Sqrt(Math.Pow(b.X-m.X + (e.X-b.X)*x,2) + Math.Pow(b.Y-m.Y + (e.Y-b.Y)*x,2) + Math.Pow(b.Z-m.Z + (e.Z-b.Z)*x,2));
    // Endpoints farther than 0.0001 from the b-e line mean no shared line; the next two checks
    // reject overlaps beyond either end.
    if (@do > 0.0001 || da > 0.0001) return (false, 0, 0, 0, 0, 0, 0, false);
    if (s < 0.0001 && x < 0.0001) return (false, 0, 0, 0, 0, 0, 0, false);
    if (s > 0.9999 && x > 0.9999) return (false, 0, 0, 0, 0, 0, 0, false);
    double @as;
    double by;
    if (Math.Abs(i.X - m.X) > 1d) {
      y = (b.X - i.X)/(m.X - i.X);
      z = (e.X - i.X)/(m.X - i.X);
    }
    else if (Math.Abs(i.Y - m.Y) > 1d) {
      y = (b.Y - i.Y)/(m.Y - i.Y);
      z = (e.Y - i.Y)/(m.Y - i.Y);
    }
    else {
      y = (b.Z - i.Z)/(m.Z - i.Z);
      z = (e.Z - i.Z)/(m.Z - i.Z);
    }
    bool df = s - x > 0;
    @as = p;
    by = r;
    // An i-m endpoint outside b-e gets p-to-r interpolated at the bounding b-e endpoint, e.g.
    // b=(0,0,0), e=(10,0,0), i=(5,0,0), m=(20,0,0) gives s=0.5, x=2, z=1/3, so by=p+(r-p)/3 and x
    // snaps to 1.
    if (s < -1/100000.0 || s > 1.00001) {
      if (s > x) @as = p + (r-p)*z;
      else @as = p + (r-p)*y;
    }
    if (x < -1/100000.0 || x > 1.00001) {
      if (s > x) by = p + (r-p)*y;
      else by = p + (r-p)*z;
    }
    if (s < 1/100000.0) s = 0;
    if (s > 0.99999) s = 1;
    if (x < 1/100000.0) x = 0;
    if (x > 0.99999) x = 1;
    if (y < 1/100000.0) y = 0;
    if (y > 0.99999) y = 1;
    if (z < 1/100000.0) z = 0;
    if (z > 0.99999) z = 1;
    // Swapping keeps s no greater than x, with paired values swapped too; df keeps the original
    // direction.
    if (s > x) {
      double dx = s;
      s = x;
      x = dx;
      double dy = y;
      y = z;
      z = dy;
      double id = @as;
      @as = by;
      by = id;
    }
    return (true, s, x, y, z, @as, by, df);
  }

  internal bool MatchesSelection() {
    return ApplyConversions(GetSource().GetLayout(), new CalcerKey[] { ArgumentFlags.IncludeChildrenKey });
  }

  internal LoadCaseElement FindPairedEntity(bool b, LoadCaseElement e, ArgumentFlags i, bool m) {
    // With either flag false or no reference match among the children, e is returned unchanged.
    if (!b || !m) return e;
    foreach (BaseNode r in i.Invocation.Children) {
      LoadCaseElement first = r.GetValue(ParameterizedCall.FirstValueSeries);
      if ((object)first == e) return r.GetValue(ParameterizedCall.SecondValueSeries);
    }
    return e;
  }
}
