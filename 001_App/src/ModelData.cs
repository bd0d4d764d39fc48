/*
 * Holds a model's SectionCalcReport elements, an array of records pairing three angles and a
 * sub-entity type with top and bottom values, a layer list, and origin, size, scale and name-keyed
 * value tables. Both the element-list constructor and Merge set each incoming element's Units back
 * to this instance, so elements point to the model that owns them. Merge appends the other model's
 * elements and records to this one.
 */
#nullable disable

using System.Collections.Generic;
using System.Linq;

internal sealed class ModelData
{
    private List<SectionCalcReport> elements;
    private (double angleX, double angleY, double angleZ, string subEntityType, double top, double bottom)[] AxisEntityTypeAndTopBottomArray;
    /// <summary>
    /// Stays null until SetLayers is called, because neither constructor assigns it.
    /// </summary>
    private List<DynamicValue> layers;

    internal double originX;
    internal double originY;
    internal double originZ;
    internal double sizeX;
    internal double sizeY;
    internal double sizeZ;
    internal SectionCalcReport root;

    internal Dictionary<string, double> loadsByName             = new Dictionary<string, double>();
    internal Dictionary<string, double> massesByName            = new Dictionary<string, double>();

    internal Dictionary<string, double> stiffnessByName         = new Dictionary<string, double>();
    internal Dictionary<string, double> sectionsByName          = new Dictionary<string, double>();

    internal Dictionary<string, (double, double, double, double)> boundsByName         = new Dictionary<string, (double, double, double, double)>();
    internal Dictionary<string, (double, double, double, double)> extentsByName        = new Dictionary<string, (double, double, double, double)>();
    /// <summary>
    /// Both scale factors start at 1.
    /// </summary>
    internal double scaleX                                                             = 1;
    internal double scaleY                                                             = 1;

    internal Dictionary<string, double>                                          labelsByName              = new Dictionary<string, double>();
    internal Dictionary<string, double>                                          notesByName               = new Dictionary<string, double>();

    public ModelData()
    {
        elements = new List<SectionCalcReport>();
        AxisEntityTypeAndTopBottomArray = new (double angleX, double angleY, double angleZ, string subEntityType, double top, double bottom)[0];
    }

    /// <summary>
    /// The element array is copied into a new list and the record array into a new array, so later
    /// changes to the caller's arrays do not reach this model. The element objects themselves are
    /// shared, and their Units is overwritten.
    /// </summary>
    public ModelData(SectionCalcReport[] initialElements, (double angleX, double angleY, double angleZ, string subEntityType, double top, double bottom)[] axisEntityTypeAndTopBottomArray)
    {
        elements = new List<SectionCalcReport>(initialElements);
        AxisEntityTypeAndTopBottomArray = axisEntityTypeAndTopBottomArray.ToArray();

        foreach (var element in initialElements)
        {
            element.Units = this;
        }
    }

    /// <summary>
    /// Returns the live list, so callers can add or remove elements directly.
    /// </summary>
    internal List<SectionCalcReport> GetElements()
    {
        return elements;
    }

    /// <summary>
    /// Swaps in the given list as is, and does not update Units on its elements.
    /// </summary>
    internal void SetElements(List<SectionCalcReport> value)
    {
        elements = value;
    }

    internal List<DynamicValue> GetLayers()
    {
        return layers;
    }

    internal void SetLayers(List<DynamicValue> value)
    {
        layers = value;
    }

    internal (double angleX, double angleY, double angleZ, string subEntityType, double top, double bottom)[] Records
    {
        get => AxisEntityTypeAndTopBottomArray;
        set => AxisEntityTypeAndTopBottomArray = value;
    }

    /// <summary>
    /// Elements are added without a duplicate check and are not removed from the other model's
    /// list, so afterward they sit in both lists while their Units points here. Records are
    /// concatenated with this model's entries first.
    /// </summary>
    internal void Merge(ModelData additionalModelData)
    {
        foreach (var element in additionalModelData.elements)
        {
            this.GetElements().Add(element);
            element.Units = this;
        }

        AxisEntityTypeAndTopBottomArray = AxisEntityTypeAndTopBottomArray.Concat(additionalModelData.AxisEntityTypeAndTopBottomArray).ToArray();
    }
}
