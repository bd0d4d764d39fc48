/*
 * Holds a label, a visibility flag, width, height, margin and an alignment choice as calcer
 * literals, and shows them as property-grid columns. The constructor stores each argument under a
 * static key and then adds the instance to its tool command's source table. RegisterColumns adds
 * the columns in a fixed order and includes width and height only while the Visible literal is
 * false. Every column is read-only when the constructor's m flag was true. InitializeLayout runs
 * the base step and then calls Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;

[Serializable]
internal sealed class DynamicResult16 : CalcerBase
{
	/// <summary>
	/// The base gets a one-element host array from e.GetKey06(). The label comes from i, Visible
	/// from p, Width from r, Height from s, Margin from x and Alignment from y, each stored through
	/// SetCalcerLiteral with false as its second argument.
	/// </summary>
	internal DynamicResult16(CalcerOwner b, AnnotationToolCommand e, string i, bool m, bool p, double r, double s, double x, DynamicResult17 y) : base(b, e, new CalcerInterop.ICalcerHost[]
	{
		e.GetKey06()
	})
	{
		// Stored before anything else, because every column factory later reads this flag.
		this.isReadOnly = m;
		base.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
		base.SetCalcerLiteral(DynamicResult16.Visible, false, p);
		base.SetCalcerLiteral(DynamicResult16.Width, false, r);
		base.SetCalcerLiteral(DynamicResult16.Height, false, s);
		base.SetCalcerLiteral(DynamicResult16.Margin, false, x);
		base.SetCalcerLiteral(DynamicResult16.Alignment, false, y);
		// Registration with the source table comes last, so it runs only after all six literals
		// are set.
		this.GetToolCommand().GetSourceTable().DoAddValue(this);
	}

	internal override void InitializeLayout(BuildOptions b)
	{
		base.InitializeLayout(b);
		// Invalidate comes after the base layout step.
		this.Invalidate();
	}

	protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> b)
	{
		base.RegisterColumns(b);
		base.AddColumn(this.CreateLabelColumn());
		base.AddColumn(this.CreateVisibleColumn());
		// Example: with Visible true the grid gets four columns (label, visible, margin,
		// alignment); with Visible false it gets six, because width and height sit between visible
		// and margin.
		if (!this.GetLiteral(DynamicResult16.Visible))
		{
			base.AddColumn(this.CreateWidthColumn());
			base.AddColumn(this.CreateHeightColumn());
		}
		base.AddColumn(this.CreateMarginColumn());
		base.AddColumn(this.CreateAlignmentColumn());
	}

	internal AlignmentProperty CreateLabelColumn()
	{
		// Only this column uses ColumnMode.None; the other five columns use ColumnMode.Standard.
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, this.isReadOnly, true, ColumnMode.None, false, false, false, false, false, this.GetContext(), CalcerBase.CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
	}

	internal AlignmentProperty CreateVisibleColumn()
	{
		return AlignmentProperty.GetOrCreate(DynamicResult16.Visible, DynamicResult16.Visible, this, this.isReadOnly, true, ColumnMode.Standard, false, true, false, false, true, this.GetContext(), CalcerBase.CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
	}

	internal DoublePropertyItem CreateWidthColumn()
	{
		return DoublePropertyItem.GetOrCreate(DynamicResult16.Width, DynamicResult16.Width, this, this.isReadOnly, true, ColumnMode.Standard, false, true, false, false, true, this.GetContext(), CalcerBase.CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem CreateHeightColumn()
	{
		return DoublePropertyItem.GetOrCreate(DynamicResult16.Height, DynamicResult16.Height, this, this.isReadOnly, true, ColumnMode.Standard, false, true, false, false, true, this.GetContext(), CalcerBase.CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem CreateMarginColumn()
	{
		return DoublePropertyItem.GetOrCreate(DynamicResult16.Margin, DynamicResult16.Margin, this, this.isReadOnly, true, ColumnMode.Standard, false, true, false, false, true, this.GetContext(), CalcerBase.CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}

	internal CalcItem<DynamicResult17> CreateAlignmentColumn()
	{
		// The choices offered are whatever DynamicResult17.GetAll() returns.
		return CalcItem<DynamicResult17>.CreateItem(false, DynamicResult16.Alignment, DynamicResult16.Alignment, this, this.isReadOnly, true, DynamicResult17.GetAll(), ColumnMode.Standard, false, true, false, false, true, this.GetContext(), CalcerBase.CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
	}

	/// <summary>
	/// Set once in the constructor and passed to all six column factories.
	/// </summary>
	private bool isReadOnly;

	/// <summary>
	/// Typed as bool. Its value decides in RegisterColumns whether the Width and Height columns are
	/// shown.
	/// </summary>
	internal static readonly TypedPropertyKey Visible = new TypedPropertyKey(typeof(DynamicResult16), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994652584)), StringDecoder.GetString(994652253), string.Empty, StringDecoder.GetString(994652287), null), typeof(bool), null, false, false);

	internal static readonly TypedValueNode Width = new TypedValueNode(typeof(DynamicResult16), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994652189)), StringDecoder.GetString(994652214), string.Empty, StringDecoder.GetString(994652287), null), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode Height = new TypedValueNode(typeof(DynamicResult16), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994652355)), StringDecoder.GetString(994652404), string.Empty, StringDecoder.GetString(994652287), null), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// Margin is built with AnnotationToolCommand.Standard2, while Width and Height use
	/// AnnotationToolCommand.Standard.
	/// </summary>
	internal static readonly TypedValueNode Margin = new TypedValueNode(typeof(DynamicResult16), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994652289)), StringDecoder.GetString(994652346), string.Empty, StringDecoder.GetString(994652287), null), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Typed as DynamicResult17. Unlike the other four keys, its descriptor has an empty string as
	/// the fourth argument.
	/// </summary>
	internal static readonly TypedPropertyKey Alignment = new TypedPropertyKey(typeof(DynamicResult16), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994652994)), StringDecoder.GetString(994653047), string.Empty, string.Empty, null), typeof(DynamicResult17), null, false, false);
}
