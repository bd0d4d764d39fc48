/*
 * Holds an Eyeshot Region with an offset and an integer index, each readable and replaceable
 * through its own getter and setter; the class is declared partial.
 */
using devDept.Eyeshot.Entities;

internal sealed partial class RegionEntry
{
    private int index;
    private double offset;
    private Region region;
    public RegionEntry(Region region, double offset, int index)
    {
        this.region = region;
        this.offset = offset;
        this.index = index;
    }

    public int GetIndex() => index;
    public void SetIndex(int value) => index = value;

    public double GetOffset() => offset;
    public void SetOffset(double value) => offset = value;

    public Region GetRegion() => region;
    public void SetRegion(Region value) => region = value;
}
