using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;

/// <summary>
/// The magic design-strip tool the layout registers beside its twin StripPolyDesignTool: the twin's picks and strips,
/// started by ComEleDesignStripPolyMagic's commands, with StripDesign as its panel (whose settings are kept in that
/// class's fields, apart from the twin's). A starts a top-layer strip and B a bottom-layer strip, as the twin's A and B;
/// _Auto takes the layer the last A or B took.
/// </summary>
internal sealed class SlabEditTool : StripPolyDesignTool
{
	internal StripDesign panel;

	internal SlabEditTool(ToolContext toolContext)
		: base(toolContext)
	{
		ComEleDesignStripPolyMagic.StripPolyMagicAnchor = new BoundaryOwner(ElementKind.DesignStripA);
		ComEleDesignStripPolyMagic.StripPolyMagicOutline = new SketchOrientation(StripKind.Column);
		panel = new StripDesign(null, ComEleDesignStripPolyMagic.StripPolyMagicAnchor, ComEleDesignStripPolyMagic.StripPolyMagicOutline);
	}

	/// <summary>The panel is made again from the magic settings, before the twin's reset rebuilds the items on it.</summary>
	internal override void ResetState()
	{
		AnnotationToolCommand drawing = (GetHost() as StopLayout).GetDrawing();
		Dimension steel = (Dimension)drawing.buildings.FirstOrDefault(item => item.GetName() == ComEleDesignStripPolyMagic.StripPolyMagicTitleText) ?? drawing.GetFormatTable();
		panel = new StripDesign(steel, ComEleDesignStripPolyMagic.StripPolyMagicAnchor, ComEleDesignStripPolyMagic.StripPolyMagicOutline);
		base.ResetState();
	}

	internal override ItemBase GetPanel() => panel;

	/// <summary>The twin's commands, with the three magic starts in place of its two.</summary>
	internal override IEnumerable<ICommand> GetCommands()
	{
		return new ICommand[] { ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagicA, ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagicB, ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagic_Auto }
			.Concat(base.GetCommands().Except(new ICommand[] { ComEleDesignStripPoly.AddNewDesignStripPolyA, ComEleDesignStripPoly.AddNewDesignStripPolyB }));
	}

	/// <summary>The three start commands, each with a StoryInfo parameter, as the twin's.</summary>
	internal override bool CanExecuteCommand(CommandState state)
	{
		return (state.GetCommand() == ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagicA || state.GetCommand() == ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagicB
			|| state.GetCommand() == ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagic_Auto) && state.GetCommandParameter() is StoryInfo;
	}

	/// <summary>
	/// A start runs as the twin's A (B for B); every other step is the twin's, on the panel's settings. The twin's own
	/// starts end this tool, so that the twin takes them.
	/// </summary>
	internal override CommandResult ExecuteCommand(CommandState state)
	{
		if (CanExecuteCommand(state))
		{
			CommandResult started = base.ExecuteCommand(new CommandState(null, state.GetCommand() == ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagicB ? ComEleDesignStripPoly.AddNewDesignStripPolyB : ComEleDesignStripPoly.AddNewDesignStripPolyA, state.GetCommandParameter(), false));
			if (state.GetCommand() != ComEleDesignStripPolyMagic.AddNewDesignStripPolyMagic_Auto)
			{
				panel.StripLayer = stripDesign.stripLayerValue;
			}
			state.SetEnabled(true);
			return started;
		}
		if (state.GetCommand() == ComEleDesignStripPoly.AddNewDesignStripPolyA || state.GetCommand() == ComEleDesignStripPoly.AddNewDesignStripPolyB)
		{
			return CommandResult.Done;
		}
		stripDesign.materialValue = panel.SteelMaterialValue;
		stripDesign.stripLayerValue = panel.StripLayerValue;
		stripDesign.stripTypeValue = panel.StripTypeValue;
		return base.ExecuteCommand(state);
	}
}
