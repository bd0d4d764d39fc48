/*
 * An option group whose caption, visibility, orientation, density, style and opacity are stored as
 * calcer literals under the static keys declared at the end. The constructor stores the caller's
 * caption and the defaults: visible, vertical, a Multi curve handle, solid style and opacity 0.75.
 * RegisterItems keeps the base registration, then adds editors for opacity, orientation, density
 * and style. Each editor comes from GetOrCreate on its key and is bound to this group and its
 * context. The choice-type values use CalcItem with their type's option list, and opacity uses a
 * DoublePropertyItem.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class ResultOption : OptionGroup
{
	internal ResultOption(CalcerOwner owner, AnnotationToolCommand command, string caption)
		: base(owner, command)
	{
		// The caller's caption is stored under the shared ItemCountKey, the same key BuildCaption
		// binds its left-aligned editor to.
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, caption);
		SetCalcerLiteral(IsVisible, false, true);
		SetCalcerLiteral(Orientation, false, new OrientationValue(OrientationKind.Vertical));
		SetCalcerLiteral(Density, false, new Handle(CurveMode.Multi));
		SetCalcerLiteral(Style, false, new StyleValue(StyleKind2.Solid));
		// Opacity starts at 0.75 as a double, and it is edited by a DoublePropertyItem rather than
		// by an option list.
		SetCalcerLiteral(Opacity, false, 0.75);
	}

	protected override void RegisterItems(System.Collections.Generic.Dictionary<object, RegisteredItem> items)
	{
		// Base registration runs first, so the four editors below are added after any children the
		// base group adds.
		base.RegisterItems(items);
		AddChild(BuildOpacitySelector());
		AddChild(BuildOrientationSelector());
		AddChild(BuildDensitySelector());
		AddChild(BuildStyleSelector());
	}

	internal AlignmentProperty BuildCaption()
	{
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}

	/// <summary>
	/// Builds a stretched editor for IsVisible, whereas the caption editor uses ColumnMode.Default.
	/// </summary>
	internal AlignmentProperty BuildVisibilityToggle()
	{
		return AlignmentProperty.GetOrCreate(IsVisible, IsVisible, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}

	internal DoublePropertyItem BuildOpacitySelector()
	{
		return DoublePropertyItem.GetOrCreate(Opacity, Opacity, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<OrientationValue> BuildOrientationSelector()
	{
		// The orientation choices come from OrientationValue.GetOptions; the density and style
		// selectors follow the same pattern with Handle and StyleValue.
		return CalcItem<OrientationValue>.GetOrCreate(false, Orientation, Orientation, this, false, true, OrientationValue.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<Handle> BuildDensitySelector()
	{
		return CalcItem<Handle>.GetOrCreate(false, Density, Density, this, false, true, Handle.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal CalcItem<StyleValue> BuildStyleSelector()
	{
		return CalcItem<StyleValue>.GetOrCreate(false, Style, Style, this, false, true, StyleValue.GetOptions(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	/// <summary>
	/// IsVisible is typed bool to match the true literal set in the constructor.
	/// </summary>
	internal static readonly CalcerKey IsVisible = new CalcerKey(typeof(ResultOption), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995030303)), StringDecoder.GetString(995030320), StringDecoder.GetString(995030484), StringDecoder.GetString(995030461), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

	/// <summary>
	/// Opacity is a TypedValueNode built with AnnotationToolCommand.Standard2 rather than a typed
	/// CalcerKey, yet the constructor and BuildOpacitySelector use it like the other keys.
	/// </summary>
	internal static readonly TypedValueNode Opacity = new TypedValueNode(typeof(ResultOption), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995030106)), StringDecoder.GetString(994696571), StringDecoder.GetString(995030031), StringDecoder.GetString(995030461), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly CalcerKey Orientation = new CalcerKey(typeof(ResultOption), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995030052)), StringDecoder.GetString(995030233), StringDecoder.GetString(995030244), StringDecoder.GetString(995030461), default((bool, byte, byte, byte, byte)?)), typeof(OrientationValue), null, false, false);

	/// <summary>
	/// Density's value type is Handle, which is why the constructor stores a Handle and its
	/// selector is a CalcItem&lt;Handle&gt;.
	/// </summary>
	internal static readonly CalcerKey Density = new CalcerKey(typeof(ResultOption), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995030187)), StringDecoder.GetString(995030876), StringDecoder.GetString(995030893), StringDecoder.GetString(995030461), default((bool, byte, byte, byte, byte)?)), typeof(Handle), null, false, false);

	internal static readonly CalcerKey Style = new CalcerKey(typeof(ResultOption), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995030826)), StringDecoder.GetString(995031007), StringDecoder.GetString(995031011), StringDecoder.GetString(995030461), default((bool, byte, byte, byte, byte)?)), typeof(StyleValue), null, false, false);
}
