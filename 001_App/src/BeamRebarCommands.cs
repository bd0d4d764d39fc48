/*
 * Holds one shared routed command for beam reinforcement, owned by ComBeamRebar, with no input
 * gestures.
 */
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;

public static class BeamRebarCommands
{
    public static RoutedUICommand BeamRebarCommand = new RoutedUICommand("CreateBeamReinforcement", "CreateBeamReinforcement", typeof(ComBeamRebar), new InputGestureCollection());
}
