/*
 * Builds a sampled curve for a calcer node, returned as a list of [t, value] pairs. TryEvaluate
 * reads eight values from the measure set through a ValuePair and stops with false and a null
 * result at the first missing key. It then picks corner periods and factors from the slot's
 * category and the rate, and samples a piecewise function from 0 to 5. The measure set is fixed at
 * construction and is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class CurveBuilder : CalcerNode
{
    /// <summary>
    /// Supplies the lookup keys and, through GetModel, the current selection index used during
    /// evaluation.
    /// </summary>
    private SensitivityMeasureSet measureSet;

    internal CurveBuilder(CalcerModel model, CalcerParent parent, SensitivityMeasureSet set)
        : base(model, parent, false, StringDecoder.GetString(994725065))

    {
        measureSet = set;
    }

    internal override bool TryEvaluate(ICalcerHost k, out object o)

    {
        ICalcerHost source;

        // A ValuePair input gives its first element as the data source; any other host is replaced
        // by an empty data source.
        if (k is ValuePair pair)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        ValuePair data = new ValuePair(source, measureSet);

        // Each of the eight lookups below returns false with a null result when its key is
        // missing, so the curve is built only when every key is present.
        if (!data.TryGetValue(SensitivityMeasureSet.RateKey, out object rateValue))

        {
            o = null;

            return false;
        }

        // The dynamic casts resolve the conversion at run time, so a stored value of a type that
        // cannot convert throws instead of returning false.
        double rate = (dynamic)rateValue;

        if (!data.TryGetValue(SensitivityMeasureSet.ScaleKey, out object scaleValue))

        {
            o = null;

            return false;
        }

        double damping = (dynamic)scaleValue;

        // The scale value is treated as a percentage, so 5 becomes 0.05.
        damping /= 100.0;

        if (!data.TryGetValue(SensitivityMeasureSet.InfoKey, out object infoValue))

        {
            o = null;

            return false;
        }

        ChoiceValue choice = (dynamic)infoValue;

        if (!data.TryGetValue(SensitivityMeasureSet.SlotKey, out object slotValue))

        {
            o = null;

            return false;
        }

        ItemSlot slot = (dynamic)slotValue;

        if (!data.TryGetValue(SensitivityMeasureSet.DetailsKey, out object detailsValue))

        {
            o = null;

            return false;
        }

        BucketItem details = (dynamic)detailsValue;

        if (!data.TryGetValue(SensitivityMeasureSet.FlagKey, out object flagValue))

        {
            o = null;

            return false;
        }

        bool flag = (dynamic)flagValue;

        if (!data.TryGetValue(SensitivityMeasureSet.ValueKey, out object extraValue))

        {
            o = null;

            return false;
        }

        double extra = (dynamic)extraValue;

        if (!data.TryGetValue(SensitivityMeasureSet.ModifierKey, out object modifierValue))

        {
            o = null;

            return false;
        }

        Coordinate2 modifier = (dynamic)modifierValue;

        details.Prepare();

        int targetId = measureSet.GetModel().Selection.GetIndex();

        CadItem.GetAll().Where(c => c.GetId() == targetId).First();

        double periodB = 0;

        double periodC = 0;

        double peak = 0;

        double baseFactor = 0;

        // Sets the corner periods and the peak and base factors. Only category D gives different
        // values for rate below 0.3 (2.25, 1.30) and for rate at or above 0.3 (1.75, 1.10). A
        // category not listed leaves all four at zero. The t=0 point is then 0/0 = NaN, and every
        // later point is zero.
        switch (slot.Category)

        {
            case ItemCategory.A:
                periodB = 0.1;

                periodC = 0.4;

                if (rate < 0.3)

                {
                    peak = 1.5;

                    baseFactor = 1.0;
                }
                else

                {
                    peak = 1.5;

                    baseFactor = 1.0;
                }

                break;
            case ItemCategory.B:
                periodB = 0.1;

                periodC = 0.5;

                if (rate < 0.3)

                {
                    peak = 1.5;

                    baseFactor = 1.0;
                }
                else

                {
                    peak = 1.5;

                    baseFactor = 1.0;
                }

                break;
            case ItemCategory.C:
                periodB = 0.15;

                periodC = 0.7;

                if (rate < 0.3)

                {
                    peak = 1.75;

                    baseFactor = 1.10;
                }
                else

                {
                    peak = 1.75;

                    baseFactor = 1.10;
                }

                break;
            case ItemCategory.D:
                periodB = 0.15;

                periodC = 1.0;

                if (rate < 0.3)

                {
                    peak = 2.25;

                    baseFactor = 1.30;
                }
                else

                {
                    peak = 1.75;

                    baseFactor = 1.10;
                }

                break;
        }

        var curve = new List<double[]>();

        // Steps t by 0.02 from 0 while t stays at or below 5. The step is added in floating point,
        // so whether t=5 itself is sampled depends on rounding.
        for (double t = 0; t <= 5; t = t + 0.02)

        {
            double spectral = 0;

            // Three segments that meet at peak+1: a linear rise from baseFactor at t=0 to peak+1
            // at periodB, a plateau until periodC, then decay as periodC/t. Example for category D
            // with rate 0.2: at t=0.1 the value is 1.30 + 1.95*(0.1/0.15) = 2.60, and at t=2 it is
            // 3.25*(1.0/2) = 1.625.
            if (t < periodB)

            {
                spectral = baseFactor + (peak - baseFactor + 1) * (t / periodB);
            }
            else if (t < periodC)

            {
                spectral = peak + 1;
            }
            else

            {
                spectral = (peak + 1) * (periodC / t);
            }

            double amplification = 0;

            // The multiplier is 1 up to periodC, rises linearly to 1.7 at t=4 when rate is at
            // least 0.3 (1.4 when rate is below 0.3), and then stays there.
            if (rate >= 0.3)

            {
                if (t < periodC)

                {
                    amplification = 1;
                }
                else if (t < 4)

                {
                    amplification = 0.7 * (t - periodC) / (4 - periodC) + 1;
                }
                else

                {
                    amplification = 1.7;
                }
            }

            else

            {
                if (t < periodC)

                {
                    amplification = 1;
                }
                else if (t < 4)

                {
                    amplification = 0.4 * (t - periodC) / (4 - periodC) + 1;
                }
                else

                {
                    amplification = 1.4;
                }
            }

            // Continuing the D example at t=2: the multiplier is 0.4*(2-1)/(4-1)+1 ≈ 1.133, so
            // value ≈ 1.625*1.133 ≈ 1.84.
            double value = spectral * amplification;

            curve.Add(new double[] { t, value });
        }

        // Each entry is a two-element array with time first and value second.
        o = curve;

        return true;
    }
}
