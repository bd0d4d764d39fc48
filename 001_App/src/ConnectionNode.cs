/*
 * ConnectionNode models a structural joint at one 3D point with six boolean restraint flags, and
 * it can be built in two ways. The annotation-based constructor takes its position from a snapped
 * explicit point or from the annotation's anchor. It reads the flags from the annotation's style
 * and pushes each child beam, column or plate feature's numbers into the shared model's lists. The
 * profile-based constructor uses the given point as is and may copy the flags from another
 * annotated node found at the profile's paired point. Both constructors report an error to the
 * model's messages when no location results. The flags then drive the start and end bracing kinds
 * and the label text.
 */
#pragma warning disable CS0168
using System;
using System.Linq;
using System.Collections.Generic;
using devDept.Geometry;

internal sealed class ConnectionNode : StructuralMember
{
    #region Поля
    /// <summary>
    /// Readonly, so each constructor sets it once; PointHandle, PointMarker and every pushed tuple
    /// are built from this value.
    /// </summary>
    readonly private devDept.Geometry.Point3D location;
    internal Bucket PointHandle;
    internal PointKey PointMarker;
    /// <summary>
    /// Each flag is a mutable field read through the matching Is…Linked accessor. Together they
    /// decide GetStartKind, GetEndKind and the flag part of the label.
    /// </summary>
    internal bool HasFirstLink, HasSecondLink, HasMiddleLink, HasThirdLink, HasFourthLink, HasFifthLink;
    FrameAnalysis owner;
    /// <summary>
    /// Only the annotation-based constructor creates this list.
    /// </summary>
    internal System.Collections.Generic.List<DynamicValue> Markers;
    #endregion

    internal ConnectionNode(AnnotationToolCommand command, Dialogs.ICalcerHost host, Annotation annotation, Annotation parentAnnotation, FrameAnalysis analysis, devDept.Geometry.Point3D point = null)
        : base(command, host, analysis, annotation, parentAnnotation, StringDecoder.GetString(994667374), null)
    {
        if (point != null)
        {
            // Snapping happens before the point is stored, so the location, both handles and every
            // tuple below use the snapped coordinates.
            point = GetSource().Snap(point);
        }

        Markers = new System.Collections.Generic.List<DynamicValue>();
        owner = analysis;

        if (point != null)
        {
            location = point;
        }
        else
        {
            // Without an explicit point, the position comes from the annotation's anchor and the
            // model's ApplyOffsets setting. A null result here triggers the error at the end of
            // the constructor.
            location = analysis.GetNodePosition(annotation.GetAnchor(), owner.Model.ApplyOffsets, 0, null);
        }

        PointHandle = new Bucket(location);
        PointMarker = new PointKey(location);

        // The location is paired with its anchor in the base class's WeightedPoints.
        base.WeightedPoints.Add(new ValueTuple<devDept.Geometry.Point3D, NodeSpec>(location, annotation.GetAnchor()));

        DynamicResult11 linkData = EvaluateQuery(annotation, new QueryKey[] { Annotation.PropertyStyle });

        // The restraint's six flags in the order Program.CreateVertex hands them to Node2 (UX, UY, UZ, RX, RY, RZ): the
        // first three carry the titles of DynamicResult13's first three rows, the last three those of DynamicResult12's last three.
        HasFirstLink = EvaluateQuery(linkData, new QueryKey[] { DynamicResult11.deletionPermitOfAll });
        HasSecondLink = EvaluateQuery(linkData, new QueryKey[] { DynamicResult11.resetPassworld });
        HasMiddleLink = EvaluateQuery(linkData, new QueryKey[] { DynamicResult11.resetPermissio });
        HasThirdLink = EvaluateQuery(linkData, new QueryKey[] { DynamicResult11.allowlock });
        HasFourthLink = EvaluateQuery(linkData, new QueryKey[] { DynamicResult11.resestFiles });
        HasFifthLink = EvaluateQuery(linkData, new QueryKey[] { DynamicResult11.OptionSix });

        // The children of the primary key are read here, and a null list skips the whole block.
        // The foreach casts each item to ProfileFeature2, so an item of another type throws
        // InvalidCastException.
        System.Collections.IList sections = EvaluateQuery(GetPrimaryKey(), new QueryKey[] { Annotation.PropertyChildren });
        if (sections != null)
        {
            foreach (ProfileFeature2 feature in sections)
            {
                // The descriptor record is queried for every feature, even one that matches none
                // of the three types below and so adds nothing.
                SectionRecord record = EvaluateQuery(feature, new QueryKey[] { ChildItem2.Descriptor });
                if (feature is BeamElement)
                {
                    double start = EvaluateQuery(feature, new QueryKey[] { BeamElement.FirstValueKey });
                    double end = EvaluateQuery(feature, new QueryKey[] { BeamElement.SecondValueKey });
                    double direction = EvaluateQuery(feature, new QueryKey[] { BeamElement.ThirdValueKey });
                    double start1 = EvaluateQuery(feature, new QueryKey[] { BeamElement.FourthValueKey });
                    double end1 = EvaluateQuery(feature, new QueryKey[] { BeamElement.FifthValueKey });
                    double direction1 = EvaluateQuery(feature, new QueryKey[] { BeamElement.SixthValueKey });

                    EvaluateQuery(feature, new QueryKey[] { BeamElement.SeventhValueKey });
                    EvaluateQuery(feature, new QueryKey[] { BeamElement.EighthValueKey });

                    // Each beam yields two tuples, each with its own new Bucket around the
                    // location. The first three values go to the start list and the fourth to
                    // sixth to the end list, in the same order.
                    analysis.Model.BeamStartValues.Add(new ValueTuple<FrameAnalysis, Bucket, SectionRecord, double, double, double>(GetModel(), new Bucket(location), record, start, end, direction));
                    analysis.Model.BeamEndValues.Add(new ValueTuple<FrameAnalysis, Bucket, SectionRecord, double, double, double>(GetModel(), new Bucket(location), record, start1, end1, direction1));

                }
                else if (feature is ColumnElement)
                {
                    double value = EvaluateQuery(feature, new QueryKey[] { ColumnElement.FirstValueKey });
                    double value2 = EvaluateQuery(feature, new QueryKey[] { ColumnElement.SecondValueKey });
                    double value3 = EvaluateQuery(feature, new QueryKey[] { ColumnElement.ThirdValueKey });
                    double value4 = EvaluateQuery(feature, new QueryKey[] { ColumnElement.FourthValueKey });
                    double value5 = EvaluateQuery(feature, new QueryKey[] { ColumnElement.FifthValueKey });
                    double value6 = EvaluateQuery(feature, new QueryKey[] { ColumnElement.SixthValueKey });

                    // Columns follow the beam pattern: values one to three form the start tuple
                    // and four to six the end tuple.
                    analysis.Model.ColumnStartValues.Add(new ValueTuple<FrameAnalysis, Bucket, SectionRecord, double, double, double>(GetModel(), new Bucket(location), record, value, value2, value3));
                    analysis.Model.ColumnEndValues.Add(new ValueTuple<FrameAnalysis, Bucket, SectionRecord, double, double, double>(GetModel(), new Bucket(location), record, value4, value5, value6));

                }
                else if (feature is PlateElement)
                {
                    double pressure2 = EvaluateQuery(feature, new QueryKey[] { PlateElement.ValueKey });
                    // A plate contributes a single value and one tuple.
                    analysis.Model.PlateValues.Add(new ValueTuple<FrameAnalysis, Bucket, SectionRecord, double>(GetModel(), new Bucket(location), record, pressure2));
                }
            }
        }

        // This check runs after all the lists were filled. The message goes both to the global
        // error list and onto the annotation itself.
        if (IsLocationEmpty())
        {
            GetModel().Model.Messages.GetErrors().Add(StringDecoder.GetString(995004992));
            GetModel().Model.Messages.AddItemMessage(annotation, StringDecoder.GetString(995004992));
        }
    }
    internal ConnectionNode(AnnotationToolCommand command, SegmentProfile profile, devDept.Geometry.Point3D point, bool option, FrameAnalysis analysis, bool allTrue) : base
        (profile.GetSource(),
        profile.GetFallback(),
        analysis,
        profile.GetPrimaryKey(),
         null,
        StringDecoder.GetString(994667374),
        null)
    {
        // These flags can still be overwritten below if a flagged annotated node is found at a
        // paired profile point.
        if (allTrue)
        {
            HasFirstLink = HasSecondLink = HasMiddleLink = HasThirdLink = HasFourthLink = HasFifthLink = true;
        }

        owner = analysis;
        // Unlike in the annotation-based constructor, this point is not snapped.
        location = point;
        PointHandle = new Bucket(point);
        PointMarker = new PointKey(location);

        // Only profile tuples whose second point coincides with this node's point are considered.
        // The outer loop stops at the first tuple that settles the flags.
        foreach (var tuple in profile.Profile)
        {
            if (IsSamePoint(point, tuple.Item2))
            {
                bool found = false;
                // If another annotated node already sits at this point, the search ends at once
                // and the flags keep whatever allTrue gave them.
                foreach (ConnectionNode node in from member in analysis.Model.GetMembers()
                                                where member is ConnectionNode other && other != this && other.GetPrimaryKey() is Annotation
                                                select member as ConnectionNode)
                {
                    if (IsSamePoint(node.location, point))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }

                // Otherwise the first annotated node at the tuple's first point with any flag set
                // hands over all six flags. Nodes with every flag false are passed over, and if
                // none qualifies the next matching tuple is tried.
                foreach (ConnectionNode node in from member in analysis.Model.GetMembers()
                                                where IsOtherAnnotatedNode(member)
                                                select member as ConnectionNode)
                {
                    if (IsSamePoint(node.location, tuple.Item1))
                    {
                        if (node.HasFirstLink || node.HasSecondLink || node.HasMiddleLink || node.HasThirdLink || node.HasFourthLink || node.HasFifthLink)
                        {
                            HasFirstLink = node.HasFirstLink;
                            HasSecondLink = node.HasSecondLink;
                            HasMiddleLink = node.HasMiddleLink;
                            HasThirdLink = node.HasThirdLink;
                            HasFourthLink = node.HasFourthLink;
                            HasFifthLink = node.HasFifthLink;
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    break;
                }
            }
        }
        // The message is attached to PrimaryKey here because this constructor has no annotation
        // parameter.
        if (IsLocationEmpty())
        {
            GetModel().Model.Messages.GetErrors().Add(StringDecoder.GetString(995004992));
            GetModel().Model.Messages.AddItemMessage(PrimaryKey, StringDecoder.GetString(995004992));
        }
    }

    /// <summary>
    /// This returns a one-element array, and that element is null when the location is missing.
    /// </summary>
    internal override IEnumerable<devDept.Geometry.Point3D> GetSamplePoints()
    {
        return new devDept.Geometry.Point3D[] { location };
    }

    #region Методы    

    /// <summary>
    /// This works only when PrimaryKey is an Annotation. Otherwise `as` yields null and the call
    /// throws NullReferenceException.
    /// </summary>
    internal NodeSpec GetNodeSpec()
    {
        return (PrimaryKey as Annotation).GetAnchor();
    }

    internal devDept.Geometry.Point3D GetLocation()
    {
        return location;
    }

    internal FrameAnalysis GetModel()
    {
        return owner;
    }

    /// <summary>
    /// Like GetNodeSpec, this needs an Annotation primary key, but it reads it through
    /// GetPrimaryKey.
    /// </summary>
    internal int GetNodeIndex()
    {
        return (GetPrimaryKey() as Annotation).GetAnchor().GetIndex();
    }

    /// <summary>
    /// The label is built in three parts: the optional Label wrapped in two fixed strings, the
    /// scaled coordinates, and one of two fixed strings per flag with separators between them.
    /// </summary>
    public override string GetLabel()
    {
        string strR = string.Empty;
        // A null Label also passes this test, and concatenating null adds nothing.
        if (Label != string.Empty)
        {
            strR += StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
        }

        if (location != null)
        {
            // Coordinates are divided by 100 and rounded to four decimals, for example X =
            // 12345.678 gives 123.45678, which becomes 123.4568. Math.Round defaults to banker's
            // rounding at midpoints. ToString uses the current culture's decimal separator.
            strR += StringDecoder.GetString(995004113) +
                Math.Round(location.X / 100, 4).ToString() + StringDecoder.GetString(994831036) +
                Math.Round(location.Y / 100, 4).ToString() + StringDecoder.GetString(994831036) +
                Math.Round(location.Z / 100, 4).ToString() + StringDecoder.GetString(995004157);
        }

        strR += StringDecoder.GetString(995004935) + (HasFirstLink ? StringDecoder.GetString(995004967) : StringDecoder.GetString(995004973)) + StringDecoder.GetString(995004984) +
                                    (HasSecondLink ? StringDecoder.GetString(995004967) : StringDecoder.GetString(995004973)) + StringDecoder.GetString(995004978) +
                                    (HasMiddleLink ? StringDecoder.GetString(995004967) : StringDecoder.GetString(995004973)) + StringDecoder.GetString(995005124) +
                                    (HasThirdLink ? StringDecoder.GetString(995004967) : StringDecoder.GetString(995004973)) + StringDecoder.GetString(995005141) +
                                    (HasFourthLink ? StringDecoder.GetString(995004967) : StringDecoder.GetString(995004973)) + StringDecoder.GetString(995005167) +
                                    (HasFifthLink ? StringDecoder.GetString(995004967) : StringDecoder.GetString(995004973)) + StringDecoder.GetString(994826403);
        // The trim removes the last two characters of the full text. With fewer than two
        // characters, Remove would throw ArgumentOutOfRangeException.
        if (strR != string.Empty)
        {
            strR = strR.Remove(strR.Length - 2, 2);
        }

        return strR;
    }

    internal bool IsSamePoint(Point3D b, Point3D e)
    {
        // Each axis is compared separately against an absolute 1e-8 tolerance, not by Euclidean
        // distance. For example, (0,0,0) and (5e-9,5e-9,5e-9) match, but (0,0,0) and (1e-8,0,0) do
        // not, because the test is strict. A null argument throws NullReferenceException.
        return Math.Abs(b.X - e.X) < 1e-8 && Math.Abs(b.Y - e.Y) < 1e-8 && Math.Abs(b.Z - e.Z) < 1e-8;
    }

    internal bool IsLocationEmpty()
    {
        return location == null;
    }

    internal bool IsFirstLinked()
    {
        return HasFirstLink;
    }

    internal bool IsSecondLinked()
    {
        return HasSecondLink;
    }

    internal bool IsMiddleLinked()
    {
        return HasMiddleLink;
    }

    internal bool IsThirdLinked()
    {
        return HasThirdLink;
    }

    internal bool IsFourthLinked()
    {
        return HasFourthLink;
    }

    internal bool IsFifthLinked()
    {
        return HasFifthLink;
    }

    /// <summary>
    /// The middle flag decides first: with it set, the first and fourth flags pick MiddleBoth,
    /// MiddleLeft, MiddleRight or plain Middle. Without it, all five other flags clear gives None,
    /// and any one set gives Other. For example, only the second flag set gives Other.
    /// </summary>
    internal BracingKind GetStartKind()
    {
        if (HasMiddleLink)
        {
            if (HasFirstLink && HasFourthLink)
            {
                return BracingKind.MiddleBoth;
            }

            if (HasFirstLink)
            {
                return BracingKind.MiddleLeft;
            }

            if (HasFourthLink)
            {
                return BracingKind.MiddleRight;
            }

            return BracingKind.Middle;
        }

        if (!HasFirstLink && !HasSecondLink && !HasThirdLink && !HasFourthLink && !HasFifthLink)
        {
            return BracingKind.None;
        }

        return BracingKind.Other;
    }

    /// <summary>
    /// This mirrors GetStartKind but tests the second and third flags. For example, middle, second
    /// and third set give MiddleBoth, while middle and first alone give Middle.
    /// </summary>
    internal BracingKind GetEndKind()
    {
        if (HasMiddleLink)
        {
            if (HasSecondLink && HasThirdLink)
            {
                return BracingKind.MiddleBoth;
            }

            if (HasSecondLink)
            {
                return BracingKind.MiddleLeft;
            }

            if (HasThirdLink)
            {
                return BracingKind.MiddleRight;
            }

            return BracingKind.Middle;
        }

        if (!HasFirstLink && !HasSecondLink && !HasThirdLink && !HasFourthLink && !HasFifthLink)
        {
            return BracingKind.None;
        }

        return BracingKind.Other;
    }

    /// <summary>
    /// This is the same filter as the inline query in the profile constructor: another
    /// ConnectionNode, not this one, whose primary key is an Annotation.
    /// </summary>
    bool IsOtherAnnotatedNode(StructuralMember b)
    {
        return b is ConnectionNode node && node != this && node.GetPrimaryKey() is Annotation;
    }

    #endregion
}
