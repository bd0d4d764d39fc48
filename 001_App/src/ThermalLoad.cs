/*
 * Turns one portfolio (an AxisKind3) and a long/short flag into report rows of ProfileItem
 * objects. The constructor reads six numbers from the portfolio once through MBuilding.ukf and
 * keeps them in fields. The build methods then combine those numbers with node styles for the
 * valuation rows, or read the portfolio's left, right and bottom cells for the other row sets
 * through the shared BuildRows helper. Each build method returns null when the portfolio, or the
 * cell it needs, is null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static PrilaFens.WinMain;

internal sealed class ThermalLoad : Anchor, IEquatable<ThermalLoad>
{
    internal AxisKind3 Portfolio;
    internal bool IsLong;
    internal double Notional;
    internal double Duration;
    internal double Convexity;
    internal double Volatility;
    internal double Drift;
    internal double Rate;

    /// <summary>
    /// The first base argument picks one of two decoded labels by isLong. The six doubles are
    /// stored here, so later build calls use these stored values and do not read them again.
    /// </summary>
    public ThermalLoad(bool isLong, LoadCaseElement loadCase, double value, object tag, AxisKind3 portfolio) : base(isLong ? StringDecoder.GetString(994831926) : StringDecoder.GetString(994831893), loadCase, value, tag)
    {
        Portfolio = portfolio;
        IsLong = isLong;

        this.Notional = MBuilding.ukf(portfolio, new CalcerKey[]
        {
            AreaPlot.RotationLoad
        });

        this.Duration = MBuilding.ukf(portfolio, new CalcerKey[]
        {
            AreaPlot.ShearYLoad
        });

        this.Convexity = MBuilding.ukf(portfolio, new CalcerKey[]
        {
            AreaPlot.ShearZLoad
        });

        this.Volatility = MBuilding.ukf(portfolio, new CalcerKey[]
        {
            AreaPlot.PrimaryAxialLoad
        });

        this.Drift = MBuilding.ukf(portfolio, new CalcerKey[]
        {
            AreaPlot.SecondaryAxialLoad
        });

        this.Rate = MBuilding.ukf(portfolio, new CalcerKey[]
        {
            AreaPlot.TertiaryAxialLoad
        });
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ThermalLoad);
    }

    public bool Equals(ThermalLoad other)
    {
        // Only the base state, Portfolio and IsLong take part, so two loads that differ only in
        // the six stored doubles are still equal.
        return other != null && base.Equals(other) && EqualityComparer<AxisKind3>.Default.Equals(Portfolio, other.Portfolio) && IsLong == other.IsLong;
    }

    public override int GetHashCode()
    {
        // Mixes the same three parts as Equals so that equal loads hash alike; any overflow wraps
        // in C#'s default unchecked context.
        return (((-1016521865 + base.GetHashCode()) * -1521134295 + EqualityComparer<AxisKind3>.Default.GetHashCode(Portfolio)) * -1521134295) + IsLong.GetHashCode();
    }

    internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool flag, Scope2 scope)
    {
        // Adds nothing to the base items.
        return base.BuildItems(builder, context, flag, scope);
    }

    internal ProfileItem[] BuildForwardRows(int index)
    {
        if (Portfolio != null && Portfolio.LeftCell != null)
        {
            // Only the left cell is built in reverse order.
            return BuildRows(Portfolio.LeftCell, index, true);
        }
        else
        {
            return null;
        }
    }

    internal ProfileItem[] BuildValuationRows(int index)
    {
        ProfileItem[] array = null;
        if (Portfolio != null)
        {
            List<ProfileItem> list = new List<ProfileItem>();
            // This two-slot array is replaced at the end by the list's contents, so the result
            // holds one or two rows.
            array = new ProfileItem[2];
            TileStyle firstStyle = MBuilding.ukf(Portfolio, new CalcerKey[]
            {
                AreaPlot.FirstNodeRef
            });
            TileStyle thirdStyle = MBuilding.ukf(Portfolio, new CalcerKey[]
            {
                AreaPlot.ThirdNodeRef
            });
            TileStyle fourthStyle = MBuilding.ukf(Portfolio, new CalcerKey[]
            {
                AreaPlot.FourthNodeRef
            });
            TileStyle secondStyle = MBuilding.ukf(Portfolio, new CalcerKey[]
            {
                AreaPlot.SecondNodeRef
            });
            // When Volatility and Rate are both zero this is zero, and the division below gives
            // NaN or infinity, which Math.Round passes through.
            double num = Math.Sqrt((Volatility * Volatility) + (Rate * Rate));
            double num2 = 0.0;
            if (firstStyle != null)
            {
                // Each present style adds a product times the midpoint of its scale range. For
                // example, with Volatility 3, Rate 4, Drift 1, Convexity 1, Duration 100, a first
                // style spanning 0 to 10 and no second or third style: num is 5, num2 is 5*100*5 =
                // 2500, and 2500/5*0.01 gives 5. The fourth style never enters this sum.
                num2 += ((Volatility + Drift + Convexity) * Duration * (firstStyle.GetMaxScale() + firstStyle.GetMinScale()) / 2.0);
            }

            if (secondStyle != null)
            {
                num2 += ((Rate - Duration) * Convexity * (secondStyle.GetMaxScale() + secondStyle.GetMinScale()) / 2.0);
            }

            if (thirdStyle != null)
            {
                num2 += (Volatility * Rate * 0.5 * (thirdStyle.GetMaxScale() + thirdStyle.GetMinScale()) / 2.0);
            }

            // Rounds to a whole number with Math.Round's default to-even rule for halves.
            num2 = Math.Round(num2 / num * 0.01, 0);
            list.Add(new CornerSection(index, StringDecoder.GetString(994832087), Rate, -1.0, num2, Color.Green, Volatility, Drift, Rate, Duration, Convexity, firstStyle, secondStyle, thirdStyle, fourthStyle, Notional));
            // Reads the same FourthNodeRef key as fourthStyle above.
            TileStyle extraStyle = MBuilding.ukf(Portfolio, new CalcerKey[]
            {
                AreaPlot.FourthNodeRef
            });
            // The second row appears only when that style exists and Notional is positive.
            if (extraStyle != null && Notional > 0.0)
            {
                double num3 = (extraStyle.GetMinScale() + extraStyle.GetMaxScale()) / 2.0;
                string item = extraStyle.GetTag();

                double num4 = 0.0;
                if (extraStyle.IsVisible())
                {
                    // For a visible style the value times 0.0001, then times 10000 below, returns
                    // the midpoint itself, for example 50 to 0.005 to 50.
                    num4 += num3 * 0.0001;
                }
                else
                {
                    // For a hidden style the row value works out to midpoint times Notional
                    // divided by 100, for example 50 and 200 give 100.
                    num4 += num3 * Notional * 1E-06;
                }

                list.Add(new ProfileItem(index, item, Notional, extraStyle.IsVisible() ? (-1.0) : num3, num4 * 10000.0, AnnotationToolCommand.ToColor(AnnotationToolCommand.FromColor(extraStyle.GetColor())).Value));
            }

            array = list.ToArray();
        }
        else
        {
            return null;
        }

        return array;
    }

    internal ProfileItem[] BuildSecondaryRows(int index)
    {
        if (Portfolio != null && Portfolio.RightCell != null)
        {
            return BuildRows(Portfolio.RightCell, index, false);
        }
        else
        {
            return null;
        }
    }

    internal ProfileItem[] BuildTertiaryRows(int index)
    {
        if (Portfolio != null && Portfolio.BottomCell != null)
        {
            return BuildRows(Portfolio.BottomCell, index, false);
        }
        else
        {
            return null;
        }
    }

    private ProfileItem[] BuildRows(SortableRow row, int index, bool reverse)
    {
        ProfileItem[] array = null;
        int num = -1;
        if (row != null)
        {
            // Copies the items so that Reverse does not reorder the row's own collection.
            List<ScaledValueRow> list = new List<ScaledValueRow>(row.Items);
            if (reverse)
            {
                list.Reverse();
            }

            array = new ProfileItem[list.Count];
            foreach (ScaledValueRow item in list)
            {
                // The counter starts at -1, so the first item fills slot 0.
                num++;
                double num2 = MBuilding.ukf(item, new CalcerKey[]
                {
                    ScaledValueRow.CurrentValue
                });
                TileStyle style = MBuilding.ukf(item, new CalcerKey[]
                {
                    ScaledValueRow.Style
                });
                double num3 = MBuilding.ukf(item, new CalcerKey[]
                {
                    ScaledValueRow.NominalValue
                });
                string text = style.GetTag();
                string text2 = MBuilding.ukf(item, new CalcerKey[]
                {
                    ScaledValueRow.Label
                });
                // A non-empty label replaces the style's tag as the row text.
                if (text2 != null && text2 != string.Empty)
                {
                    text = text2;
                }

                double num4 = 0.0;
                if (style.IsVisible())
                {
                    num4 += num3 * 0.0001;
                }
                else
                {
                    // As in the valuation rows, a visible style yields the nominal value and a
                    // hidden one yields nominal times current value divided by 100.
                    num4 += num3 * num2 * 1E-06;
                }

                // A visible style puts -1.0 in place of the nominal value. The colour comes from
                // the item's LineColorKey, not from the style.
                array[num] = new ProfileItem(index, text, num2, style.IsVisible() ? (-1.0) : num3, num4 * 10000.0, AnnotationToolCommand.ToColor(item.GetCalcerValue(CalcerKeys2.LineColorKey)).Value);
            }
        }
        else
        {
            return null;
        }

        return array;
    }
}
