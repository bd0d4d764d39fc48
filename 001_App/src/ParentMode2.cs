// The range of an imported linear or scalar equation block (ArgumentPairReader.AnalysisImport.cs hands it to
// TermEquation's range parameter): the same enum as RangeSpec.
global using ParentMode2 = RangeSpec;
