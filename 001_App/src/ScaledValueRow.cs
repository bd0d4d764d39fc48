/*
 * Keeps a TileStyle together with a current and a nominal numeric value, stores each under static
 * keys on the calcer base, and builds mode and display text from the style's visibility. The
 * constructor fills every key, writes the line color from the style and then adds the row to its
 * command's source table. UpdateValues later writes the color if the flag is unset, clamps the
 * nominal value into the style's scale range and rebuilds Mode and Display. RegisterColumns
 * exposes the keys as property columns through the factory methods below. CreateNodes and
 * ReadState read the stored values back, one as property bags for a given host, the other as a
 * tuple.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;

[Serializable]
internal sealed class ScaledValueRow : CalcerBase
{
	/// <summary>
	/// Holds the row's TileStyle; ItemsSelector edits it, and UpdateValues, CreateNodes, ToString
	/// and ReadState all read it.
	/// </summary>
	internal static readonly CalcerKey Style = new CalcerKey(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994725578)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994725108), null), typeof(TileStyle), null, false, false);

	/// <summary>
	/// Set from the style's opacity or the constructor's value argument; when the style is not
	/// visible, UpdateValues treats it as a percentage of NominalValue.
	/// </summary>
	internal static readonly TypedValueNode CurrentValue = new TypedValueNode(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994725631)), StringDecoder.GetString(994810866), StringDecoder.GetString(994749112), StringDecoder.GetString(994725108), null), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// Starts at the midpoint of the style's scale range; UpdateValues clamps it back into that
	/// range.
	/// </summary>
	internal static readonly TypedValueNode NominalValue = new TypedValueNode(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994725520)), StringDecoder.GetString(994738650), StringDecoder.GetString(994726213), StringDecoder.GetString(994725108), null), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// Holds one of two fixed strings: the first while the style is visible, the second otherwise.
	/// </summary>
	internal static readonly CalcerKey Mode = new CalcerKey(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726264)), StringDecoder.GetString(994726189), StringDecoder.GetString(994726176), StringDecoder.GetString(994725108), null), typeof(string), null, false, false);

	internal static readonly CalcerKey Index = new CalcerKey(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726341)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(994725108), null), typeof(int), null, false, false);

	internal static readonly CalcerKey Label = new CalcerKey(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726301)), StringDecoder.GetString(994820125), StringDecoder.GetString(994820143), StringDecoder.GetString(994725108), null), typeof(string), null, false, false);

	internal static readonly CalcerKey Display = new CalcerKey(typeof(ScaledValueRow), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726326)), StringDecoder.GetString(994725995), StringDecoder.GetString(994726004), StringDecoder.GetString(994725108), null), typeof(string), null, false, false);

	protected readonly SortableRow host;

	/// <summary>
	/// UpdateValues writes LineColorKey from Style only while this is false, then sets it. The
	/// constructor writes the color itself and sets the flag, so a freshly built row skips that
	/// write.
	/// </summary>
	private bool colorApplied;

	/// <summary>
	/// The host list starts with command.GetKey06() and adds the given hosts; Union drops
	/// duplicates, so a host equal to that key appears only once.
	/// </summary>
	internal ScaledValueRow(CalcerNode owner, AnnotationToolCommand command, SortableRow row, TileStyle style, double value, params Dialogs.ICalcerHost[] hosts) : base(owner, command, Enumerable.ToArray<Dialogs.ICalcerHost>(Enumerable.Union<Dialogs.ICalcerHost>(new Dialogs.ICalcerHost[]
	{
		command.GetKey06()
	}, hosts)))
	{
		this.host = row;
		base.SetCalcerLiteral(ScaledValueRow.Style, false, style);
		base.SetCalcerLiteral(ScaledValueRow.Index, false, 0);
		base.SetCalcerLiteral(ScaledValueRow.CurrentValue, false, style.GetOpacity());
		// Midpoint of the scale range: min 10 and max 50 give 30.
		base.SetCalcerLiteral(ScaledValueRow.NominalValue, false, (style.GetMinScale() + style.GetMaxScale()) / 2.0);
		base.SetCalcerLiteral(ScaledValueRow.Label, false, string.Empty);
		if (style.IsVisible())
		{
			base.SetCalcerLiteral(ScaledValueRow.CurrentValue, false, style.GetOpacity());
			base.SetCalcerLiteral(ScaledValueRow.Mode, false, StringDecoder.GetString(994725408));
		}
		else
		{
			base.SetCalcerLiteral(ScaledValueRow.Mode, false, StringDecoder.GetString(994725431));
		}
		// This last write leaves CurrentValue equal to the value argument, replacing the opacity
		// written earlier.
		base.SetCalcerLiteral(ScaledValueRow.CurrentValue, false, value);
		this.colorApplied = true;
		base.SetCalcerLiteral(CalcerKeys2.LineColorKey, false, AnnotationToolCommand.FromColor(new Color?(style.GetColor())));
		// The row is added to the source table only after every key above holds a value.
		this.GetCommand().GetSourceTable().DoAddValue(this);
	}

	internal int ReadIndex()
	{
		return this.GetValue(ScaledValueRow.Index);
	}

	internal override void UpdateValues(BuildOptions b)
	{
		// Base values are updated before this row's derived keys are checked.
		base.UpdateValues(b);
		if (!this.colorApplied)
		{
			this.colorApplied = true;
			TileStyle appliedStyle = this.GetValue(ScaledValueRow.Style);
			base.SetCalcerLiteral(CalcerKeys2.LineColorKey, false, AnnotationToolCommand.FromColor(new Color?(appliedStyle.GetColor())));
		}
		// If Style does not hold a TileStyle, clamping and display updates are skipped, but Invalidate
		// still runs.
		TileStyle style = this.GetValue(ScaledValueRow.Style) as TileStyle;
		if (style != null)
		{
			double nominal = this.GetValue(ScaledValueRow.NominalValue);
			// Clamping is skipped for a hidden style. With min 10, max 50 and a nominal of 60, the
			// else branch writes 50; a nominal of 5 writes 10.
			if (!style.IsHidden() && nominal < style.GetMinScale())
			{
				base.SetCalcerLiteral(ScaledValueRow.NominalValue, false, style.GetMinScale());
			}
			else if (!style.IsHidden() && nominal > style.GetMaxScale())
			{
				base.SetCalcerLiteral(ScaledValueRow.NominalValue, false, style.GetMaxScale());
			}
			if (style.IsVisible())
			{
				// For a visible style that is not hidden, CurrentValue follows the style's
				// opacity. Each write here is guarded by a comparison, so unchanged keys are not
				// rewritten.
				if (!style.IsHidden() && this.GetValue(ScaledValueRow.CurrentValue) != style.GetOpacity())
				{
					base.SetCalcerLiteral(ScaledValueRow.CurrentValue, false, style.GetOpacity());
				}
				if (this.GetValue(ScaledValueRow.Mode) != StringDecoder.GetString(994725408))
				{
					base.SetCalcerLiteral(ScaledValueRow.Mode, false, StringDecoder.GetString(994725408));
				}
				// Display is the nominal value's text followed by the same constant this branch
				// writes to Mode.
				string value = ((double)this.GetValue(ScaledValueRow.NominalValue)).ToString() + StringDecoder.GetString(994725408);
				if (this.GetValue(ScaledValueRow.Display) != value)
				{
					base.SetCalcerLiteral(ScaledValueRow.Display, false, value);
				}
			}
			else
			{
				if (this.GetValue(ScaledValueRow.Mode) != StringDecoder.GetString(994725431))
				{
					base.SetCalcerLiteral(ScaledValueRow.Mode, false, StringDecoder.GetString(994725431));
				}
				double num2 = (double)this.GetValue(ScaledValueRow.NominalValue);
				// Display is nominal × current / 100 plus the same suffix: a nominal of 200 with a
				// current of 25 gives 50.
				string value2 = (num2 * (double)this.GetValue(ScaledValueRow.CurrentValue) / 100.0).ToString() + StringDecoder.GetString(994725408);
				if (this.GetValue(ScaledValueRow.Display) != value2)
				{
					base.SetCalcerLiteral(ScaledValueRow.Display, false, value2);
				}
			}
		}
		// Runs on every call, whichever branches above were taken.
		this.Invalidate();
	}

	protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> b)
	{
		// Base columns come first, then this row's columns in the order listed.
		base.RegisterColumns(b);
		this.AddPropertyItem(this.IndexColumn());
		this.AddPropertyItem(this.ItemsSelector());
		this.AddPropertyItem(this.ValueControl());
		this.AddPropertyItem(this.NominalControl());
		this.AddPropertyItem(this.ModeColumn());
		this.AddPropertyItem(this.DisplayColumn());
		this.AddPropertyItem(this.LabelColumn());
		this.AddPropertyItem(this.NameRow());
	}

	internal AlignmentProperty IndexColumn()
	{
		return AlignmentProperty.GetOrCreate(ScaledValueRow.Index, ScaledValueRow.Index, this, true, true, ColumnMode.Plain, false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
	}

	internal CalcItem<TileStyle> ItemsSelector()
	{
		// The selector offers only the styles from CaseOffset.GetAll() whose IsLocked returns
		// false.
		return CalcItem<TileStyle>.GetOrCreate(false, ScaledValueRow.Style, ScaledValueRow.Style, this, false, true, Enumerable.Where<TileStyle>(CaseOffset.GetAll(), (TileStyle _) => !_.IsLocked()), ColumnMode.Editable, false, false, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Normal, null, false, null);
	}

	internal DoublePropertyItem ValueControl()
	{
		return DoublePropertyItem.GetOrCreate(ScaledValueRow.CurrentValue, ScaledValueRow.CurrentValue, this, false, true, ColumnMode.Editable, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Normal, null, false, null);
	}

	internal DoublePropertyItem NominalControl()
	{
		return DoublePropertyItem.GetOrCreate(ScaledValueRow.NominalValue, ScaledValueRow.NominalValue, this, false, true, ColumnMode.Editable, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.Normal, null, false, null);
	}

	internal AlignmentProperty LabelColumn()
	{
		return AlignmentProperty.GetOrCreate(ScaledValueRow.Label, ScaledValueRow.Label, this, false, true, ColumnMode.Plain, false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Normal, null, false, null, false, HorizontalAlignment.Left);
	}

	internal AlignmentProperty DisplayColumn()
	{
		return AlignmentProperty.GetOrCreate(ScaledValueRow.Display, ScaledValueRow.Display, this, true, true, ColumnMode.Plain, false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Normal, null, false, null, false, HorizontalAlignment.Left);
	}

	internal AlignmentProperty ModeColumn()
	{
		return AlignmentProperty.GetOrCreate(ScaledValueRow.Mode, ScaledValueRow.Mode, this, true, true, ColumnMode.Plain, false, false, false, false, false, this.GetContext(), CaseTextSource, ButtonStyle.Normal, null, false, null, false, HorizontalAlignment.Left);
	}

	internal Dialogs.IMapCell GetItem()
	{
		// Returns the stored Style value as a map cell; ToString relies on it.
		return this.GetValue(ScaledValueRow.Style);
	}

	public override string ToString()
	{
		string text = this.GetItem().ToString();
		string text2 = StringDecoder.GetString(994830711);
		// The text is the style's text, a separator, the current value and a fixed trailing
		// string.
		return text + text2 + ((double)this.GetValue(ScaledValueRow.CurrentValue)).ToString() + StringDecoder.GetString(994725899);
	}

	/// <summary>
	/// Values are read through a ValuePair built from host b and this row. If either Style or
	/// CurrentValue can't be read, the result is an empty array.
	/// </summary>
	internal IEnumerable<PropertyBag> CreateNodes(Dialogs.ICalcerHost b)
	{
		ValuePair pair = new ValuePair(b, this);
		object styleValue;
		if (!pair.TryGetValue2(ScaledValueRow.Style, out styleValue))
		{
			return new PropertyBag[0];
		}
		// The stored object is converted through dynamic, so the conversion to TileStyle is bound
		// at run time.
		TileStyle style = (dynamic)styleValue;
		object currentValue;
		if (!pair.TryGetValue2(ScaledValueRow.CurrentValue, out currentValue))
		{
			return new PropertyBag[0];
		}
		double num = (dynamic)currentValue;
		List<PropertyBag> list = new List<PropertyBag>();
		// A visible style yields one bag with weights 1.0 and 1.0. Otherwise two bags are made:
		// the first carries the current value, the second matches the visible one. Every bag
		// carries the style's tag.
		if (style.IsVisible())
		{
			PropertyBag item = new PropertyBag(string.Empty, 1.0, 1.0, new ValueTuple<string, string>[]
			{
				new ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795975)),
				new ValueTuple<string, string>(StringDecoder.GetString(994796004), style.GetTag())
			});
			list.Add(item);
		}
		else
		{
			PropertyBag item2 = new PropertyBag(StringDecoder.GetString(994821724), num, 1.0, new ValueTuple<string, string>[]
			{
				new ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795834)),
				new ValueTuple<string, string>(StringDecoder.GetString(994796004), style.GetTag())
			});
			list.Add(item2);
			PropertyBag item3 = new PropertyBag(string.Empty, 1.0, 1.0, new ValueTuple<string, string>[]
			{
				new ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795975)),
				new ValueTuple<string, string>(StringDecoder.GetString(994796004), style.GetTag())
			});
			list.Add(item3);
		}
		return list.ToArray();
	}

	internal ValueTuple<int, int, int, int, double, double> ReadState()
	{
		TileStyle style = this.GetValue(ScaledValueRow.Style);
		int index = this.GetValue(ScaledValueRow.Index);
		double current = this.GetValue(ScaledValueRow.CurrentValue);
		double nominal = this.GetValue(ScaledValueRow.NominalValue);
		// Tuple order: index, then the style's level, row and column, then the current and nominal
		// values.
		return new ValueTuple<int, int, int, int, double, double>(index, style.GetLevel(), style.GetRow(), style.GetColumn(), current, nominal);
	}
}
