/*
 * Converts data from DWG/DXF files, read through Teigha, into Eyeshot entities: dimension and
 * MText strings, and the B-reps of solids, bodies, regions and surfaces. Text is handled in two
 * stages: ParseMTextFormatting strips inline formatting codes and collects width factors per
 * paragraph, then CleanMText replaces percent-sign control codes; ApplyDimensionText uses both for
 * a dimension's prefix, override and suffix. The B-rep readers share GetBrep, which fills a Teigha
 * B-rep and its optional placement matrix. They then walk complexes, shells and faces in order and
 * return either a single entity or a reference to a new block. ConvertCurve maps Teigha edge
 * curves to Eyeshot curves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Teigha.Core;
using Teigha.TD;
using Point3D = devDept.Geometry.Point3D;
using Vector3D = devDept.Geometry.Vector3D;
using Teigha.Runtime;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     Class used to open Autodesk® AutoCAD® files (dwg - dxf).<br />
    ///     Based on Teigha® for .DWG File Format from OpenDesign Alliance - https://www.opendesign.com/teigha_topics/about_teigha
    /// </summary>
    public partial class ReadAutodesk : ReadFileAsyncWithDrawings
    {
        #region Dimension

        /// <summary>
        /// Splits the override at the first "&lt;&gt;" into prefix and suffix, then parses and
        /// cleans the measured text. For example, overrides "R&lt;&gt; mm" give TextPrefix "R" and
        /// TextSuffix " mm". When the override is empty or has no "&lt;&gt;", neither prefix nor
        /// suffix is set.
        /// </summary>
        internal static void ApplyDimensionText(Dimension e, string t, string overrides)
        {
            string textPrefix = string.Empty, textSuffix = string.Empty;

            // The split is limited to two parts, so a second "<>" stays inside the suffix.
            if (!string.IsNullOrEmpty(overrides) && overrides.Contains(@"<>"))
            {
                var v = overrides.Split(new [] { @"<>" }, 2, StringSplitOptions.None);
                textPrefix = v[0];
                textSuffix = v[1];
            }

            if (textPrefix.Length > 0)
                e.TextPrefix = CleanMText(textPrefix);

            // An empty text leaves TextOverride unchanged.
            if (t.Length > 0)
            {
                double[] rc2;
                List<string> formats;
                // Only the first format string and the first width factor are used, so a
                // multi-paragraph text takes the width of its first paragraph.
                ParseMTextFormatting(t, out formats, out rc2);

                if (formats != null && formats.Count > 0)
                    t = formats[0];

                // A value of -1 can appear here when the text has paragraph breaks before its
                // first \W code (see PadWithLastValue).
                if (rc2 != null && rc2.Length > 0)
                    ((Text) e).WidthFactor = rc2[0];

                e.TextOverride = CleanMText(t);
            }
            

            if (textSuffix.Length > 0)
                e.TextSuffix = CleanMText(textSuffix);
        }

        #endregion

        #region TEXT

        /// <summary>
        /// Decode special character
        /// See http://help.autodesk.com/view/ACD/2016/ENU/?guid=GUID-341FC2F5-FB6F-473F-9D94-80D5E0676688
        /// </summary>
        internal static string CleanMText(string text)
        {
            //decode following exceptions
            if (text.Contains(@"%%d"))
                text = text.Replace(@"%%d", "\u00B0");
            // Each code has an upper- and a lower-case spelling, and both are replaced the same
            // way.
            if (text.Contains(@"%%D"))
                text = text.Replace(@"%%D", "\u00B0");
            if (text.Contains(@"%%p"))
                text = text.Replace(@"%%p", "\u00B1");
            if (text.Contains(@"%%P"))
                text = text.Replace(@"%%P", "\u00B1");
            if (text.Contains(@"%%c"))
                text = text.Replace(@"%%c", "\u2205");
            if (text.Contains(@"%%C"))
                text = text.Replace(@"%%C", "\u2205");
            // "%%%" is handled before the numeric codes below, so an escaped percent sign is not
            // read as the start of a numeric code.
            if (text.Contains(@"%%%"))
                text = text.Replace(@"%%%", @"%");

            // remove eventual special emphasis to text to ignore:
            if (text.Contains(@"%%o"))
                text = text.Replace(@"%%o", string.Empty);
            // The overline and underline toggles are removed without being replaced, so their
            // emphasis is lost.
            if (text.Contains(@"%%O"))
                text = text.Replace(@"%%O", string.Empty);
            if (text.Contains(@"%%u"))
                text = text.Replace(@"%%u", string.Empty);
            if (text.Contains(@"%%U"))
                text = text.Replace(@"%%U", string.Empty);

            // decode special chars by code
            var id = text.IndexOf("%%", StringComparison.Ordinal);
            // Only the first "%%" left after the replacements above is examined. It needs at least
            // three characters after it, plus one more, so that Substring cannot run past the end.
            if (id != -1 && text.Length > id + 4)
            {
                var code = text.Substring(id + 2, 3);
                int o;
                // Codes that are not numeric, or that match neither case of the switch, are left
                // in the text as they are.
                if (int.TryParse(code, out o))
                {
                    switch (o)
                    {
                        case 131:
                            // Replace swaps every occurrence of this same code, not just the first
                            // one.
                            text = text.Replace(@"%%" + code, "\u00AE");
                            break;
                        case 223:
                            text = text.Replace(@"%%" + code, "\u00B5");
                            break;
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// Scans the string one character at a time, building the plain text and a list of \W width
        /// factors. A code that takes an argument sets ignore, which drops every character up to
        /// and including the next ';'. The width list is padded so that each paragraph break (\P)
        /// after a width gets its own entry.
        /// </summary>
        internal static void ParseMTextFormatting(string inString, out List<string> formats, out double[] widthFactors)
        {
            formats = new List<string>();

            var l = inString.Length;
            const char startBlock = '{';
            const char endBlock = '}';

            char c;
            var ignore = false;
            // counter counts the paragraphs since the last \W. It starts at 1 for the first
            // paragraph. newLetter stays true until a \W or \P has been seen.
            var counter = 1;
            var newLetter = true;
            var outString = string.Empty;
            var wd = new List<double>();

            for (var i = 0; i < l; i++)
            {
                c = inString[i];

                switch (c)
                {
                    // Group braces are dropped, but formatting set inside a group is not limited
                    // to that group.
                    case startBlock:
                        continue;
                    case endBlock:
                        continue;
                    case '\\':
                        // A backslash at the very end of the string has no code after it and is
                        // copied as an ordinary character.
                        if (i < l - 1)
                        {
                            c = inString[i + 1];

                            switch (c)
                            {
                                case 'F':
                                case 'f':
                                    // The backslash itself is dropped by the ignore check further
                                    // down. The code letter and its argument are dropped because
                                    // ignore stays set until the ';'.
                                    ignore = true;
                                    break;
                                case 'H':
                                    ignore = true;
                                    break;
                                // Reads the number between "\W" and the next ';' as a width
                                // factor. A trailing 'x' is stripped and the value is capped at
                                // 10.
                                case 'W':
                                {
                                    ignore = true;
                                    var current = i + 2;
                                    if (current < l)
                                    {
                                        var w = inString.Substring(current, inString.IndexOf(';', current) - current);
                                        // Trace for "\W2;a\Pb\Pc\W3;d": the first \W adds 2 and
                                        // sets counter to 0. Each \P increments counter, so it
                                        // reaches 2. Here counter becomes 1, so one copy of 2 is
                                        // padded before 3 is added, giving [2,2,3], one entry per
                                        // paragraph.
                                        if (!newLetter)
                                        {
                                            counter--;
                                            PadWithLastValue(wd, counter);
                                        }
                                        counter = 0;
                                        newLetter = false;
                                        var wi = w[w.Length - 1];
                                        if (wi == 'x')
                                            w = w.Substring(0, w.Length - 1);

                                        var wdi = Utility.DoubleParse(w);
                                        wd.Add(wdi > 10 ? 10 : wdi);
                                    }
                                    break;
                                }
                                case 'T':
                                    ignore = true;
                                    break;
                                case 'C':
                                    ignore = true;
                                    break;
                                case 'S':
                                    ignore = true;
                                    break;
                                case 'Q':
                                    ignore = true;
                                    break;
                                case 'A':
                                    ignore = true;
                                    break;
                                case 'L':
                                case 'l':
                                    // These toggle codes take no argument. Skipping the code
                                    // letter and continuing drops both characters.
                                    i++;
                                    continue;
                                case 'O':
                                case 'o':
                                    i++;
                                    continue;
                                case 'P':
                                    // The backslash and 'P' are both kept in the output. The break
                                    // only raises counter so the width list gets one more entry.
                                    newLetter = false;
                                    counter++;
                                    break;
                                case 'p':
                                {
                                    // At this point i is still the index of the backslash. If the
                                    // character before it is also a backslash, only this backslash
                                    // is skipped and 'p' is copied on the next pass.
                                    if (i != 0 && inString[i - 1] == '\\')
                                        continue;

                                    // Moves i to just before the next ';'. The ';' on the next
                                    // pass clears ignore and is skipped, so the whole "\p...;"
                                    // sequence is removed.
                                    var index = inString.IndexOf(';', i) - (i + 1);
                                    i += index;
                                    ignore = true;
                                    continue;
                                }
                            }
                        }
                        break;
                    case ';':
                        // A ';' that closes an argument is consumed. Any other ';' is copied as
                        // text.
                        if (ignore)
                        {
                            ignore = false;
                            continue;
                        }
                        break;
                }

                if (ignore) continue;

                // '~' becomes a plain space. TrimEnd removes the backslash of "\~", which was
                // appended on the previous pass.
                if (inString[i] == '~')
                {
                    outString = outString.TrimEnd('\\') + @" ";
                    continue;
                }

                outString += inString[i];
            }

            // Letters counted after the last \W get that last value. If no \W was seen, nothing is
            // added.
            if (wd.Count > 0)
                PadWithLastValue(wd, counter);
            // A single string is always returned in formats. widthFactors is null when the text
            // has no \W code.
            formats.Add(outString);
            widthFactors = wd.Count > 0 ? wd.ToArray() : null;
        }

        /// <summary>
        /// Compares block with the characters starting at pos. The length test needs strictly more
        /// characters left than block has, so a block that ends exactly at the end of the string
        /// returns false.
        /// </summary>
        private static bool MatchesAt(int pos, string inString, string block)
        {
            //check total length
            if (inString.Length - pos <= block.Length)
                return false;

            for (var i = 0; i < block.Length; i++)
            {
                if (inString[pos + i] != block[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Appends counter copies of the last width, or -1 when the list is empty. A zero or
        /// negative counter adds nothing.
        /// </summary>
        private static void PadWithLastValue(List<double> wd, int counter)
        {
            if (counter <= 0) return;

            var last = -1.0;
            if (wd.Count > 0)
                last = wd.Last();
            for (var i = 0; i < counter; i++)
                wd.Add(last);
        }

        #endregion

        /// <summary>
        /// Turns the plane about its own Z axis to follow the XY direction from startPoint to
        /// endPoint. thirdPoint is not read.
        /// </summary>
        private static void RotatePlaneToVector(Plane plane, Point3D startPoint, Point3D endPoint, Point3D thirdPoint)
        {
            const double twoPi = 2 * Math.PI;

            var angle = Vector3D.Subtract(endPoint, startPoint).AngleInXY;

            // Normalizes the angle into the range 0 to 2π. For example, -π/2 gains ceil(0.25)·2π =
            // 2π and becomes 3π/2.
            if (angle < 0)
                angle += Math.Ceiling(-angle / twoPi) * twoPi;

            if (angle > twoPi)
                angle -= Math.Floor(angle / twoPi) * twoPi;

            // Directions between 3π/4 and 7π/4 get an extra half turn. For example, 3π/2 rotates
            // by 5π/2, which is a quarter turn, so the plane's X axis points against the
            // start-to-end direction.
            if (angle > 3 * Math.PI / 4 && angle < 7 * Math.PI / 4)
                plane.Rotate(angle + Math.PI, plane.AxisZ, plane.Origin);
            else if (angle != 0)
                plane.Rotate(angle, plane.AxisZ, plane.Origin);
        }

        /// <summary>
        /// Derives X and Y axes from the extrusion normal with Transformation.AutocadOCS and places
        /// the plane at the world origin.
        /// </summary>
        internal static Plane CreatePlaneFromOcs(double[] normal)
        {
            Vector3D vX, vY;
            Transformation.AutocadOCS(new Vector3D(normal), out vX, out vY);

            var plane = new Plane(Point3D.Origin, vX, vY);
            return plane;
        }

        /// <summary>
        /// Walks the B-rep's complexes, shells and faces. Each face's NURBS surface is trimmed by
        /// the face's boundary profiles and transformed by the B-rep placement. The return value is
        /// null when no surface was produced, the single surface when there is exactly one, or a
        /// reference to a new block holding them all.
        /// </summary>
        private Entity ReadBrepEntity(OdDbEntity ent, ReadEntityData reData)
        {
            // The block name is made unique among the blocks already imported.
            var blockName = UtilityEx.GetUnusedBlockName<BlockEx>("RevolvedSurface", reData.importedBlocks);
            var block = new BlockEx(blockName);

            bool transformationIsValid;
            Transformation transformation;
            var rp = GetBrep(ent, out transformationIsValid, out transformation);

            try
            {
                var btft = new OdBrBrepComplexTraverser();
                btft.setBrep(rp);

                while (!btft.done())
                {
                    var complex = btft.getComplex(); // get a complex

                    var ctft = new OdBrComplexShellTraverser();
                    ctft.setComplex(complex);

                    while (!ctft.done())
                    {
                        var shell = ctft.getShell(); // get a shell

                        var stft = new OdBrShellFaceTraverser();
                        stft.setShell(shell);

                        while (!stft.done())
                        {
                            var face = stft.getFace(); // get a face

                            // mi estraggo i profili 
                            var profiles = new List<ICurve>();
                            AddProfile(face, profiles, Simplify, errorLog, GetOwnerId(ent));
                            // The first profile is taken as the outer boundary. If it is open,
                            // every profile is dropped and the surface is converted without them.
                            if (!profiles[0].IsClosed)//si suppone che il primo profilo sia quello esterno
                                profiles = new List<ICurve>();
                            //mi estraggo la superficie
                            var surface = new OdGeNurbSurface();
                            face.getSurfaceAsNurb(surface);
                            var surfaces = ToNurbsSurfaces(surface, profiles);
                            if (surfaces != null)
                            {
                                foreach (var s in surfaces)
                                    if (transformationIsValid)
                                        s.TransformBy(transformation);

                                block.Entities.AddRange(surfaces);
                            }

                            stft.next();
                        }
                        ctft.next();
                    }
                    btft.next();
                }
                // Blocks are only registered when they hold several entities. The reference is
                // placed at the origin with unit scale and no rotation, so the block content stays
                // in world coordinates.
                if (block.Entities.Count > 1)
                {
                    reData.importedBlocks.Add(block);
                    var blockReference = new BlockReferenceEx(0, 0, 0, blockName, 1, 1, 1, 0);
                    SetCommonProperties(blockReference, ent, reData);
                    return blockReference;
                }
                else if (block.Entities.Count == 1)
                {
                    SetCommonProperties(block.Entities[0], ent, reData);
                    return block.Entities[0];
                }
            }
            finally
            {
                // The B-rep is disposed on every exit path, including when the traversal throws.
                rp?.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Fills a new B-rep from a solid, body, region or surface entity. Any other entity leaves
        /// it empty. The caller owns the returned B-rep.
        /// </summary>
        private static OdBrBrep GetBrep(OdDbEntity ent, out bool transformationIsValid, out Transformation transformation)
        {
            var rp = new OdBrBrep();
            if (ent.isKindOf(OdDb3dSolid.desc()))
                ((OdDb3dSolid)ent).brep(rp);
            else if (ent.isKindOf(OdDbBody.desc()))
                ((OdDbBody)ent).brep(rp);
            else if (ent.isKindOf(OdDbRegion.desc()))
                ((OdDbRegion)ent).brep(rp);
            else if (ent.isKindOf(OdDbSurface.desc()))
                ((OdDbSurface)ent).brep(rp);

            transformation = null;
            var matrix = new OdGeMatrix3d();
            // transformation stays null unless the B-rep reports a placement matrix. Callers check
            // transformationIsValid before using it.
            transformationIsValid = rp.getTransformation(matrix);
            if (transformationIsValid)
            {
                transformation = new Transformation();
                // All 16 entries of the 4×4 matrix are copied at the same row and column.
                for (var i = 0; i < 4; i++)
                    for (var j = 0; j < 4; j++)
                        transformation[j, i] = matrix[j, i];
            }
            return rp;
        }

        /// <summary>
        /// Converts the B-rep through the SatTranslator module's builder filler into builder data,
        /// then builds the entity from that data with BuildBrep. The B-rep placement is applied
        /// afterwards, and common properties are copied from the source entity.
        /// </summary>
        private Entity ReadBrepWithBuilder(OdDbEntity cadEntity, ReadEntityData reData)
        {
            Entity entity = null;
            var ownerDb = reData.database;
            var bd = new Teigha.Core.BrepBuilderInitialData();
            var odBfillerModule = new OdBrepBuilderFillerModule(OdRxModule.getCPtr(Globals.odrxDynamicLinker().loadModule(SatTranslator)).Handle, false);
            var brepBuilderFillerParams = new OdBrepBuilderFillerParams();
            var colorHelper = new OdBaseMaterialAndColorHelper(ownerDb, ownerDb);

            var bNeedsTransform = false;
            Transformation transformation;

            var rp = GetBrep(cadEntity, out bNeedsTransform, out transformation);

            try
            {
                var fillResult = odBfillerModule.getDataFrom(rp, colorHelper, brepBuilderFillerParams, bd);
                // Any result other than eOk is raised as an OdError, so no partial entity is
                // built.
                if (fillResult != OdResult.eOk)
                    throw new OdError(fillResult);

                entity = BuildBrep(bd);
            }
            finally
            {
                colorHelper.Dispose();
            }
            if (bNeedsTransform)
                entity.TransformBy(transformation);

            SetCommonProperties(entity, cadEntity, reData);

            return entity;
        }

        /// <summary>
        /// Converts ellipse arcs, line segments and NURBS curves. Any other curve type returns
        /// null. When promoteToCircle is set, circular shapes are turned into simpler curve types
        /// where possible.
        /// </summary>
        private static ICurve ConvertCurve(OdGeCurve3d curve, bool promoteToCircle)
        {
            var entity = curve.type();
            switch (entity)
            {
                case OdGe.EntityId.kEllipArc3d:
                    var ellipArc = new OdGeEllipArc3d();
                    ellipArc.Assign(curve);
                    var plane = new OdGePlane();
                    ellipArc.getPlane(plane);
                    var ellipticalArc = new EllipticalArc(GetPlane(plane), GetGeometrySpecializationPoint3D(ellipArc.center()), ellipArc.majorRadius(),
                        ellipArc.minorRadius(), ellipArc.startAng(), ellipArc.endAng());
                    ICurve ic = ellipticalArc;
                    // A circular elliptical arc becomes an Arc on the same plane, with its centre
                    // at the plane origin, radius RadiusX and the same parameter domain.
                    if (promoteToCircle && ellipticalArc.IsCircle)
                        ic = new Arc(ellipticalArc.Plane, Point2D.Origin, ellipticalArc.RadiusX,
                            ellipticalArc.Domain.Low, ellipticalArc.Domain.High);
                    
                    return ic;
                case OdGe.EntityId.kLineSeg3d:
                    var lineSeg = new OdGeLineSeg3d();
                    lineSeg.Assign(curve);

                    return new Line(
                        GetGeometrySpecializationPoint3D(lineSeg.startPoint()),
                        GetGeometrySpecializationPoint3D(lineSeg.endPoint()));
                case OdGe.EntityId.kNurbCurve3d:
                    var spline = new OdGeNurbCurve3d();
                    spline.Assign(curve);

                    // Gets the attributes of the spline
                    var isRational = spline.isRational();
                    var nbOfKnots = spline.numKnots();

                    // Control points

                    var controlPoints = new Point4D[spline.numControlPoints()];

                    for (var i = 0; i < controlPoints.Length; i++)
                    {
                        var controlPointCoordinates = GetControlPointCoords(spline.controlPointAt(i));
                        var weight = isRational ? spline.weightAt(i) : 1.0;
                        // Control points are stored in homogeneous form, multiplied by their
                        // weight. For example, (1,2,0) with weight 0.5 becomes (0.5,1,0,0.5).
                        // Non-rational curves use weight 1.
                        controlPoints[i] = new Point4D(controlPointCoordinates[0] * weight, controlPointCoordinates[1] * weight, controlPointCoordinates[2] * weight, weight);
                    }
                    // Knots

                    var knots = new double[nbOfKnots];

                    int j;
                    for (j = 0; j < nbOfKnots; j++)
                        knots[j] = spline.knotAt(j);

                    var eyeshotCurve = new Curve(spline.degree(), knots, controlPoints, true);

                    ICurve ic1 = eyeshotCurve;
                    if (promoteToCircle)
                    {
                        // Promote may return null, and in that case the NURBS curve is kept.
                        var pr = eyeshotCurve.Promote();
                        if (pr != null)
                            ic1 = pr;
                    }

                    
                    var startPoint = new OdGePoint3d();
                    var endPoint = new OdGePoint3d();
                    // The converted curve is trimmed to the source curve's start and end points
                    // when both exist. If SubCurve fails, the untrimmed curve is returned.
                    if (curve.hasStartPoint(startPoint) && curve.hasEndPoint(endPoint))
                    {
                        ICurve res;
                        if(ic1.SubCurve(new Point3D(GetControlPointCoords(startPoint)), new Point3D(GetControlPointCoords(endPoint)), out res))
                            ic1 = res;
                    }

                    return ic1;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Works like ReadBrepEntity but is more tolerant of errors. Only external bounded surfaces
        /// are converted, each using its face orientation, and surfaces take their colour from the
        /// parent. Failures are logged per complex, shell or face, and the walk continues.
        /// </summary>
        private Entity ReadBrepAsBlock(OdDbEntity ent, ReadEntityData reData)
        {
            var ownerId = GetOwnerId(ent);

            // The block name starts from the owner id and is made unique among imported blocks.
            var blockName = UtilityEx.GetUnusedBlockName<BlockEx>("DBMeshAC" + ownerId, reData.importedBlocks);
            var block = new BlockEx(blockName);

            bool transformationIsValid;
            Transformation transformation;
            var rp = GetBrep(ent, out transformationIsValid, out transformation);

            try
            {
                var numComplex = 0;
                var btft = new OdBrBrepComplexTraverser();
                btft.setBrep(rp);
                while (!btft.done())
                {
                    try
                    {                       
                        var numShell = 0;
                        var complex = btft.getComplex(); // get a complex

                        var ctft = new OdBrComplexShellTraverser();
                        ctft.setComplex(complex);

                        while (!ctft.done())
                        {
                            try
                            {                               
                                var numFace = 0;
                                var shell = ctft.getShell(); // get a shell

                                var stft = new OdBrShellFaceTraverser();
                                stft.setShell(shell);

                                while (!stft.done())
                                {
                                        // This call sits outside the face-level try block. If it
                                        // throws, the shell-level handler logs the error and the
                                        // rest of that shell's faces are skipped.
                                        var face = stft.getFace(); // get a face

                                    try
                                    {

                                        var profiles = new List<ICurve>();
                                        AddProfile(face, profiles, Simplify, errorLog, ownerId);

                                        Surface[] surfaces = null;

                                        var sur = face.getSurface();
                                        // Other surface types are logged and produce no geometry,
                                        // but the face's profiles are still extracted.
                                        if (sur.type() == OdGe.EntityId.kExternalBoundedSurface)
                                        {
                                            var ex = new OdGeExternalBoundedSurface();
                                            ex.Assign(sur);
                                            surfaces = GetBoundedSurfaces(ex, profiles, face.getOrientToSurface());
                                        }
                                        else
                                        {
                                            errorLog.AppendLine(string.Format("DBMesh {0} face {1} : Surface type not implemented", ownerId, numFace));
                                        }

                                        if (surfaces != null)
                                        {
                                            foreach (var s in surfaces)
                                            {
                                                if (transformationIsValid)
                                                    s.TransformBy(transformation);
                                                s.ColorMethod = colorMethodType.byParent;
                                            }

                                            block.Entities.AddRange(surfaces);
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                        errorLog.AppendLine(string.Format("DBMesh {0} face {1} Exception", ownerId, numFace));
                                    }

                                    // The face number increases after a failure too, so the
                                    // numbers in the log match the face's position in its shell.
                                    numFace++;
                                    stft.next();


                                }
                            }
                            catch (System.Exception)
                            {
                                errorLog.AppendLine(string.Format("DBMesh {0} shell {1} Exception", ownerId, numShell));
                            }

                            numShell++;
                            ctft.next();
                        }
                    }
                    catch (System.Exception)
                    {
                        errorLog.AppendLine(string.Format("DBMesh {0} Complex {1} Exception", ownerId, numComplex));
                    }

                    numComplex++;
                    btft.next();
                }
                // Returns null, one surface, or a block reference, with the same rules as
                // ReadBrepEntity. The block name starts from the owner id.
                if (block.Entities.Count > 1)
                {
                    reData.importedBlocks.Add(block);
                    var blockReference = new BlockReferenceEx(0, 0, 0, blockName, 1, 1, 1, 0);
                    SetCommonProperties(blockReference, ent, reData);
                    return blockReference;
                }
                else if (block.Entities.Count == 1)
                {
                    SetCommonProperties(block.Entities[0], ent, reData);
                    return block.Entities[0];
                }
            }
            finally
            {
                // The B-rep is always released here, after the per-level handlers have dealt with
                // any errors.
                rp?.Dispose();
            }

            return null;
        }
    }
}
