/*
 * Wraps one ElementKind value and maps it, through parallel switch statements, to a display title,
 * a colour and an identity key, served through IColorSource and IElementIdentity. ToString and
 * GetColor both pass GetId's key to LanguageResolver together with a built-in default. Equality,
 * hashing and ordering look only at Kind, so separate instances of one kind, such as those GetAll
 * builds on each call, are interchangeable. GetAll lists 21 kinds, and each of them has a case in
 * every switch, so its instances never reach a default branch.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds no state besides Kind, so serializing an instance stores only that enum value.
/// </summary>
[Serializable]
internal sealed class ElementType : IColorSource, IComparable, IElementIdentity
{
	/// <summary>
	/// Set once in the constructor; every member switches on it, and Equals, GetHashCode and
	/// CompareTo use nothing else.
	/// </summary>
	internal readonly ElementKind Kind;

	/// <summary>
	/// Accepts any ElementKind; a value without a case in the switches yields the fallback text
	/// from ToString and null from GetColor and GetId.
	/// </summary>
	internal ElementType(ElementKind name)
	{
		Kind = name;
	}

	/// <summary>
	/// Builds an ItemDetails from the kind's key and a fixed StringTable text, then lets
	/// LanguageResolver.GetTitle produce the title; the two empty strings and the null are the same
	/// for every kind. Because GetId supplies the key, the title lookup uses the same key that
	/// GetIdText exposes.
	/// </summary>
	public override string ToString() // System.String
	{
		switch (Kind)
		{
			case ElementKind.Node:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234035), string.Empty,
					string.Empty, null));

			case ElementKind.Beam:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281055819), string.Empty,
					string.Empty, null));

			case ElementKind.Column:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281047274), string.Empty,
					string.Empty, null));

			case ElementKind.Brace:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234048), string.Empty,
					string.Empty, null));

			case ElementKind.FrameArc:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234028), string.Empty,
					string.Empty, null));

			case ElementKind.Floor:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281068885), string.Empty,
					string.Empty, null));

			case ElementKind.WallStruct:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234012), string.Empty,
					string.Empty, null));

			case ElementKind.WallArch:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281233995), string.Empty,
					string.Empty, null));

			case ElementKind.WallArchPartition:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234363), string.Empty,
					string.Empty, null));

			case ElementKind.Ramp:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234322), string.Empty, string.Empty, null));

			case ElementKind.Stair:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234331),
					string.Empty,
					string.Empty, null));

			case ElementKind.DesignStripA:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234311), string.Empty,
					string.Empty, null));

			case ElementKind.DesignStripB:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234430), string.Empty,
					string.Empty, null));

			case ElementKind.Elevator:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1280880125), string.Empty,
					string.Empty, null));

			case ElementKind.Soil:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1280990230), string.Empty,
					string.Empty, null));

			case ElementKind.MatFoundation:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234385), string.Empty,
					string.Empty, null));

			case ElementKind.StripFoundationA:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234376), string.Empty,
					string.Empty, null));

			case ElementKind.StripFoundationB:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234376), string.Empty,
					string.Empty, null));

			case ElementKind.Pile:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281078420), string.Empty,
					string.Empty, null));

			case ElementKind.BasePlate:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234237), string.Empty,
					string.Empty, null));

			case ElementKind.ShearReinforcement:
				return LanguageResolver.GetTitle(new ItemDetails(GetId(), StringTable.chi(-1281234224), string.Empty,
					string.Empty, null));

			// Reached only for a Kind outside the 21 listed; returns a fixed StringTable text
			// without consulting LanguageResolver or GetId.
			default:
				return StringTable.chi(-1281000862);
		}
	} // ToString

	// IColorSource
	bool IColorSource.IsColorShown()
	{
		// Delegates to IsSelectable, which returns true for every kind, so each instance reports
		// its colour as shown.
		return IsSelectable();
	} // IsColorShown

	// IColorSource
	public bool IsSelectable()
	{
		// No kind is excluded; the result does not depend on Kind.
		return true;
	} // IsSelectable

	// IColorSource
	System.Nullable<(bool InEditMode, byte A, byte R, byte G, byte B)>
		IColorSource.GetColor()
	{
		// Explicit implementation forwarding to the public GetColor, so callers holding the
		// interface or the class get the same value.
		return GetColor();
	} // GetColor

	// IColorSource
	public System.Nullable<(bool InEditMode, byte A, byte R, byte G, byte B)> GetColor()
	{
		// Each case hands the kind's key and a four-byte default to LanguageResolver.GetColor and
		// returns its result unchanged, so InEditMode and the returned bytes are decided there.
		switch (Kind)
		{
			case ElementKind.Node:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0xff, 0x37,
						0x00));

			case ElementKind.Beam:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x00, 0x00,
						0xff));

			case ElementKind.Column:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0xff, 0x00,
						0x00));

			case ElementKind.Brace:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x00, 0xff,
						0x00));

			// FrameArc passes the same default bytes as Brace.
			case ElementKind.FrameArc:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x00, 0xff,
						0x00));

			case ElementKind.Floor:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x21, 0x67,
						0xff));

			case ElementKind.WallStruct:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0xb4, 0xb4,
						0xb4));

			case ElementKind.WallArch:
				return
					LanguageResolver.GetColor(GetId(), (0xaa, 0xff, 0x69,
						0x00));

			case ElementKind.WallArchPartition:
				return
					LanguageResolver.GetColor(GetId(), (0xaa, 0x8c, 0x14,
						0xff));

			case ElementKind.Ramp:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x82, 0xff,
						0x50));

			case ElementKind.Stair:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0xff, 0x75,
						0x87));

			case ElementKind.DesignStripA:
				return LanguageResolver.GetColor(GetId(), (0xc8, 0xff, 0x00, 0x00));

			case ElementKind.DesignStripB:
				return LanguageResolver.GetColor(GetId(), (0xc8, 0x00, 0x00, 0xff));

			case ElementKind.Elevator:
				return
					LanguageResolver.GetColor(GetId(), (0x50, 0x00, 0x00,
						0xfa));

			case ElementKind.Soil:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x00, 0xbb,
						0x0e));

			case ElementKind.MatFoundation:
				return
					LanguageResolver.GetColor(GetId(), (0xff, 0x34, 0xdc,
						0x30));

			case ElementKind.StripFoundationA:
				return LanguageResolver.GetColor(GetId(), (0xb4, 0xdc, 0x00, 0x19));

			case ElementKind.StripFoundationB:
				return LanguageResolver.GetColor(GetId(), (0xb4, 0x0f, 0x23, 0xdb));

			case ElementKind.Pile:
				return LanguageResolver.GetColor(GetId(), (0xff, 0x7f, 0x00, 0x00));

			case ElementKind.BasePlate:
				return LanguageResolver.GetColor(GetId(), (0xff, 0x3f, 0xb2, 0xff));

			// ShearReinforcement passes the same default bytes as BasePlate.
			case ElementKind.ShearReinforcement:
				return LanguageResolver.GetColor(GetId(), (0xff, 0x3f, 0xb2, 0xff));

			// A Kind outside the listed cases has no colour; callers receive an empty Nullable
			// rather than a default tuple.
			default:
				return null;
		}
	} // GetColor

	// IElementIdentity
	ItemKey IElementIdentity.GetId()
	{
		return GetId();
	} // GetId

	// IElementIdentity
	public ItemKey GetId()
	{
		// Every listed kind maps to an ItemKey with first argument 3 and its own StringTable text.
		// A fresh key is built on each call, so callers comparing keys depend on ItemKey's own
		// equality.
		switch (Kind)
		{
			case ElementKind.Node:
				return new ItemKey(3, StringTable.chi(-1281234186));

			case ElementKind.Beam:
				return new ItemKey(3, StringTable.chi(-1281234259));

			case ElementKind.Column:
				return new ItemKey(3, StringTable.chi(-1281231552));

			case ElementKind.Brace:
				return new ItemKey(3, StringTable.chi(-1281231497));

			case ElementKind.FrameArc:
				return new ItemKey(3, StringTable.chi(-1281231574));

			case ElementKind.Floor:
				return new ItemKey(3, StringTable.chi(-1281231423));

			case ElementKind.WallStruct:
				return new ItemKey(3, StringTable.chi(-1281231372));

			case ElementKind.WallArch:
				return new ItemKey(3, StringTable.chi(-1281231445));

			case ElementKind.WallArchPartition:
				return new ItemKey(3,
					StringTable.chi(-1281231778));

			case ElementKind.Ramp:
				return new ItemKey(3, StringTable.chi(-1281231755));

			case ElementKind.Stair:
				return new ItemKey(3, StringTable.chi(-1281231832));

			case ElementKind.DesignStripA:
				return new ItemKey(3, StringTable.chi(-1281231649));

			case ElementKind.DesignStripB:
				return new ItemKey(3, StringTable.chi(-1281231630));

			case ElementKind.Elevator:
				return new ItemKey(3, StringTable.chi(-1281231703));

			case ElementKind.Soil:
				return new ItemKey(3, StringTable.chi(-1281231012));

			case ElementKind.MatFoundation:
				return new ItemKey(3, StringTable.chi(-1281230989));

			case ElementKind.StripFoundationA:
				return new ItemKey(3, StringTable.chi(-1281231066));

			case ElementKind.StripFoundationB:
				return new ItemKey(3, StringTable.chi(-1281230883));

			case ElementKind.Pile:
				return new ItemKey(3, StringTable.chi(-1281230864));

			case ElementKind.BasePlate:
				return new ItemKey(3, StringTable.chi(-1281230937));

			case ElementKind.ShearReinforcement:
				return new ItemKey(3,
					StringTable.chi(-1281231270));

			// Unlisted kinds get no key; ToString's default branch does not need one, but
			// GetIdText does.
			default:
				return null;
		}
	} // GetId

	// IElementIdentity
	string IElementIdentity.GetIdText()
	{
		return GetIdText();
	} // GetIdText

	// IElementIdentity
	public string GetIdText()
	{
		// Calls GetId on the returned ItemKey and converts that to text; for a Kind without a
		// case, GetId returns null and this line throws NullReferenceException.
		return GetId().GetId().ToString();
	} // GetIdText

	public override int GetHashCode()
	{
		// Kind alone is hashed, matching Equals, so instances of one kind share a bucket in a
		// HashSet or Dictionary.
		return Kind.GetHashCode();
	} // GetHashCode

	public override bool Equals(object obj)
	{
		// Instances are equal exactly when their Kind matches; null or any other type fails the
		// pattern test and yields false.
		return obj is ElementType other &&
		       Kind == other.Kind;
	} // Equals

	public int CompareTo(object obj)
	{
		if (obj is ElementType other)
		{
			// Two ElementType values order by the enum's underlying numbers, independent of the
			// localized titles ToString returns.
			return Kind.CompareTo(other.Kind);
		}

		// Any other object is ordered by comparing this instance's title with that object's
		// ToString text, culture-sensitively; a null argument is treated as equal and returns 0.
		return obj != null ? ToString().CompareTo(obj.ToString()) : 0;
	} // CompareTo

	internal static IEnumerable<ElementType> GetAll()
	{
		// Builds a new array on every call, in the same order as the switch cases; since equality
		// uses Kind only, these instances match any other instance of the same kind.
		return new ElementType[]
		{
			new ElementType(ElementKind.Node),
			new ElementType(ElementKind.Beam),
			new ElementType(ElementKind.Column),
			new ElementType(ElementKind.Brace),
			new ElementType(ElementKind.FrameArc),
			new ElementType(ElementKind.Floor),
			new ElementType(ElementKind.WallStruct),
			new ElementType(ElementKind.WallArch),
			new ElementType(ElementKind.WallArchPartition),
			new ElementType(ElementKind.Ramp),
			new ElementType(ElementKind.Stair),
			new ElementType(ElementKind.DesignStripA),
			new ElementType(ElementKind.DesignStripB),
			new ElementType(ElementKind.Elevator),
			new ElementType(ElementKind.Soil),
			new ElementType(ElementKind.MatFoundation),
			new ElementType(ElementKind.StripFoundationA),
			new ElementType(ElementKind.StripFoundationB),
			new ElementType(ElementKind.Pile),
			new ElementType(ElementKind.BasePlate),
			new ElementType(ElementKind.ShearReinforcement)
		};
	} // GetAll

	public static bool operator ==(ElementType left, ElementType right)
	{
		// EqualityComparer.Default checks for null before calling Equals, so null == null is true
		// and null == x is false, and the operator never calls itself.
		return EqualityComparer<ElementType>.Default.Equals(left, right);
	} // =

	public static bool operator !=(ElementType left, ElementType right)
	{
		// Defined as the negation of == so the two operators always agree, including for null
		// operands.
		return !(left == right);
	} // !=
}
