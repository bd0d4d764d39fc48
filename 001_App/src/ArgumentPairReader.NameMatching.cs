/*
 * Closure classes that each hold values captured by their caller, plus one predicate that tests a
 * model item against those values by name, code, path, label, height or a field of a pier or beam
 * tuple. Some tests compare strings exactly and case-sensitively; others lowercase both sides
 * first. Callers set the public fields before using a predicate, and each test reads the fields
 * when it runs, not when the closure is created. The dynamic-value closures share
 * EqualsMemberResult and its lazily built static call site.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase {
    /// <summary>
    /// Cached call site, created on the first EqualsMemberResult call and reused by all later
    /// calls, so the runtime binding is set up only once per member shape.
    /// </summary>
    private static CallSite<Func<CallSite, object, object>> memberCallSite;

    /// <summary>
    /// Invokes a parameterless member, whose name comes from StringDecoder, on target at runtime,
    /// then compares text with the returned value.
    /// </summary>
    private static bool EqualsMemberResult(string text, object target) {
        if (memberCallSite == null) {
            // The argument-info array has a single entry, which describes the receiver only, so
            // the member is called with no arguments. The context type gives the binder this
            // class's member access.
            memberCallSite = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994758543), null, typeof(ArgumentPairReader), new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
        }
        dynamic result = memberCallSite.Target(memberCallSite, target);
        // The == operator is resolved at runtime from the result's runtime type. For a string
        // result, the comparison is ordinal and case-sensitive, and only text is lowercased by
        // callers, so a match needs the member's result to be lowercase already.
        return text == result;
    }

    /// <summary>
    /// Both tests compare against the segment's lower story exactly, with case mattering, unlike
    /// the lowercasing tests in NameMatchClosure.
    /// </summary>
    private sealed class CodeMatchClosure {
        public (string NombrePier, List<Point3D> Puntos, string PisoInferior, string PisoSuperior, string PisoPertenece, double Ancho) Segment;
        public CodeMatchClosure() {
        }
        internal bool MatchesCode(RequestHandlerBase b) {
            return b.GetName() == Segment.PisoInferior;
        }
        internal bool MatchesKey(StoryRecord b) {
            return b.GetName() == Segment.PisoInferior;
        }
    }

    private sealed class DynamicEqualityClosure {
        public object Value;
        public DynamicEqualityClosure() {
        }
        internal bool MatchesDynamicValue(Assignment b) {
            return EqualsMemberResult(b.GetName().ToLower(), Value);
        }
    }

    /// <summary>
    /// Each test matches a different story field of the same segment tuple: lower, upper or owning
    /// story. Any null on either side makes ToLower throw a NullReferenceException.
    /// </summary>
    private sealed class NameMatchClosure {
        public (string NombrePier, List<Point3D> Puntos, string PisoInferior, string PisoSuperior, string PisoPertenece, double Ancho) Segment;
        public NameMatchClosure() {
        }
        internal bool MatchesCodeIgnoreCase(PersistentBase b) {
            return b.GetName().ToLower() == Segment.PisoInferior.ToLower();
        }
        internal bool MatchesNameIgnoreCase(NamedItem4 b) {
            return b.GetName().ToLower() == Segment.PisoSuperior.ToLower();
        }
        internal bool MatchesDescriptionIgnoreCase(FinalState b) {
            return b.GetName().ToLower() == Segment.PisoPertenece.ToLower();
        }
    }

    private sealed class ExtraRecord {
        public string Label;
        public ExtraRecord() {
        }
        internal bool MatchesLabel(DynamicResult30 b) {
            return b.GetName().ToLower() == Label.ToLower();
        }
    }

    /// <summary>
    /// Type checks come first, so only DimensionLayout or ArcModel entities reach the exclusion
    /// lookup.
    /// </summary>
    private sealed class ExcludeValueClosure {
        public Dictionary<string, string> ExcludedFirstValues;
        public Dictionary<string, string> ExcludedSecondValues;
        public Func<ModelEntity, bool> FirstTypeTest;
        public Func<ModelEntity, bool> SecondTypeTest;
        public ExcludeValueClosure() {
        }
        internal bool IsNotExcludedFirst(ModelEntity b) {
            // ContainsValue searches the dictionary's values, not its keys, with a linear scan. An
            // entity is kept only when its name is none of the values.
            return b is DimensionLayout && !ExcludedFirstValues.ContainsValue(b.GetName());
        }
        internal bool IsNotExcludedSecond(ModelEntity b) {
            return b is ArcModel && !ExcludedSecondValues.ContainsValue(b.GetName());
        }
    }

    private sealed class LinkRecord {
        public string Code;
        public LinkRecord() {
        }
        internal bool MatchesTypeCode(CalcItemHandle b) {
            return b.GetCode() == Code;
        }
    }

    private sealed class BeamRebarBuffer {
        public string MinValue;
        public string MaxValue;
        public BeamRebarBuffer() {
        }
        internal bool IsAtLeastMin(ConvertedValue b) {
            return b.GetName() == MinValue;
        }
        internal bool IsAtMostMax(ConvertedValue b) {
            return b.GetName() == MaxValue;
        }
    }

    private sealed class CodeClosure {
        public string Code;
        public CodeClosure() {
        }
        internal bool MatchesCodeExact(RequestHandlerBase b) {
            return b.GetName() == Code;
        }
    }

    private sealed class OffsetClosure {
        public double Offset;
        public OffsetClosure() {
        }
        /// <summary>
        /// Passes the first three fields through and lowers the datum by Offset. For example, Datum
        /// 3.0 and Offset 0.5 give 2.5. Only the tuple element names change, not their values.
        /// </summary>
        internal (string pluc, int loc, double forma, double datum) ApplyHeightOffset((string PilaPisoUbicacionConcreta, int IndiceDivisor, double Ancho, double Datum) b) {
            return (b.PilaPisoUbicacionConcreta, b.IndiceDivisor, b.Ancho, b.Datum - Offset);
        }
    }

    private sealed class SegmentClosure {
        public (string NombrePier, Segment3D Segmento, string PisoInferior, string PisoSuperior, string PisoPertenece, double Ancho) Segment;
        public Func<(string pluc, double id, double w, double d), bool> SegmentTest;
        public SegmentClosure() {
        }
        /// <summary>
        /// Matches on pier name alone, exactly. The width and datum elements of the candidate are
        /// not consulted.
        /// </summary>
        internal bool MatchesSegmentName((string pluc, double id, double w, double d) b) {
            return b.pluc == Segment.NombrePier;
        }
    }

    private sealed class NameClosure {
        public string Name;
        public NameClosure() {
        }
        internal bool MatchesName(NamedItem3 b) {
            return b.GetName() == Name;
        }
    }

    private sealed class NameMatchFilter {
        /// <summary>
        /// Only Item1 takes part in matching. The other tuple elements are carried but never read
        /// here.
        /// </summary>
        public (string, string, double, string, (double, double)[]) NameTuple;
        public NameMatchFilter() {
        }
        internal bool MatchesNameItem(IPathSegment b) {
            // A function of the same name, matched as the combination rows find their function
            // in the same list (MatchesTaggedName: case-insensitive).
            return b.ReadName().ToLower() == NameTuple.Item1.ToLower();
        }
    }

    private sealed class DynamicNameClosure {
        public object Value;
        public DynamicNameClosure() {
        }
        internal bool MatchesDynamicName(Assignment b) {
            return EqualsMemberResult(b.GetName().ToLower(), Value);
        }
    }

    /// <summary>
    /// Matches on the concrete location name only. The divider array is ignored.
    /// </summary>
    private sealed class ItemNameClosure {
        public (string PilaPisoUbicacionConcreta, (string, double)[] LosDivisoresDePila) Item;
        public ItemNameClosure() {
        }
        internal bool MatchesItemName(DynamicResult30 b) {
            return b.GetName().ToLower() == Item.PilaPisoUbicacionConcreta.ToLower();
        }
    }

    private sealed class NameOnlyClosure {
        public string Name;
        public NameOnlyClosure() {
        }
        internal bool MatchesNameOnly(DynamicResult30 b) {
            return b.GetName().ToLower() == Name.ToLower();
        }
    }

    private sealed class CodeOnlyClosure {
        public string Code;
        public CodeOnlyClosure() {
        }
        internal bool MatchesCodeOnly(CalcItemHandle b) {
            return b.GetCode() == Code;
        }
    }

    private sealed class DynamicTupleClosure {
        public (string NombreViga, object PisoInferior, double CotaInferior, object PisoSuperior, string PisoPertenece) Tuple;
        public DynamicTupleClosure() {
        }
        internal bool MatchesDynamicTupleValue(LoadCaseElement b) {
            return EqualsMemberResult(b.GetName().ToLower(), Tuple.PisoInferior);
        }
        internal bool MatchesDynamicTupleItem(IOffsetItem b) {
            // The captured lower story is cast to dynamic, so the equality operator is chosen at
            // runtime from both operands' types. If no == applies to them, the call throws
            // RuntimeBinderException. The dynamic result is converted to bool on return.
            return b.GetLevelKey() == (dynamic)Tuple.PisoInferior;
        }
    }

    private sealed class DynamicTupleClosure2 {
        public (string NombreViga, object PisoInferior, double CotaInferior, object PisoSuperior, string PisoPertenece) Tuple;
        public DynamicTupleClosure2() {
        }
        internal bool MatchesDynamicTupleValue2(LoadCaseElement b) {
            return EqualsMemberResult(b.GetName().ToLower(), Tuple.PisoInferior);
        }
        internal bool MatchesDynamicTupleItem2(IOffsetItem b) {
            return b.GetLevelKey() == (dynamic)Tuple.PisoInferior;
        }
    }

    private sealed class CodeOnlyClosure2 {
        public string Code;
        public CodeOnlyClosure2() {
        }
        internal bool MatchesCodeOnly2(CalcItemHandle b) {
            return b.GetCode() == Code;
        }
    }

    /// <summary>
    /// Same three lowercase story tests as NameMatchClosure, but over a tuple holding a Segment3D
    /// instead of a point list, and against different item types.
    /// </summary>
    private sealed class ItemBinder {
        public (string NombrePier, Segment3D Segmento, string PisoInferior, string PisoSuperior, string PisoPertenece, double Ancho) Segment;
        public ItemBinder() {
        }
        internal bool MatchesSegmentCode(NamedItem3 b) {
            return b.GetName().ToLower() == Segment.PisoInferior.ToLower();
        }
        internal bool MatchesSegmentName(NamedItem4 b) {
            return b.GetName().ToLower() == Segment.PisoSuperior.ToLower();
        }
        internal bool MatchesSegmentDescription(FinalState b) {
            return b.GetName().ToLower() == Segment.PisoPertenece.ToLower();
        }
    }

    private sealed class LoadBinder {
        public int Offset;
        public LoadBinder() {
        }
        /// <summary>
        /// Builds an entry from the first two values and the location, shifting the divider index
        /// down by Offset; for example, 5 with Offset 2 becomes 3. The Datum element is dropped.
        /// </summary>
        internal WeightedEntry RemapPoint((double, double, BuildingLevel Ubicacion, BuildingElement Datum, int IndiceDivisor) b) {
            return new WeightedEntry(b.Item1, b.Item2, b.Ubicacion, b.IndiceDivisor - Offset);
        }
    }

    /// <summary>
    /// The predicate reads Owner.tokens[Index] on every call. Advancing Index between searches
    /// retargets the same closure to the next token without building a new one.
    /// </summary>
    private sealed class DeckCursor {
        public int Index;
        public FrameNames Owner;
        public DeckCursor() {
        }
        internal bool MatchesIndexedCode(NamedItem3 b) {
            return b.GetName().ToLower() == Owner.tokens[Index].ToLower();
        }
    }

    private sealed class HeightClosure {
        public double Height;
        public Func<Rebar, bool> HeightTest;
        public HeightClosure() {
        }
        internal bool MatchesHeight(Rebar b) {
            // Exact double equality, so heights that differ only by rounding, such as 3.0 and
            // 2.9999999, do not match.
            return b.GetHeight() == Height;
        }
    }

    private sealed class LabelClosure {
        public string Label;
        public LabelClosure() {
        }
        internal bool MatchesLabelIgnoreCase(Assignment b) {
            return b.GetName().ToLower() == Label.ToLower();
        }
    }

    private sealed class ExactNameClosure {
        public string Name;
        public ExactNameClosure() {
        }
        internal bool MatchesExactName(NamedItem3 b) {
            return b.GetName() == Name;
        }
    }

    private sealed class ExactCodeClosure {
        public string Code;
        public ExactCodeClosure() {
        }
        internal bool MatchesExactCode(NamedItem3 b) {
            return b.GetName() == Code;
        }
    }

    private sealed class HeightClosure2 {
        public double Height;
        public Func<Rebar, bool> HeightTest;
        public HeightClosure2() {
        }
        internal bool MatchesHeight2(Rebar b) {
            return b.GetHeight() == Height;
        }
    }

    private sealed class ExactNameClosure2 {
        public string Name;
        public ExactNameClosure2() {
        }
        internal bool MatchesExactName2(NamedItem3 b) {
            return b.GetName() == Name;
        }
    }

    private sealed class TypedNameClosure {
        public string Name;
        public TypedNameClosure() {
        }
        internal bool MatchesTypedName(ModelEntity b) {
            return b is DimensionLayout && b.GetName() == Name;
        }
        internal bool MatchesTypedName2(ModelEntity b) {
            return b is ArcModel && b.GetName() == Name;
        }
    }

    private sealed class ExactNameClosure3 {
        public string Name;
        public ExactNameClosure3() {
        }
        internal bool MatchesExactName3(NamedItem3 b) {
            return b.GetName() == Name;
        }
    }

    private sealed class ExactNameClosure4 {
        public string Name;
        public ExactNameClosure4() {
        }
        internal bool MatchesExactName4(NamedItem3 b) {
            return b.GetName() == Name;
        }
    }

    private sealed class MeasuredNameClosure {
        public string Name;
        public MeasuredNameClosure() {
        }
        /// <summary>
        /// Compares the rebar's label, not its name, ignoring case.
        /// </summary>
        internal bool MatchesMeasuredName(Rebar b) {
            return b.GetLabel().ToLower() == Name.ToLower();
        }
    }

    private sealed class MultiFieldClosure {
        public (string NombreRefuerzo, string PisoInferior, string[] PisosSuperiores, string[] NombresPuntosInferior, string[] PisosInferiores, string[] NombresPuntosSuperior, (string, double)[] LosDivisoresDePila) Record;
        public MultiFieldClosure() {
        }
        /// <summary>
        /// This test and MatchesRecordName2 are identical, both matching the reinforcement name
        /// exactly.
        /// </summary>
        internal bool MatchesRecordName(Annotation2 b) {
            return b.GetName() == Record.NombreRefuerzo;
        }
        internal bool MatchesRecordName2(Annotation2 b) {
            return b.GetName() == Record.NombreRefuerzo;
        }
        /// <summary>
        /// Matches the record's lower story exactly, with no case folding.
        /// </summary>
        internal bool MatchesRecordSummary(DynamicResult32 b) {
            return b.GetName() == Record.PisoInferior;
        }
    }

    private sealed class FormatRecord {
        public string Path;
        public FormatRecord() {
        }
        /// <summary>
        /// Exact, case-sensitive path comparison.
        /// </summary>
        internal bool MatchesPath(ExpectedNamed b) {
            return b.GetPath() == Path;
        }
    }

    private sealed class CodeClosure2 {
        public string Code;
        public CodeClosure2() {
        }
        internal bool MatchesCode2(CalcItemHandle b) {
            return b.GetCode() == Code;
        }
    }

    private sealed class LabelRecord {
        public string Size;
        public LabelRecord() {
        }
        internal bool MatchesSize(NTSectionBeam b) {
            // Relies on the section's ToString text equalling Size exactly.
            return b.ToString() == Size;
        }
    }

    private sealed partial class FrameCursor {
        /// <summary>
        /// Position in KeyTable.tokens. It must be set to a valid index before MatchesKeyName runs,
        /// and it can be moved to walk the frames with one closure.
        /// </summary>
        public int Index;
        public FrameNames KeyTable;
        public FrameCursor() {
        }
        /// <summary>The model's frame section named as the current frame, ignoring case like the reader's other section lookups.</summary>
        internal bool MatchesKeyName(NamedItem3 b) {
            return b.GetName().ToLower() == KeyTable.tokens[Index].ToLower();
        }
    }
}
