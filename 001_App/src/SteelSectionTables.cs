/*
 * Holds two fixed tables of seventeen-column numeric rows and reads single entries from them for a
 * section kind, with UPN reading SectionTableA and UPE reading SectionTableB. GetScaledFirstColumn
 * lists a table's first column divided by 10, and GetValue takes one of those scaled values back,
 * multiplies it by 10 and finds the row whose first column equals it. From that row it returns the
 * column picked by the axis, scaled by 10, by 100 or not at all. The tables are static and
 * writable, so a change made through either field is seen by every later lookup.
 */
using System.Linq;

/// <summary>
/// Both methods rely on the first column being unique within each table, so that a lookup key names
/// exactly one row.
/// </summary>
internal sealed class SteelSectionTables
{
	/// <summary>
	/// Nineteen rows of seventeen values each, with the first column rising from 50 to 400; read
	/// for UPN and for any kind not handled by the switches.
	/// </summary>
	internal static double[][] SectionTableA = new double[19][]
	{
		new double[17]
		{
			50.0, 38.0, 5.0, 7.0, 3.5, 15.0, 20.0, 7.12, 5.59, 26.4,
			10.6, 1.92, 9.12, 3.75, 1.13, 1.37, 2.47
		},
		new double[17]
		{
			60.0, 30.0, 6.0, 6.0, 3.0, 12.5, 35.0, 6.46, 5.07, 31.6,
			10.5, 2.21, 4.51, 2.16, 0.84, 0.91, 1.5
		},
		new double[17]
		{
			65.0, 42.0, 5.5, 7.5, 4.0, 16.0, 33.0, 9.03, 7.09, 57.5,
			17.7, 2.52, 14.1, 5.07, 1.25, 1.42, 2.6
		},
		new double[17]
		{
			80.0, 45.0, 6.0, 8.0, 4.0, 17.0, 47.0, 11.0, 8.64, 106.0,
			26.5, 3.1, 19.4, 6.36, 1.33, 1.45, 2.67
		},
		new double[17]
		{
			100.0, 50.0, 6.0, 8.5, 4.5, 18.0, 64.0, 13.5, 10.6, 206.0,
			41.2, 3.91, 29.3, 8.49, 1.47, 1.55, 2.93
		},
		new double[17]
		{
			120.0, 55.0, 7.0, 9.0, 4.5, 19.0, 82.0, 17.0, 13.4, 364.0,
			60.7, 4.62, 43.2, 11.1, 1.59, 1.6, 3.03
		},
		new double[17]
		{
			140.0, 60.0, 7.0, 10.0, 5.0, 21.0, 97.0, 20.4, 16.0, 605.0,
			86.4, 5.45, 62.7, 14.8, 1.75, 1.75, 3.37
		},
		new double[17]
		{
			160.0, 65.0, 7.5, 10.5, 5.5, 22.5, 116.0, 24.0, 18.8, 925.0,
			116.0, 6.21, 85.3, 18.3, 1.89, 1.84, 3.56
		},
		new double[17]
		{
			180.0, 70.0, 8.0, 11.0, 5.5, 23.5, 133.0, 28.0, 22.0, 1350.0,
			150.0, 6.95, 114.0, 22.4, 2.02, 1.92, 3.75
		},
		new double[17]
		{
			200.0, 75.0, 8.5, 11.5, 6.0, 24.5, 151.0, 32.2, 25.3, 1910.0,
			191.0, 7.7, 148.0, 27.0, 2.14, 2.01, 3.94
		},
		new double[17]
		{
			220.0, 80.0, 9.0, 12.5, 6.5, 26.5, 166.0, 37.4, 29.4, 2690.0,
			245.0, 8.48, 197.0, 33.6, 2.3, 2.14, 4.2
		},
		new double[17]
		{
			240.0, 85.0, 9.5, 13.0, 6.5, 28.0, 185.0, 42.3, 33.2, 3600.0,
			300.0, 9.22, 248.0, 39.6, 2.42, 2.23, 4.39
		},
		new double[17]
		{
			260.0, 90.0, 10.0, 14.0, 7.0, 30.0, 201.0, 48.3, 37.9, 4820.0,
			371.0, 9.99, 317.0, 47.7, 2.56, 2.36, 4.66
		},
		new double[17]
		{
			280.0, 95.0, 10.0, 15.0, 7.5, 32.0, 216.0, 53.3, 41.8, 6280.0,
			448.0, 10.9, 399.0, 57.2, 2.74, 2.53, 5.02
		},
		new double[17]
		{
			300.0, 100.0, 10.0, 16.0, 8.0, 34.0, 232.0, 58.8, 46.2, 8030.0,
			535.0, 11.7, 495.0, 67.8, 2.9, 2.7, 5.41
		},
		new double[17]
		{
			320.0, 100.0, 14.0, 17.5, 8.75, 37.0, 247.0, 75.8, 59.5, 10870.0,
			679.0, 12.1, 597.0, 80.6, 2.81, 2.6, 4.82
		},
		new double[17]
		{
			350.0, 100.0, 14.0, 16.0, 8.0, 34.0, 283.0, 77.3, 60.6, 12840.0,
			734.0, 12.9, 570.0, 75.0, 2.72, 2.4, 4.45
		},
		new double[17]
		{
			380.0, 102.0, 13.5, 16.0, 8.0, 33.5, 313.0, 80.4, 63.1, 15760.0,
			829.0, 14.0, 615.0, 78.7, 2.77, 2.38, 4.58
		},
		new double[17]
		{
			400.0, 110.0, 14.0, 18.0, 9.0, 38.0, 325.0, 91.5, 71.8, 20350.0,
			1020.0, 14.9, 846.0, 102.0, 3.04, 2.65, 5.11
		}
	};

	/// <summary>
	/// Fourteen rows of seventeen values each, with the first column rising from 80 to 400; read
	/// only for UPE.
	/// </summary>
	internal static double[][] SectionTableB = new double[14][]
	{
		new double[17]
		{
			80.0, 50.0, 4.0, 7.0, 4.0, 17.0, 47.0, 11.0, 8.64, 106.0,
			26.5, 3.1, 19.4, 6.36, 1.33, 1.45, 2.67
		},
		new double[17]
		{
			100.0, 55.0, 4.5, 7.5, 4.5, 18.0, 64.0, 13.5, 10.6, 206.0,
			41.2, 3.91, 29.3, 8.49, 1.47, 1.55, 2.93
		},
		new double[17]
		{
			120.0, 60.0, 5.0, 8.0, 4.5, 19.0, 82.0, 17.0, 13.4, 364.0,
			60.7, 4.62, 43.2, 11.1, 1.59, 1.6, 3.03
		},
		new double[17]
		{
			140.0, 65.0, 5.0, 9.0, 5.0, 21.0, 97.0, 20.4, 16.0, 605.0,
			86.4, 5.45, 62.7, 14.8, 1.75, 1.75, 3.37
		},
		new double[17]
		{
			160.0, 70.0, 5.5, 9.5, 5.5, 22.5, 116.0, 24.0, 18.8, 925.0,
			116.0, 6.21, 85.3, 18.3, 1.89, 1.84, 3.56
		},
		new double[17]
		{
			180.0, 75.0, 5.5, 10.5, 5.5, 23.5, 133.0, 28.0, 22.0, 1350.0,
			150.0, 6.95, 114.0, 22.4, 2.02, 1.92, 3.75
		},
		new double[17]
		{
			200.0, 80.0, 6.0, 11.0, 6.0, 24.5, 151.0, 32.2, 25.3, 1910.0,
			191.0, 7.7, 148.0, 27.0, 2.14, 2.01, 3.94
		},
		new double[17]
		{
			220.0, 85.0, 6.5, 12.0, 6.5, 26.5, 166.0, 37.4, 29.4, 2690.0,
			245.0, 8.48, 197.0, 33.6, 2.3, 2.14, 4.2
		},
		new double[17]
		{
			240.0, 90.0, 7.0, 12.5, 6.5, 28.0, 185.0, 42.3, 33.2, 3600.0,
			300.0, 9.22, 248.0, 39.6, 2.42, 2.23, 4.39
		},
		new double[17]
		{
			270.0, 95.0, 7.5, 13.5, 7.5, 32.0, 216.0, 53.3, 41.8, 6280.0,
			448.0, 10.9, 399.0, 57.2, 2.74, 2.53, 5.02
		},
		new double[17]
		{
			300.0, 100.0, 9.5, 15.0, 8.0, 34.0, 232.0, 58.8, 46.2, 8030.0,
			535.0, 11.7, 495.0, 67.8, 2.9, 2.7, 5.41
		},
		new double[17]
		{
			330.0, 105.0, 11.0, 16.0, 8.75, 37.0, 247.0, 75.8, 59.5, 10870.0,
			679.0, 12.1, 597.0, 80.6, 2.81, 2.6, 4.82
		},
		new double[17]
		{
			360.0, 110.0, 12.0, 17.0, 8.0, 34.0, 283.0, 77.3, 60.6, 12840.0,
			734.0, 12.9, 570.0, 75.0, 2.72, 2.4, 4.45
		},
		new double[17]
		{
			400.0, 115.0, 13.5, 18.0, 9.0, 38.0, 325.0, 91.5, 71.8, 20350.0,
			1020.0, 14.9, 846.0, 102.0, 3.04, 2.65, 5.11
		}
	};

	/// <summary>
	/// The returned values are the keys GetValue accepts, in table order, for example 5.0, 6.0, 6.5
	/// and so on for UPN.
	/// </summary>
	internal static double[] GetScaledFirstColumn(SectionKind kind)
	{
		// Starts with SectionTableA so that a kind with no case still has a table to read.
		double[][] array = SectionTableA;
		switch (kind)
		{
		case SectionKind.UPN:
			array = SectionTableA;
			break;
		case SectionKind.UPE:
			array = SectionTableB;
			break;
		}
		// Dividing by 10 gives exact results for every first-column value shown, so for instance
		// 65.0 becomes 6.5 and 6.5 * 10 in GetValue gives 65.0 again.
		return (from i in array
			select i[0] / 10.0).ToArray();
	}

	/// <summary>
	/// Takes a key from GetScaledFirstColumn and returns one scaled column of the matching row; a
	/// key with no exact match makes First throw InvalidOperationException, because the comparison
	/// uses ==.
	/// </summary>
	internal static double GetValue(SectionKind kind, Axis axis, double value)
	{
		// Copies the parameter into a local that each case's lambda captures.
		double targetValue = value;
		double[][] array = SectionTableA;
		switch (kind)
		{
		case SectionKind.UPN:
			array = SectionTableA;
			break;
		case SectionKind.UPE:
			array = SectionTableB;
			break;
		}
		// Axis H through D read columns 0 to 6 divided by 10, Area and Weight read columns 7 and 8
		// divided by 100, and Ix through Ym read columns 9 to 16 unchanged.
		switch (axis)
		{
		case Axis.H:
			// For example, UPN with value 20.0 looks for 200.0, finds that row and returns 200.0 /
			// 10 = 20.0, which echoes the key.
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[0] / 10.0;
		case Axis.B:
			// For example, the key 20.0 gives 75.0 / 10 = 7.5 from SectionTableA, and 80.0 / 10 =
			// 8.0 from SectionTableB.
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[1] / 10.0;
		case Axis.Tw:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[2] / 10.0;
		case Axis.Tf:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[3] / 10.0;
		case Axis.R:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[4] / 10.0;
		case Axis.C:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[5] / 10.0;
		case Axis.D:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[6] / 10.0;
		case Axis.Area:
			// For example, the UPN key 10.0 finds the row that starts with 100.0 and returns 13.5
			// / 100 = 0.135.
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[7] / 100.0;
		case Axis.Weight:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[8] / 100.0;
		case Axis.Ix:
			// Columns from here on are returned as stored; the UPN key 10.0 gives 206.0 here.
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[9];
		case Axis.Wx:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[10];
		case Axis.Rx:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[11];
		case Axis.Iy:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[12];
		case Axis.Wy:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[13];
		case Axis.Ry:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[14];
		case Axis.E:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[15];
		case Axis.Ym:
			return array.Where<double[]>((double[] p) => p[0] == targetValue * 10.0).First<double[]>()[16];
		// An axis with no case returns 0.0 without searching the table, so a missing key is not
		// reported for that axis.
		default:
			return 0.0;
		}
	}
}
