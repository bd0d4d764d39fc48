/*
 * Declares a serializable scale state whose constructor only forwards its two arguments to the
 * base, along with a fixed false flag and a decoded string.
 */
using System;

[Serializable]
internal sealed partial class DefaultScaleState
  : ScaleStateBase {
    private double scaleFactor = 1d;

    #region Constructors
    internal DefaultScaleState(
      StateContext b, CalcerProperty e)
          : base(b, e, false, StringDecoder.GetString(994725065)) {
    }
    #endregion
}
