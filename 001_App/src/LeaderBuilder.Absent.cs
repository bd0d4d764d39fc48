using System.Collections.Generic;
using System.Linq;

internal sealed partial class LeaderBuilder : TextSectionParser
{
    /// <summary>
    /// Writes the model text. Only the sections whose names the readers of such a file hold
    /// (ImportGeometry in ArgumentPairReader.GeometryFile and the load import in ArgumentPairReader.AnalysisFile) are written,
    /// each with the reader's own header id and in the row form the reader parses.
    /// </summary>
    private void WriteModelText(RegionBuilder2 model, BindingContext context)
    {
        // Program section (MatchesModeA): the readers want a row whose third value is a text; the
        // row is BuildDrawing's program row (994801543, 994801556) with the version key beside it
        // and the release the caller picked (btn_ExportSafe_Click2016/2020).
        new ScriptSection(StringDecoder.GetString(994758018), this, 0).CreateRow(new (string, object[])[]
        {
            (StringDecoder.GetString(994801543), new object[]
            {
                StringDecoder.GetString(994801556), StringDecoder.GetString(994801574), (context.Is2016() ? 2016 : 2020).ToString()
            })
        });
        // Units section (MatchesModeE, row MatchesStateB): the same row BuildDrawing writes, force
        // then length (the readers take the second value) then temperature.
        new ScriptSection(StringDecoder.GetString(994811516), this, 0).CreateRow(new (string, object[])[]
        {
            (StringDecoder.GetString(994811405), new object[]
            {
                StringDecoder.GetString(994801241), StringDecoder.GetString(994826335), StringDecoder.GetString(994833601)
            })
        });
        // Point section (994758409, rows 994758417): name, X, Y, Z, as ImportGeometry reads them.
        // The points are the members' weighted points, each place once; without the full model
        // only the first owner model is taken, as BuildDrawing takes it.
        ScriptSection points = new ScriptSection(StringDecoder.GetString(994758409), this, 0);
        IEnumerable<StructuralMember> members = model.GetAllItemsWithChildren()
            .Where(member => context.IsFullModel() || member.GetOwnerModel().GetOrdinal() == 0);
        var places = new HashSet<(double, double, double)>();
        foreach (StructuralMember member in members)
        {
            foreach (var (point, _) in member.WeightedPoints)
            {
                var place = (System.Math.Round(point.X, 6), System.Math.Round(point.Y, 6), System.Math.Round(point.Z, 6));
                if (!places.Add(place)) continue;
                points.CreateRow(new (string, object[])[]
                {
                    (StringDecoder.GetString(994758417), new object[] { places.Count.ToString(), place.Item1, place.Item2, place.Item3 })
                });
            }
        }
    }
}
