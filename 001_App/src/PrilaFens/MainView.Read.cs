/*
 * Reads model data from a connected ETABS 2020 model through the CSI API and turns it into the
 * program's own records. BuildMaterial asks the API for one named material in several steps and
 * scales the numbers it gets back. GetPointName and GetStory look up values in the point cache and
 * story level table held by etabsData. XReadShape runs the reading steps in a fixed order, from
 * units and stories to points, frames and shells, and stops at the first one that fails. ErrRead
 * shows the error message box for any failed read.
 */
using CSiAPIv1;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// Each PropMaterial call returns 0 on success. A nonzero return ends the method early and
        /// returns the partly filled material, so any later stages are left unread.
        /// </summary>
        private MaterialData BuildMaterial(EtabsData2 etabsData, eMatType typ, string s)
        {
            MaterialData material = new MaterialData(etabsData, s, typ);
            // Fields are scaled by uPa divided by uL some number of times. For example, with uPa =
            // 1000 and uL = 10, the factor uPa / uL / uL comes to 10.
            var uL = EtabsData.Factor;
            var uPa = EtabsData.Ratio;
            int ret = 0;
            if (typ == eMatType.Rebar)
            {
                ret = etabs_cSapModel2020.PropMaterial.GetMPUniaxial(s, ref material.Density, ref material.ThermalCoefficient);
                material.ElasticModulus = 0.3;
            }
            else
            {
                ret = etabs_cSapModel2020.PropMaterial.GetMPIsotropic(s, ref material.Density, ref material.ElasticModulus, ref material.ThermalCoefficient, ref material.ShearStiffness);
            }
            // Scaling is applied only after a successful read, so a failure at this point returns
            // the values exactly as the API gave them.
            if (ret != 0) { return material; }
            material.Density *= uPa / uL / uL;
            material.ShearStiffness *= uPa / uL / uL;
            ret = etabs_cSapModel2020.PropMaterial.GetWeightAndMass(s, ref material.YieldStrength, ref material.UltimateStrength);
            if (ret != 0) { return material; }
            // YieldStrength is divided by uL three times, one more than the other fields.
            material.YieldStrength *= uPa / uL / uL / uL;

            // The return code from the type-specific call is not checked after the switch. If that
            // call fails, its fields are left unscaled, but the material is still returned.
            switch (typ)
            {
                case eMatType.Steel:
                    ret = etabs_cSapModel2020.PropMaterial.GetOSteel_1(s, ref material.DampingRatio, ref material.WeightPerVolume, ref material.MassPerVolume, ref material.CompressiveStrength, ref material.ColorIndex, ref material.SetIndex, ref material.TensileStrength, ref material.StrainAtMaxStress, ref material.Cost, ref material.ShearModulus);
                    if (ret == 0)
                    {
                        material.DampingRatio *= uPa / uL / uL;
                        material.WeightPerVolume *= uPa / uL / uL;
                        material.MassPerVolume *= uPa / uL / uL;
                        material.CompressiveStrength *= uPa / uL / uL;
                    }
                    break;
                case eMatType.Rebar:
                    ret = etabs_cSapModel2020.PropMaterial.GetORebar_1(s, ref material.DampingRatio, ref material.WeightPerVolume, ref material.MassPerVolume, ref material.CompressiveStrength, ref material.ColorIndex, ref material.SetIndex, ref material.TensileStrength, ref material.StrainAtMaxStress, ref material.ShearModulus, ref material.IsTemperatureDependent);
                    if (ret == 0)
                    {
                        material.DampingRatio *= uPa / uL / uL;
                        material.WeightPerVolume *= uPa / uL / uL;
                        material.MassPerVolume *= uPa / uL / uL;
                        material.CompressiveStrength *= uPa / uL / uL;
                    }
                    break;
                case eMatType.Concrete:
                    ret = etabs_cSapModel2020.PropMaterial.GetOConcrete_1(s, ref material.Toughness, ref material.IsSeismicDesign, ref material.Hardening, ref material.ColorIndex, ref material.SetIndex, ref material.Creep, ref material.UltimateStrain, ref material.ShearModulus, ref material.ExpansionRate, ref material.ReductionFactor);
                    if (ret == 0)
                    {
                        material.Toughness *= uPa / uL / uL;
                    }
                    break;
                case eMatType.NoDesign:
                    ret = etabs_cSapModel2020.PropMaterial.GetONoDesign(s, ref material.ExpansionRate, ref material.ReductionFactor);
                    break;
                default:
                    break;
            }
            return material;
        }

        private string GetPointName(Point3D p)
        {
            // This scans the whole cache and takes the first entry whose point equals p. When
            // nothing matches, FirstOrDefault gives a default pair, and the next line turns that
            // into an empty string.
            var pee = etabsData.PointCache.Where(a => a.Value.Item2 == p).FirstOrDefault();
            return !pee.Equals(default(KeyValuePair<string, (bool, Point3D, string, string)>)) ? pee.Key : String.Empty;
        }

        internal void ErrRead()
        {
            MessageBox.Show(StringDecoder.GetString(994797103), StringDecoder.GetString(994805244), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private string GetStory(double z)
        {
            // Levels are sorted from low to high by Item3, so the first level at or above z wins.
            // With levels at 0, 3 and 6 and z = 4, the story at 6 is returned. If z is above every
            // level, the result is an empty string.
            foreach (var item in etabsData.StoryLevels.OrderBy(a => a.Value.Item3).ToArray())
            {
                if (z <= item.Value.Item3) { return item.Key; }
            }
            return String.Empty;
        }

        internal void XReadShape()
        {
            if (!IsConnectedEtabs) { return; }
            if (IsConnectedEtabs)
            {
                // Each step returns a bool. The first step that returns false shows the read error
                // and skips all the steps after it.
                if (!GetUnits_2020())
                {
                    ErrRead();
                    return;
                }
                if (!ReadStories_2020(etabs_cSapModel2020))
                {
                    ErrRead();
                    return;
                }
                if (!ReadPoint_2020(etabs_cSapModel2020))
                {
                    ErrRead();
                    return;
                }
                if (!ReadFrame_2020(etabs_cSapModel2020))
                {
                    ErrRead();
                    return;
                }

                if (!ReadShell_2020(etabs_cSapModel2020))
                {
                    ErrRead();
                    return;
                }
            }
        }
    }
}
