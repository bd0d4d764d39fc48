// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// Runtime classes, colors, raster images and errors of Teigha.Core, with the members the translators call.
using System;
using System.Runtime.InteropServices;

namespace Teigha.Core
{
    public enum OdResult
    {
        eOk,
        eNotApplicable,
        eInvalidInput
    }

    public class OdError : Exception
    {
        public OdError(OdResult result) : base(result.ToString()) { Result = result; }
        public OdError(string message) : base(message) { Result = OdResult.eInvalidInput; }
        public OdResult Result { get; }
    }

    /// <summary>The class of a runtime object; kinds are the .NET types of the stand-in.</summary>
    public class OdRxClass
    {
        private readonly Type type;
        public OdRxClass(Type type) { this.type = type; }
        public string name() => type.Name;
        internal bool IsBaseOf(object o) => type.IsInstanceOfType(o);
    }

    [Serializable]
    public class OdRxObject : IDisposable
    {
        public static HandleRef getCPtr(OdRxObject obj) => new HandleRef(obj, IntPtr.Zero);
        public OdRxClass isA() => new OdRxClass(GetType());
        public bool isKindOf(OdRxClass c) => c.IsBaseOf(this);
        public virtual void Dispose() { }
    }

    public class OdRxModule : OdRxObject
    {
        public static HandleRef getCPtr(OdRxModule module) => new HandleRef(module, IntPtr.Zero);
    }

    public class OdRxDynamicLinker
    {
        /// <summary>No native module exists here; an empty module stands for it.</summary>
        public OdRxModule loadModule(string moduleName) => new OdRxModule();
    }

    public static class Globals
    {
        private static readonly OdRxDynamicLinker linker = new OdRxDynamicLinker();
        public static OdRxDynamicLinker odrxDynamicLinker() => linker;
    }

    public class OdCmEntityColor
    {
        public enum Items_ColorMethod
        {
            kByLayer,
            kByBlock,
            kByColor,
            kByACI
        }
    }

    [Serializable]
    public class OdCmColor
    {
        private OdCmEntityColor.Items_ColorMethod method;
        private byte r, g, b;
        private short index;

        public OdCmColor() : this(OdCmEntityColor.Items_ColorMethod.kByLayer) { }
        public OdCmColor(OdCmEntityColor.Items_ColorMethod method) { this.method = method; }

        public void setRGB(byte red, byte green, byte blue) { r = red; g = green; b = blue; method = OdCmEntityColor.Items_ColorMethod.kByColor; }
        public void setColorIndex(short colorIndex) { index = colorIndex; method = OdCmEntityColor.Items_ColorMethod.kByACI; }
        public byte red() => r;
        public byte green() => g;
        public byte blue() => b;
        public bool isByLayer() => method == OdCmEntityColor.Items_ColorMethod.kByLayer;
        public bool isByBlock() => method == OdCmEntityColor.Items_ColorMethod.kByBlock;
    }

    public class OdGiRasterImage : OdRxObject
    {
        public enum Units
        {
            kInch
        }
    }

    public static class OdGiRasterImageDesc
    {
        public static OdGiRasterImage createObject(uint width, uint height, OdGiRasterImage.Units units) => new OdGiRasterImage();
    }
}
