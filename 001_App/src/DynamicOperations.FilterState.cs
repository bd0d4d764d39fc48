/*
 * Holds a list of Annotation2 items together with a predicate over them, as private nested state.
 */
using System;
using System.Collections.Generic;

internal sealed partial class DynamicOperations : TextSectionParser
{
    private sealed class FilterState
    {
        public List<Annotation2> Items;
        public Func<Annotation2, bool> Predicate;
    }
}
