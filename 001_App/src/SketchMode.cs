// The range a linear equation of the sheet applies to: TermEquation's RangeSpec (AnnotationToolCommand.4.cs passes SketchMode.Default there).
global using SketchMode = RangeSpec;
