/*
 * An abstract, serializable scene object that declares a set of static calculated-property keys
 * and builds property-grid items for them. The constructor seeds the results list key with an
 * empty array. MergeFrom pushes every key's value from this object into another EntityRelation:
 * the two offset keys go through CopyValueTo, the other keys copy a formula reference when one is
 * bound and otherwise a non-null literal, and the results list is copied element by element.
 * RegisterDescriptors adds nine of the Create* items to the grid unless the UI is compact. Each
 * Create* call passes one key, this object, GetContext() and CaseTextSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Runtime.CompilerServices;
using devDept.Data;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using devDept.Eyeshot;
using devDept.Serialization;
using devDept.Eyeshot.Toolkit;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities.Utility;
using System.Text;
using Dialogs;
using Microsoft.CSharp.RuntimeBinder;

[System.Serializable()]
abstract class EntityRelation : SceneObject
{
    /// <summary>
    /// The element's catalog key is passed as the only calc host. Passing deferred on to the base
    /// is the only use this class makes of it.
    /// </summary>
    internal EntityRelation(SceneDocument document, bool enabled, BuildingElement element, SceneSettings settings, bool deferred = false)
        : base(document, enabled, element, settings, true, true, deferred, new ICalcerHost[] { element.GetCatalog().GetKey06() })
    {
        // The results list starts as an empty array rather than unset, so MergeFrom finds a list
        // literal to enumerate on a fresh object.
        SetCalcerLiteral(RawDesignResults, false, new ChildRef[] { });
    }

    /// <summary>
    /// Each CalcerProperty key is registered with this type as owner, a descriptor and a value
    /// type. All keys built from CalcerProperty use ResourceKey 11, and the TypedValueNode keys
    /// below use 12.
    /// </summary>
    internal static readonly CalcerProperty ActionRawType = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644028)), StringDecoder.GetString(994644177), StringDecoder.GetString(994672255), StringDecoder.GetString(994644221), null), typeof(EntityRecord), null, false, false);
    internal static readonly CalcerProperty UseRaw = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644124)), StringDecoder.GetString(994672377), string.Empty, StringDecoder.GetString(994644221), null), typeof(DynamicResult24), null, false, false);
    internal static readonly CalcerProperty UseRawDesign = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644145)), StringDecoder.GetString(994662883), string.Empty, StringDecoder.GetString(994644221), null), typeof(DynamicResult24), null, false, false);
    internal static readonly CalcerProperty FromCurrentRaw = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644842)), StringDecoder.GetString(994786391), string.Empty, StringDecoder.GetString(994644221), null), typeof(DynamicResult25), null, false, false);
    internal static readonly CalcerProperty FromPreviousRaw = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644767)), StringDecoder.GetString(994644784), string.Empty, StringDecoder.GetString(994644221), null), typeof(DynamicResult22), null, false, false);
    internal static readonly CalcerProperty UseImportCaseRaw = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644928)), StringDecoder.GetString(994755868), string.Empty, StringDecoder.GetString(994644221), null), typeof(DynamicResult26), null, false, false);
    /// <summary>
    /// The TypedValueNode keys take an AnnotationToolCommand value where the CalcerProperty keys
    /// take a value type. Both offset keys use Standard; this key and GroupSelectorB use Paired and
    /// DefaultUnit.
    /// </summary>
    internal static readonly TypedValueNode OverrideRequestedTasks = new TypedValueNode(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994644981)), StringDecoder.GetString(994672309), string.Empty, StringDecoder.GetString(994644221), null), AnnotationToolCommand.Paired, null, null);
    internal static readonly TypedValueNode GroupSelectorB = new TypedValueNode(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994644910)), StringDecoder.GetString(994662635), string.Empty, StringDecoder.GetString(994644221), null), AnnotationToolCommand.DefaultUnit, null, null);
    /// <summary>
    /// This is the only key typed as IList, and the only one whose last two flags are true.
    /// </summary>
    internal static readonly CalcerProperty RawDesignResults = new CalcerProperty(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994644547)), StringDecoder.GetString(994745018), StringDecoder.GetString(994656631), StringDecoder.GetString(994644596), null), typeof(IList), null, true, true);
    internal static readonly TypedValueNode ResultsOrigin = new TypedValueNode(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994644515)), StringDecoder.GetString(994644692), string.Empty, StringDecoder.GetString(994644723), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode DesignResultsOrigin = new TypedValueNode(typeof(EntityRelation), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994644624)), StringDecoder.GetString(994645317), string.Empty, StringDecoder.GetString(994644723), null), AnnotationToolCommand.Standard, null, null);
    // The names the area objects (IFlaggedElement) give these keys: the local angle (the key
    // AssignLocalAngleCommand sets on areas as it sets NodeMerger.IsEnabledProperty on frames) and
    // the two offsets (the pair of length keys set and copied together).
    internal static TypedValueNode RotationProperty => OverrideRequestedTasks;
    /// <summary>
    /// This is the same object as ResultsOrigin, so reads and writes through either name reach one
    /// key. OffsetYProperty below stands in the same way for DesignResultsOrigin.
    /// </summary>
    internal static TypedValueNode OffsetXProperty => ResultsOrigin;
    internal static TypedValueNode OffsetYProperty => DesignResultsOrigin;

    /// <summary>
    /// Builds the editor item for ResultsOrigin. It passes the key as both of its first two
    /// arguments and uses the same flag list as the other DoublePropertyItem builders, so only the
    /// key differs between them.
    /// </summary>
    internal DoublePropertyItem CreateFirstRelation()
    {
        return DoublePropertyItem.GetOrCreate(ResultsOrigin, ResultsOrigin, this, false, true, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.ExcelData, null, false, null);
    }

    internal DoublePropertyItem CreateSecondRelation()
    {
        return DoublePropertyItem.GetOrCreate(DesignResultsOrigin, DesignResultsOrigin, this, false, true, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// Copies from this object into the target, not the other way round. A null target does
    /// nothing. The base merge always runs first, but the keys below are copied only when the
    /// target is an EntityRelation.
    /// </summary>
    internal override void MergeFrom(SceneObject target)
    {
        if (target == null) return;
        base.MergeFrom(target);
        if (!(target is EntityRelation b4)) return;
        // The two offsets are copied with CopyValueTo, unlike the keys that follow.
        CopyValueTo(ResultsOrigin, target);
        CopyValueTo(DesignResultsOrigin, target);
        {
            // Each block follows the same rule. A bound formula reference wins and is written to
            // the target. Otherwise the literal is copied only if it is non-null, so a null
            // literal leaves the target's existing value in place.
            var _n = UseRaw;
            var _5 = GetCalcerRef(_n);
            if (_5 != null)
                _5.WriteTo(target, _n);
            else
            {
                // Because the literal is dynamic, the SetCalcerLiteral call is bound at run time
                // against the value's actual type.
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            var _n = UseRawDesign;
            var _6 = GetCalcerRef(_n);
            if (_6 != null)
                _6.WriteTo(target, _n);
            else
            {
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            var _n = FromCurrentRaw;
            var _7 = GetCalcerRef(_n);
            if (_7 != null)
                _7.WriteTo(target, _n);
            else
            {
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            var _n = FromPreviousRaw;
            var _8 = GetCalcerRef(_n);
            if (_8 != null)
                _8.WriteTo(target, _n);
            else
            {
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            var _n = UseImportCaseRaw;
            var _9 = GetCalcerRef(_n);
            if (_9 != null)
                _9.WriteTo(target, _n);
            else
            {
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            // OverrideRequestedTasks and GroupSelectorB are TypedValueNode keys, yet they follow
            // the reference-or-literal path rather than CopyValueTo.
            var _n = OverrideRequestedTasks;
            var _10 = GetCalcerRef(_n);
            if (_10 != null)
                _10.WriteTo(target, _n);
            else
            {
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            var _n = GroupSelectorB;
            var _11 = GetCalcerRef(_n);
            if (_11 != null)
                _11.WriteTo(target, _n);
            else
            {
                dynamic _0 = GetLiteral(_n);
                if (_0 != null)
                    target.SetCalcerLiteral(_n, false, _0);
            }
        }
        {
            // The results list never copies a formula reference; its literal is always copied. It
            // is rebuilt into a new array, so the target does not end up holding this object's
            // list instance.
            var _n = RawDesignResults;
            System.Collections.IList _nom = (dynamic)GetLiteral(_n);
            var _derNom = new System.Collections.Generic.List<ChildItem2>();
            // The foreach casts each element to ChildItem2, so an element of any other type throws
            // InvalidCastException here.
            foreach (ChildItem2 x in _nom)
                _derNom.Add(x);
            target.SetCalcerLiteral(_n, false, _derNom.ToArray());
        }
    }
    /// <summary>
    /// The base descriptors are registered first. In compact mode only those remain.
    /// CreateChildCollection is not among the items added here.
    /// </summary>
    protected override void RegisterDescriptors(System.Collections.Generic.Dictionary<object, CalcerInterop.IPropertyItem> items)
    {
        base.RegisterDescriptors(items);
        // The order is the five choice items, then the relations in the order third, first,
        // second, fourth.
        if (!App.Views.UIChanger.IsCompact())
        {
            AddItem(CreateFirstCollection());
            AddItem(CreateSecondCollection());
            AddItem(CreateThirdCollection());
            AddItem(CreateFourthCollection());
            AddItem(CreateFifthCollection());
            AddItem(CreateThirdRelation());
            AddItem(CreateFirstRelation());
            AddItem(CreateSecondRelation());
            AddItem(CreateFourthRelation());
        }
    }
    /// <summary>
    /// Offers GetToolCommand().hingeParameters as choices. CreateSecondCollection uses the same
    /// choice source for UseRawDesign but passes true instead of false before its text argument.
    /// </summary>
    internal CalcItem<DynamicResult24> CreateFirstCollection()
    {
        return CalcItem<DynamicResult24>.GetOrCreate(false, UseRaw, UseRaw, this, false, true, GetToolCommand().hingeParameters, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ExcelData, null, false, null);
    }
    internal CalcItem<DynamicResult24> CreateSecondCollection()
    {
        return CalcItem<DynamicResult24>.GetOrCreate(false, UseRawDesign, UseRawDesign, this, false, true, GetToolCommand().hingeParameters, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994648909), ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// Offers the supportParameters choices for FromCurrentRaw.
    /// </summary>
    internal CalcItem<DynamicResult25> CreateThirdCollection()
    {
        return CalcItem<DynamicResult25>.GetOrCreate(false, FromCurrentRaw, FromCurrentRaw, this, false, true, GetToolCommand().supportParameters, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994648928), ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// Offers the offsetParameters choices for FromPreviousRaw. It shares the false flag and text
    /// argument with CreateFirstCollection.
    /// </summary>
    internal CalcItem<DynamicResult22> CreateFourthCollection()
    {
        return CalcItem<DynamicResult22>.GetOrCreate(false, FromPreviousRaw, FromPreviousRaw, this, false, true, GetToolCommand().offsetParameters, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// This is the only collection whose choices come from the result type itself,
    /// DynamicResult26.GetChoices(), rather than from the tool command.
    /// </summary>
    internal CalcItem<DynamicResult26> CreateFifthCollection()
    {
        return CalcItem<DynamicResult26>.GetOrCreate(false, UseImportCaseRaw, UseImportCaseRaw, this, false, true, DynamicResult26.GetChoices(), ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994797439), ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// Builds the DoublePropertyItem for OverrideRequestedTasks, which the RotationProperty alias
    /// also names. Its arguments match CreateFirstRelation except for the key.
    /// </summary>
    internal DoublePropertyItem CreateThirdRelation()
    {
        return DoublePropertyItem.GetOrCreate(OverrideRequestedTasks, OverrideRequestedTasks, this, false, true, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// Builds the DoublePropertyItem for GroupSelectorB, with the same arguments apart from the
    /// key.
    /// </summary>
    internal DoublePropertyItem CreateFourthRelation()
    {
        return DoublePropertyItem.GetOrCreate(GroupSelectorB, GroupSelectorB, this, false, true, ColumnMode.OverwriteByMaster, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.ExcelData, null, false, null);
    }
    /// <summary>
    /// Differs from the other builders: its first argument is true, and the three flags after
    /// ColumnMode's false are false here where the other items pass true.
    /// </summary>
    internal CalcItem<ChildItem2> CreateChildCollection()
    {
        // The choices as ITagged.BuildListCalcer reads them for the same key (RawDesignResults).
        return CalcItem<ChildItem2>.GetOrCreate(true, RawDesignResults, RawDesignResults, this, false, true, GetCommand().GetListTool().Materialize(), ColumnMode.OverwriteByMaster, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.ExcelData, null, false, null);
    }


}
