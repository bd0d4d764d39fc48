/*
 * Holds a group of UI and formula helper types. A text box sets its text direction from its data
 * context. A property item backed by an item list compares equal by key. CompositeFormula and
 * PrefixedFormula build display names by joining their parts' names between fixed decoded
 * fragments. SweepParameters is a plain container for geometry, load and meshing values.
 * CommandItem and ActionItem expose a CalcerDescriptor's fields through display interfaces, and
 * ActionItem also exposes a stored action.
 */
using devDept.Eyeshot.Entities;
using Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

sealed class RtlAwareTextBox : System.Windows.Controls.TextBox
{
    public RtlAwareTextBox()
    {
        // Runs on each data context change. The ToString() of the new context is tested with
        // ScriptDetector.MatchesPrimaryPattern: a match gives right-to-left, right-aligned text,
        // and anything else gives left-to-right, left-aligned text. A null context leaves the
        // previous settings in place.
        DataContextChanged += (o, e) =>
        {
            if (DataContext != null)
            {
                if (ScriptDetector.MatchesPrimaryPattern(DataContext.ToString()))
                {
                    FlowDirection = FlowDirection.RightToLeft;
                    TextAlignment = TextAlignment.Right;
                }
                else
                {
                    FlowDirection = FlowDirection.LeftToRight;
                    TextAlignment = TextAlignment.Left;
                }

            }

        };
    }
}

sealed class KeyedPropertyItem : PropertyItem, IItemSource, IActivatable
{
    readonly IEnumerable _SourceEnum;

    readonly bool _IsEmptystring;
    readonly bool _IsEditable;
    readonly string _EmptyString;

    /// <summary>
    /// The flags are routed as follows: isEditable feeds GetShowCount and IActivatable.IsActive,
    /// emptyString feeds GetEmptyText and IActivatable.GetLabel, and isEmptystring feeds
    /// HasChildItems.
    /// </summary>
    internal KeyedPropertyItem(object _key, CalcerDescriptor _info, object _value, string _toolTip, Type valueType, bool isReadOnly, bool includeInComparison, IEnumerable enumerable, bool isEditable = false, string emptyString = "Empty", bool isEmptystring = false)
        : base(_key, _info, _value, _toolTip, valueType, isReadOnly, includeInComparison)
    {
        _SourceEnum = enumerable;
        _IsEditable = isEditable;
        _EmptyString = emptyString;
        _IsEmptystring = isEmptystring;
    }

    /// <summary>
    /// Returns the enumerable passed in, not a copy. In RotateCopyTool this is the drawing's
    /// Containers, so the list reflects that collection live.
    /// </summary>
    IEnumerable IItemSource.GetItemsEnumerable()
    {
        return _SourceEnum;
    }

    bool IItemSource.HasChildItems()
    {
        return _IsEmptystring;
    }

    internal bool GetShowCount()
    {
        return _IsEditable;
    }

    internal string GetEmptyText()
    {
        return _EmptyString;
    }

    bool IActivatable.IsActive()
    {
        return GetShowCount();
    }

    string IActivatable.GetLabel()
    {
        return GetEmptyText();
    }

    /// <summary>
    /// Two items are equal when their keys match under the default comparer, which also treats two
    /// null keys as equal. An object of any other type is never equal to this item.
    /// </summary>
    public override bool Equals(object obj)
    {
        KeyedPropertyItem pa = obj as KeyedPropertyItem;
        return pa != null && EqualityComparer<object>.Default.Equals(((Dialogs.IPropertyItem)this).Key, ((Dialogs.IPropertyItem)pa).Key);
    }
}

sealed class CompositeFormula : NamedObject
{
    private NamedObject _AboveDistance;
    private NamedObject _BelowDistance;
    private NamedObject _GridSystem;

    internal CompositeFormula(NamedObject _AboveDistance, NamedObject _BelowDistance, NamedObject _GridSystem)
    {
        this._AboveDistance = _AboveDistance;
        this._BelowDistance = _BelowDistance;
        this._GridSystem = _GridSystem;
    }

    /// <summary>
    /// Null or empty strings become null parts, and other strings are wrapped in TextLabel. For
    /// example, ("a", "", "c") leaves only the middle part null, which selects the second branch
    /// below.
    /// </summary>
    internal CompositeFormula(string _AboveDistance, string _BelowDistance, string _GridSystem)
    {
        this._AboveDistance = _AboveDistance == null || _AboveDistance == string.Empty ? null : new TextLabel(_AboveDistance);
        this._BelowDistance = _BelowDistance == null || _BelowDistance == string.Empty ? null : new TextLabel(_BelowDistance);
        this._GridSystem = _GridSystem == null || _GridSystem == string.Empty ? null : new TextLabel(_GridSystem);
    }

    /// <summary>
    /// Returns empty whenever the first part is null. Otherwise it chooses a fragment pair by which
    /// of the other two parts are present: the second part alone, the third part alone, or both or
    /// neither. Every branch ends with the same trailing fragment.
    /// </summary>
    internal override string GetDisplayName()
    {
        if (_AboveDistance == null)
        {
            return string.Empty;
        }

        string MResult = string.Empty;

        // When both the second and third parts are null, the final branch is taken and skips
        // the null parts.
        if (_BelowDistance != null && _GridSystem == null)
        {
            MResult += StringDecoder.GetString(994821351);
            MResult += StringDecoder.GetString(994830606);
            MResult += _AboveDistance.GetDisplayName();
            MResult += _BelowDistance.GetDisplayName();
            MResult += StringDecoder.GetString(994821365);
            MResult += StringDecoder.GetString(994830606);
        }
        else if (_BelowDistance == null && _GridSystem != null)
        {
            MResult += StringDecoder.GetString(994821258);
            MResult += StringDecoder.GetString(994830606);
            MResult += _AboveDistance.GetDisplayName();
            MResult += _GridSystem.GetDisplayName();
            MResult += StringDecoder.GetString(994821273);
            MResult += StringDecoder.GetString(994830606);
        }
        else
        {
            MResult += StringDecoder.GetString(994821294);
            MResult += StringDecoder.GetString(994830606);
            MResult += _AboveDistance.GetDisplayName();
            MResult += _BelowDistance?.GetDisplayName();
            MResult += _GridSystem?.GetDisplayName();
            MResult += StringDecoder.GetString(994821310);
            MResult += StringDecoder.GetString(994830606);
        }

        return MResult;
    }
}

sealed partial class SweepParameters
{
    /// <summary>
    /// Plain mutable fields, set once by the constructor with no checks. The enumerables are kept
    /// as passed, not copied.
    /// </summary>
    internal double originX;
    internal double originY;
    internal double originZ;
    internal double length;
    internal double width;
    internal double height;
    internal IEnumerable<BodySet> bars;
    internal IEnumerable<IBeamSpec> beams;
    internal IEnumerable<Region> regions;
    internal IEnumerable<Region> openings;
    internal double slabThickness;
    internal double wallThickness;
    internal double floorHeight;
    internal double storyHeight;
    internal double columnSpacing;
    internal double beamSpacing;
    internal double jointOffset;
    internal double loadFactor;
    internal double deadLoad;
    internal double liveLoad;
    internal double windLoad;
    internal double snowLoad;
    internal double seismicFactor;
    internal double reserveX;
    internal double reserveY;
    internal double eccentricity;
    internal double stiffness;
    internal double damping;
    internal bool isCircular;
    internal double resolution;
    internal double tolerance;

    /// <summary>
    /// Copies each argument into the field of the same name, one to one.
    /// </summary>
    public SweepParameters(double originX, double originY, double originZ, double length, double width, double height,
                    IEnumerable<BodySet> bars,
                    IEnumerable<IBeamSpec> beams,
                    IEnumerable<Region> regions,
                    IEnumerable<Region> openings,
                    double slabThickness, double wallThickness, double floorHeight,
                    double storyHeight, double columnSpacing, double beamSpacing,
                    double jointOffset, double loadFactor, double deadLoad,
                    double liveLoad, double windLoad, double snowLoad,
                    double seismicFactor, double reserveX, double reserveY, double eccentricity,
                    double stiffness, double damping,
                    bool isCircular, double resolution, double tolerance)
    {
        this.originX = originX;
        this.originY = originY;
        this.originZ = originZ;
        this.length = length;
        this.width = width;
        this.height = height;
        this.bars = bars;
        this.beams = beams;
        this.regions = regions;
        this.openings = openings;
        this.slabThickness = slabThickness;
        this.wallThickness = wallThickness;
        this.floorHeight = floorHeight;
        this.storyHeight = storyHeight;
        this.columnSpacing = columnSpacing;
        this.beamSpacing = beamSpacing;
        this.jointOffset = jointOffset;
        this.loadFactor = loadFactor;
        this.deadLoad = deadLoad;
        this.liveLoad = liveLoad;
        this.windLoad = windLoad;
        this.snowLoad = snowLoad;
        this.seismicFactor = seismicFactor;
        this.reserveX = reserveX;
        this.reserveY = reserveY;
        this.eccentricity = eccentricity;
        this.stiffness = stiffness;
        this.damping = damping;
        this.isCircular = isCircular;
        this.resolution = resolution;
        this.tolerance = tolerance;
    }
}

sealed class PrefixedFormula : NamedObject
{
    private NamedObject _Body;
    private NamedObject _Prefix;

    internal PrefixedFormula(NamedObject _Body, NamedObject _Prefix)
    {
        this._Body = _Body;
        this._Prefix = _Prefix;
    }

    /// <summary>
    /// Unlike CompositeFormula's string constructor, this wraps both strings unconditionally, even
    /// null or empty ones. Parts built here are therefore never null.
    /// </summary>
    internal PrefixedFormula(string _Body, string _Prefix)
    {
        this._Body = new TextLabel(_Body);
        this._Prefix = new TextLabel(_Prefix);
    }

    /// <summary>
    /// A null part, which only the other constructor can produce, gives an empty string. Otherwise
    /// the prefix comes before the body inside fixed fragments, followed by the same trailing
    /// fragment that CompositeFormula uses.
    /// </summary>
    internal override string GetDisplayName()
    {
        if (_Body == null || _Prefix == null)
        {
            return string.Empty;
        }

        return StringDecoder.GetString(994821159) + _Prefix.GetDisplayName() + _Body.GetDisplayName() + StringDecoder.GetString(994821175) + StringDecoder.GetString(994830606);
    }
}

sealed class CommandItem : ItemBase, IImagesItem, IItem
{
    private readonly object _Key;
    private readonly bool _IsEnabled;
    private readonly bool _ShowImages;
    private readonly bool _IsLarge;
    private readonly CalcerDescriptor _Descriptor;
    private ProfileSpec[] _Images;

    /// <summary>
    /// The images array is stored as given, so later changes by the caller show up through
    /// GetImages.
    /// </summary>
    internal CommandItem(object key, CalcerDescriptor descriptor, bool showImages, bool isEnabled, ProfileSpec[] images, bool isLarge = false) : base(true, true)
    {
        _Key = key;
        _Descriptor = descriptor;
        _IsEnabled = isEnabled;
        _Images = images;
        _ShowImages = showImages;
        _IsLarge = isLarge;
    }

    object IItem.Key
    {
        get
        {
            return _Key;
        }
    }

    internal CalcerDescriptor GetDescriptor()
    {
        return _Descriptor;
    }

    internal string GetTitle()
    {
        return _Descriptor.Title;
    }

    internal string GetDescription()
    {
        return _Descriptor.Description;
    }

    /// <summary>
    /// Despite its name, this returns the descriptor's category, not the item key.
    /// </summary>
    internal string GetKeyText()
    {
        return _Descriptor.GetCategory();
    }

    internal bool GetIsEnabled()
    {
        return _IsEnabled;
    }

    /// <summary>
    /// Always Standard; no constructor argument selects a style.
    /// </summary>
    internal ButtonStyle GetKind()
    {
        return ButtonStyle.Standard;
    }

    ProfileSpec[] IImagesItem.GetImages()
    {
        return _Images;
    }

    bool IImagesItem.ShowImages()
    {
        return _ShowImages;
    }

    bool IImagesItem.IsLarge()
    {
        return _IsLarge;
    }
}

sealed class ActionItem : ItemBase, IActionProvider, IDisplayable, IItem
{
    private readonly object _Key;
    private readonly bool _IsEnabled;
    private readonly ButtonStyle _Style;
    private readonly CalcerDescriptor _Descriptor;
    private readonly Action _Action;

    internal ActionItem(object key, CalcerDescriptor descriptor, bool isEnabled, Action action, ButtonStyle style) : base(true, true)
    {
        _Key = key;
        _Descriptor = descriptor;
        _IsEnabled = isEnabled;
        _Style = style;
        _Action = action;
    }

    /// <summary>
    /// Routes through GetKey, so the key the interface exposes is the same value that Equals
    /// compares.
    /// </summary>
    object IItem.Key
    {
        get
        {
            return GetKey();
        }
    }

    internal object GetKey()
    {
        return _Key;
    }

    internal CalcerDescriptor GetDescriptorValue()
    {
        return _Descriptor;
    }

    /// <summary>
    /// Returns the descriptor's owning resource key. The header and display name below map to the
    /// descriptor's Title and Description.
    /// </summary>
    ResourceKey IDisplayable.GetDescriptor()
    {
        return _Descriptor.GetOwner();
    }

    string IDisplayable.GetHeader()
    {
        return _Descriptor.Title;
    }

    string IDisplayable.GetDisplayName()
    {
        return _Descriptor.Description;
    }

    string IDisplayable.GetCategory()
    {
        return _Descriptor.GetCategory();
    }

    internal bool IsEnabled()
    {
        return _IsEnabled;
    }

    ButtonStyle IDisplayable.GetFormatter()
    {
        return _Style;
    }

    /// <summary>
    /// Hands back the stored delegate without invoking it, and it is null if null was passed in.
    /// </summary>
    Action IActionProvider.ToAction()
    {
        return _Action;
    }

    /// <summary>
    /// Compares keys with the default comparer, the same rule KeyedPropertyItem uses.
    /// </summary>
    public override bool Equals(object obj)
    {
        ActionItem other = obj as ActionItem;
        return other != null && EqualityComparer<object>.Default.Equals(GetKey(), other.GetKey());
    }
}
