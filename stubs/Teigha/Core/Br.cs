// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// B-rep access (OdBr*) and the B-rep builder of Teigha.Core: a stand-in body has no complexes, shells or faces,
// and the builder makes an empty body.
using System;
using System.Collections.Generic;
using Teigha.TD;

namespace Teigha.Core
{
    public class OdBrBrep : OdRxObject
    {
        public bool getTransformation(OdGeMatrix3d matrix) => false;
    }

    public class OdBrComplex { }

    public class OdBrShell { }

    public class OdBrLoop { }

    public class OdBrEdge
    {
        public OdGeCurve3d getCurve() => null;
    }

    public class OdBrFace
    {
        public void getSurfaceAsNurb(OdGeNurbSurface surface) { }
        public OdGeSurface getSurface() => new OdGeSurface();
        public bool getOrientToSurface() => true;
    }

    /// <summary>A traverser over an empty list: done from the start.</summary>
    public class OdBrTraverser<TItem> where TItem : class
    {
        public bool done() => true;
        public void next() { }
        protected TItem current() => null;
    }

    public class OdBrBrepComplexTraverser : OdBrTraverser<OdBrComplex>
    {
        public void setBrep(OdBrBrep brep) { }
        public OdBrComplex getComplex() => current();
    }

    public class OdBrComplexShellTraverser : OdBrTraverser<OdBrShell>
    {
        public void setComplex(OdBrComplex complex) { }
        public OdBrShell getShell() => current();
    }

    public class OdBrShellFaceTraverser : OdBrTraverser<OdBrFace>
    {
        public void setShell(OdBrShell shell) { }
        public OdBrFace getFace() => current();
    }

    public class OdBrFaceLoopTraverser : OdBrTraverser<OdBrLoop>
    {
        public void setFace(OdBrFace face) { }
        public OdBrLoop getLoop() => current();
    }

    public class OdBrLoopEdgeTraverser : OdBrTraverser<OdBrEdge>
    {
        public void setLoop(OdBrLoop loop) { }
        public OdBrEdge getEdge() => current();
    }

    public enum BrepType
    {
        kSolid,
        kOpenShell
    }

    public class OdBrepBuilder : IDisposable
    {
        public enum EntityDirection
        {
            kForward,
            kReversed
        }

        private uint next;

        public uint addComplex() => next++;
        public uint addShell(uint complexId) => next++;
        public uint addFace(OdGeSurface surface, EntityDirection direction, uint shellId) => next++;
        public uint addLoop(uint faceId) => next++;
        public uint addEdge(OdGeCurve3d curve) => next++;
        public void addCoedge(uint loopId, uint edgeId, EntityDirection direction, OdGeCurve2d curve) { }
        public void addCoedge(uint loopId, uint edgeId, EntityDirection direction) { }
        public void finishLoop(uint loopId) { }
        public void finishFace(uint faceId) { }
        public void finishShell(uint shellId) { }
        public void finishComplex(uint complexId) { }
        public void enableValidator(bool enable) { }
        public OdRxObject finish() => new OdRxObject();
        public void Dispose() { }
    }

    public class BrepBuilderInitialEdge
    {
        private readonly OdGeCurve3d curve;
        public BrepBuilderInitialEdge(OdGeCurve3d curve) { this.curve = curve; }
        public OdGeCurve3d GetCurve() => curve;
    }

    public class BrepBuilderInitialCoedge
    {
        public OdBrepBuilder.EntityDirection direction;
        private uint edgeIndex;
        public uint GetEdgeIndex() => edgeIndex;
    }

    public class BrepBuilderInitialLoop
    {
        public List<BrepBuilderInitialCoedge> coedges = new List<BrepBuilderInitialCoedge>();
    }

    public class BrepBuilderInitialSurface
    {
        public OdGeSurface pSurf;
        public OdBrepBuilder.EntityDirection direction;
        public List<BrepBuilderInitialLoop> loops = new List<BrepBuilderInitialLoop>();
    }

    public class BrepBuilderInitialSurfaceArray : List<BrepBuilderInitialSurface> { }

    public class BrepBuilderShellsArray : List<BrepBuilderInitialSurfaceArray> { }

    public class BrepBuilderComplexArray : List<BrepBuilderShellsArray> { }

    public class BrepBuilderInitialData
    {
        public List<BrepBuilderInitialEdge> edges = new List<BrepBuilderInitialEdge>();
        public BrepBuilderComplexArray complexes = new BrepBuilderComplexArray();
    }

    public class OdBrepBuilderFillerParams { }

    public class OdBaseMaterialAndColorHelper : IDisposable
    {
        public OdBaseMaterialAndColorHelper(OdDbDatabase sourceDb, OdDbDatabase destinationDb) { }
        public void Dispose() { }
    }

    public class OdBrepBuilderFillerModule
    {
        public OdBrepBuilderFillerModule(IntPtr cPtr, bool cMemoryOwn) { }

        /// <summary>The stand-in holds no modeller: the data of a body can't be had.</summary>
        public OdResult getDataFrom(OdBrBrep brep, OdBaseMaterialAndColorHelper helper, OdBrepBuilderFillerParams parameters, BrepBuilderInitialData data) => OdResult.eNotApplicable;
    }
}
