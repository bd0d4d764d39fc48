/*
 * Reads one named material's properties from a CSi model through the PropMaterial API and mirrors
 * them into calcModel.buildings. ComputeMaterialProperties first pulls the mechanical and weight
 * values shared by all types and scales them with m and p, then branches on the material type for
 * the type-specific values. For steel, rebar, concrete and no-design materials it finds an
 * existing entry through one of the CaseInsensitiveNameFilter match predicates or creates one,
 * then writes each value with SetCalcerLiteral. A nonzero status from any API call ends the work
 * and is returned, so zero means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// b selects the material kind, e is the material name and i the model to read. Stresses and
    /// moduli are multiplied by p/(m*m) and the weight z by p/(m*m*m). For example, m=10 and p=2
    /// give a factor of 0.02 for stresses and 0.002 for weight. The result is the status of the
    /// last API call made.
    /// </summary>
    private int ComputeMaterialProperties(CSiAPIv1.eMatType b, string e, CSiAPIv1.cSapModel i, double m, double p)
    {
        CaseInsensitiveNameFilter r;
        // The filter's predicates are passed to Where below, so TargetName must be set before any
        // lookup.
        r = (CaseInsensitiveNameFilter)Activator.CreateInstance(typeof(CaseInsensitiveNameFilter));
        r.TargetName = e;

        int s;

        ConvertedValue x, y;
        double z, aa=0, ac=0;
        ConvertedValue aeo;
        double ak, al;
        double ao = 0;
        ConvertedValue af;
        double bb, bi, bj, bk, bt, bw, bx;
        double bz = 0;
        {
            s = 0;
            // Rebar reads the uniaxial set, which has no Poisson output, so ac is fixed at 0.3 for
            // it. Other types read the isotropic set, which supplies ac.
            if (b == CSiAPIv1.eMatType.Rebar)
            {
                s = i.PropMaterial.GetMPUniaxial(r.TargetName, ref aa, ref ao, 0);
                ac = 0.3d;
            }
            else
            {
                s = i.PropMaterial.GetMPIsotropic(r.TargetName, ref aa, ref ac, ref ao, ref bz, 0);
            }
            // Returning here leaves calcModel untouched if the basic read fails.
            if (s != 0) { return s; }
            {
                aa *= p/(m*m);
                bz *= p / (m*m);

                z = 0;
                double asec = 0;
                s = i.PropMaterial.GetWeightAndMass(r.TargetName, ref z, ref asec, 0);
                if (s != 0) { return s; }

                // Weight is scaled by one more power of m than the stresses.
                z *= p / (m*m*m);
                switch (b)
                {
                    case CSiAPIv1.eMatType.Steel:
                        bb = 0;
                        bi = 0;
                        bj = 0;
                        bk = 0;

                        int bl2 = 0, aaf = 0;
                        double ab4 = 0, ab6 = 0, abb = 0, abd = 0;

                        // Nothing is scaled or stored unless this read returns 0. A failure code
                        // falls through the break and is returned.
                        s = i.PropMaterial.GetOSteel_1(r.TargetName, ref bb, ref bi, ref bj, ref bk, ref bl2, ref aaf,ref ab4,ref ab6,ref abb,ref abd, 0);
                        if (s == 0)
                        {
                            bb *= p/(m*m);
                            bi *= p/(m*m);
                            bj *= p/(m*m);
                            bk *= p/(m*m);

                            // Takes the first entry accepted by the filter's A predicate. If none
                            // matches, a new Dimension is built from the scaled values.
                            x = ((IEnumerable<ConvertedValue>)calcModel.buildings).Where(r.MatchesTargetNameA).FirstOrDefault();
                            if (x == null) {
                                x = new Dimension(calcModel.buildings, calcModel, r.TargetName,z,aa,ac,ao,bb,bi,bj,bk,false);
                            }
                            // A match that is not a Dimension is left unchanged. The setters also
                            // run on a new entry, so an existing entry gets refreshed with the
                            // current model values.
                            if (x is Dimension us) {
                                us.SetCalcerLiteral(OperatorKind.PrimaryProperty, false, z);
                                us.SetCalcerLiteral(ConvertedValue.ElasticModulus, false, aa);
                                us.SetCalcerLiteral(ConvertedValue.PoissonRatio, false, ac);
                                us.SetCalcerLiteral(ConvertedValue.ThermalCoefficient, false, ao);

                                // The outputs arrive in the order bb, bi, bj, bk, so bi is the
                                // ultimate stress and bj the expected yield stress.
                                us.SetCalcerLiteral(Dimension.YieldStress, false, bb);
                                us.SetCalcerLiteral(Dimension.ExpectedYieldStress, false, bj);
                                us.SetCalcerLiteral(Dimension.UltimateStress, false, bi);
                                us.SetCalcerLiteral(Dimension.ExpectedUltimateStress, false, bk);
                            }
                        }
                        break;
                    case CSiAPIv1.eMatType.Rebar:
                        ak = 0;
                        al = 0;
                        ab4 = 0;
                        abb = 0;
                        int abr = 0, abt = 0;
                        double abv = 0, abx = 0;
                        bool abz = false;
                        double ace = 0;
                        {
                            // ak, al, ab4 and abb map to yield, ultimate, expected yield and
                            // expected ultimate stress. They are scaled only when this call
                            // returns 0.
                            s = i.PropMaterial.GetORebar_1(r.TargetName, ref ak, ref al, ref ab4, ref abb, ref abr, ref abt, ref abv, ref abx, ref ace, ref abz, 0);
                            if (s == 0)
                            {
                                ak *= p/(m*m);
                                al *= p/(m*m);
                                ab4 *= p / (m * m);
                                abb *= p/(m*m);

                                y = ((IEnumerable<ConvertedValue>)calcModel.buildings).Where(r.MatchesTargetNameB).FirstOrDefault();
                                if (y == null) {
                                    // The constructor matches the steel case except for its last
                                    // flag, which is true here.
                                    y = new Dimension(calcModel.buildings, calcModel, r.TargetName,z,aa,ac,ao,ak,al,ab4,abb,true);
                                }
                                if (y is Dimension yi) {
                                    yi.SetCalcerLiteral(OperatorKind.PrimaryProperty, false, z);
                                    yi.SetCalcerLiteral(ConvertedValue.ElasticModulus, false,aa);
                                    yi.SetCalcerLiteral(ConvertedValue.PoissonRatio, false,ac);
                                    yi.SetCalcerLiteral(ConvertedValue.ThermalCoefficient, false,ao);

                                    yi.SetCalcerLiteral(Dimension.YieldStress, false,ak);
                                    yi.SetCalcerLiteral(Dimension.ExpectedYieldStress, false,ab4);
                                    yi.SetCalcerLiteral(Dimension.UltimateStress, false,al);
                                    yi.SetCalcerLiteral(Dimension.ExpectedUltimateStress, false,abb);
                                }
                            }
                        }
                        break;
                    case CSiAPIv1.eMatType.Concrete:
                        bt = 0; bw = 0; bx = 0;

                        abd = 0;
                        bool acg = false;
                        double ach = 0, acj=0, acl = 0;
                        int aci = 0, ack=0;
                        // Only abd, the first value returned, is scaled and stored, under
                        // CalculatedColumnInfo.
                        s = i.PropMaterial.GetOConcrete_1(r.TargetName, ref abd, ref acg, ref ach, ref aci, ref ack, ref acj, ref bw, ref bx, ref acl, ref bt, 0);
                        if (s == 0)
                        {
                            abd *= p/(m*m);

                            af = ((IEnumerable<ConvertedValue>)calcModel.buildings).Where(r.MatchesTargetNameC).FirstOrDefault();
                            if (af == null) {
                                // A missing entry is created as a ConcreteMaterial carrying abd
                                // alongside the shared values.
                                af = new ConcreteMaterial(calcModel.buildings, calcModel, r.TargetName,z,aa,ac,ao,abd);
                            }
                            if (af is ConcreteMaterial ap) {
                                ap.SetCalcerLiteral(OperatorKind.PrimaryProperty, false, z);
                                ap.SetCalcerLiteral(ConvertedValue.ElasticModulus, false,aa);
                                ap.SetCalcerLiteral(ConvertedValue.PoissonRatio, false,ac);
                                ap.SetCalcerLiteral(ConvertedValue.ThermalCoefficient, false,ao);

                                ap.SetCalcerLiteral(ConcreteMaterial.CalculatedColumnInfo, false,abd);
                            }
                        }
                        break;
                    case CSiAPIv1.eMatType.NoDesign:
                        double aso = 0, asp = 0;
                        // The status of this call alone decides whether the no-design entry is
                        // created or updated.
                        s = i.PropMaterial.GetONoDesign(r.TargetName, ref aso, ref asp, 0);
                        if (s == 0)
                        {
                            aeo = ((IEnumerable<ConvertedValue>)calcModel.buildings).Where(r.MatchesTargetNameD).FirstOrDefault();
                            if (aeo == null) {
                                // The elastic, Poisson and thermal arguments are constructor
                                // defaults. The setters below replace them with aa, ac and ao.
                                aeo = new ConvertedValue(calcModel.buildings, calcModel, r.TargetName, new CalcerTypeCode(CalcerTypeCodeValue.Material), new CalcerUnitSystem(CalcerUnitSystemValue.None), true, true, z, 2.038902e+06, 0.3d, 1.17e-5d);
                            }

                            if (aeo != null) {
                                aeo.SetCalcerLiteral(OperatorKind.PrimaryProperty, false, z);
                                aeo.SetCalcerLiteral(ConvertedValue.ElasticModulus, false,aa);
                                aeo.SetCalcerLiteral(ConvertedValue.PoissonRatio, false,ac);
                                aeo.SetCalcerLiteral(ConvertedValue.ThermalCoefficient, false,ao);
                            }
                        }

                        break;
                    // For any other type, s is still 0 from the weight read and nothing is stored.
                    default: break;
                }
                return s;
            }
        }
    }
}
