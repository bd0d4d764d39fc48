/*
 * Helpers for a section-based script writer: one routine finds where two collinear 3D segments
 * overlap and interpolates a value carried along the second segment. A row builder writes one or
 * two command rows per segment into a ScriptSection, and text helpers join keys, flatten all
 * Sections into one array of lines, and shorten names to a length limit. ComputeOverlapRange,
 * JoinWithSeparator and WrapText are static and share no state. FlattenLines reads Sections, and
 * EmitSegmentCommands appends to the section it is given. All literal keys and separators come
 * from StringDecoder.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;

internal sealed partial class DynamicOperations : TextSectionParser
{
    /// <summary>
    /// 判断两线段是否重叠
    /// </summary>
    internal static (bool, double, double, double, double) ComputeOverlapRange(Point3D p1, Point3D p2, Point3D p3, Point3D p4, double startValue, double endValue)
    {
        // startRatio and endRatio are the positions of p3 and p4 along p1→p2, where 0 is p1 and 1
        // is p2. Only the first axis on which p1 and p2 differ by more than 1e-5 is used, and the
        // 3D distance check below confirms the points really lie on the line. The result is
        // (overlaps, overlap start ratio on the first segment, overlap end ratio, value at overlap
        // start, value at overlap end), where startValue and endValue belong to p3 and p4.
        double startRatio, endRatio;

        // 计算第二线段端点在第一线段上的比例

        if (Math.Abs(p1.X - p2.X) > 0.00001)
        {
            // Example: p1=(0,0,0), p2=(10,0,0), p3=(-5,0,0), p4=(5,0,0) gives startRatio =
            // -(0+5)*10/100 = -0.5 and endRatio = -(0-5)*10/100 = 0.5.
            startRatio = -(p1.X - p3.X) * (p2.X - p1.X) / Math.Pow(p2.X - p1.X, 2);
            endRatio = -(p1.X - p4.X) * (p2.X - p1.X) / Math.Pow(p2.X - p1.X, 2);
        }
        else if (Math.Abs(p1.Y - p2.Y) > 0.00001)
        {
            startRatio = -(p1.Y - p3.Y) * (p2.Y - p1.Y) / Math.Pow(p2.Y - p1.Y, 2);
            endRatio = -(p1.Y - p4.Y) * (p2.Y - p1.Y) / Math.Pow(p2.Y - p1.Y, 2);
        }
        else
        {
            startRatio = -(p1.Z - p3.Z) * (p2.Z - p1.Z) / Math.Pow(p2.Z - p1.Z, 2);
            endRatio = -(p1.Z - p4.Z) * (p2.Z - p1.Z) / Math.Pow(p2.Z - p1.Z, 2);
        }

        // 判断是否共线，不共线则不属于重叠情况

        double direct = Math.Sqrt(
            Math.Pow(p1.X - p3.X + (p2.X - p1.X) * startRatio, 2) +
            Math.Pow(p1.Y - p3.Y + (p2.Y - p1.Y) * startRatio, 2) +
            Math.Pow(p1.Z - p3.Z + (p2.Z - p1.Z) * startRatio, 2));

        double direct2 = Math.Sqrt(
            Math.Pow(p1.X - p4.X + (p2.X - p1.X) * endRatio, 2) +
            Math.Pow(p1.Y - p4.Y + (p2.Y - p1.Y) * endRatio, 2) +
            Math.Pow(p1.Z - p4.Z + (p2.Z - p1.Z) * endRatio, 2));

        // direct and direct2 are the distances from p3 and p4 to their projected points
        // p1+(p2-p1)*ratio. Either one above 1e-5 means the segments are not on one line.
        if (direct > 0.00001 || direct2 > 0.00001)
        {
            return (false, 0, 0, startValue, endValue);
        }

        // 第二线段完全位于第一线段一侧时不属于重叠情况

        if (startRatio < 0.00001 && endRatio < 0.00001)
        {
            // If both ends lie at or before p1, or both at or beyond p2, there is no overlap.
            // Segments that share only an endpoint therefore count as not overlapping, and the
            // input values come back unchanged.
            return (false, 0, 0, startValue, endValue);
        }
        else if (startRatio > 0.99999 && endRatio > 0.99999)
        {
            return (false, 0, 0, startValue, endValue);
        }

        // 计算第一线段端点在第二线段上的比例及插值

        double resultStart = startValue, resultEnd = endValue;

        // reverseStart and reverseEnd are the positions of p1 and p2 along p3→p4, found the same
        // way. They mark where the first segment's ends cut the second, so that
        // startValue→endValue can be interpolated there. In the example, reverseStart = 0.5 and
        // reverseEnd = 1.5.
        double reverseStart, reverseEnd;

        if (Math.Abs(p3.X - p4.X) > 0.00001)
        {
            reverseStart = -(p3.X - p1.X) * (p4.X - p3.X) / Math.Pow(p4.X - p3.X, 2);
            reverseEnd = -(p3.X - p2.X) * (p4.X - p3.X) / Math.Pow(p4.X - p3.X, 2);
        }
        else if (Math.Abs(p3.Y - p4.Y) > 0.00001)
        {
            reverseStart = -(p3.Y - p1.Y) * (p4.Y - p3.Y) / Math.Pow(p4.Y - p3.Y, 2);
            reverseEnd = -(p3.Y - p2.Y) * (p4.Y - p3.Y) / Math.Pow(p4.Y - p3.Y, 2);
        }
        else
        {
            reverseStart = -(p3.Z - p1.Z) * (p4.Z - p3.Z) / Math.Pow(p4.Z - p3.Z, 2);
            reverseEnd = -(p3.Z - p2.Z) * (p4.Z - p3.Z) / Math.Pow(p4.Z - p3.Z, 2);
        }

        // When p3 lies outside the first segment, the overlap starts at one of its ends instead.
        // That end is p2 if the second segment runs backwards (startRatio > endRatio, so
        // startRatio > 1), and p1 otherwise. In the example, with startValue 100 and endValue 200,
        // resultStart = 100 + 100*0.5 = 150.
        if (startRatio < -0.00001 || startRatio > 1.00001)
        {
            if (startRatio > endRatio)
            {
                resultStart = startValue + (endValue - startValue) * reverseEnd;
            }
            else
            {
                resultStart = startValue + (endValue - startValue) * reverseStart;
            }
        }

        // The same clipping applies to p4: a backwards second segment takes the value at p1
        // (reverseStart), and otherwise the value at p2 (reverseEnd).
        if (endRatio < -0.00001 || endRatio > 1.00001)
        {
            if (startRatio > endRatio)
            {
                resultEnd = startValue + (endValue - startValue) * reverseStart;
            }
            else
            {
                resultEnd = startValue + (endValue - startValue) * reverseEnd;
            }
        }

        // 重新整理为起点比例小于终点比例的情况

        if (startRatio > endRatio)
        {
            (startRatio, endRatio) = (endRatio, startRatio);
            (reverseStart, reverseEnd) = (reverseEnd, reverseStart);
            (startValue, endValue) = (endValue, startValue);
            (resultStart, resultEnd) = (resultEnd, resultStart);
        }

        // After the swap above, startRatio <= endRatio, and each value still matches its ratio.
        // These clamps turn the out-of-range ratios of clipped ends, and any ratio within 1e-5 of
        // 0 or 1, into exactly 0 or 1.
        if (startRatio < 0.00001)
        {
            startRatio = 0;
        }

        if (startRatio > 0.99999)
        {
            startRatio = 1;
        }

        if (endRatio < 0.00001)
        {
            endRatio = 0;
        }

        if (endRatio > 0.99999)
        {
            endRatio = 1;
        }

        // The example returns (true, 0, 0.5, 150, 200): the first half of p1→p2 overlaps, with
        // value 150 at p1 and 200 at p4.
        return (true, startRatio, endRatio, resultStart, resultEnd);
    }

    /// <summary>
    /// Each section's lines are followed by one decoded separator line, including after the last
    /// section. With no sections the array is empty.
    /// </summary>
    internal override string[] FlattenLines()
    {
        List<string> lines = new List<string>();

        foreach (ScriptSection sameFrame in Sections)
        {
            lines.AddRange(sameFrame.ToLines());
            lines.Add(StringDecoder.GetString(994829768));
        }

        return lines.ToArray();
    }

    /// <summary>
    /// Key and value are joined by a decoded separator, and neither is trimmed or checked.
    /// </summary>
    internal static string JoinWithSeparator(string key, string value)
    {
        return key + StringDecoder.GetString(994834334) + value;
    }

    /// <summary>
    /// True for five members of the enum. IsExtendedKind below accepts three of those same five.
    /// </summary>
    private bool IsBasicKind(dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd cf)
    {
        switch (cf)
        {
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.atta:
                return true;
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.atts:
                return true;
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.attt:
                return true;
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.attu:
                return true;
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.atum:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// atta and atts, which IsBasicKind accepts, return false here.
    /// </summary>
    private bool IsExtendedKind(dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd cf)
    {
        switch (cf)
        {
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.attt:
                return true;
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.attu:
                return true;
            case dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd.atum:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Writes one row for the segment into dyFrame, plus a second row for sectionName2 when isUseRe
    /// is set. In that second row the length fields are multiplied by length, while start and end
    /// are kept as they are.
    /// </summary>
    private void EmitSegmentCommands(ScriptSection dyFrame, Link storyData, string sectionName0, string sectionName, double startLength, double endLength,
        double start, double end, double length, bool isUseRe, string sectionName2)
    {
        // start 0, end 1 and equal end lengths mean the whole segment uses one value, so the
        // five-field row with a single length is written. Any partial range or varying value uses
        // the eight-field form, which carries both lengths and both positions.
        if (start == 0 && end == 1 && startLength == endLength)
        {
            dyFrame.CreateRow(new (string, object[])[]
            {
                (StringDecoder.GetString(995011204), new object[] { storyData.GetEntry().GetName(), storyData.GetCurve().GetTitle() }),
                (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(995011961) }),
                (StringDecoder.GetString(994758886), new object[] { sectionName }),
                (StringDecoder.GetString(995059325), new object[] { sectionName0 }),
                (StringDecoder.GetString(995011853), new object[] { startLength })
            });

            if (isUseRe)
            {
                dyFrame.CreateRow(new (string, object[])[]
                {
                    (StringDecoder.GetString(995011204), new object[] { storyData.GetEntry().GetName(), storyData.GetCurve().GetTitle() }),
                    (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(995011961) }),
                    (StringDecoder.GetString(994758886), new object[] { sectionName }),
                    (StringDecoder.GetString(995059325), new object[] { sectionName2 }),
                    (StringDecoder.GetString(995011853), new object[] { length * startLength })
                });
            }
        }
        else
        {
            dyFrame.CreateRow(new (string, object[])[]
            {
                (StringDecoder.GetString(995011204), new object[] { storyData.GetEntry().GetName(), storyData.GetCurve().GetTitle() }),
                (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(995012150) }),
                (StringDecoder.GetString(994758886), new object[] { sectionName }),
                (StringDecoder.GetString(995059325), new object[] { sectionName0 }),
                (StringDecoder.GetString(995012298), new object[] { startLength }),
                (StringDecoder.GetString(995012313), new object[] { endLength }),
                (StringDecoder.GetString(995011241), new object[] { start }),
                (StringDecoder.GetString(995011263), new object[] { end })
            });

            if (isUseRe)
            {
                dyFrame.CreateRow(new (string, object[])[]
                {
                    (StringDecoder.GetString(995011204), new object[] { storyData.GetEntry().GetName(), storyData.GetCurve().GetTitle() }),
                    (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(995012150) }),
                    (StringDecoder.GetString(994758886), new object[] { sectionName }),
                    (StringDecoder.GetString(995059325), new object[] { sectionName2 }),
                    (StringDecoder.GetString(995012298), new object[] { length * startLength }),
                    (StringDecoder.GetString(995012313), new object[] { length * endLength }),
                    (StringDecoder.GetString(995011241), new object[] { start }),
                    (StringDecoder.GetString(995011263), new object[] { end })
                });
            }
        }
    }

    /// <summary>
    /// Returns one name from GetUniqueName that fits lineLength and adds it to lines, so later
    /// calls with the same list see it. The rest of content is dropped rather than split over
    /// further lines.
    /// </summary>
    public static string WrapText(string content, int lineLength, List<string> lines)
    {
        if (content.Length <= lineLength)
        {
            // Content that already fits is passed whole. The fifth argument is true here, while
            // the truncating path below passes false.
            string line0 = AnnotationToolCommand.GetUniqueName(lines, content, 1, false, true, string.Empty);
            lines.Add(line0);
            return line0;
        }

        string probingContent = content;
        string line;
        int num = 1;

        // Each pass cuts one more character, starting at lineLength - 1, until GetUniqueName
        // returns a name that fits. Example: lineLength 8 with 12-character content probes 7
        // characters, then 6 if the returned name was still longer than 8.
        while (true)
        {
            probingContent = content.Substring(0, lineLength - num);

            line = AnnotationToolCommand.GetUniqueName(lines, probingContent, 1, false, false, string.Empty);

            // lineLength <= num ends the loop once the probe is empty, keeping the last name even
            // if it is still longer than lineLength.
            if (line.Length <= lineLength || lineLength <= num)
            {
                break;
            }

            num += 1;
        }

        lines.Add(line);
        return line;
    }
}
