// The reinforced-concrete beam section of the model's section list (the main window tests
// 'is BeamSection', reads its keys and makes one with the twelve-argument form
// (list, model, name, width, depth, material, start and end bar dimensions, two lengths, two flags)):
// BeamDesignResultJob. The design code's beam reinforcement choice, which this file held before
// under this name, is BeamReinforcement.
global using BeamSection = BeamDesignResultJob;
