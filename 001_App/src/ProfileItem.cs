/// <summary>
/// Holds one layer's value, label, spacing, size and color, and builds Eyeshot geometry from such
/// layers. RenderPreview takes an array of items, asks each for its extents through GetExtents,
/// then stacks each item's boxes from BuildSegmentBoxes by threading one elevation value through
/// every call, adds a value label per layer, and renders the scene to a bitmap. FlipLight mirrors
/// the scene lights for the vertical and isometric views. BuildProfileRegions works independently:
/// it draws the closed outline of a beam cross-section from dimensions looked up by depth and wraps
/// it in one or two Eyeshot regions. GetExtents and BuildSegmentBoxes are virtual, so derived items
/// can supply their own size and geometry.
/// </summary>
internal class ProfileItem {
    /// <summary>
    /// Shown as the layer's label text in RenderPreview, formatted with the current culture by
    /// double.ToString().
    /// </summary>
    private double itemValue;
    private string itemLabel;
    /// <summary>
    /// Layer thickness: it is the box height in BuildSegmentBoxes and the amount added to the
    /// shared elevation after each layer.
    /// </summary>
    private double itemSpacing;
    private double itemWidth;
    private double itemHeight;
    private System.Drawing.Color itemColor;
    /// <summary>
    /// Width and height are rounded to one decimal here. SetWidth and SetHeight store their
    /// argument as given.
    /// </summary>
    internal ProfileItem(double value, string label, double spacing, double width, double height, System.Drawing.Color color) {
        itemValue = value;
        itemLabel = label;
        itemSpacing = spacing;
        itemWidth = System.Math.Round(width, 1);
        itemHeight = System.Math.Round(height, 1);
        itemColor = color;
    }
    internal double GetValue() {
        return itemValue;
    }
    internal void SetValue(double value) {
        itemValue = value;
    }
    internal string GetLabel() {
        return itemLabel;
    }
    internal void SetLabel(string value) {
        itemLabel = value;
    }
    internal double GetSpacing() {
        return itemSpacing;
    }
    internal void SetSpacing(double value) {
        itemSpacing = value;
    }
    internal double GetWidth() {
        return itemWidth;
    }
    internal void SetWidth(double value) {
        itemWidth = value;
    }
    internal double GetHeight() {
        return itemHeight;
    }
    internal void SetHeight(double value) {
        itemHeight = value;
    }
    public System.Drawing.Color GetColor() {
        return itemColor;
    }
    public void SetColor(System.Drawing.Color value) {
        itemColor = value;
    }
    /// <summary>
    /// Builds a throw-away Eyeshot model of size 2000 by 1000, fills it from items, sets camera and
    /// lights, and returns the rendered bitmap. The caller owns the bitmap, and the model is
    /// disposed before return. With items null, or when the CollectionHelpers check fails, only
    /// camera and lights are set and an empty scene is rendered.
    /// </summary>
    internal static System.Drawing.Image RenderPreview(bool vertical, bool isometric, ProfileItem[] items) {
        int imageWidth = 2000;
        int imageHeight = 1000;
        devDept.Eyeshot.Model model = new devDept.Eyeshot.Model();
        model.InitializeViewports();
        model.Viewports[0].Grids.Add(new devDept.Eyeshot.Grid());
        model.Size = new System.Drawing.Size(imageWidth, imageHeight);
        model.CreateControl();
        model.GetGrid().Visible = false;
        // Default box length and depth, used when every item reports zero extents. The base
        // GetExtents always returns (0, 0), so plain items keep 100 when vertical or 200
        // otherwise, and 200 for depth.
        double length = vertical ? 100 : 200;
        double extent = 200.0;
        double step = 10.0;
        double start = 0.0;
        devDept.Geometry.Point3D labelPoint;
        double elevation = 0.0;
        // Past this check the code reads items[0], so the array must have at least one element for
        // the title to be placed.
        if (items != null && CollectionHelpers.dnc<ProfileItem>(items)) {
            // Item1 of each extent is a length and Item2 a depth. The largest positive value
            // replaces the default, so every box shares the widest item's size.
            double maxLength = System.Linq.Enumerable.Max(System.Linq.Enumerable.Select(items, item => item.GetExtents().Item1));
            double maxExtent = System.Linq.Enumerable.Max(System.Linq.Enumerable.Select(items, item => item.GetExtents().Item2));
            if (maxLength > 0.0) {
                length = maxLength;
            }
            if (maxExtent > 0.0) {
                extent = maxExtent;
            }
            // The model is created fresh on each call, so the style is added once per render.
            // Later entities refer to it by name.
            string styleName = StringDecoder.GetString(994821492);
            if (!System.Linq.Enumerable.Any(model.TextStyles, style => style.Name == styleName)) {
                devDept.Eyeshot.TextStyle textStyle = new devDept.Eyeshot.TextStyle(styleName, StringDecoder.GetString(994832327), System.Drawing.FontStyle.Regular, 1.0);
                model.TextStyles.Add(textStyle);
            }
            // The title lies in the XZ plane just above the first layer's thickness, at first
            // layer spacing plus 1. Its text height is 3.5 for the vertical view and 5 otherwise.
            devDept.Eyeshot.Entities.Text title = new devDept.Eyeshot.Entities.Text(devDept.Geometry.Plane.XZ, new devDept.Geometry.Point2D(0.0, items[0].GetSpacing() + 1.0), StringDecoder.GetString(994821385), vertical ? 3.5 : 5.0, default(devDept.Eyeshot.Entities.Text.alignmentType), styleName);
            // The isometric view discards the title built above. It uses a flat XY-plane title at
            // (3, 0), raised to first layer spacing plus 5, with a fixed 3.5 height.
            if (isometric) {
                title = new devDept.Eyeshot.Entities.Text(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(3.0, 0.0), StringDecoder.GetString(994821385), 3.5, default(devDept.Eyeshot.Entities.Text.alignmentType), styleName);
                title.Translate(0.0, 0.0, items[0].GetSpacing() + 5.0);
            }
            title.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
            title.Color = System.Drawing.Color.OrangeRed;
            // The title is turned a quarter turn about Y, the same rotation the boxes and label
            // points get in the vertical view, so it stays aligned with them.
            if (vertical) {
                title.Rotate(System.Math.PI / 2.0, devDept.Geometry.Vector3D.AxisY);
            }
            model.Entities.Add(title);
            // Layers are stacked in array order. start moves 10 along Y per layer, and elevation
            // is advanced by each BuildSegmentBoxes call through ref.
            foreach (ProfileItem item in items) {
                // Example with defaults 200/200 and spacings 2 and 3. The first box is 200 by 200
                // by 2 at z 0, and elevation becomes 2. The second is 200 by 190 by 3 at y 10, z
                // 2, and elevation becomes 5.
                model.Entities.AddRange(item.BuildSegmentBoxes(length, extent, start, ref elevation, vertical, isometric));
                // start is advanced before the label point is computed, so the label sits at the
                // middle of the 10-unit step just used.
                start += step;
                // elevation has already been increased by this layer, so the label sits on the top
                // face of its box. Example: length 200, first layer, spacing 2 gives (195, 5, 2).
                labelPoint = new devDept.Geometry.Point3D(length - step / 2.0, start - step / 2.0, elevation);
                if (vertical) {
                    labelPoint.TransformBy(new devDept.Geometry.Rotation(System.Math.PI / 2.0, devDept.Geometry.Vector3D.AxisY));
                }
                // Each label shows the layer's numeric value in MiddleCenter alignment at a fixed
                // 20-point font.
                devDept.Eyeshot.Labels.TextOnly label = new devDept.Eyeshot.Labels.TextOnly(labelPoint, item.itemValue.ToString(), new System.Drawing.Font(StringDecoder.GetString(994832184), 20f), System.Drawing.Color.Black, System.Drawing.ContentAlignment.MiddleCenter);
                model.Labels.Add(label);
            }
        }
        // Orthographic trimetric view. The rotations below are premultiplied, so each one is
        // applied after the rotation already on the camera.
        model.Camera.ProjectionMode = devDept.Graphics.projectionType.Orthographic;
        model.SetView(devDept.Eyeshot.viewType.Trimetric);
        // The isometric view turns the camera 90 about Z, then -30 about Y. Other views get only a
        // slight -1.5 turn about Z.
        if (isometric) {
            model.Camera.Rotation = new devDept.Geometry.Quaternion(devDept.Geometry.Vector3D.AxisZ, 90.0) * model.Camera.Rotation;
            model.Camera.Rotation = new devDept.Geometry.Quaternion(devDept.Geometry.Vector3D.AxisY, -30.0) * model.Camera.Rotation;
        }
        else {
            model.Camera.Rotation = new devDept.Geometry.Quaternion(devDept.Geometry.Vector3D.AxisZ, -1.5) * model.Camera.Rotation;
        }
        // Near and far planes are reset after the camera rotation, so they match the final view
        // direction.
        model.AdjustNearAndFarPlanes();
        // All eight lights are replaced, not changed in place, because FlipLight returns new
        // settings. A null light stays null.
        if (vertical) {
            model.Light1 = FlipLight(model.Light1);
            model.Light2 = FlipLight(model.Light2);
            model.Light3 = FlipLight(model.Light3);
            model.Light4 = FlipLight(model.Light4);
            model.Light5 = FlipLight(model.Light5);
            model.Light6 = FlipLight(model.Light6);
            model.Light7 = FlipLight(model.Light7);
            model.Light8 = FlipLight(model.Light8);
        }
        // When vertical and isometric are both true the lights pass through FlipLight twice. X is
        // negated twice and ends with its first sign, and a Y of 1.0 ends as 1.5.
        if (isometric) {
            model.Light1 = FlipLight(model.Light1);
            model.Light2 = FlipLight(model.Light2);
            model.Light3 = FlipLight(model.Light3);
            model.Light4 = FlipLight(model.Light4);
            model.Light5 = FlipLight(model.Light5);
            model.Light6 = FlipLight(model.Light6);
            model.Light7 = FlipLight(model.Light7);
            model.Light8 = FlipLight(model.Light8);
        }
        // The view is fitted, and the bounding box refreshed, before rendering, so the bitmap
        // frames every added entity.
        model.ZoomFit(10);
        model.Invalidate();
        model.Entities.UpdateBoundingBox();
        // Rendered at the same 2000 by 1000 size given to the control.
        System.Drawing.Bitmap bmp = model.RenderToBitmap(new System.Drawing.Size(imageWidth, imageHeight), false, true);
        model.Dispose();
        return bmp;
    }
    /// <summary>
    /// Returns a new directional light whose direction has X negated and whose other settings are
    /// copied. Null input gives null.
    /// </summary>
    private static devDept.Graphics.LightSettings FlipLight(devDept.Graphics.LightSettings light) {
        if (light != null) {
            double directionY = light.Direction.Y;
            // Only an exact Y of 1.0 is raised to 1.5, and every other Y is kept. For example
            // (0.5, 1.0, -1.0) becomes (-0.5, 1.5, -1.0).
            if (directionY == 1.0) {
                directionY = 1.5;
            }
            // The light type is forced to Directional whatever the source type was. Active is
            // passed to the constructor and also set again in the initializer.
            return new devDept.Graphics.LightSettings(new devDept.Geometry.Vector3D(-light.Direction.X, directionY, light.Direction.Z), light.Color, light.Specular, light.Stationary, light.Active, light.YieldShadow, devDept.Graphics.lightType.Directional, light.Position, light.SpotHalfAngle, light.SpotExponent, light.ConstantAttenuation, light.LinearAttenuation, light.QuadraticAttenuation) {
                Active = light.Active
            };
        }
        return null;
    }
    /// <summary>
    /// Length and depth this item needs in RenderPreview. Zero in either keeps the render defaults
    /// there, so the base item never changes them.
    /// </summary>
    protected virtual System.ValueTuple<double, double> GetExtents() {
        return new System.ValueTuple<double, double>(0.0, 0.0);
    }
    /// <summary>
    /// Base layer geometry: a single box of the given length and a depth of extent minus start.
    /// elevation is a ref value shared across all items in one render, and each call must add its
    /// own thickness for the next layer to sit on top.
    /// </summary>
    protected virtual devDept.Eyeshot.Entities.Entity[] BuildSegmentBoxes(double length, double extent, double start, ref double elevation, bool vertical, bool isometric) {
        // Depth shrinks as start grows, so later layers are shallower. With extent 200, the third
        // layer at start 20 is 180 deep. extent must stay above start, or the depth is zero or
        // negative.
        devDept.Eyeshot.Entities.Mesh box = devDept.Eyeshot.Entities.Mesh.CreateBox(length, extent - start, GetSpacing());
        box.Translate(0.0, start, elevation);
        box.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Sharp;
        box.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
        box.Color = GetColor();
        // Advanced after the box is placed, so this box's bottom is at the old elevation and the
        // next box starts at its top.
        elevation += itemSpacing;
        // The rotation comes after the translation, so the box turns about the Y axis as a whole,
        // together with its offset.
        if (vertical) {
            box.Rotate(System.Math.PI / 2.0, devDept.Geometry.Vector3D.AxisY);
        }
        return new devDept.Eyeshot.Entities.Entity[] {
            box
        };
    }
    /// <summary>
    /// Draws one closed cross-section outline centered on the origin from dimensions looked up for
    /// depth and kind. Extended draws a section 1.5 times as tall: the halves are pushed apart by
    /// depth/4 and joined by a longer web. With singleRegion false, only the top half is drawn,
    /// closed across the web, and mirrored to give two regions. HeavySection is never extended.
    /// </summary>
    internal System.Collections.Generic.List<devDept.Eyeshot.Entities.Region> BuildProfileRegions(double depth, bool extended, bool singleRegion, SectionKind kind) {
        System.Collections.Generic.List<devDept.Eyeshot.Entities.ICurve> curves = new System.Collections.Generic.List<devDept.Eyeshot.Entities.ICurve>();
        // Local helpers append to curves in call order. Every segment must start where the
        // previous one ended, and the last must end where the first began, so the CompositeCurve
        // closes.
        void AddLine(double x1, double y1, double x2, double y2) {
            curves.Add(new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(x1, y1), new devDept.Geometry.Point2D(x2, y2)));
        }
        // Arc through a center, a start point and an end point in the XY plane. The argument order
        // decides which end the arc leaves from.
        void AddArc(double centerX, double centerY, double startX, double startY, double endX, double endY) {
            curves.Add(new devDept.Eyeshot.Entities.Arc(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(centerX, centerY), new devDept.Geometry.Point2D(startX, startY), new devDept.Geometry.Point2D(endX, endY)));
        }
        // Turning off extended here also keeps the mirroring step at the end from running, so a
        // HeavySection always yields one region.
        if (kind == SectionKind.HeavySection) {
            extended = false;
        }
        if (kind == SectionKind.TaperedFlange) {
            // Every dimension is read from StepTables for this kind by component and depth.
            double flangeWidth = StepTables.LookupValue(SectionKind.TaperedFlange, ComponentIndex.FlangeWidth, depth);
            double webThickness = StepTables.LookupValue(SectionKind.TaperedFlange, ComponentIndex.WebThickness, depth);
            double flangeThickness = StepTables.LookupValue(SectionKind.TaperedFlange, ComponentIndex.FlangeThickness, depth);
            double toeRadius = StepTables.LookupValue(SectionKind.TaperedFlange, ComponentIndex.Radius, depth);
            double taperDepth = StepTables.LookupValue(SectionKind.TaperedFlange, ComponentIndex.RadiusOffset, depth);
            double webDepth = StepTables.LookupValue(SectionKind.TaperedFlange, ComponentIndex.WebDepth, depth);
            // The root fillet radius is taken equal to the web thickness. It is not looked up.
            double rootRadius = webThickness;
            // Horizontal distance from the root fillet center to the quarter-width point of the
            // flange. The sloped inner flange face is tangent to the root arc, with a drop over
            // that distance of taperDepth minus flangeThickness.
            double run = flangeWidth / 4.0 - webThickness / 2.0 - rootRadius;
            // hypotenuse is the distance from the fillet center to that point. alpha is the angle
            // of the line between them, and beta the angle whose cosine is radius over that
            // distance, which gives the tangent point on the circle.
            double hypotenuse = System.Math.Sqrt(System.Math.Pow(taperDepth - flangeThickness, 2.0) + System.Math.Pow(run, 2.0));
            double alpha = System.Math.Atan((taperDepth - flangeThickness) / run);
            double beta = System.Math.Acos(rootRadius / hypotenuse);
            // slope is the direction of the tangent line: pi minus alpha minus beta. rootX and
            // rootY below place the tangent point on the root arc from it.
            double slope = System.Math.PI - alpha - beta;
            double rootX = webThickness / 2.0 + rootRadius - rootRadius * System.Math.Cos(slope);
            double rootY = webDepth / 2.0 + rootRadius * System.Math.Sin(slope);
            // The complement of slope gives the rise of the inner face over a quarter width. A
            // quarter width times its tangent is how much higher the face sits there than at the
            // flange thickness.
            double complement = System.Math.PI / 2.0 - slope;
            double taperRise = flangeWidth / 4.0 * System.Math.Tan(complement);
            // The toe fillet is tangent to both the sloped face and the vertical flange tip. The
            // tangent length is radius times tan(slope/2), and the toe tangent point is offset
            // from its center by slope.
            double toeOffset = toeRadius * System.Math.Tan(slope / 2.0);
            double toeX = flangeWidth / 2.0 - toeRadius + toeRadius * System.Math.Cos(slope);
            double toeY = depth / 2.0 - flangeThickness + taperRise + toeOffset - toeRadius * System.Math.Sin(slope);
            double halfWidth = flangeWidth / 2.0;
            // Height where the flange tip meets the toe arc. The toe arc center shares this
            // height, one radius in from the tip.
            double flangeEdgeY = depth / 2.0 - flangeThickness + taperRise + toeOffset;
            double rootCenterX = webThickness / 2.0 + rootRadius;
            // The root arc center sits taperDepth below the top, one radius outside the web face.
            double rootCenterY = depth / 2.0 - taperDepth;
            double toeCenterX = flangeWidth / 2.0 - toeRadius;
            double toeCenterY = depth / 2.0 - flangeThickness + taperRise + toeOffset;
            // Outline order for every branch: right flange tip up to the top corner, across the
            // top, down the left tip, then inner face, root, web, and so on around. The
            // sign-mirrored coordinates keep the shape symmetric about both axes.
            if (extended) {
                double halfDepth = depth / 2.0;
                // Example with depth 200: offset is 50, the top face is at 150 and the bottom at
                // -150, so the section spans 300 instead of 200.
                double offset = depth / 4.0;
                // One outline with both flanges, joined by a web stretched to offset plus
                // webDepth/2 at each end.
                if (singleRegion) {
                    AddLine(halfWidth, offset + flangeEdgeY, flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(flangeWidth / 2.0, offset + depth / 2.0, -flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(-flangeWidth / 2.0, offset + depth / 2.0, -halfWidth, offset + flangeEdgeY);
                    AddArc(-toeCenterX, offset + toeCenterY, -halfWidth, offset + flangeEdgeY, -toeX, offset + toeY);
                    AddLine(-toeX, offset + toeY, -rootX, offset + rootY);
                    AddArc(-rootCenterX, offset + rootCenterY, -webThickness / 2.0, offset + webDepth / 2.0, -rootX, offset + rootY);
                    // The left web face runs the full stretched height to the lower half's root
                    // arc.
                    AddLine(-webThickness / 2.0, offset + webDepth / 2.0, -webThickness / 2.0, -offset - webDepth / 2.0);
                    AddArc(-rootCenterX, -offset - rootCenterY, -rootX, -offset - rootY, -webThickness / 2.0, -offset - webDepth / 2.0);
                    AddLine(-rootX, -offset - rootY, -toeX, -offset - toeY);
                    AddArc(-toeCenterX, -offset - toeCenterY, -toeX, -offset - toeY, -halfWidth, -offset - flangeEdgeY);
                    AddLine(-halfWidth, -offset - flangeEdgeY, -flangeWidth / 2.0, -offset - depth / 2.0);
                    AddLine(-flangeWidth / 2.0, -offset - depth / 2.0, flangeWidth / 2.0, -offset - depth / 2.0);
                    AddLine(flangeWidth / 2.0, -offset - depth / 2.0, halfWidth, -offset - flangeEdgeY);
                    AddArc(toeCenterX, -offset - toeCenterY, halfWidth, -offset - flangeEdgeY, toeX, -offset - toeY);
                    AddLine(toeX, -offset - toeY, rootX, -offset - rootY);
                    AddArc(rootCenterX, -offset - rootCenterY, webThickness / 2.0, -offset - webDepth / 2.0, rootX, -offset - rootY);
                    AddLine(webThickness / 2.0, -offset - webDepth / 2.0, webThickness / 2.0, offset + webDepth / 2.0);
                    AddArc(rootCenterX, offset + rootCenterY, rootX, offset + rootY, webThickness / 2.0, offset + webDepth / 2.0);
                    AddLine(rootX, offset + rootY, toeX, offset + toeY);
                    AddArc(toeCenterX, offset + toeCenterY, toeX, offset + toeY, halfWidth, offset + flangeEdgeY);
                }
                else {
                    // Only the upper half is drawn. The web is cut straight across at halfDepth,
                    // and the last step mirrors this outline into the lower half.
                    AddLine(halfWidth, offset + flangeEdgeY, flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(flangeWidth / 2.0, offset + depth / 2.0, -flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(-flangeWidth / 2.0, offset + depth / 2.0, -halfWidth, offset + flangeEdgeY);
                    AddArc(-toeCenterX, offset + toeCenterY, -halfWidth, offset + flangeEdgeY, -toeX, offset + toeY);
                    AddLine(-toeX, offset + toeY, -rootX, offset + rootY);
                    AddArc(-rootCenterX, offset + rootCenterY, -webThickness / 2.0, offset + webDepth / 2.0, -rootX, offset + rootY);
                    // With depth 200 the web is cut at 100, the middle of the 300-high extended
                    // section once the upper half spans 100 to 150 of its flange side.
                    AddLine(-webThickness / 2.0, offset + webDepth / 2.0, -webThickness / 2.0, halfDepth);
                    AddLine(-webThickness / 2.0, halfDepth, webThickness / 2.0, halfDepth);
                    AddLine(webThickness / 2.0, halfDepth, webThickness / 2.0, offset + webDepth / 2.0);
                    AddArc(rootCenterX, offset + rootCenterY, rootX, offset + rootY, webThickness / 2.0, offset + webDepth / 2.0);
                    AddLine(rootX, offset + rootY, toeX, offset + toeY);
                    AddArc(toeCenterX, offset + toeCenterY, toeX, offset + toeY, halfWidth, offset + flangeEdgeY);
                }
            }
            else {
                // Plain section: the same tapered-flange loop without offset, spanning exactly
                // depth, from -depth/2 to depth/2.
                AddLine(halfWidth, flangeEdgeY, flangeWidth / 2.0, depth / 2.0);
                AddLine(flangeWidth / 2.0, depth / 2.0, -flangeWidth / 2.0, depth / 2.0);
                AddLine(-flangeWidth / 2.0, depth / 2.0, -halfWidth, flangeEdgeY);
                AddArc(-toeCenterX, toeCenterY, -halfWidth, flangeEdgeY, -toeX, toeY);
                AddLine(-toeX, toeY, -rootX, rootY);
                AddArc(-rootCenterX, rootCenterY, -webThickness / 2.0, webDepth / 2.0, -rootX, rootY);
                AddLine(-webThickness / 2.0, webDepth / 2.0, -webThickness / 2.0, -webDepth / 2.0);
                AddArc(-rootCenterX, -rootCenterY, -rootX, -rootY, -webThickness / 2.0, -webDepth / 2.0);
                AddLine(-rootX, -rootY, -toeX, -toeY);
                AddArc(-toeCenterX, -toeCenterY, -toeX, -toeY, -halfWidth, -flangeEdgeY);
                AddLine(-halfWidth, -flangeEdgeY, -flangeWidth / 2.0, -depth / 2.0);
                AddLine(-flangeWidth / 2.0, -depth / 2.0, flangeWidth / 2.0, -depth / 2.0);
                AddLine(flangeWidth / 2.0, -depth / 2.0, halfWidth, -flangeEdgeY);
                AddArc(toeCenterX, -toeCenterY, halfWidth, -flangeEdgeY, toeX, -toeY);
                AddLine(toeX, -toeY, rootX, -rootY);
                AddArc(rootCenterX, -rootCenterY, webThickness / 2.0, -webDepth / 2.0, rootX, -rootY);
                AddLine(webThickness / 2.0, -webDepth / 2.0, webThickness / 2.0, webDepth / 2.0);
                AddArc(rootCenterX, rootCenterY, rootX, rootY, webThickness / 2.0, webDepth / 2.0);
                AddLine(rootX, rootY, toeX, toeY);
                AddArc(toeCenterX, toeCenterY, toeX, toeY, halfWidth, flangeEdgeY);
            }
        }
        else if (kind == SectionKind.ParallelFlange) {
            // Parallel flange: the inner flange face is horizontal at depth/2 minus
            // flangeThickness, so no taper or toe arcs are needed.
            double flangeWidth = StepTables.LookupValue(SectionKind.ParallelFlange, ComponentIndex.FlangeWidth, depth);
            double webThickness = StepTables.LookupValue(SectionKind.ParallelFlange, ComponentIndex.WebThickness, depth);
            double flangeThickness = StepTables.LookupValue(SectionKind.ParallelFlange, ComponentIndex.FlangeThickness, depth);
            double rootRadius = StepTables.LookupValue(SectionKind.ParallelFlange, ComponentIndex.Radius, depth);
            double filletDepth = StepTables.LookupValue(SectionKind.ParallelFlange, ComponentIndex.RadiusOffset, depth);
            double webDepth = StepTables.LookupValue(SectionKind.ParallelFlange, ComponentIndex.WebDepth, depth);
            // The fillet ends at flange-inner height, one radius outside the web face. centerX and
            // centerY place the arc center filletDepth below the top, so the arc runs from the web
            // at webDepth/2 to that point.
            double filletX = webThickness / 2.0 + rootRadius;
            double filletY = depth / 2.0 - flangeThickness;
            double halfWidth = flangeWidth / 2.0;
            double flangeInnerY = depth / 2.0 - flangeThickness;
            double centerX = webThickness / 2.0 + rootRadius;
            double centerY = depth / 2.0 - filletDepth;
            if (extended) {
                double halfDepth = depth / 2.0;
                double offset = depth / 4.0;
                if (singleRegion) {
                    AddLine(halfWidth, offset + flangeInnerY, flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(flangeWidth / 2.0, offset + depth / 2.0, -flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(-flangeWidth / 2.0, offset + depth / 2.0, -halfWidth, offset + flangeInnerY);
                    // A straight inner flange face runs from the tip to the fillet end, where the
                    // tapered section used a toe arc and slope instead.
                    AddLine(-halfWidth, offset + flangeInnerY, -filletX, offset + filletY);
                    AddArc(-centerX, offset + centerY, -webThickness / 2.0, offset + webDepth / 2.0, -filletX, offset + filletY);
                    AddLine(-webThickness / 2.0, offset + webDepth / 2.0, -webThickness / 2.0, -offset - webDepth / 2.0);
                    AddArc(-centerX, -offset - centerY, -filletX, -offset - filletY, -webThickness / 2.0, -offset - webDepth / 2.0);
                    AddLine(-filletX, -offset - filletY, -halfWidth, -offset - flangeInnerY);
                    AddLine(-halfWidth, -offset - flangeInnerY, -flangeWidth / 2.0, -offset - depth / 2.0);
                    AddLine(-flangeWidth / 2.0, -offset - depth / 2.0, flangeWidth / 2.0, -offset - depth / 2.0);
                    AddLine(flangeWidth / 2.0, -offset - depth / 2.0, halfWidth, -offset - flangeInnerY);
                    AddLine(halfWidth, -offset - flangeInnerY, filletX, -offset - filletY);
                    AddArc(centerX, -offset - centerY, webThickness / 2.0, -offset - webDepth / 2.0, filletX, -offset - filletY);
                    AddLine(webThickness / 2.0, -offset - webDepth / 2.0, webThickness / 2.0, offset + webDepth / 2.0);
                    AddArc(centerX, offset + centerY, filletX, offset + filletY, webThickness / 2.0, offset + webDepth / 2.0);
                    AddLine(filletX, offset + filletY, halfWidth, offset + flangeInnerY);
                }
                else {
                    // Upper half only, cut across the web at halfDepth, with the same closing
                    // pattern as the tapered branch.
                    AddLine(halfWidth, offset + flangeInnerY, flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(flangeWidth / 2.0, offset + depth / 2.0, -flangeWidth / 2.0, offset + depth / 2.0);
                    AddLine(-flangeWidth / 2.0, offset + depth / 2.0, -halfWidth, offset + flangeInnerY);
                    AddLine(-halfWidth, offset + flangeInnerY, -filletX, offset + filletY);
                    AddArc(-centerX, offset + centerY, -webThickness / 2.0, offset + webDepth / 2.0, -filletX, offset + filletY);
                    AddLine(-webThickness / 2.0, offset + webDepth / 2.0, -webThickness / 2.0, halfDepth);
                    AddLine(-webThickness / 2.0, halfDepth, webThickness / 2.0, halfDepth);
                    AddLine(webThickness / 2.0, halfDepth, webThickness / 2.0, offset + webDepth / 2.0);
                    AddArc(centerX, offset + centerY, filletX, offset + filletY, webThickness / 2.0, offset + webDepth / 2.0);
                    AddLine(filletX, offset + filletY, halfWidth, offset + flangeInnerY);
                }
            }
            else {
                // Plain parallel-flange loop spanning depth, with four root arcs and no toe arcs.
                AddLine(halfWidth, flangeInnerY, flangeWidth / 2.0, depth / 2.0);
                AddLine(flangeWidth / 2.0, depth / 2.0, -flangeWidth / 2.0, depth / 2.0);
                AddLine(-flangeWidth / 2.0, depth / 2.0, -halfWidth, flangeInnerY);
                AddLine(-halfWidth, flangeInnerY, -filletX, filletY);
                AddArc(-centerX, centerY, -webThickness / 2.0, webDepth / 2.0, -filletX, filletY);
                AddLine(-webThickness / 2.0, webDepth / 2.0, -webThickness / 2.0, -webDepth / 2.0);
                AddArc(-centerX, -centerY, -filletX, -filletY, -webThickness / 2.0, -webDepth / 2.0);
                AddLine(-filletX, -filletY, -halfWidth, -flangeInnerY);
                AddLine(-halfWidth, -flangeInnerY, -flangeWidth / 2.0, -depth / 2.0);
                AddLine(-flangeWidth / 2.0, -depth / 2.0, flangeWidth / 2.0, -depth / 2.0);
                AddLine(flangeWidth / 2.0, -depth / 2.0, halfWidth, -flangeInnerY);
                AddLine(halfWidth, -flangeInnerY, filletX, -filletY);
                AddArc(centerX, -centerY, webThickness / 2.0, -webDepth / 2.0, filletX, -filletY);
                AddLine(webThickness / 2.0, -webDepth / 2.0, webThickness / 2.0, webDepth / 2.0);
                AddArc(centerX, centerY, filletX, filletY, webThickness / 2.0, webDepth / 2.0);
                AddLine(filletX, filletY, halfWidth, flangeInnerY);
            }
        }
        else if (kind == SectionKind.HeavySection) {
            // Uses the same outline as the plain parallel-flange case with HeavySection table
            // values. extended was already forced false above.
            double flangeWidth = StepTables.LookupValue(SectionKind.HeavySection, ComponentIndex.FlangeWidth, depth);
            double webThickness = StepTables.LookupValue(SectionKind.HeavySection, ComponentIndex.WebThickness, depth);
            double flangeThickness = StepTables.LookupValue(SectionKind.HeavySection, ComponentIndex.FlangeThickness, depth);
            double rootRadius = StepTables.LookupValue(SectionKind.HeavySection, ComponentIndex.Radius, depth);
            double filletDepth = StepTables.LookupValue(SectionKind.HeavySection, ComponentIndex.RadiusOffset, depth);
            double webDepth = StepTables.LookupValue(SectionKind.HeavySection, ComponentIndex.WebDepth, depth);
            double filletX = webThickness / 2.0 + rootRadius;
            double filletY = depth / 2.0 - flangeThickness;
            double halfWidth = flangeWidth / 2.0;
            double flangeInnerY = depth / 2.0 - flangeThickness;
            double centerX = webThickness / 2.0 + rootRadius;
            double centerY = depth / 2.0 - filletDepth;
            // A single closed loop at the true depth, the same order as the other branches.
            AddLine(halfWidth, flangeInnerY, flangeWidth / 2.0, depth / 2.0);
            AddLine(flangeWidth / 2.0, depth / 2.0, -flangeWidth / 2.0, depth / 2.0);
            AddLine(-flangeWidth / 2.0, depth / 2.0, -halfWidth, flangeInnerY);
            AddLine(-halfWidth, flangeInnerY, -filletX, filletY);
            AddArc(-centerX, centerY, -webThickness / 2.0, webDepth / 2.0, -filletX, filletY);
            AddLine(-webThickness / 2.0, webDepth / 2.0, -webThickness / 2.0, -webDepth / 2.0);
            AddArc(-centerX, -centerY, -filletX, -filletY, -webThickness / 2.0, -webDepth / 2.0);
            AddLine(-filletX, -filletY, -halfWidth, -flangeInnerY);
            AddLine(-halfWidth, -flangeInnerY, -flangeWidth / 2.0, -depth / 2.0);
            AddLine(-flangeWidth / 2.0, -depth / 2.0, flangeWidth / 2.0, -depth / 2.0);
            AddLine(flangeWidth / 2.0, -depth / 2.0, halfWidth, -flangeInnerY);
            AddLine(halfWidth, -flangeInnerY, filletX, -filletY);
            AddArc(centerX, -centerY, webThickness / 2.0, -webDepth / 2.0, filletX, -filletY);
            AddLine(webThickness / 2.0, -webDepth / 2.0, webThickness / 2.0, webDepth / 2.0);
            AddArc(centerX, centerY, filletX, filletY, webThickness / 2.0, webDepth / 2.0);
            AddLine(filletX, filletY, halfWidth, flangeInnerY);
        }
        System.Collections.Generic.List<devDept.Eyeshot.Entities.Region> list = new System.Collections.Generic.List<devDept.Eyeshot.Entities.Region>();
        // All segments are joined in insertion order into one curve, and a region is built from it
        // in the XY plane.
        devDept.Eyeshot.Entities.CompositeCurve curve = new devDept.Eyeshot.Entities.CompositeCurve(curves);
        devDept.Eyeshot.Entities.Region item = new devDept.Eyeshot.Entities.Region(curve, devDept.Geometry.Plane.XY);
        // Split extended case. The curve is mirrored across the XZ plane, which flips Y, and a
        // second region is built from it. The region made before the mirror is listed first, then
        // the mirrored one.
        if (extended && !singleRegion) {
            devDept.Geometry.Mirror mirror = new devDept.Geometry.Mirror(devDept.Geometry.Plane.XZ);
            curve.TransformBy(mirror);
            devDept.Eyeshot.Entities.Region item2 = new devDept.Eyeshot.Entities.Region(curve, devDept.Geometry.Plane.XY);
            list.Add(item);
            list.Add(item2);
        }
        else {
            // Plain, HeavySection and single-region extended sections all give a list with one
            // region.
            list.Add(item);
        }
        return list;
    }
}
