/*
 * Holds the editable state behind a panel-annotation dialog: selection items that copy each chosen
 * strip section, strip layer or beam section into static scenario fields, a calcer entity that
 * registers editable width, height and name rows, and a confirm dialog notice. Each setter
 * compares the new value with the stored one first, so assigning the same value writes nothing and
 * raises no event. PanelCalcer stores its literal values in the constructor, and InitializeCalcers
 * later builds the rows that read those values through the calcer map and context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;
using s = BuildingDB.Commands.Scenarios;

#region StripSelection

internal sealed class StripSelection : ItemBase
{
	/// <summary>
	/// The constructor writes this field directly, so the initial section skips the scenario name
	/// update and the notification that the Section setter performs.
	/// </summary>
	internal Contour section;
	internal BoundaryOwner stripLayer;

	internal StripSelection(Contour section, BuildingLevel level, BoundaryOwner stripLayer):
		base(autoUpdate: true, autoCategory: true)
	{
		this.section = section;
		this.stripLayer = stripLayer;
	}

	public Contour Section
	{
		get => section;
		set
		{
			// This is a reference comparison, so an equal but distinct contour still counts as a
			// change and publishes its name again.
			if (!ReferenceEquals(section, value))
			{
				section = value;

				// The static name text is updated before OnPropertyChanged runs, so it already
				// matches the new section when the event is raised.
				s::ComEleFoundStrip.FoundStripNameText = value.ReadName();

				OnPropertyChanged(nameof(StripSelection.Section));
			}
		}
	}

	public BoundaryOwner StripLayer
	{
		get => stripLayer;
		set
		{
			if (stripLayer != value)
			{
				stripLayer = value;

				// This follows the same order as Section: the scenario anchor is replaced first,
				// and the change is announced afterwards.
				s::ComEleDesignStripPoly.StripPolyAnchor = value;

				OnPropertyChanged(nameof(StripSelection.StripLayer));
			}
		}
	}
}
#endregion StripSelection

#region BeamSectionState

internal sealed class BeamSectionState : ItemBase
{
	internal BraceTypeDefinition braceType;
	internal NamedItem3 sectionData;

	internal BeamSectionState(NamedItem3 beamSection)
		: base(autoUpdate: true, autoCategory: true)
	{
		// Every new state starts with a single brace kind. The section that is passed in becomes
		// the initial Section without changing the scenario beam name.
		this.braceType = new BraceTypeDefinition(BraceKind.Single);

		this.sectionData = beamSection;
	}

	public BraceTypeDefinition BraceType1
	{
		get
		{
			return this.braceType;
		}
		set
		{
			if (this.braceType != value)
			{
				this.braceType = value;

				OnPropertyChanged(nameof(BeamSectionState.BraceType1));
			}
		}
	}

	public NamedItem3 Section
	{
		get
		{
			return this.sectionData;
		}
		set
		{
			if (!ReferenceEquals(this.sectionData, value))
			{
				this.sectionData = value;

				s::ComEleBeam.BeamNameText = value.ReadName();

				OnPropertyChanged(nameof(BeamSectionState.Section));
			}
		}
	}

	/// <summary>
	/// The field starts as an empty string rather than null, so the first read and the first
	/// comparison in the setter both see a string.
	/// </summary>
	private string _DwgLayerName = string.Empty;
	public string DwgLayerName
	{
		get
		{
			return _DwgLayerName;
		}
		set
		{
			if (_DwgLayerName != value)
			{
				_DwgLayerName = value;

				OnPropertyChanged(nameof(BeamSectionState.DwgLayerName));
			}
		}
	}
}
#endregion BeamSectionState

#region PanelCalcer

internal sealed class PanelCalcer : EntityBase
{
	private AnnotationToolCommand command;

	/// <summary>
	/// The base receives a null first argument, a fresh CalcerContext and an empty host array.
	/// Width and height are then stored as plain literals next to the level name.
	/// </summary>
	internal PanelCalcer(AnnotationToolCommand command, double width, double height, BuildingLevel level)
		: base(null, new CalcerContext(), Array.Empty<ICalcerHost>())
	{
		this.command = command;
		// The name is preset from the level that is passed in.
		SetCalcerLiteral(NameLiteral, false, level.ToString());
		SetCalcerLiteral(WidthLiteral, false, width);
		SetCalcerLiteral(HeightLiteral, false, height);
	}

	/// <summary>
	/// This key describes the string name value. BuildLabelText uses it both as the row identity
	/// and as the row's descriptor.
	/// </summary>
	internal static readonly CalcerKey NameLiteral = new CalcerKey(
		typeof(PanelCalcer),
		new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994751888)),
		                     StringDecoder.GetString(994777077),
		                     StringDecoder.GetString(994751863),
		                     StringDecoder.GetString(994751748),
		                     null),
		typeof(string), null, false, false);

	/// <summary>
	/// Width and height are both typed with AnnotationToolCommand.LengthUnit, so the two rows use
	/// the same unit.
	/// </summary>
	internal static readonly TypedValueNode WidthLiteral = new TypedValueNode(
		typeof(PanelCalcer),
		new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994751557)),
		                     StringDecoder.GetString(994751614),
		                     StringDecoder.GetString(994751614),
		                     StringDecoder.GetString(994751748),
		                     null),
		AnnotationToolCommand.LengthUnit, null, null);

	internal static readonly TypedValueNode HeightLiteral = new TypedValueNode(
		typeof(PanelCalcer),
		new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994751500)),
		                     StringDecoder.GetString(994751521),
		                     StringDecoder.GetString(994751521),
		                     StringDecoder.GetString(994751748),
		                     null),
		AnnotationToolCommand.LengthUnit, null, null);

	/// <summary>
	/// Rows are added after the base rows in this order: width, height, then the name choice.
	/// </summary>
	protected override void InitializeCalcers(Dictionary<object, IItemInfo> calcers)
	{
		base.InitializeCalcers(calcers);
		AddCalcer(BuildWidth());
		AddCalcer(BuildHeight());
		AddCalcer(BuildLabelText());
	}

	/// <summary>
	/// GetOrCreate may return an existing item for this key. The choices are the targets from
	/// command.CreateTargetList, each turned into text with ToString, which is the same form the
	/// constructor uses for the initial name.
	/// </summary>
	internal CalcItem<string> BuildLabelText()
	{
		return CalcItem<string>.GetOrCreate(false, NameLiteral, NameLiteral, this, false, true,
		                                    command.CreateTargetList().Select(level => level.ToString()),
		                                    ColumnMode.Stretch, false, false, false, false, true,
		                                    GetContext(), CalcerMap, false, StringDecoder.GetString(994812518),
		                                    ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem BuildWidth()
	{
		return DoublePropertyItem.GetOrCreate(WidthLiteral, WidthLiteral, this, false, true, ColumnMode.Stretch,
		                                      false, false, false, false, true, GetContext(), CalcerMap,
		                                      ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem BuildHeight()
	{
		return DoublePropertyItem.GetOrCreate(HeightLiteral, HeightLiteral, this, false, true, ColumnMode.Stretch,
		                                      false, false, false, false, true, GetContext(), CalcerMap,
		                                      ButtonStyle.Flat, null, false, null);
	}
}
#endregion PanelCalcer

#region ButtonAction

/// <summary>
/// The dialog kind is fixed to Confirm, and both callbacks are passed to the base unchanged.
/// </summary>
internal sealed class ButtonAction : ValidationNotice
{
	internal ButtonAction(string title, string message, Action onConfirm, Action onCancel)
		: base(DialogKind.Confirm, title, message, onConfirm, onCancel)
	{
	}
}
#endregion ButtonAction
