using System.Collections.Generic;

internal sealed partial class ModelData2
{
    /// <summary>
    /// The values by point and label that SectionCalculator takes the nearest of per label: the
    /// class's one (x, y, label) store, which the stress windows fill (Lengths[(x, y, case)] = value).
    /// </summary>
    internal Dictionary<(double, double, string), double> dje_zN8YLUJKBLFFHEK2_ejd => Lengths;
}
