/*
 * Adds a record and a scalar to the inherited base values and turns them into a report label and a
 * one-entry series. Equality, hashing and both operators cover the same six values, so a field
 * added to one must be added to all of them. The label falls back to the scalar and the record's
 * caption when the inherited amount is zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class FillCoordinates : Anchor, IEquatable<FillCoordinates>
{
    #region __.__FillCoordinates_Properties
    private EntityRecord Text_;
    private double Function_;

    /// <summary>
    /// The base receives a fixed decoded name together with position, angle and span; only the
    /// record and the scalar are kept here.
    /// </summary>
    public FillCoordinates(LoadCaseElement position, double deg_, object span_, double function_, EntityRecord text_) : base(StringDecoder.GetString(994833686), position, deg_, span_)
    {
        Text_ = text_;
        Function_ = function_;
    }

    #endregion FillCoordinates_Properties
    #region __.__FillCoordinates_Methods

    internal EntityRecord GetMeasure()
    {
        return Text_;
    }

    internal void SetMeasure(EntityRecord value)
    {
        Text_ = value;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as FillCoordinates);
    }
    public bool Equals(FillCoordinates other)
    {
        // The != check goes through the operator and EqualityComparer, which returns before
        // calling Equals when either side is null, so this line does not recurse.
        return other != (FillCoordinates)null &&
            base.Equals((Anchor)other) &&
            Description == other.Description &&
            GetAmount() == other.GetAmount() &&
             EqualityComparer<LoadCaseElement>.Default.Equals(GetUnit(), other.GetUnit()) &&
             EqualityComparer<EntityRecord>.Default.Equals(Text_, other.Text_) &&
             Function_ == other.Function_;
    }
    internal ProfileItem[] BuildSeries(int response_spectrum_case_index)
    {
        ProfileItem[] steps = new ProfileItem[1];
        // With no record, a placeholder entry with a fully transparent colour is returned instead
        // of an array whose only slot is null.
        if (Text_ != null)
        {
            steps[0] = Text_.CreateMeasurement();
        } else { return new ProfileItem[] { new ProfileItem(0, StringDecoder.GetString(994832364), 20, -1, -1, Color.FromArgb(0, 0, 0, 0))}; }
        return steps;
    }
    public override int GetHashCode()
    {
        // Mixes the same values Equals compares, in a fixed order, so equal objects always produce
        // equal hashes.
        int hashCode = 922287566 + base.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
        hashCode = hashCode * -1521134295 + GetAmount().GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<LoadCaseElement>.Default.GetHashCode(GetUnit());
        hashCode = hashCode * -1521134295 + EqualityComparer<EntityRecord>.Default.GetHashCode(Text_);
        hashCode = hashCode * -1521134295 + Function_.GetHashCode();
        return hashCode;
    }
    #endregion FillCoordinates_Methods
    public static bool operator ==(FillCoordinates left, FillCoordinates right)
    {
        return EqualityComparer<FillCoordinates>.Default.Equals(left, right);
    }

    public static bool operator !=(FillCoordinates left, FillCoordinates right)
    {
        return !(left == right);
    }
    internal override string GetLabel(Scope2 scope)
    {
        // Values are scaled by 10000 and rounded to whole numbers with the default to-even rule:
        // 0.00125 becomes 12.5 and prints as 12. The zero branch needs a non-null record, because
        // its caption is read without a check.
        if (GetAmount() != 0.0)
            return (Math.Round(GetAmount() * 10000, 0)).ToString() + StringDecoder.GetString(994832679) + GetUnit().ToString() + StringDecoder.GetString(994833695) + Description;
        else
            return (Math.Round(Function_ * 10000, 0)).ToString() + StringDecoder.GetString(994833774) + Text_.GetCaption() + StringDecoder.GetString(994833762) + Description;
    }
    internal override List<ChildItem> BuildItems(ReportBuilder _, BuildContext style, bool addnewline, Scope2 scope)
    {
        return base.BuildItems(_, style, addnewline, scope);
    }
}
