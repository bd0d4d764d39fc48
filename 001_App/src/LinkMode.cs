// The named target a linear equation writes to: TermEquation's NamedTarget, i.e. NamedKind (AnnotationToolCommand.LoadCases.cs passes LinkMode.Default there).
global using LinkMode = NamedKind;
