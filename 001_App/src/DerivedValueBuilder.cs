using System;
using Dialogs;

/// <summary>
/// The value source of a material's footer column (ConvertedValue.FooterColumn, read-only, in the
/// unit of the modulus of elasticity): the shear modulus G = E / (2 (1 + v)), from the material's
/// modulus of elasticity (StatusColumn) and Poisson's ratio (ActionColumn), as the model reader
/// gets it beside E, v and the thermal coefficient (GetMPIsotropic).
/// </summary>
[Serializable]
internal sealed class DerivedValueBuilder : ValueSourceBase
{
    internal DerivedValueBuilder(CalcerNode slot, CalcerKey key) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // Without both values there is nothing to derive.
        if (!host.TryGetValue2(ConvertedValue.StatusColumn, out object modulus) || !host.TryGetValue2(ConvertedValue.ActionColumn, out object poisson))
        {
            result = null;
            return false;
        }
        result = Convert.ToDouble(modulus) / (2d * (1d + Convert.ToDouble(poisson)));
        return true;
    }
}
