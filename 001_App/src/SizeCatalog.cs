/*
 * Maps rebar and circle-section diameters, and operator and dimension values, onto names taken
 * from two tables of (value, name) pairs. Rebars snap to the nearest sizeTable entry. Circle
 * sections need an exact match after rounding to four decimals, and an unmatched diameter is
 * stored in CustomSizes so later calls with the same value reuse it. Dimension values follow the
 * same pattern with sectionSizeTable and CustomSections. Returned areas are recomputed from the
 * chosen diameter as πd²/4 rather than taken from the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

internal sealed class SizeCatalog
{
	/// <summary>
	/// Static, so all instances share it; it is created on first use by ResolveSectionName and
	/// invokes a Math member chosen by a decoded name, passing the value and the constant 4.
	/// </summary>
	private static CallSite<Func<CallSite, Type, object, int, object>> mathCallSite;

	private double minSize;

	private double maxSize;

	private ValueTuple<double, string>[] sizeTable;

	private ValueTuple<double, string>[] sectionSizeTable;

	/// <summary>
	/// Each entry holds the rounded diameter, its formatted name and its area rounded to four
	/// decimals.
	/// </summary>
	internal List<ValueTuple<double, string, double>> CustomSizes;

	internal List<ValueTuple<double, string, Dimension>> CustomSections;

	public SizeCatalog(double minSize, double maxSize, ValueTuple<double, string>[] sizeTable, ValueTuple<double, string>[] sectionSizeTable)
	{
		this.minSize = minSize;
		this.maxSize = maxSize;
		this.sizeTable = sizeTable;
		this.sectionSizeTable = sectionSizeTable;
		CustomSizes = new List<ValueTuple<double, string, double>>();
		CustomSections = new List<ValueTuple<double, string, Dimension>>();
	}

	/// <summary>
	/// The area comes from the snapped table diameter, not from the rebar's own area, and is then
	/// rounded to seven decimals.
	/// </summary>
	internal double ComputeArea(Rebar rebar)
	{
		return Math.Round(FindNearestStandard(rebar.GetName(), rebar.GetDiameter(), rebar.GetArea()).Item3, 7);
	}

	internal double ComputeArea(CircleSection section)
	{
		return Math.Round(MatchOrAddSize(section.GetDiameter(), section.GetArea()).Item3, 7);
	}

	internal string GetName(Rebar rebar)
	{
		return FindNearestStandard(rebar.GetName(), rebar.GetDiameter(), rebar.GetArea()).Item1;
	}

	internal string GetName(CircleSection section)
	{
		return MatchOrAddSize(section.GetDiameter(), section.GetArea()).Item1;
	}

	internal string ResolveAltName(OperatorKind kind)
	{
		// With no usable table (null, or the dnc check fails), the operator's own name is used.
		if (sectionSizeTable == null || !CollectionHelpers.dnc<ValueTuple<double, string>>(sectionSizeTable))
		{
			return kind.ReadName();
		}
		if (sectionSizeTable.Where((ValueTuple<double, string> x) => x.Item2 == kind.ReadName()).Any())
		{
			return kind.ReadName();
		}
		// If GetValue throws, the difference base stays 0, so the smallest tabled size is chosen.
		double itemDiff = 0.0;
		try
		{
			itemDiff = kind.GetValue(Dimension.YieldStress);
		}
		catch
		{
		}
		// Chooses the entry whose value is closest to itemDiff; on a tie, the earlier table entry
		// wins because OrderBy is stable. For values 10 and 20 and itemDiff 14, the differences
		// are 4 and 6, so the name paired with 10 is returned.
		return sectionSizeTable.Select((ValueTuple<double, string> x) => new ValueTuple<double, ValueTuple<double, string>>(Math.Abs(x.Item1 - itemDiff), x)).OrderBy((ValueTuple<double, ValueTuple<double, string>> x) => x.Item1).First()
			.Item2.Item2;
	}

	internal string ResolveSectionName(Dimension dimension)
	{
		if (mathCallSite == null)
		{
			mathCallSite = CallSite<Func<CallSite, Type, object, int, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994775727), null, typeof(SizeCatalog), new CSharpArgumentInfo[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
			}));
		}
		dynamic size = mathCallSite.Target(mathCallSite, typeof(Math), dimension.GetValue(Dimension.YieldStress), 4);
		// The dynamic result is converted to double and then compared exactly with table values,
		// so only values equal after this call will match.
		double num = size;
		if (sectionSizeTable != null && sectionSizeTable.Any((ValueTuple<double, string> x) => x.Item1 == num))
		{
			return sectionSizeTable.Where((ValueTuple<double, string> x) => x.Item1 == num).First()
				.Item2;
		}
		if (CustomSections.Any((ValueTuple<double, string, Dimension> x) => x.Item1 == num))
		{
			return CustomSections.Where((ValueTuple<double, string, Dimension> x) => x.Item1 == num).First()
				.Item2;
		}
		// A new value is remembered with the prefixed name of this dimension, so later dimensions
		// with the same value get that first name.
		CustomSections.Add(new ValueTuple<double, string, Dimension>(num, WithPrefix(dimension.ReadName()), dimension));
		return WithPrefix(dimension.ReadName());
	}

	internal ValueTuple<string, double, double> FindNearestStandard(string name, double diameter, double area)
	{
		double num = diameter;
		// Without a usable table, the inputs are returned unchanged, including the caller's area.
		if (sizeTable == null || !CollectionHelpers.dnc<ValueTuple<double, string>>(sizeTable))
		{
			return new ValueTuple<string, double, double>(name, num, area);
		}
		// Snaps to the nearest table diameter by absolute difference, e.g. table 8, 10, 12 and
		// diameter 9.2 give differences 1.2, 0.8 and 2.8, so 10 is chosen.
		ValueTuple<double, string> valueTuple = sizeTable.Select((ValueTuple<double, string> r) => new ValueTuple<double, ValueTuple<double, string>>(Math.Abs(r.Item1 - num), r)).OrderBy((ValueTuple<double, ValueTuple<double, string>> s) => s.Item1).FirstOrDefault().Item2;
		// Area is π·d²/4 of the chosen diameter, about 78.54 for d = 10.
		return new ValueTuple<string, double, double>(valueTuple.Item2, valueTuple.Item1, 3.141592653589793 * valueTuple.Item1 * valueTuple.Item1 / 4.0);
	}

	internal ValueTuple<string, double, double> MatchOrAddSize(double diameter, double area)
	{
		double num = diameter;
		// Rounding to four decimals before the exact comparisons lets values such as 12.00001
		// match a table entry of 12.
		num = Math.Round(num, 4);
		if (sizeTable != null && sizeTable.Any((ValueTuple<double, string> x) => x.Item1 == num))
		{
			ValueTuple<double, string> valueTuple = sizeTable.Where((ValueTuple<double, string> x) => x.Item1 == num).First();
			string item = valueTuple.Item2;
			double item2 = valueTuple.Item1;
			return new ValueTuple<string, double, double>(item, item2, Math.Round(3.141592653589793 * valueTuple.Item1 * valueTuple.Item1 / 4.0, 4));
		}
		if (CustomSizes.Any((ValueTuple<double, string, double> x) => x.Item1 == num))
		{
			ValueTuple<double, string, double> valueTuple2 = CustomSizes.Where((ValueTuple<double, string, double> x) => x.Item1 == num).First();
			double item3 = valueTuple2.Item1;
			// The name is regenerated by FormatSize rather than read from the stored entry; both
			// come from the same rounded value.
			return new ValueTuple<string, double, double>(FormatSize(num), item3, Math.Round(3.141592653589793 * valueTuple2.Item1 * valueTuple2.Item1 / 4.0, 4));
		}
		// A first-seen diameter is recorded, so every later call with it takes the branch above.
		CustomSizes.Add(new ValueTuple<double, string, double>(num, FormatSize(num), Math.Round(3.141592653589793 * num * num / 4.0, 4)));
		return new ValueTuple<string, double, double>(FormatSize(num), num, Math.Round(3.141592653589793 * num * num / 4.0, 4));
	}

	private string FormatSize(double element)
	{
		// The value is multiplied by 10 and formatted with the current culture, then a decoded
		// suffix is appended; 2.5 becomes "25" followed by that suffix.
		return (element * 10.0).ToString() + StringDecoder.GetString(995060088);
	}

	internal static string WithPrefix(string name) => StringDecoder.GetString(995060080) + name;

	internal double GetMinSize()
	{
		return minSize;
	}

	internal void SetMinSize(double value)
	{
		minSize = value;
	}

	internal double GetMaxSize()
	{
		return maxSize;
	}

	internal void SetMaxSize(double value)
	{
		maxSize = value;
	}

	internal ValueTuple<double, string>[] GetSizeTable()
	{
		return sizeTable;
	}

	internal void SetSizeTable(ValueTuple<double, string>[] value)
	{
		sizeTable = value;
	}
}
