/*
 * An item holding an auto-story flag and a restraint reference, raising a property-changed
 * notification only when a value actually changes.
 */
using System.Text;

internal sealed class RestraintSettings : ItemBase
{
	internal DynamicResult11 RestraintRef;

	internal bool AutoStoryFlag = true;

	public bool AutoStory
	{
		get
		{
			return AutoStoryFlag;
		}
		set
		{
			if (AutoStoryFlag != value)
			{
				AutoStoryFlag = value;
				OnPropertyChanged(StringDecoder.GetString(994776953));
			}
		}
	}

	public DynamicResult11 Restraint
	{
		get
		{
			return RestraintRef;
		}
		set
		{
			if (RestraintRef != value)
			{
				RestraintRef = value;
				// Setting a restraint also copies its name into the node command's NodeNameText.
				BuildingDB.Commands.Scenarios.ComEleNode.NodeNameText = value.GetName();
				OnPropertyChanged(StringDecoder.GetString(994776841));
			}
		}
	}

	internal RestraintSettings(DynamicResult11 restraint)
		: base(true, true)
	{
		RestraintRef = restraint;
	}
}
