// Stand-in for the Eyeshot CAD library's graphics layer (devDept.Graphics), which no registry
// serves: enums and small settings types the project names. Nothing is rendered.

namespace devDept.Graphics
{
    using System;
    using System.Drawing;

    public enum projectionType { Perspective, Orthographic }
    public enum shadowType { None, NoShadows, SimpleFloor, Realistic }
    public enum lightType { Directional, Point, Spot }
    [Flags] public enum blendStateType { None = 0, SrcInvDstInv = 1, DstDepthOn = 2, LineSmooth = 4, Triangle = 8 }

    /// <summary>An item of a keyed collection: its key is its name.</summary>
    public interface IKeyedCollectionItem<T>
    {
        string GetKey();
    }

    /// <summary>The drawing context of a view (plain stand-in: it keeps its state and draws nothing).</summary>
    public class RenderContextBase
    {
        public bool LineStippleEnabled { get; private set; }
        public blendStateType State { get; private set; }
        public float LineSize { get; private set; } = 1;
        public Color WireframeColor { get; private set; } = Color.Black;
        public void DrawLine(devDept.Geometry.Point3D p0, devDept.Geometry.Point3D p1) { }
        public void DrawLines(devDept.Geometry.Point3D[] points) { }
        public void DrawLineLoop(devDept.Geometry.Point3D[] points) { }
        public void SetLineStipple(int factor, ushort pattern, devDept.Eyeshot.Camera camera) { }
        public void EnableLineStipple(bool enable) => LineStippleEnabled = enable;
        public void SetState(blendStateType state) => State = state;
        public void SetLineSize(float size, bool smooth, bool unused) => LineSize = size;
        public void SetColorWireframe(Color color, bool unused) => WireframeColor = color;
    }

    /// <summary>Settings of one light.</summary>
    public class LightSettings
    {
        public LightSettings() { }
        public LightSettings(devDept.Geometry.Vector3D direction, Color color, Color specular, bool stationary, bool active, bool yieldShadow, lightType type,
            devDept.Geometry.Point3D position, double spotHalfAngle, double spotExponent, double constantAttenuation, double linearAttenuation, double quadraticAttenuation)
        {
            Direction = direction; Color = color; Specular = specular; Stationary = stationary; Active = active; YieldShadow = yieldShadow; Type = type;
            Position = position; SpotHalfAngle = spotHalfAngle; SpotExponent = spotExponent;
            ConstantAttenuation = constantAttenuation; LinearAttenuation = linearAttenuation; QuadraticAttenuation = quadraticAttenuation;
        }
        public lightType Type { get; set; } = lightType.Directional;
        public devDept.Geometry.Vector3D Direction { get; set; }
        public devDept.Geometry.Point3D Position { get; set; }
        public Color Color { get; set; } = Color.White;
        public Color Specular { get; set; } = Color.White;
        public bool Active { get; set; }
        public bool Stationary { get; set; }
        public bool YieldShadow { get; set; }
        public double SpotHalfAngle { get; set; }
        public double SpotExponent { get; set; }
        public double ConstantAttenuation { get; set; } = 1;
        public double LinearAttenuation { get; set; }
        public double QuadraticAttenuation { get; set; }
    }
}
