/*
 * Computes a seismic coefficient C = A·B·I/R for a building from a design spectrum. TryEvaluate
 * reads eight inputs from the measure set, joined with any flags from a ValuePair host. It derives
 * a fundamental period T from height, structural system and infill, then bounds T by the user's
 * period. It picks spectral shape values from the soil category and multiplies the spectral
 * amplification by a long-period factor N. CalculationFault is a serializable ValueBox built from
 * a resource key.
 */
using System;
using Dialogs;

/// <summary>
/// Seismic coefficient function based on the design spectrum.
/// </summary>
[Serializable]
internal sealed class Eima2016Spectrum : CustomSpectrum {

  /// <summary>
  /// Source of every input; its owner's context is also refreshed during each evaluation that gets
  /// past input reading.
  /// </summary>
  private SensitivityMeasureSet measures;

  /// <summary>
  /// Constructs a new seismic coefficient function.
  /// </summary>
  /// <param name="_building">the building parameters</param>
  /// <param name="_earthquake">the earthquake demand parameters</param>
  /// <param name="_measures">the measures to read the inputs from</param>
  internal Eima2016Spectrum(Building _building, Earthquake _earthquake, SensitivityMeasureSet _measures) : base(_building, _earthquake, false, StringDecoder.GetString(994725065)) {
    measures = _measures;
  }

  internal override bool TryEvaluate(ICalcerHost o1, out object r) {

    // Only the first element of a ValuePair host is used as flags; any other host gets an empty
    // source in its place.
    var flags = o1 is ValuePair bp ? bp.First() : new EmptyDataSource(new ICalcerHost[] { });
    var dp = new ValuePair(flags, measures);

    // Each lookup returns false with r = null at the first missing input, so nothing after it
    // runs, including the context refresh.
    if (!dp.TryGetValue(SensitivityMeasureSet.ShiftDescriptor, out object accel)) {
      r = null; return false;
    }
    // The (dynamic) casts convert at run time, so a stored value of an incompatible type throws
    // instead of returning false.
    double _A = (dynamic)accel;

    if (!dp.TryGetValue(SensitivityMeasureSet.ScaleKey, out object height)) {
      r = null; return false;
    }
    double _H = (dynamic)height;
    // Height is divided by 100 before the period formulas, e.g. 1500 becomes 15.
    _H /= 100.0;

    if (!dp.TryGetValue(SensitivityMeasureSet.InfoKey, out object info)) {
      r = null; return false;
    }
    ChoiceValue _importance = (dynamic)info;

    if (!dp.TryGetValue(SensitivityMeasureSet.MaturityDescriptor, out object slot)) {
      r = null; return false;
    }
    ItemSlot _soil = (dynamic)slot;

    if (!dp.TryGetValue(SensitivityMeasureSet.BucketDescriptor, out object details)) {
      r = null; return false;
    }
    BucketItem _system = (dynamic)details;

    if (!dp.TryGetValue(SensitivityMeasureSet.EnabledDescriptor, out object flag)) {
      r = null; return false;
    }
    bool _infill = (dynamic)flag;

    if (!dp.TryGetValue(SensitivityMeasureSet.ValueKey, out object value)) {
      r = null; return false;
    }
    double _T_user = (dynamic)value;

    if (!dp.TryGetValue(SensitivityMeasureSet.FrequencyDescriptor, out object modifier)) {
      r = null; return false;
    }
    Coordinate2 _periodOption = (dynamic)modifier;

    // Example: material code 3, system code 16 and H = 15 give T = 0.05·15^0.9 ≈ 0.57; with
    // infill, T becomes 0.8 times that, ≈ 0.46.
    double T = 0.0;
    if (_system.GetSystem().GetMaterialCode() == 3) {
      if (_system.GetSystemCode() == 16 || _system.GetSystemCode() == 17 || _system.GetSystemCode() == 18) {
        T = 0.05 * Math.Pow(_H, 0.9);
      }
      else {
        T = 0.08 * Math.Pow(_H, 0.75);
      }
      if (_infill) {
        T *= 0.8;
      }
    }
    else if (_system.GetSystemCode() == 12) {
      T = 0.08 * Math.Pow(_H, 0.75);
      if (_infill) {
        T *= 0.8;
      }
    }
    else {
      T = 0.05 * Math.Pow(_H, 0.75);
    }

    // With the custom option, a larger user period replaces T outright; otherwise it can raise T
    // by at most 25%, e.g. T = 0.4 and a user value of 0.6 give 0.5.
    if (_periodOption.Position == AnchorPosition.Custom) {
      if (_T_user > T) {
        T = _T_user;
      }
    }
    else if (_T_user > T) {
      T = Math.Min(T * 1.25, _T_user);
    }

    double I = 1.0;
    // Importance kinds not listed keep I = 1.0.
    switch (_importance.Kind) {
      case ChoiceKind.First2:
        I = 1.4;
        break;
      case ChoiceKind.Second:
        I = 1.2;
        break;
      case ChoiceKind.Third:
        I = 1.0;
        break;
      case ChoiceKind.Fourth:
        I = 0.8;
        break;
    }

    double R = _system.GetBehaviorFactor();
    // Settings (another version's name): the owner's context, whose Refresh tells the views.
    measures.GetOwner().GetContext().Refresh();

    double T_0 = 0.0, T_s = 0.0, S = 0.0, S_0 = 0.0;
    // Categories not matched leave T_0, T_s, S and S_0 at 0.0.
    switch (_soil.Category) {
      case ItemCategory.TypeI:
        T_0 = 0.1;
        T_s = 0.4;
        if (_A < 0.3) {
          S = 1.5;
          S_0 = 1.0;
        }
        else {
          S = 1.5;
          S_0 = 1.0;
        }
        break;
      case ItemCategory.TypeII:
        T_0 = 0.1;
        T_s = 0.5;
        if (_A < 0.3) {
          S = 1.5;
          S_0 = 1.0;
        }
        else {
          S = 1.5;
          S_0 = 1.0;
        }
        break;
      case ItemCategory.TypeIII:
        T_0 = 0.15;
        T_s = 0.7;
        if (_A < 0.3) {
          S = 1.75;
          S_0 = 1.1;
        }
        else {
          S = 1.75;
          S_0 = 1.1;
        }
        break;
      case ItemCategory.TypeIV:
        T_0 = 0.15;
        T_s = 1.0;
        if (_A < 0.3) {
          S = 2.25;
          S_0 = 1.3;
        }
        else {
          S = 1.75;
          S_0 = 1.1;
        }
        break;
    }

    // The spectrum rises linearly from S_0 at T = 0 to S + 1 at T_0, stays flat up to T_s, then
    // decays by T_s/T; e.g. TypeII with T = 1.0 gives 2.5·0.5/1.0 = 1.25.
    double B_1 = 0.0;
    if (T < T_0) {
      B_1 = S_0 + (S - S_0 + 1.0) * (T / T_0);
    }
    else if (T < T_s) {
      B_1 = S + 1.0;
    }
    else {
      B_1 = (S + 1.0) * (T_s / T);
    }

    // N is 1 below T_s, then grows linearly to 1.7 (A ≥ 0.3) or 1.4 at T = 4 and stays there; e.g.
    // A = 0.2, T_s = 0.5, T = 1.0 gives 0.4·0.5/3.5 + 1 ≈ 1.057.
    double N = 0.0;
    if (_A >= 0.3) {
      if (T < T_s) {
        N = 1.0;
      }
      else if (T < 4.0) {
        N = 0.7 * (T - T_s) / (4.0 - T_s) + 1.0;
      }
      else {
        N = 1.7;
      }
    }
    else if (T < T_s) {
      N = 1.0;
    }
    else if (T < 4.0) {
      N = 0.4 * (T - T_s) / (4.0 - T_s) + 1.0;
    }
    else {
      N = 1.4;
    }

    double B = B_1 * N;
    // Continuing the example: B ≈ 1.25·1.057 ≈ 1.32, and with A = 0.2, I = 1.0, R = 4 this gives C
    // ≈ 0.066.
    double C = _A * B * I / R;

    r = C;
    return true;
  }

}

[Serializable]
internal sealed class CalculationFault : ValueBox {

  public CalculationFault(ResourceKey key, ErrorInfo error) : base(key) {
  }

}
