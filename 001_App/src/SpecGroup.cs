/*
 * Keeps a private list of pipe segments; its constructor takes no arguments.
 */
using System.Collections.Generic;

internal sealed class SpecGroup
{
    private List<PipeSegment> segments;

    public SpecGroup()
    {
    }
}
