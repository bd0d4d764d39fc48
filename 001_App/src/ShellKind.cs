// ShellKind is SectionKind, one enum under two names: a calc element's ConfigRecord is made with
// ShellKind values (CalcElementBase, MarkerPlot, the ETABS import) and its Kind is read as
// SlabType/SectionKind/SegmentKind (DynamicValue.Constructor/.ProfileConstructor compare it with Deck, Waffle, Composite,
// Filled and hand it to SegmentSpec). Its former members are SectionKind's last ones.
global using ShellKind = SectionKind;
