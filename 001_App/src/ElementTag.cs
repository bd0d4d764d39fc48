/*
 * Turns a StructureKind value into the identity key, display title and default color that the
 * Calcer contracts ask for, so each structural kind can be listed, labeled and colored.
 * BuildIdentity is the hub: ToString, ResolveColor, FormatIdentity and the ItemId owner key all
 * start from the ResourceKey it returns for the current Kind. Kind is the tag's only state, so
 * equality, hashing and ordering all go through it. GetAllKinds supplies one tag per handled kind
 * for callers that need the full set.
 */
using CalcerContracts;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ElementTag : ICalcerMetadata, IComparable, ItemId
{
    /// <summary>
    /// Readonly and the only field, so a tag never changes after construction and its hash code
    /// stays stable while it is used as a set member or dictionary key.
    /// </summary>
    internal readonly StructureKind Kind;

    /// <summary>
    /// No check is made on kind, so an unhandled value still builds a tag; the switches below then
    /// fall to their default branches.
    /// </summary>
    internal ElementTag(StructureKind kind)
    {
        Kind = kind;
    }

    public override string ToString()
    {
        // Each case pairs the key from BuildIdentity with a title text and returns whatever
        // LanguageResolver.GetTitle yields for that descriptor; the remaining descriptor parts are
        // empty strings and null.
        switch (Kind)
        {
            case StructureKind.Node:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Node", string.Empty, string.Empty, null));
            case StructureKind.Beam:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Beam", string.Empty, string.Empty, null));
            case StructureKind.Column:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Column", string.Empty, string.Empty, null));
            case StructureKind.Brace:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Brace", string.Empty, string.Empty, null));
            case StructureKind.FrameArc:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Frame Arc", string.Empty, string.Empty, null));
            case StructureKind.Floor:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Floor", string.Empty, string.Empty, null));
            case StructureKind.WallStruct:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Wall Struct", string.Empty, string.Empty, null));
            case StructureKind.WallArch:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Wall Arch", string.Empty, string.Empty, null));
            case StructureKind.WallArchPartition:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Wall Arch Partition", string.Empty, string.Empty, null));
            case StructureKind.Ramp:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Ramp", string.Empty, string.Empty, null));
            case StructureKind.Stair:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Stair", string.Empty, string.Empty, null));
            case StructureKind.DesignStripA:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Design Strip A", string.Empty, string.Empty, null));
            case StructureKind.DesignStripB:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Design Strip B", string.Empty, string.Empty, null));
            case StructureKind.Elevator:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Elevator", string.Empty, string.Empty, null));
            case StructureKind.Soil:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Soil", string.Empty, string.Empty, null));
            case StructureKind.MatFoundation:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Mat Foundation", string.Empty, string.Empty, null));
            case StructureKind.StripFoundationA:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Strip Foundation A", string.Empty, string.Empty, null));
            case StructureKind.StripFoundationB:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Strip Foundation B", string.Empty, string.Empty, null));
            case StructureKind.Pile:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Pile", string.Empty, string.Empty, null));
            case StructureKind.BasePlate:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Base Plate", string.Empty, string.Empty, null));
            case StructureKind.ShearReinforcement:
                return LanguageResolver.GetTitle(new CalcerDescriptor(BuildIdentity(), "Shear Reinforcement", string.Empty, string.Empty, null));
            // An unlisted kind returns this literal text without calling the resolver, whereas
            // ResolveColor and BuildIdentity return null for such a kind.
            default:
                return "N/A";
        }
    }

    /// <summary>
    /// This and the other explicit interface members only forward to the public methods, so callers
    /// going through ICalcerMetadata or ItemId get the same results as direct callers.
    /// </summary>
    bool ICalcerMetadata.IsColorShown()
    {
        return IsShown();
    }

    /// <summary>
    /// Returns true regardless of Kind.
    /// </summary>
    public bool IsShown()
    {
        return true;
    }

    (bool, byte, byte, byte, byte)? ICalcerMetadata.GetColor()
    {
        return ResolveColor();
    }

    /// <summary>
    /// Hands LanguageResolver.GetColor the kind's identity key plus a fixed default tuple and
    /// returns its result. One tuple can serve several kinds, as Brace and FrameArc or BasePlate
    /// and ShearReinforcement show, so in those cases only the key tells the kinds apart.
    /// </summary>
    public (bool, byte, byte, byte, byte)? ResolveColor()
    {
        switch (Kind)
        {
            case StructureKind.Node:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 255, 55, 0));
            case StructureKind.Beam:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 0, 0, 255));
            case StructureKind.Column:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 255, 0, 0));
            case StructureKind.Brace:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 0, 255, 0));
            case StructureKind.FrameArc:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 0, 255, 0));
            case StructureKind.Floor:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 33, 103, 255));
            case StructureKind.WallStruct:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 180, 180, 180));
            case StructureKind.WallArch:
                return LanguageResolver.GetColor(BuildIdentity(), (170, 255, 105, 0));
            case StructureKind.WallArchPartition:
                return LanguageResolver.GetColor(BuildIdentity(), (170, 140, 20, 255));
            case StructureKind.Ramp:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 130, 255, 80));
            case StructureKind.Stair:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 255, 117, 135));
            case StructureKind.DesignStripA:
                return LanguageResolver.GetColor(BuildIdentity(), (200, 255, 0, 0));
            case StructureKind.DesignStripB:
                return LanguageResolver.GetColor(BuildIdentity(), (200, 0, 0, 255));
            case StructureKind.Elevator:
                return LanguageResolver.GetColor(BuildIdentity(), (80, 0, 0, 250));
            case StructureKind.Soil:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 0, 187, 14));
            case StructureKind.MatFoundation:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 52, 220, 48));
            case StructureKind.StripFoundationA:
                return LanguageResolver.GetColor(BuildIdentity(), (180, 220, 0, 25));
            case StructureKind.StripFoundationB:
                return LanguageResolver.GetColor(BuildIdentity(), (180, 15, 35, 219));
            case StructureKind.Pile:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 127, 0, 0));
            case StructureKind.BasePlate:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 63, 178, 255));
            case StructureKind.ShearReinforcement:
                return LanguageResolver.GetColor(BuildIdentity(), (255, 63, 178, 255));
            // Null here means no color for a kind without a case.
            default:
                return null;
        }
    }

    ResourceKey ItemId.GetOwnerKey()
    {
        return BuildIdentity();
    }

    /// <summary>
    /// Every key uses the same first argument 3 and a short text of its own for each case;
    /// ToString, ResolveColor and FormatIdentity all build on this key, and ItemId.GetOwnerKey
    /// hands out the same key.
    /// </summary>
    public ResourceKey BuildIdentity()
    {
        switch (Kind)
        {
            case StructureKind.Node:
                return new ResourceKey(3, "frame");
            case StructureKind.Beam:
                return new ResourceKey(3, "hbeam");
            case StructureKind.Column:
                return new ResourceKey(3, "vbeam");
            case StructureKind.Brace:
                return new ResourceKey(3, "dbeam");
            case StructureKind.FrameArc:
                return new ResourceKey(3, "Farc");
            case StructureKind.Floor:
                return new ResourceKey(3, "slab");
            case StructureKind.WallStruct:
                return new ResourceKey(3, "wall");
            case StructureKind.WallArch:
                return new ResourceKey(3, "archwall");
            case StructureKind.WallArchPartition:
                return new ResourceKey(3, "archpart");
            case StructureKind.Ramp:
                return new ResourceKey(3, "ramp");
            case StructureKind.Stair:
                return new ResourceKey(3, "stair");
            case StructureKind.DesignStripA:
                return new ResourceKey(3, "dsa");
            case StructureKind.DesignStripB:
                return new ResourceKey(3, "dsb");
            case StructureKind.Elevator:
                return new ResourceKey(3, "elev");
            case StructureKind.Soil:
                return new ResourceKey(3, "soil");
            case StructureKind.MatFoundation:
                return new ResourceKey(3, "mat");
            case StructureKind.StripFoundationA:
                return new ResourceKey(3, "stria");
            case StructureKind.StripFoundationB:
                return new ResourceKey(3, "strib");
            case StructureKind.Pile:
                return new ResourceKey(3, "pile");
            case StructureKind.BasePlate:
                return new ResourceKey(3, "bplate");
            case StructureKind.ShearReinforcement:
                return new ResourceKey(3, "shearr");
            // Returns null for an unlisted kind, and FormatIdentity dereferences the result
            // without a null check.
            default:
                return null;
        }
    }

    string ItemId.GetLabel()
    {
        return FormatIdentity();
    }

    /// <summary>
    /// Builds the label from the key's GetId value; for a kind without a case, BuildIdentity
    /// returns null and this call throws NullReferenceException.
    /// </summary>
    public string FormatIdentity()
    {
        return BuildIdentity().GetId().ToString();
    }

    /// <summary>
    /// Hashes Kind alone to match Equals, so two separate tags of the same kind fall into the same
    /// bucket and count as one key.
    /// </summary>
    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    /// <summary>
    /// The 'as' cast makes any argument that is not an ElementTag, null included, compare unequal;
    /// the null test itself goes through the overloaded != operator.
    /// </summary>
    public override bool Equals(object obj)
    {
        ElementTag other = obj as ElementTag;
        return other != null && Kind == other.Kind;
    }

    /// <summary>
    /// Two tags are ordered by the underlying enum values of Kind, not by their titles, so the
    /// order does not change with the resolved text.
    /// </summary>
    public int CompareTo(object obj)
    {
        ElementTag other = obj as ElementTag;
        if (other != null)
        {
            return Kind.CompareTo(other.Kind);
        }
        else if (obj != null)
        {
            // A mixed comparison falls back to comparing this tag's resolved title with the other
            // object's ToString text via string.CompareTo, which is culture-sensitive.
            return ToString().CompareTo(obj.ToString());
        }
        else
        {
            // A null argument returns 0.
            return 0;
        }
    }

    /// <summary>
    /// Builds a new array on each call, with one tag per handled kind in the same order as the
    /// switch cases; because equality is by Kind, these fresh instances still match tags created
    /// elsewhere.
    /// </summary>
    internal static IEnumerable<ElementTag> GetAllKinds()
    {
        return new ElementTag[] { new ElementTag(StructureKind.Node),
            new ElementTag(StructureKind.Beam),
            new ElementTag(StructureKind.Column),
            new ElementTag(StructureKind.Brace),
            new ElementTag(StructureKind.FrameArc),
            new ElementTag(StructureKind.Floor),
            new ElementTag(StructureKind.WallStruct),
            new ElementTag(StructureKind.WallArch),
            new ElementTag(StructureKind.WallArchPartition),
            new ElementTag(StructureKind.Ramp),
            new ElementTag(StructureKind.Stair),
            new ElementTag(StructureKind.DesignStripA),
            new ElementTag(StructureKind.DesignStripB),
            new ElementTag(StructureKind.Elevator),
            new ElementTag(StructureKind.Soil),
            new ElementTag(StructureKind.MatFoundation),
            new ElementTag(StructureKind.StripFoundationA),
            new ElementTag(StructureKind.StripFoundationB),
            new ElementTag(StructureKind.Pile),
            new ElementTag(StructureKind.BasePlate),
            new ElementTag(StructureKind.ShearReinforcement) };
    }

    /// <summary>
    /// Delegates to EqualityComparer&lt;ElementTag&gt;.Default, which deals with null on either
    /// side before it calls the Equals override; writing left == right here would call this
    /// operator again.
    /// </summary>
    public static bool operator ==(ElementTag left, ElementTag right)
    {
        return EqualityComparer<ElementTag>.Default.Equals(left, right);
    }

    public static bool operator !=(ElementTag left, ElementTag right)
    {
        return !(left == right);
    }
}
