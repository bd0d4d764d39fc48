/*
 * Looks up steel section dimensions from three static tables and carries profile settings in a
 * small value type. SectionKind picks the table: Ipe reads RowsSecond, Heb reads RowsThird, and
 * every other kind falls back to RowsFirst. SelectFirstColumn lists a table's column 0 divided by
 * 10, giving the sizes a caller can offer; LookupValue takes such a size, scales it back by 10,
 * finds the row whose column 0 equals it, and returns one column of that row, rescaled by a factor
 * that depends on the column. ProfileSpec only stores what its constructor receives and hands it
 * back through getters.
 */
using System.Linq;

// ProfileSpec — constructor + accessor methods.
internal struct ProfileSpec
{
    /// <summary>
    /// Fields are private and assigned only in the constructor, so a ProfileSpec cannot be
    /// reassigned through its own members; a default(ProfileSpec) has zero sizes, zero count and
    /// null kinds and items.
    /// </summary>
    private double width, height;
    private StoryInfo firstKind;
    private BuildingLevel secondKind;
    /// <summary>
    /// count is stored as given; nothing ties it to items.Length.
    /// </summary>
    private int count;
    private StoryInfo[] items;

    internal ProfileSpec(double width, double height, StoryInfo firstKind, BuildingLevel secondKind, int count, StoryInfo[] items)
    {
        this.width = width;
        this.height = height;
        this.firstKind = firstKind;
        this.secondKind = secondKind;
        this.count = count;
        // The array reference is kept, not copied, so later changes to the caller's array show
        // through GetItems.
        this.items = items;
    }
    internal double GetWidth() { return width; }
    internal double GetHeight() { return height; }
    internal StoryInfo GetFirstKind() { return firstKind; }
    internal BuildingLevel GetSecondKind() { return secondKind; }
    internal int GetCount() { return count; }
    internal StoryInfo[] GetItems() { return items; }
}

// StepTables — 3 bảng kích thước thép hình + 2 hàm tra cứu.
internal sealed class StepTables
{
    /// <summary>
    /// Column 0 is the key both lookup methods match on, and keys here rise from 80 to 600, so
    /// SelectFirstColumn lists sizes smallest first; LookupValue reads indexes up to 16, so every
    /// row must keep at least 17 entries in this order.
    /// </summary>
    internal static double[][] RowsFirst = new double[][] {
        new double[]{80,42,3.9,5.9,2.3,10.5,59,7.57,5.94,77.8,19.5,3.2,6.29,3,0.91,62,11.2},
        new double[]{100,50,4.5,6.8,2.7,12.5,75,10.6,8.34,171,34.2,4.01,12.2,4.88,1.07,78,13.3},
        new double[]{120,58,5.1,7.7,3.1,14,92,14.2,11.1,328,54.7,4.81,21.5,7.41,1.23,94,15.4},
        new double[]{140,66,5.7,8.6,3.4,15.5,109,18.2,14.3,573,81.9,5.61,35.2,10.7,1.4,108,17.4},
        new double[]{160,74,6.3,9.5,3.8,17.5,125,22.8,17.9,935,117,6.4,54.7,14.8,1.55,124,19.5},
        new double[]{180,82,6.9,10.4,4.1,19,142,27.9,21.9,1450,161,7.2,81.3,19.8,1.71,140,21.6},
        new double[]{200,90,7.5,11.3,4.5,20.5,159,33.4,26.2,2140,214,8,117,26,1.87,156,23.6},
        new double[]{220,98,8.1,12.2,4.9,22,176,39.5,31.1,3060,278,8.8,162,33.1,2.02,172,25.7},
        new double[]{240,106,8.7,13.1,5.2,24,192,46.1,36.2,4250,354,9.59,221,41.7,2.2,188,27.8},
        new double[]{260,113,9.4,14.1,5.6,26,208,53.3,41.9,5740,442,10.4,288,51,2.32,202,29.6},
        new double[]{280,119,10.1,15.2,6.1,27.5,225,61,47.9,7590,542,11.1,364,61.2,2.45,218,31.1},
        new double[]{300,125,10.8,16.2,6.5,29.5,241,69,54.2,9800,653,11.9,451,72.2,2.56,234,32.6},
        new double[]{320,131,11.5,17.3,6.9,31,258,77.7,61,12510,782,12.7,555,84.7,2.67,248,34.1},
        new double[]{340,137,12.2,18.3,7.3,33,274,86.7,68,15700,923,13.5,674,98.4,2.8,264,35.6},
        new double[]{360,143,13,19.5,7.8,35,290,97,76.1,19610,1090,14.2,818,114,2.9,278,37.2},
        new double[]{380,149,13.7,20.5,8.2,37,306,107,84,24010,1260,15,975,131,3.02,294,38.7},
        new double[]{400,155,14.4,21.6,8.6,38.5,323,118,92.4,29210,1460,15.7,1160,149,3.13,308,40.2},
        new double[]{425,163,15.3,23,9.2,41,343,132,104,36970,1740,16.7,1440,176,3.3,328,42.2},
        new double[]{450,170,16.2,24.3,9.7,43.5,363,147,115,45850,2040,17.7,1730,203,3.43,348,44},
        new double[]{475,178,17.1,25.6,10.3,45.5,384,163,128,56480,2380,18.6,2090,235,3.6,366,46},
        new double[]{500,185,18,27,10.8,48,404,179,141,68740,2750,19.6,2480,268,3.72,384,47.8},
        new double[]{550,200,19,30,11.9,52.5,445,212,166,99180,3610,21.6,3490,349,4.02,424,51.8},
        new double[]{600,215,21.6,32.4,13,57.5,485,254,199,139000,4630,23.6,4670,434,4.3,460,55.4}
    };
    /// <summary>
    /// Keys run from 80 to 600 but skip some steps, for example 250 and 280 are absent, so
    /// LookupValue finds no row for sizes 25 or 28 with Ipe.
    /// </summary>
    internal static double[][] RowsSecond = new double[][] {
        new double[]{80,46,3.8,5.2,5,10.2,59,7.64,6,80.1,20,3.24,8.49,3.69,1.05,63,12.2},
        new double[]{100,55,4.1,5.7,7,12.7,74,10.3,8.1,171,34.2,4.07,15.9,5.79,1.24,79,14.6},
        new double[]{120,64,4.4,6.3,7,13.3,93,13.2,10.4,318,53,4.9,27.7,8.65,1.45,96,16.9},
        new double[]{140,73,4.7,6.9,7,13.9,112,16.4,12.9,541,77.3,5.74,44.9,12.3,1.65,112,19.3},
        new double[]{160,82,5,7.4,9,16.4,127,20.1,15.8,869,109,6.58,68.3,16.7,1.84,129,21.7},
        new double[]{180,91,5.3,8,9,17,146,23.9,18.8,1320,146,7.42,101,22.2,2.06,145,24},
        new double[]{200,100,5.6,8.5,12,20.5,159,28.5,22.4,1940,194,8.26,142,28.5,2.24,162,26.4},
        new double[]{220,110,5.9,9.2,12,21.2,177,33.4,26.2,2770,252,9.11,205,37.3,2.48,179,29.1},
        new double[]{240,120,6.2,9.8,15,24.8,190,39.1,30.7,3890,324,9.97,284,47.3,2.6,196,31.8},
        new double[]{270,135,6.6,10.2,15,25.2,219,45.9,36.1,5790,429,11.2,420,62.2,3.02,220,35.6},
        new double[]{300,150,7.1,10.7,15,25.7,248,53.8,42.2,8360,557,12.5,604,80.5,3.35,245,39.5},
        new double[]{330,160,7.5,11.5,18,29.5,271,62.6,49.1,11770,713,13.7,788,98.5,3.55,270,42.1},
        new double[]{360,170,8,12.7,18,30.7,298,72.7,57.1,16270,904,15,1040,123,3.79,294,44.7},
        new double[]{400,180,8.6,13.5,21,34.5,331,84.5,66.3,23130,1160,16.5,1320,146,3.95,326,47.1},
        new double[]{450,190,9.4,14.6,21,35.6,378,98.8,77.6,33740,1500,18.5,1680,176,4.12,365,49.4},
        new double[]{500,200,10.2,16,21,37,426,116,90.7,48200,1930,20.4,2140,214,4.31,404,51.8},
        new double[]{550,210,11.1,17.2,24,41.2,467,134,106,67120,2440,22.3,2670,254,4.45,442,54},
        new double[]{600,220,12,19,24,43,514,156,122,92080,3070,24.3,3390,308,4.66,481,56.5}
    };
    /// <summary>
    /// Keys run from 100 to 1000 with no repeats, so First can only ever match a single row in this
    /// table.
    /// </summary>
    internal static double[][] RowsThird = new double[][] {
        new double[]{100,100,6,10,12,22,56,26,20.4,450,89.9,4.16,167,33.5,2.53,100,27.8},
        new double[]{120,120,6.5,11,12,23,74,34,26.7,864,144,5.04,318,52.9,3.06,120,33.4},
        new double[]{140,140,7,12,12,24,92,43,33.7,1510,216,5.93,550,78.5,3.58,140,38.9},
        new double[]{160,160,8,13,15,28,104,54.3,42.6,2490,311,6.78,889,111,4.05,160,44.4},
        new double[]{180,180,8.5,14,15,29,122,65.3,51.2,3830,426,7.66,1360,151,4.57,180,49.9},
        new double[]{200,200,9,15,18,33,134,78.1,61.3,5700,570,8.54,2000,200,5.07,200,55.5},
        new double[]{220,220,9.5,16,18,34,152,91,71.5,8090,736,9.43,2840,258,5.59,220,61},
        new double[]{240,240,10,17,21,38,164,106,83.2,11260,938,10.3,3920,327,6.08,240,66.6},
        new double[]{260,260,10,17.5,24,41.5,177,118,93,14920,1150,11.2,5130,395,6.58,260,72.2},
        new double[]{280,280,10.5,18,24,42,196,131,103,19270,1380,12.1,6590,471,7.09,280,77.6},
        new double[]{300,300,11,19,27,46,208,149,117,25170,1680,13,8560,571,7.58,300,83.2},
        new double[]{320,300,11.5,20.5,27,47.5,225,161,127,30820,1930,13.8,9240,616,7.57,300,83.1},
        new double[]{340,300,12,21.5,27,48.5,243,171,134,36660,2160,14.6,9690,646,7.53,300,82.9},
        new double[]{360,300,12.5,22.5,27,49.5,261,181,142,43190,2400,15.5,10140,676,7.49,300,82.7},
        new double[]{400,300,13.5,24,27,51,298,198,155,57680,2880,17.1,10820,721,7.4,300,82.3},
        new double[]{450,300,14,26,27,53,344,218,171,79890,3550,19.1,11720,781,7.33,300,81.9},
        new double[]{500,300,14.5,28,27,55,390,239,187,107200,4290,21.2,12620,842,7.27,300,81.6},
        new double[]{550,300,15,29,27,56,438,254,199,136700,4970,23.2,13080,872,7.17,300,81.1},
        new double[]{600,300,15.5,30,27,57,486,270,212,171000,5700,25.2,13530,902,7.08,300,80.7},
        new double[]{650,300,16,31,27,58,534,286,225,210600,6480,27.1,13980,932,6.99,300,80.2},
        new double[]{700,300,17,32,27,59,582,306,241,256900,7340,29,14440,963,6.87,300,79.6},
        new double[]{800,300,17.5,33,30,63,674,334,262,359100,8980,32.8,14900,994,6.68,300,78.7},
        new double[]{900,300,18.5,35,30,65,770,371,291,494100,10980,36.5,15820,1050,6.53,300,77.9},
        new double[]{1000,300,19,36,30,66,868,400,314,644700,12890,40.1,16280,1090,6.38,300,77}
    };

    internal static double[] SelectFirstColumn(SectionKind kind)
    {
        double[][] rows;
        // Same kind-to-table choice as LookupValue; both switches must stay in step or offered
        // sizes will not be found.
        switch (kind)
        {
            case SectionKind.Ipe:
                rows = RowsSecond;
                break;
            case SectionKind.Heb:
                rows = RowsThird;
                break;
            default:
                rows = RowsFirst;
                break;
        }
        // Dividing by 10.0 turns stored keys into caller sizes, for example 80 becomes 8.0 and 425
        // becomes 42.5; the result is a new array in table order.
        return rows.Select(row => row[0] / 10.0).ToArray();
    }

    internal static double LookupValue(
        SectionKind kind,
        ComponentIndex index,
        double size)
    {
        double[][] rows;
        switch (kind)
        {
            case SectionKind.Ipe: rows = RowsSecond; break;
            case SectionKind.Heb: rows = RowsThird; break;
            default: rows = RowsFirst; break;
        }
        // The size is multiplied back by 10 and matched with exact ==, so it must reproduce a
        // stored key exactly: 8.0 gives 80 and matches, while 8.05 gives 80.5 and matches nothing.
        double threshold = size * 10.0;
        switch (index)
        {
            // Each case searches the table again with First, which throws
            // InvalidOperationException when no row matches; the size is not checked before the
            // switch, so an unknown size fails here rather than returning a default.
            case ComponentIndex.Height:          return rows.First(row => row[0] == threshold)[0] / 10.0;
            // For Ipe with size 8.0 the row keyed 80 is found and column 1 holds 46, so Width
            // returns 4.6.
            case ComponentIndex.Width:           return rows.First(row => row[0] == threshold)[1] / 10.0;
            case ComponentIndex.WebThickness:    return rows.First(row => row[0] == threshold)[2] / 10.0;
            case ComponentIndex.FlangeThickness: return rows.First(row => row[0] == threshold)[3] / 10.0;
            case ComponentIndex.RootRadius:      return rows.First(row => row[0] == threshold)[4] / 10.0;
            case ComponentIndex.FlangeDepth:     return rows.First(row => row[0] == threshold)[5] / 10.0;
            case ComponentIndex.WebDepth:        return rows.First(row => row[0] == threshold)[6] / 10.0;
            // Columns 7 and 8 are divided by 100 instead of 10: for RowsFirst at key 100, Area is
            // 10.6 / 100 = 0.106 and Mass is 8.34 / 100 = 0.0834.
            case ComponentIndex.Area:            return rows.First(row => row[0] == threshold)[7] / 100.0;
            case ComponentIndex.Mass:            return rows.First(row => row[0] == threshold)[8] / 100.0;
            // Columns 9 to 14 come back as stored, with no scaling; for Heb at size 10.0, InertiaX
            // is 450.
            case ComponentIndex.InertiaX:        return rows.First(row => row[0] == threshold)[9];
            case ComponentIndex.ModulusX:        return rows.First(row => row[0] == threshold)[10];
            case ComponentIndex.GyrationX:       return rows.First(row => row[0] == threshold)[11];
            case ComponentIndex.InertiaY:        return rows.First(row => row[0] == threshold)[12];
            case ComponentIndex.ModulusY:        return rows.First(row => row[0] == threshold)[13];
            case ComponentIndex.GyrationY:       return rows.First(row => row[0] == threshold)[14];
            // Columns 15 and 16 return to the divide-by-10 scale used for the first seven columns.
            case ComponentIndex.AuxWidth:        return rows.First(row => row[0] == threshold)[15] / 10.0;
            case ComponentIndex.AuxValue:        return rows.First(row => row[0] == threshold)[16] / 10.0;
            // An index without a case returns 0.0 without touching the table, so even a size that
            // has no row gives 0.0 here.
            default: return 0.0;
        }
    }
}
