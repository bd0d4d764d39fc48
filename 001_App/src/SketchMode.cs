// The range a linear equation of the sheet applies to: TermEquation's RangeSpec (AnnotationToolCommand.LoadCases.cs passes SketchMode.Default there).
global using SketchMode = RangeSpec;
