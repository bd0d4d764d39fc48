/*
 * Holds a serializable list of double arrays. The constructor, getter and setter all pass the same
 * list reference along instead of copying it.
 */
using System.Collections.Generic;

[global::System.Serializable]
internal struct DoubleRowSet
{
    private global::System.Collections.Generic.IList<double[]> rows;
    
    internal DoubleRowSet(global::System.Collections.Generic.IList<double[]> rows)
    {
        this.rows = rows;
    }
    
    internal global::System.Collections.Generic.IList<double[]> GetRows()
    {
        return this.rows;
    }
    
    internal void SetRows(global::System.Collections.Generic.IList<double[]> rows)
    {
        this.rows = rows;
    }
}
