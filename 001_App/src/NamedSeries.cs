/*
 * Stores a named series with a label, a selection flag, a scale, a point sequence and a list of
 * ranked label positions. GetRankedPositions exposes the positions, and ExportValues flattens
 * them.
 */
using System.Collections.Generic;

internal sealed class NamedSeries : RankedItemSource
{
    private string _label;
    internal bool IsSelected;
    private double _scale;
    private IEnumerable<(double, double)> _points;
    private List<(LabelPosition, int)> _positions;

    internal NamedSeries(string name, string label, bool isSelected, params (LabelPosition, int)[] positions) : base(name)
    {
        _label = label;
        IsSelected = isSelected;
        // The params array is copied into a new list, so later edits to the caller's array do not
        // change the positions.
        _positions = new List<(LabelPosition, int)>(positions);
    }

    internal string GetLabel()
    {
        return _label;
    }

    internal void SetLabel(string label)
    {
        _label = label;
    }

    internal override IEnumerable<(LabelPosition, int)> GetRankedPositions()
    {
        return _positions;
    }

    internal object[] ExportValues
    {
        get
        {
            // The layout is the count, then every position's text, then every integer. For
            // example, (A,3),(B,5) gives [2, A text, B text, 3, 5].
            List<object> values = new List<object>();
            values.Add(_positions.Count);
            foreach ((LabelPosition, int) position in _positions)
            {
                values.Add(position.Item1.GetText());
            }
            foreach ((LabelPosition, int) position in _positions)
            {
                values.Add(position.Item2);
            }
            return values.ToArray();
        }
    }

    internal double GetScale()
    {
        return _scale;
    }

    internal void SetScale(double scale)
    {
        _scale = scale;
    }

    internal IEnumerable<(double, double)> GetPoints()
    {
        // Stays null until SetPoints is called.
        return _points;
    }

    internal void SetPoints(IEnumerable<(double, double)> points)
    {
        _points = points;
    }
}
