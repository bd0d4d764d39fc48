/*
 * Serializable record holding a key, title, category and factor set at construction, a Source
 * reference left unset, and an initially empty list of min/max ranges.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class AssignResult
{
    internal ArgumentInfo Source;
    internal string Key;
    internal string Title;
    internal string Category;
    internal double Factor;
    internal List<(double Min, double Max)> Points = new List<(double Min, double Max)>();

    public AssignResult(string Key, string Title, string Category, double Factor)
    {
        this.Key = Key;
        this.Title = Title;
        this.Category = Category;
        this.Factor = Factor;
    }
}
