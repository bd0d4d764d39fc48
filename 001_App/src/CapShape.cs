/*
 * Holds a profile item with four dimensions plus deck and end styles, and derives its extent from
 * bw and tf.
 */
using System.Drawing;

internal sealed class CapShape : ProfileItem
{
	private double tb;

	private double tf;

	private double tw;

	private double bw;

	private DeckKindValue deckKind;

	private EndStyleType endStyle;

	public CapShape(double value, string name, double x, double y, double z, Color color, double tb, double tf, double tw, double bw, DeckKindValue deckKind, EndStyleType endStyle)
		: base(value, name, x, y, z, color)
	{
		this.tb = tb;
		this.tf = tf;
		this.tw = tw;
		this.bw = bw;
		this.deckKind = deckKind;
		this.endStyle = endStyle;
	}

	/// <summary>
	/// A doubled end style doubles bw first: with bw 10 and tf 2 this gives 20*4+2*3 = 86,
	/// otherwise 46; the second value is always 0.
	/// </summary>
	protected override (double, double) GetExtents()
	{
		double width = bw;
		if (endStyle.Kind == StyleKind.Doubled)
		{
			width *= 2.0;
		}
		double flange = tf;
		return (width * 4.0 + flange * 3.0, 0.0);
	}
}
