/*
 * Gathers design settings from an ICalcerHost and turns them into three tables of labelled rows,
 * where each row pairs a label string with an array of values. TryEvaluate reads the version and
 * the count record first, because they decide which rows appear, and then fetches the remaining
 * keys one at a time in a fixed order. Every label and text value comes from StringDecoder by
 * numeric id. If any required key cannot be read, the method stops and hands back an empty list
 * instead of a partial result, but it still reports success.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class DesignSettingsCalcer : EvaluatorBase
{
  /// <summary>
  /// Passes the owner and key to EvaluatorBase together with false and a decoded string; no state
  /// of its own is set.
  /// </summary>
  internal DesignSettingsCalcer(EvaluatorOwner owner, ValueKey key)
    : base(owner, key, false, StringDecoder.GetString(994725065))
  {
  }

  /// <summary>
  /// Returns true on every path, so callers can tell a missing input from a real result only by
  /// getting an empty list instead of one holding three tables.
  /// </summary>
  internal override bool TryEvaluate(ICalcerHost host, out object result)
  {
    // Collects the finished tables in order: general settings, values, then options.
    var tables = new List<IEnumerable<(string, object[])>>();
    object value;

    // A missing version ends the method before any row is built, and each early exit returns a
    // fresh empty list, never the partly filled tables.
    if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    // The dynamic conversion happens at run time, so a stored object that cannot convert throws
    // instead of producing the empty result.
    EtabsVersion version = (dynamic)versionValue;

    if (!host.TryGetValue2(DesignCodeKind.CountKey, out object countValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    CountRecord count = (dynamic)countValue;

    // General settings
    var rows = new List<(string, object[])>();
    // Each of the three tables opens with this same label and an empty values array.
    rows.Add((StringDecoder.GetString(994681052), new object[0]));
    // A Kind of 0 selects one text for this row, and any other value selects the second.
    if (count.Kind == 0)
    {
      rows.Add((StringDecoder.GetString(994691024), new object[] { StringDecoder.GetString(994705089) }));
    }
    else
    {
      rows.Add((StringDecoder.GetString(994691024), new object[] { StringDecoder.GetString(994705029) }));
    }

    // The shape must be present even when the version is 0, where it is never read, because a
    // missing shape still empties the whole result.
    if (!host.TryGetValue2(DimensionLayer.ShapeKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    // Version 0 always writes the same text that the Circle case writes, whatever shape is stored.
    if (version == 0)
    {
      rows.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(994681076) }));
    }
    else
    {
      // A shape outside the five listed cases adds no shape row, which leaves the table one row
      // shorter.
      switch (((ShapeWrapper)(dynamic)value).Shape)
      {
        case ShapeKind.Rectangle:
          rows.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(994680964) }));
          break;
        case ShapeKind.Circle:
          rows.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(994681076) }));
          break;
        case ShapeKind.TShape:
          rows.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(994680980) }));
          break;
        case ShapeKind.LShape:
          rows.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(994680997) }));
          break;
        case ShapeKind.General:
          rows.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(994681009) }));
          break;
      }
    }

    if (!host.TryGetValue2(DesignCodeKind.FirstFlagKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    // The flag is evaluated dynamically as a condition, with true picking one text and false the
    // other; the second flag row uses the same pair of texts.
    rows.Add((StringDecoder.GetString(994681693), new object[] { (dynamic)value ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120) }));

    if (!host.TryGetValue2(DesignCodeKind.SecondFlagKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681699), new object[] { (dynamic)value ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120) }));
    // The general table holds five rows, or four when no shape case matched.
    tables.Add(rows.ToArray());

    // Values
    rows = new List<(string, object[])>();
    rows.Add((StringDecoder.GetString(994681052), new object[0]));
    if (!host.TryGetValue2(DesignCodeKind.FirstValueKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    // Each of the four value rows passes the fetched object through as its only value, with no
    // formatting.
    rows.Add((StringDecoder.GetString(994681615), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.SecondValueKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681626), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.ThirdValueKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994690570), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.FourthValueKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681633), new object[] { value }));
    tables.Add(rows.ToArray());

    // Options
    rows = new List<(string, object[])>();
    rows.Add((StringDecoder.GetString(994681052), new object[0]));
    if (!host.TryGetValue2(DesignCodeKind.AxisKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    // An axis outside the six listed cases adds no axis row.
    AxisKind2 axis = ((AxisWrapper)(dynamic)value).Axis;
    switch (axis)
    {
      case AxisKind2.X:
        rows.Add((StringDecoder.GetString(994681655), new object[] { StringDecoder.GetString(994831489) }));
        break;
      case AxisKind2.Y:
        rows.Add((StringDecoder.GetString(994681655), new object[] { StringDecoder.GetString(994831812) }));
        break;
      case AxisKind2.Z:
        rows.Add((StringDecoder.GetString(994681655), new object[] { StringDecoder.GetString(994833601) }));
        break;
      case AxisKind2.XY:
        rows.Add((StringDecoder.GetString(994681655), new object[] { StringDecoder.GetString(994804429) }));
        break;
      case AxisKind2.XZ:
        rows.Add((StringDecoder.GetString(994681655), new object[] { StringDecoder.GetString(994804421) }));
        break;
      case AxisKind2.YZ:
        rows.Add((StringDecoder.GetString(994681655), new object[] { StringDecoder.GetString(994804445) }));
        break;
    }

    // The three extra rows appear only for non-zero versions, and for version 0 their keys are
    // never read, so their absence cannot empty the result.
    if (version != 0)
    {
      if (!host.TryGetValue2(DesignCodeKind.FirstExtraKey, out value))
      {
        result = new List<IEnumerable<(string, object[])>>();
        return true;
      }
      rows.Add((StringDecoder.GetString(994681801), new object[] { value }));
      if (!host.TryGetValue2(DesignCodeKind.SecondExtraKey, out value))
      {
        result = new List<IEnumerable<(string, object[])>>();
        return true;
      }
      rows.Add((StringDecoder.GetString(994681820), new object[] { value }));
      if (!host.TryGetValue2(DesignCodeKind.ThirdExtraKey, out value))
      {
        result = new List<IEnumerable<(string, object[])>>();
        return true;
      }
      rows.Add((StringDecoder.GetString(994681814), new object[] { value }));
    }

    // The six option keys follow, each passed through unchanged, and their fetch order fixes the
    // row order.
    if (!host.TryGetValue2(DesignCodeKind.FirstOptionKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681832), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.SecondOptionKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681847), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.ThirdOptionKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681754), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.FourthOptionKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681787), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.FifthOptionKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681409), new object[] { value }));
    if (!host.TryGetValue2(DesignCodeKind.SixthOptionKey, out value))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    rows.Add((StringDecoder.GetString(994681455), new object[] { value }));
    // For example, with a non-zero version and a listed axis the options table holds 1 + 1 + 3 + 6
    // = 11 rows, and with version 0 it holds 8.
    tables.Add(rows.ToArray());

    // Reached only when every required key was read, so the result always holds exactly three
    // tables.
    result = tables;
    return true;
  }
}
