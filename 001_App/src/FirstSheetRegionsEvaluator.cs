/*
 * Evaluates to the region list of the child page held by the source marker's item with the
 * smallest count, or to an empty BodySet array when the marker has no items; evaluation always
 * reports success.
 */
using System;
using System.Linq;

[Serializable]
sealed class FirstSheetRegionsEvaluator : ValueSourceBase {
	protected readonly SpecialMarker Source;

	internal FirstSheetRegionsEvaluator(CalcerNode dd, CalcerKey slave, SpecialMarker representer) : base(dd, slave, false, StringDecoder.GetString(994725065)) {
		this.Source = representer;
	}

	internal override bool TryEvaluate(Dialogs.ICalcerHost dd, out object? result) {
		Dialogs.ICalcerHost bpo = null;

		if (dd is ValuePair bp) {
			bpo = bp.First();
			bp.Second();
		}

		// OrderBy is stable, so among equal counts the first item in Source order wins.
		var d = Source.Items.OrderBy(x => x.GetValue(ValueHolder2.CountKey)).FirstOrDefault();

		if (d is not null) {
			NamedItem3 m = d.GetValue(ValueHolder2.ChildPagesKey);

			new ValuePair(bpo, m);

			result = m.GetValue(NamedItem3.RegionList);
			return true;
		}

		result = System.Array.Empty<Dialogs.BodySet>();
		return true;
	}
}
