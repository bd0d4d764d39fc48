/*
 * Holds one material's properties as a plain record. The constructor fixes the owning model and
 * name, while the type and every numeric or flag field stay open for callers to fill in or change
 * later.
 */
using CSiAPIv1;
using System;

/// <summary>
/// Represents material properties extracted from ETABS database
/// </summary>
[Serializable]
internal sealed class MaterialData
{
    /// <summary>
    /// Model and Name are readonly, so only the constructor can set them.
    /// </summary>
    internal readonly EtabsData2 Model;
    internal readonly string Name;
    internal eMatType MaterialType;
    /// <summary>
    /// The constructor leaves these fields at zero or false until a caller assigns them.
    /// </summary>
    internal double Density;
    internal double ElasticModulus;
    internal double PoissonRatio;
    internal double ThermalCoefficient;
    internal double YieldStrength;
    internal double UltimateStrength;
    internal int ColorIndex;
    internal int SetIndex;
    internal double ShearModulus;
    internal double ShearStiffness;
    internal double DampingRatio;
    internal double WeightPerVolume;
    internal double MassPerVolume;
    internal double CompressiveStrength;
    internal double TensileStrength;
    internal double StrainAtMaxStress;
    internal double UltimateStrain;
    internal double Cost;
    internal bool IsTemperatureDependent;
    internal double Toughness;
    internal bool IsSeismicDesign;
    internal double Hardening;
    internal double Creep;
    internal double Shrinkage;
    internal double ExpansionRate;
    internal double ReductionFactor;

    public MaterialData(EtabsData2 model, string name, eMatType materialType)
    {
        Model = model;
        Name = name;
        MaterialType = materialType;
    }

    internal string GetName()
    {
        return Name;
    }

    internal eMatType GetMaterialType()
    {
        return MaterialType;
    }

    /// <summary>
    /// Replaces the type with no check, leaving Name and Model unchanged.
    /// </summary>
    internal void SetMaterialType(eMatType materialType)
    {
        MaterialType = materialType;
    }
}
