namespace CalcerContracts
{
    using devDept.Geometry;

    /// <summary>
    /// A member drawn as a line between two stories (beam or brace): its element, its axis on a
    /// story and moving its two ends.
    /// </summary>
    internal interface ISDD
    {
        Segment2D GetSegment(FrameAnalysis analysis, bool flag);

        BuildingElement GetElement();

        void MoveStart(StoryInfo story, double x, double y);

        void MoveEnd(StoryInfo story, double x, double y);
    }
}
