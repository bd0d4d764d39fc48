/*
 * Cell3 is a calculation node that holds an Assignment source and a double literal, plus three
 * flags read from its Annotation2 definition. Both constructors store the two values through
 * SetCalcerLiteral and then add the cell to the command's source table. CollectDependencies always
 * adds a literal property item and exactly one source item. UseAlternateSource decides whether
 * that source item offers the command's result columns or its frame menu.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Data;
using System.Text;
using Dialogs;

using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;




[Serializable]
internal sealed class Cell3 : CalcerBase
{
        /// <summary>
        /// The three flags below are read from this annotation only in the constructors, and
        /// nothing shown here refreshes them later.
        /// </summary>
        protected readonly Annotation2 Definition;
        internal bool UseAlternateSource;
        internal bool IsDeferred;
        internal bool IsCached;


        /// <summary>
        /// Copy constructor. It takes the source and literal from i and shares i's GetCommand() owner,
        /// but the three flags are read again from e, not copied from i.
        /// </summary>
        internal Cell3(CalcerNode b, Annotation2 e, Cell3 i)
            : base(b, i.GetCommand())
        {
                Definition = e;
                UseAlternateSource = e.IsRootOwner();
                IsDeferred = e.IsCopyOrigin();
                IsCached = e.IsSealedFlagSet();
                SetCalcerLiteral(SourceKey, false, i.GetValue(SourceKey));
                SetCalcerLiteral(LiteralKey, false, i.GetValue(LiteralKey));
                GetCommand().GetSourceTable().DoAddValue(this);
        }


        /// <summary>
        /// This is the main constructor: m becomes the source value and p the literal, while e and
        /// x go to the base.
        /// </summary>
        internal Cell3(CalcerNode b, AnnotationToolCommand e, Annotation2 i, Assignment m, double p, bool r, bool s, params ICalcerHost[] x) : base(b, e, x)
        {
            Definition = i;
            UseAlternateSource = i.IsRootOwner();
            IsDeferred = i.IsCopyOrigin();
            IsCached = i.IsSealedFlagSet();
            SetCalcerLiteral(SourceKey, false, m);
            SetCalcerLiteral(LiteralKey, false, p);
            // The cell is registered only after the flags and both literals are set, so it joins
            // the source table already initialized.
            GetCommand().GetSourceTable().DoAddValue(this);
        }


        /// <summary>
        /// Both keys are static, so every Cell3 shares them. Values are stored per instance through
        /// SetCalcerLiteral and GetValue.
        /// </summary>
        internal static readonly CalcerKey SourceKey = new CalcerKey(typeof(Cell3), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994614039)), StringDecoder.GetString(994614216), StringDecoder.GetString(994614232), StringDecoder.GetString(994640217), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(Assignment), null, false, false);
        /// <summary>
        /// LiteralKey is a TypedValueNode rather than a CalcerKey, yet it is read and written
        /// through the same SetCalcerLiteral and GetValue calls as SourceKey.
        /// </summary>
        internal static readonly TypedValueNode LiteralKey = new TypedValueNode(typeof(Cell3), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994614241)), StringDecoder.GetString(994614170), StringDecoder.GetString(994614183), StringDecoder.GetString(994640217), default(Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);


        /// <summary>
        /// The first entry is the plus-minus sign, U+00B1.
        /// </summary>
        private static string[] ToleranceSymbols = new string[] { '\u00b1'.ToString(), StringDecoder.GetString(994831836) };


        internal override void RegisterState(BuildOptions b)
        {
            base.RegisterState(b);
            // Invalidate runs only after the base class has processed the build options.
            Invalidate();
        }


        protected override void CollectDependencies(Dictionary<object, IPropertyItem> b)
        {
            base.CollectDependencies(b);
            AddPropertyItem(CreateLiteralNode());
            // The literal item is always added first. Then, for example, a root-owner annotation
            // sets UseAlternateSource to true, so the source item is built from BuildFrameMenu
            // instead of GetResultColumns.
            if (UseAlternateSource)
            {
                AddPropertyItem(CreateAlternateSourceNode());
            }
            else
            {
                AddPropertyItem(CreateSourceNode());
            }
        }


        internal DoublePropertyItem CreateLiteralNode()
        {
            return DoublePropertyItem.GetOrCreate(LiteralKey, LiteralKey, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
        }


        internal CalcItem<Assignment> CreateSourceNode()
        {
            // The two source factories differ only in the option list they pass, and both bind to
            // SourceKey.
            return CalcItem<Assignment>.GetOrCreate(false, SourceKey, SourceKey, this, false, true, GetCommand().GetResultColumns(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
        }


        internal CalcItem<Assignment> CreateAlternateSourceNode()
        {
            return CalcItem<Assignment>.GetOrCreate(false, SourceKey, SourceKey, this, false, true, GetCommand().BuildFrameMenu(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
        }


        internal Assignment GetTargetValue()
        {
            // This returns the Assignment stored under SourceKey, which is the same value the
            // source items edit.
            return GetValue(SourceKey);
        }


        private void Verify()
        {
            // Verify adds the stop point to the context before calling Commit.
            CanBeVerified();
            GetContext().AddStopPoint(StringDecoder.GetString(994614196));
            GetContext().Commit();
        }
}
