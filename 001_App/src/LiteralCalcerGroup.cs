/*
 * Creates a new LiteralCalcer in this group, places it between the items matching IsPreceding and
 * IsFollowing for a reference, then renumbers order slots and forces values to rise strictly.
 */
using Dialogs;
using System.Collections.Generic;
using System.Linq;
internal sealed partial class LiteralCalcerGroup : CalcItemBase
{
	internal LiteralCalcer CreateChild( LiteralCalcer reference )
	{
		FilterState context = new FilterState();
		context.Reference = reference;
		// Without a reference, a calcer is made only for an empty group; otherwise null is
		// returned.
		if( context.Reference == null )
		{
			if( Items.Count() == 0 )
				return new LiteralCalcer( Items, GetCalcerProvider(), this);
			return null;
		}
		LiteralCalcer[] items = Items.Where( context.IsPreceding).OrderBy( new System.Func< LiteralCalcer, int >(DelegateCache.Selectors.ReadingSlot)).ToArray();
		var parent = new LiteralCalcer( Items, GetCalcerProvider(), this);
		var newgroupheads = Items.Where( context.IsFollowing).OrderBy( y => y.ReadOrder()).ToArray();
		IEnumerable<LiteralCalcer> v = items.Concat( new LiteralCalcer[] { parent }).Concat( newgroupheads);
		int head = 0, ord = 0;
		foreach(var i in v)
		{
			i.SetCalcerLiteral( LiteralCalcer.OrderProperty, false, head++);
			// Values must rise strictly, so 3,3,2 becomes 3,4,5, and a leading 0 becomes 1.
			if( i.ReadValueAsInt() <= ord)
				i.SetCalcerLiteral( LiteralCalcer.ValueProperty, false, ord + 1);
			ord = i.ReadValueAsInt();
		}
		return parent;
	}
}
