/*
 * Holds a name, a kind, start and end values, two context objects and six numeric quantities, all
 * set once by the constructor.
 */
using System;

[Serializable]
internal sealed class ValuationInputs
{
	internal ArgumentInfo Context;

	internal string Name;
	internal string Kind;

	internal double Start;
	internal double End;

	internal BinderContext Bounds;

	internal double Length;
	internal double Volume;
	internal double Price;
	internal double Depth;
	internal double Height;
	internal double Factor;

	public ValuationInputs(
		string name, string kind, double start, double end, BinderContext bounds, double length, double volume,
		double price, double depth, double height, double factor)
		: base()
	{
		Name = name;
		// Two particular kind strings are each replaced by another decoded string before being
		// stored; any other kind is kept as given.
		if (kind == StringDecoder.GetString(994619588))
		{
			kind = StringDecoder.GetString(994619604);
		}
		if (kind == StringDecoder.GetString(994619623))
		{
			kind = StringDecoder.GetString(994619638);
		}
		Kind = kind;
		Start = start;
		End = end;
		Bounds = bounds;
		Length = length;
		Volume = volume;
		Price = price;
		Depth = depth;
		Height = height;
		Factor = factor;
	}
}
