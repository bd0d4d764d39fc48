internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    private AnnotationToolCommand calcModel;

    private PageSettings secondSlot;

    private SlotTypeThree thirdSlot;

    private ShellSettings fourthSlot;

    private ReinforcementSettings2 fifthSlot;

    private SlotTypeSix sixthSlot;

    private BeamSettings2 seventhSlot;

    private ColumnSettings eighthSlot;

    private SlotTypeNine ninthSlot;

    private SlotTypeTen tenthSlot;

    /// <summary>
    /// Hands the base both the context and the result of its GetContext call.
    /// </summary>
    internal ArgumentPairReader(ToolContext b)
		: base(b, b.GetContext())
	{
		// The host must be a StopLayout; otherwise the as-cast yields null and the GetDrawing call
		// throws during construction.
		calcModel = ((object)GetHost() as StopLayout).GetDrawing();
	}
}
