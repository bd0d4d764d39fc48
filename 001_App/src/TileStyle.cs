/*
 * Holds one item's integer keys (ItemType, FrameType, ShearWall), its ID, section name, two sizes
 * and three flags, all fixed once the constructor runs and exposed only through getter methods.
 * ToString turns the state into a comma-separated record. Equals, via IsSameKey, compares only the
 * three integer keys. GetColor joins the same three keys into a string and looks it up in a fixed
 * colour table, with a grey fallback.
 */
using System;

/// <summary>
/// Class to hold both group assignments and names.
/// </summary>
[System.Serializable]
internal sealed class TileStyle : Dialogs.IMapCell
{
    /// <summary>
    /// First of the three equality keys and the first field in ToString; GetRow returns it.
    /// </summary>
    private int ItemType;
    private string ItemID; // Etabs Item ID (string)
    /// <summary>
    /// Equality key and the first part of the GetColor lookup string, but not written by ToString;
    /// GetColumn returns it.
    /// </summary>
    private int FrameType;
    /// <summary>
    /// Third equality key and the last part of the GetColor lookup string; GetLevel returns it.
    /// </summary>
    private int ShearWall;
    private string Section;
    /// <summary>
    /// Width and Depth together decide whether ToString writes one size or two.
    /// </summary>
    private double Width;
    private double Depth;
    /// <summary>
    /// Written as the literal True or False by ToString; IsVisible returns it.
    /// </summary>
    private bool ForceSave;
    /// <summary>
    /// When set, ToString writes the word Deleted in place of the sizes; IsHidden returns it.
    /// </summary>
    private bool IsDeleted;
    private bool Moved;
    /// <summary>
    /// Defaults to 0 when the constructor is not given a value, and is read only through
    /// GetOpacity.
    /// </summary>
    private double TopElev;

    /// <summary>
    /// The parameters come in a different order from the fields: frameT comes first and goes to
    /// FrameType, itemT second goes to ItemType. Callers passing positional arguments must follow
    /// this order. The last three parameters are optional and default to 0, false and false.
    /// </summary>
    internal TileStyle(int frameT, int itemT, string itemId, int sW, string section, double w, double d, bool forsave, double topElev = 0, bool deleted = false, bool moved = false)
    {
        ItemID = itemId;
        FrameType = frameT;
        ItemType = itemT;
        ShearWall = sW;
        Section = section;
        Width = w;
        Depth = d;
        ForceSave = forsave;
        TopElev = topElev;
        IsDeleted = deleted;
        Moved = moved;
    }

    /// <summary>
    /// Returns the ShearWall field as given to the constructor.
    /// </summary>
    internal int GetLevel()
    {
        return ShearWall;
    }

    internal string GetTag()
    {
        return Section;
    }

    /// <summary>
    /// Returns Width unchanged; GetMaxScale returns Depth in the same way.
    /// </summary>
    internal double GetMinScale()
    {
        return Width;
    }

    internal double GetMaxScale()
    {
        return Depth;
    }

    /// <summary>
    /// Returns the ForceSave flag passed to the constructor.
    /// </summary>
    internal bool IsVisible()
    {
        return ForceSave;
    }

    internal bool IsHidden()
    {
        return IsDeleted;
    }

    /// <summary>
    /// Returns the Moved flag, which ToString does not include.
    /// </summary>
    internal bool IsLocked()
    {
        return Moved;
    }

    internal double GetOpacity()
    {
        return TopElev;
    }

    /// <summary>
    /// GetRow returns ItemType and GetColumn returns FrameType, the first two of the constructor's
    /// integer arguments in swapped order.
    /// </summary>
    internal int GetRow()
    {
        return ItemType;
    }

    internal int GetColumn()
    {
        return FrameType;
    }

    public override string ToString()
    {
        // wall has width. Line Element (Beam/Column) has no width, then we can ignore forming string including width
        string wWidth = (Width == Depth)
            ? Width.ToString()
            : Width.ToString() + "," + Depth.ToString();

        // The deleted check runs after the size text is built, so it overrides either form. For
        // example, Width 200, Depth 600 with IsDeleted set gives Deleted, not 200,600.
        if (IsDeleted)
        {
            // means group does not exist or has been deleted.
            wWidth = "Deleted";
        }
        // Field order is ItemType, ShearWall, ItemID, Section, size text, ForceSave, then a fixed
        // False. For example, ItemType 5, ShearWall 0, ItemID 12, Section S1, Width = Depth = 300,
        // ForceSave true gives 5,0,12,S1,300,True,False. When Width and Depth differ, the size
        // text adds one more comma field. FrameType, TopElev and Moved are never written.
        return ItemType.ToString() + "," +
            ShearWall.ToString() + "," + ItemID + "," +
            Section + "," + wWidth
            + ((ForceSave) ? ",True" : ",False") + ",False";
    }

    /// <summary>
    /// Returns false for null, so Equals can pass the result of an as-cast straight in. ItemID,
    /// Section, sizes and flags are ignored, so two styles for different IDs with the same three
    /// keys count as equal.
    /// </summary>
    public bool IsSameKey(TileStyle other)
    {
        return other != null &&
            ItemType == other.ItemType && // ItemType
            FrameType == other.FrameType && ShearWall == other.ShearWall;
    }

    /// <summary>
    /// A non-TileStyle argument becomes null through the as-cast and so compares unequal.
    /// </summary>
    public override bool Equals(object other)
    {
        return IsSameKey(other as TileStyle);
    }

    /// <summary>
    /// Every path returns a colour: unmatched keys fall to the default grey 150,150,150. All alpha
    /// values are 255 except the two cases that pass their own alpha.
    /// </summary>
    internal System.Drawing.Color GetColor()
    {
        int wColorBack = 255;
        // Order is FrameType, ItemType, ShearWall, unlike ToString, which starts with ItemType.
        // For example, FrameType 1402, ItemType 5, ShearWall 0 gives 1402,5,0, which maps to
        // 216,173,117.
        string wSectionName = FrameType.ToString() + "," + ItemType.ToString() + "," + ShearWall.ToString();

        switch (wSectionName)
        {
            // Stacked case labels share the return below them. For example, 1201,4,0 and 1202,4,0
            // both get 255,105,60.
            case "1201,4,0":
            case "1202,4,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);

            case "1203,4,0":
            case "1204,4,0":

                return System.Drawing.Color.FromArgb(wColorBack, 178, 145, 145);

            case "1205,4,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);
            case "1206,4,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);
            case "1207,4,0":
                // Alpha 130 here instead of wColorBack, so this key draws partly transparent.
                return System.Drawing.Color.FromArgb(130, 132, 150, 255);
            case "1208,4,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);
            case "1301,5,0":
            case "1302,5,0":
            case "1303,5,0":
            case "1304,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1401,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 240, 240, 240);
            case "1402,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 216, 173, 117);
            case "1403,5,0":
            case "1404,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 216, 173, 117);
            case "1405,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1406,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1407,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1408,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 170, 170, 170);
            case "1409,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1410,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1411,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1412,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1413,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1414,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1415,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1416,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1417,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1418,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1419,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1420,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1421,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1422,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1501,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "1502,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "1503,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "1504,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "1505,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);
            case "1506,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1507,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1508,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1509,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 128, 128, 128);
            case "1510,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            // These keys need ShearWall 4. The same FrameType and ItemType with ShearWall 0 match
            // no case and get the default grey.
            case "1610,5,4":
            case "1611,5,4":
            case "1612,5,4":
            case "1613,5,4":
            case "1620,5,4":
            case "1621,5,4":
            case "1622,5,4":
            case "1623,5,4":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2201,5,0":
            case "2202,5,0":
            case "2203,5,0":
            case "2204,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);
            case "2205,5,0":
            case "2206,5,0":
            case "2207,5,0":
            case "2208,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 255, 105, 60);
            case "2301,5,0":
            case "2302,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2303,5,0":
            case "2304,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2305,5,0":
            case "2401,5,0":
            case "2402,5,0":
            case "2403,5,0":
            case "2404,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);

            case "2405,5,0":
                // Alpha 100 rather than wColorBack, so this key draws partly transparent.
                return System.Drawing.Color.FromArgb(100, 0, 38, 255);

            case "2406,5,0":
            case "2501,5,0":
            case "2502,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2503,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2504,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2505,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2601,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 150, 150, 150);

            case "2701,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 240, 240, 240);
            case "2801,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 170, 170, 170);
            // The middle part is 0 and the last is 5, so these labels match only a style whose
            // ItemType is 0 and ShearWall is 5.
            case "2807,0,5":
            case "2808,0,5":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2810,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2811,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2812,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2813,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            case "2814,5,0":
                return System.Drawing.Color.FromArgb(wColorBack, 200, 200, 200);
            // These keys need ShearWall 4. With ShearWall 0 they fall to the default.
            case "2901,5,4":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2902,5,4":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2903,5,4":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2904,5,4":
                return System.Drawing.Color.FromArgb(wColorBack, 100, 100, 100);
            case "2905,5,4":
                return System.Drawing.Color.FromArgb(wColorBack, 150, 150, 150);

            // Any combination not listed above, including unlisted ShearWall values, lands here.
            default:
                return System.Drawing.Color.FromArgb(wColorBack, 150, 150, 150);
        }
    }
}
