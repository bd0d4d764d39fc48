/*
 * LiteralCalcer is a calcer that holds one literal value plus a set of metadata properties (name,
 * caption, description, visible, enabled, required, order, dirty). Each property is a static
 * descriptor, and the constructor seeds most of them with defaults. The constructor stores the
 * owning CalcerItem, writes defaults through SetCalcerLiteral, and then adds the instance to the
 * command's source table. RegisterCalcers turns properties into UI property items through the
 * Build methods. RefreshCalcers re-seeds IsDirty from the host's ManualFlag, and IsRequired to
 * true, whenever either is not valid. CalcerDescriptor is a plain holder for the metadata each
 * property declaration receives.
 */
using CalcerContracts;
using Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

[Serializable]
internal sealed partial class LiteralCalcer : CalcerBase
{
    #region Fields

    /// <summary>
    /// The CalcerItem given to the constructor; RefreshCalcers reads its ManualFlag to seed
    /// IsDirty, and GetHost returns it.
    /// </summary>
    protected readonly CalcerItem _host;

    #endregion //Fields

    #region Init

    /// <summary>
    /// Each CalcerProperty below pairs the owning type with a CalcerDescriptor, built from a
    /// ResourceKey with byte 11 and three strings from StringDecoder, plus a CLR value type, a null
    /// argument, two false flags and no tuple.
    /// </summary>
    internal static readonly CalcerProperty NameProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995070392)),
        StringDecoder.GetString(995070061), StringDecoder.GetString(995069956), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(string), null, false, false);

    internal static readonly CalcerProperty CaptionProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995070159)),
        StringDecoder.GetString(995070176), StringDecoder.GetString(995069956), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(string), null, false, false);

    internal static readonly CalcerProperty DescriptionProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995070121)),
        StringDecoder.GetString(995070786), StringDecoder.GetString(995070735), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(string), null, false, false);

    internal static readonly CalcerProperty IsVisibleProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995070747)),
        StringDecoder.GetString(995070924), StringDecoder.GetString(995070869), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(bool), null, false, false);

    internal static readonly CalcerProperty IsEnabledProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995070539)),
        StringDecoder.GetString(995070588), StringDecoder.GetString(995070657), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(bool), null, false, false);

    internal static readonly CalcerProperty IsRequiredProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995070709)),
        StringDecoder.GetString(995070638), StringDecoder.GetString(995070643), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(bool), null, false, false);

    internal static readonly CalcerProperty OrderProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994635046)),
        StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(int), null, false, false);

    /// <summary>
    /// Unlike the others, Value is a TypedValueNode rather than a CalcerProperty: its ResourceKey
    /// uses byte 12, and it is tied to AnnotationToolCommand.Literal instead of a CLR type.
    /// </summary>
    internal static readonly TypedValueNode ValueProperty = new TypedValueNode(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995071324)),
        StringDecoder.GetString(995071345), StringDecoder.GetString(994595774), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      AnnotationToolCommand.Literal, null, null);

    internal static readonly CalcerProperty IsDirtyProperty = new CalcerProperty(typeof(LiteralCalcer),
      new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995071252)),
        StringDecoder.GetString(995071433), StringDecoder.GetString(995082031), StringDecoder.GetString(995069974),
        default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)),
      typeof(bool), null, false, false);

    /// <summary>
    /// Seeds every property except Order with a default value, passing false as the second argument
    /// to each call; Order is left unseeded here.
    /// </summary>
    internal LiteralCalcer(CalcerContext b, AnnotationToolCommand e,
      CalcerItem i, params ICalcerHost[] m) : base(b, e, m)
    {
      _host = i;
      // Value starts as the integer 1, which ReadValueAsInt later casts back to int.
      SetCalcerLiteral(ValueProperty, false, 1);
      SetCalcerLiteral(NameProperty, false, StringDecoder.GetString(994797322));
      SetCalcerLiteral(CaptionProperty, false, StringDecoder.GetString(994797334));
      SetCalcerLiteral(DescriptionProperty, false, StringDecoder.GetString(994797351));
      SetCalcerLiteral(IsVisibleProperty, false, true);
      SetCalcerLiteral(IsEnabledProperty, false, true);
      SetCalcerLiteral(IsDirtyProperty, false, false);
      SetCalcerLiteral(IsRequiredProperty, false, true);

      // Registration in the source table comes last, so the instance is added only after all the
      // defaults above are in place.
      GetCommand().GetSourceTable().DoAddValue(this);
    }

    #endregion //Init

    #region Vars

    /// <summary>
    /// Each Build method calls GetOrCreate keyed by the same property twice and bound to this
    /// instance, the current property context and PropertyMap; the AlignmentProperty variants also
    /// pass left alignment.
    /// </summary>
    internal AlignmentProperty BuildNameCalcer()
    {
      return AlignmentProperty.GetOrCreate(NameProperty, NameProperty, this, false, true, ColumnMode.Default,
        false, false, false, false, false, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildCaptionCalcer()
    {
      return AlignmentProperty.GetOrCreate(CaptionProperty, CaptionProperty, this, false, true, ColumnMode.Default,
        false, false, false, false, false, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildDescriptionCalcer()
    {
      return AlignmentProperty.GetOrCreate(DescriptionProperty, DescriptionProperty, this, false, true, ColumnMode.Default,
        false, false, false, false, false, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// The boolean properties pass ColumnMode.Editable and true as the eleventh argument, where the
    /// text properties pass Default and false.
    /// </summary>
    internal AlignmentProperty BuildIsVisibleCalcer()
    {
      return AlignmentProperty.GetOrCreate(IsVisibleProperty, IsVisibleProperty, this, false, true, ColumnMode.Editable,
        false, false, false, false, true, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildIsEnabledCalcer()
    {
      return AlignmentProperty.GetOrCreate(IsEnabledProperty, IsEnabledProperty, this, false, true, ColumnMode.Editable,
        false, false, false, false, true, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildIsRequiredCalcer()
    {
      return AlignmentProperty.GetOrCreate(IsRequiredProperty, IsRequiredProperty, this, false, true, ColumnMode.Editable,
        false, false, false, false, true, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Order differs from the text properties by passing true as the fourth argument and
    /// ButtonStyle.Standard.
    /// </summary>
    internal AlignmentProperty BuildOrderCalcer()
    {
      return AlignmentProperty.GetOrCreate(OrderProperty, OrderProperty, this, true, true, ColumnMode.Default,
        false, false, false, false, false, GetPropertyContext(), PropertyMap, ButtonStyle.Standard, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Value uses DoublePropertyItem rather than AlignmentProperty, so its call has no alignment
    /// argument.
    /// </summary>
    internal DoublePropertyItem BuildValueCalcer()
    {
      return DoublePropertyItem.GetOrCreate(ValueProperty, ValueProperty, this,
        false, true, ColumnMode.Editable, false, false, false, false, true, GetPropertyContext(), PropertyMap,
        ButtonStyle.None, null, false, null);
    }

    internal AlignmentProperty BuildIsDirtyCalcer()
    {
      return AlignmentProperty.GetOrCreate(IsDirtyProperty, IsDirtyProperty, this, false, true, ColumnMode.Editable,
        false, false, false, false, true, GetPropertyContext(), PropertyMap, ButtonStyle.None, null,
        false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal CalcerItem GetHost()
    {
      return _host;
    }

    #endregion //Vars

    #region Props

    /// <summary>
    /// Returns GetPropertyValue for Order as an int without an explicit cast, unlike
    /// ReadValueAsInt.
    /// </summary>
    internal int ReadOrder()
    {
      return GetPropertyValue(OrderProperty);
    }

    /// <summary>
    /// The explicit cast applies to whatever is stored in ValueProperty; a freshly constructed
    /// instance holds 1, so this returns 1.
    /// </summary>
    internal int ReadValueAsInt()
    {
      return (int)GetPropertyValue(ValueProperty);
    }

    #endregion //Props

    #region Methods

    /// <summary>
    /// Base registration runs first, then eight items are added in this order: Value, IsRequired,
    /// Name, Caption, Description, IsVisible, IsEnabled and IsDirty.
    /// </summary>
    protected override void RegisterCalcers(Dictionary<object, IPropertyItem> b)
    {
      base.RegisterCalcers(b);
      AddPropertyItem(BuildValueCalcer());
      AddPropertyItem(BuildIsRequiredCalcer());
      AddPropertyItem(BuildNameCalcer());
      AddPropertyItem(BuildCaptionCalcer());
      AddPropertyItem(BuildDescriptionCalcer());
      AddPropertyItem(BuildIsVisibleCalcer());
      AddPropertyItem(BuildIsEnabledCalcer());
      AddPropertyItem(BuildIsDirtyCalcer());
    }

    /// <summary>
    /// The base refresh runs first, and afterwards only entries that are not valid are re-seeded,
    /// so valid values set elsewhere are left alone.
    /// </summary>
    internal override void RefreshCalcers()
    {
      base.RefreshCalcers();

      if (!IsValid(IsDirtyProperty))
      {
        // IsDirty mirrors the host's ManualFlag at refresh time; for example, if the host reports
        // true, IsDirty is written as true.
        bool t = _host.GetPropertyValue(CalcerItem.ManualFlag);
        SetCalcerLiteral(IsDirtyProperty, false, t);
      }
      if (!IsValid(IsRequiredProperty))
      {
        // IsRequired falls back to true, matching the constructor's default.
        SetCalcerLiteral(IsRequiredProperty, false, true);
      }
    }

    #endregion //Methods
  }


/// <summary>
/// Holds the metadata for one property: a resource key, title, description, category and an
/// optional tuple of a bool and four bytes. Of these, only the owner and the title can be changed
/// after construction.
/// </summary>
[Serializable]
public sealed class CalcerDescriptor : ICalcerMetadata
{
  #region Fields: private

  private ResourceKey _owner;

  private string _title;

  private string _description;

  private string _category;

  /// <summary>
  /// Optional tuple taken from the constructor's last parameter; GetDefaultValue and the explicit
  /// ICalcerMetadata.GetColor both return it unchanged.
  /// </summary>
  private System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>> _defaultValue;

  private bool _isHidden;

  private System.Windows.HorizontalAlignment _alignment;

  #endregion //Fields

  #region Init

  /// <summary>
  /// The parameters map in order to owner, title, description, category and tuple; the hidden flag
  /// and the alignment are not set here.
  /// </summary>
  internal CalcerDescriptor(
    ResourceKey b,
    string e,
    string i,
    string m,
    System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>> p = default)
  {
    _owner = b;
    _title = e;
    _description = i;
    _category = m;
    _defaultValue = p;
  }

  #endregion //Init

  #region Props

  public ResourceKey GetOwner()
  {
    return _owner;
  }

  public void SetOwner(ResourceKey b)
  {
    _owner = b;
  }

  public string Title
  {
    get
    {
      return _title;
    }
    set
    {
      _title = value;
    }
  }

  public string Description
  {
    get
    {
      return _description;
    }
  }

  public string GetCategory()
  {
    return _category;
  }

  /// <summary>
  /// Explicit interface member that forwards to IsExcluded, which returns false, so it reports
  /// false for every instance.
  /// </summary>
  bool ICalcerMetadata.IsColorShown()
  {
    return IsExcluded();
  }

  public bool IsExcluded()
  {
    return false;
  }

  /// <summary>
  /// Explicit interface member that returns the same tuple as GetDefaultValue.
  /// </summary>
  System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>
    ICalcerMetadata.GetColor()
  {
    return GetDefaultValue();
  }

  public System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>> GetDefaultValue()
  {
    return _defaultValue;
  }

  public bool IsHidden()
  {
    return _isHidden;
  }

  public System.Windows.HorizontalAlignment GetAlignment()
  {
    return _alignment;
  }

  #endregion //Props
}
