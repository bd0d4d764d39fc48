/*
 * Holds a named circular cross-section: its diameter, a Dimension stored as its material, and an
 * area computed from the diameter on each call.
 */
using System;

internal sealed class CircleSection
{
	private string name;

	private double diameter;

	private Dimension material;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public CircleSection(string name, double diameter, Dimension material)
	{
		Name = name;
		this.diameter = diameter;
		this.material = material;
	}

	public double GetDiameter()
	{
		return diameter;
	}

	public void SetDiameter(double value)
	{
		diameter = value;
	}

	public double GetArea()
	{
		// The area is πd²/4 rounded to four decimals, so a diameter of 2 gives 3.1416.
		return Math.Round(Math.PI * diameter * diameter / 4.0, 4);
	}

	internal Dimension GetMaterial()
	{
		return material;
	}

	internal void SetMaterial(Dimension value)
	{
		material = value;
	}
}
