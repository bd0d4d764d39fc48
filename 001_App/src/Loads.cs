using System;
using System.Collections.Generic;
using System.Text;

#region 하중 서브 클래스들
internal sealed class NamedValue : NamedItem, IEquatable<NamedValue>
{
    private string _name;
    private double _amount;

    public NamedValue(string name, double value)
    {
        _name = name;
        _amount = value;
    }
    /// <summary>
    /// This load always exports an empty string.
    /// </summary>
    internal override string GetLabel(Scope2 unit)
    {
        // 노드 하중은 Excel Input 형식으로 저장하지 않음
        return string.Empty;
    }
    public string LoadName { get => _name; set => _name = value; }
    public double GetAmount() => _amount;
    public void SetAmount(double value) => _amount = value;
    public override bool Equals(object obj)
    {
        // A null or an object of another type becomes null here, so the result is false.
        return Equals(obj as NamedValue);
    }

    public bool Equals(NamedValue other)
    {
        return other != null &&
               _name == other._name &&
               _amount == other._amount;
    }

    public override int GetHashCode()
    {
        int hashCode = 1774135912 + EqualityComparer<string>.Default.GetHashCode(_name);
        hashCode = hashCode * -1521134295 + _amount.GetHashCode();
        return hashCode;
    }

    public static bool operator ==(NamedValue left, NamedValue right)
    {
        // EqualityComparer handles nulls: two nulls are equal, and a single null is unequal
        // without calling Equals.
        return EqualityComparer<NamedValue>.Default.Equals(left, right);
    }

    public static bool operator !=(NamedValue left, NamedValue right)
    {
        return !(left == right);
    }
}

/// <summary>
/// 프레임 하중
/// </summary>
internal sealed class NodeLoadSpec : Anchor, IEquatable<NodeLoadSpec>
{
    private Contour _csys;
    private double _position;

    public NodeLoadSpec(LoadCaseElement loadName, double loadValue, object direction, double position, Contour csys)
        : base(StringDecoder.GetString(994833780), loadName, loadValue, direction)
    {
        _csys = csys;
        _position = position;
    }

    /// <summary>
    /// 좌표계 이름 접근자
    /// </summary>
    internal Contour GetSource()
    {
        return _csys;
    }

    internal void SetSource(Contour value) => _csys = value;

    public override bool Equals(object obj)
    {
        return Equals(obj as NodeLoadSpec);
    }

    public bool Equals(NodeLoadSpec other)
    {
        // Doubles are compared exactly. GetHashCode must hash the same fields so that equal
        // objects give equal hashes.
        return other != null &&
               base.Equals(other) &&
               Description == other.Description &&
               GetAmount() == other.GetAmount() &&
               EqualityComparer<LoadCaseElement>.Default.Equals(GetUnit(), other.GetUnit()) &&
               EqualityComparer<Contour>.Default.Equals(_csys, other._csys) &&
               _position == other._position;
    }
    public override int GetHashCode()
    {
        var hashCode = 922287566 + base.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
        hashCode = hashCode * -1521134295 + GetAmount().GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<LoadCaseElement>.Default.GetHashCode(GetUnit());
        hashCode = hashCode * -1521134295 + EqualityComparer<Contour>.Default.GetHashCode(_csys);
        hashCode = hashCode * -1521134295 + _position.GetHashCode();
        return hashCode;
    }

    internal ProfileItem[] ToEntries(int index)
    {
        // The result always holds exactly one entry, the legend of _csys.
        ProfileItem[] pointLoadArrayTemp = new ProfileItem[1];

        if (_csys != null)
        {
            pointLoadArrayTemp[0] = _csys.BuildLegend();
        }
        else
        {
            // With no coordinate system this returns null, not an empty array, so callers must
            // check for null before indexing.
            return null;
        }

        return pointLoadArrayTemp;
    }

    internal override string GetLabel(Scope2 unit)
    {
        if (GetAmount() != 0)
        {
            // A non-zero amount is scaled by 10000 and rounded to a whole number, e.g. 0.0034
            // gives 34.
            return Math.Round(GetAmount() * 10000, 0) + StringDecoder.GetString(994832679) + GetUnit() + StringDecoder.GetString(994833695) + Description;
        }
        // With a zero amount the text carries the position instead, and _csys must be non-null
        // here, since GetLabel is called on it unchecked.
        return Math.Round(_position * 10000, 0) + StringDecoder.GetString(994833774) + _csys.GetLabel() + StringDecoder.GetString(994833762) + Description;
    }

    internal override List<ChildItem> BuildItems(ReportBuilder flag, BuildContext listView1, bool customControl, Scope2 unit)
    {
        return base.BuildItems(flag, listView1, customControl, unit);
    }

    public static bool operator ==(NodeLoadSpec left, NodeLoadSpec right)
    {
        return EqualityComparer<NodeLoadSpec>.Default.Equals(left, right);
    }

    public static bool operator !=(NodeLoadSpec left, NodeLoadSpec right)
    {
        return !(left == right);
    }
}
#endregion
