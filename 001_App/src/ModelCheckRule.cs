/*
 * Turns a fixed sequence of formatting properties read from the host into an ordered list of
 * groups, each group being an array of (string key, argument array) entries for a check report.
 * TryEvaluate reads each property through TryGetValue2 with one reused key variable. If any read
 * fails, it returns true at once with a fresh empty list and drops the groups built so far.
 * Enum-valued properties map each listed case to a fixed decoded string, and double-valued
 * properties add an entry only when they differ from a fixed comparison value. A completed run
 * yields exactly seven groups, some of which may be empty arrays.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Dialogs;
using Microsoft.CSharp.RuntimeBinder;
using BuildingDB;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Graphics;
using devDept.Serialization;
using BuildingDB.DB;

/// <summary>
/// Marked Serializable, so every field this type or its base holds must itself be serializable for
/// the rule to round-trip.
/// </summary>
[Serializable]
internal sealed class ModelCheckRule : CheckRuleBase {
  /// <summary>
  /// Passes the context and key through unchanged, together with the constant false and a decoded
  /// string, to CheckRuleBase.
  /// </summary>
  internal ModelCheckRule(RuleContext context, PropertyKey key) : base(context, key, false, StringDecoder.GetString(994725065)) {
  }

  /// <summary>
  /// Reads properties in a fixed order and appends an entry to the current group only for a
  /// recognised or non-default value. It closes groups at fixed points, so a maintainer moving a
  /// property between groups changes which group it reports under. The output is assigned to result
  /// on every path.
  /// </summary>
  internal override bool TryEvaluate(ICalcerHost host, out object result) {
    // The host is only inspected here: a ValuePair host has First called on it, any other host
    // leads to an EmptyDataSource over an empty host array, and all later reads still go to host
    // itself.
    ValuePair pair = (object)host as ValuePair;
    if (pair != null) {
      pair.First();
    } else {
      new EmptyDataSource(Array.Empty<ICalcerHost>());
    }
    bool success;
    List<IEnumerable<ValueTuple<string, object[]>>> groups;
    // success is set once and never changed on any path shown, so a caller can tell a failed read
    // apart only by the result list being empty instead of holding seven groups.
    success = true;
    groups = new List<IEnumerable<ValueTuple<string, object[]>>>();
    object value;
    // This Version2 read must succeed before anything else is read, and its failure returns the
    // same empty list as every later failed read.
    if (!host.TryGetValue2(CalcerBase.Version2, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    // The dynamic conversion is bound at run time, so a stored value that cannot convert to
    // EtabsVersion throws here rather than returning false.
    EtabsVersion version = (dynamic)value;
    List<ValueTuple<string, object[]>> group;
    group = new List<ValueTuple<string, object[]>>();
    // key is reassigned before each read, so every TryGetValue2 call below uses the property set
    // just above it.
    PropertyKey key = ValueFormatSettings.ScaleModeProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    PositionKind position;
    // The stored value is converted through dynamic to PositionWrapper, and only its StatusCode
    // decides the entry; a value of another type throws at run time.
    position = ((PositionWrapper)(dynamic)value).StatusCode;
    // Each listed position adds one entry under the same decoded key with a position-specific
    // string argument. A value matching no case adds nothing, and the first group is then still
    // added as an empty array.
    switch (position) {
      case PositionKind.TopLeft: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677099)) }));
        break;
      }
      case PositionKind.TopCenter: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677117)) }));
        break;
      }
      case PositionKind.TopRight: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677111)) }));
        break;
      }
      case PositionKind.MiddleLeft: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677001)) }));
        break;
      }
      case PositionKind.MiddleRight: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994676994)) }));
        break;
      }
      case PositionKind.BottomLeft: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677015)) }));
        break;
      }
      case PositionKind.BottomCenter: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677035)) }));
        break;
      }
      case PositionKind.BottomRight: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994801269), new object[]{ (StringDecoder.GetString(994677053)) }));
        break;
      }
    }
    // ToArray gives the result its own array, and group is then replaced by a new list, so later
    // additions never reach a group already stored.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    group = new List<ValueTuple<string, object[]>>();
    key = ValueFormatSettings.IsEnabledProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    // The value is converted to bool at run time through dynamic. For example, true picks the
    // first decoded string and false the second, and this entry is always added when the read
    // succeeds.
    group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677046), new object[]{ (dynamic)value ? ((StringDecoder.GetString(994799370))) : ((StringDecoder.GetString(994802120))) }));
    key = ValueFormatSettings.AlignmentProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    ChoiceKind2 alignment;
    // As with the position, only the Kind of the ChoiceWrapper matters, and the dynamic conversion
    // throws if the stored value is not one.
    alignment = ((ChoiceWrapper)(dynamic)value).Kind;
    // Only Left, Center and Right add an alignment entry, each with its own argument string; other
    // kinds leave this group with the enabled entry alone.
    switch (alignment) {
      case ChoiceKind2.Left: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677209), new object[]{ (StringDecoder.GetString(994677216)) }));
        break;
      }
      case ChoiceKind2.Center: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677209), new object[]{ (StringDecoder.GetString(994677236)) }));
        break;
      }
      case ChoiceKind2.Right: {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677209), new object[]{ (StringDecoder.GetString(994677125)) }));
        break;
      }
    }
    // The second group holds the enabled entry and at most one alignment entry, so it has one or
    // two items.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    group = new List<ValueTuple<string, object[]>>();
    key = ValueFormatSettings.OpacityProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    // The is double test passes only for a boxed double, so a boxed int or float, or null, adds
    // nothing here even when its number differs from 1.0. The same applies to every numeric
    // property below.
    if (value is double) {
      double opacity;
      opacity = (double) value;
      // An entry appears only when the value differs from 1.0, with the boxed value as its single
      // argument. For example, opacity 0.5 adds an entry carrying 0.5, while opacity 1.0 adds
      // none. The test is exact double inequality, so 1.0000001 still counts as different.
      if (opacity != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677150), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.ZoomProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double zoom;
      zoom = (double) value;
      if (zoom != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994690869), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.RotationProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double rotation;
      rotation = (double) value;
      if (rotation != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994680940), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.OffsetXProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double offsetX;
      offsetX = (double) value;
      if (offsetX != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994680931), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.OffsetYProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double offsetY;
      offsetY = (double) value;
      if (offsetY != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677163), new []{ (value) }));
      }
    }
    // The third group closes with up to five entries: opacity, zoom, rotation and the two offsets
    // read above.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    group = new List<ValueTuple<string, object[]>>();
    key = ValueFormatSettings.OffsetZProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double marginLeft;
      marginLeft = (double) value;
      if (marginLeft != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994680906), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.Factor1Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double marginTop;
      marginTop = (double) value;
      if (marginTop != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994680921), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.Factor2Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double marginRight;
      marginRight = (double) value;
      if (marginRight != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994677180), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.Factor3Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double marginBottom;
      marginBottom = (double) value;
      if (marginBottom != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994676809), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.Factor4Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double spacing;
      spacing = (double) value;
      if (spacing != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994676826), new []{ (value) }));
      }
    }
    // The fourth group covers OffsetZ and Factor1 to Factor4, each compared against 1.0.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    group = new List<ValueTuple<string, object[]>>();
    key = ValueFormatSettings.ReductionProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double widthRatio;
      widthRatio = (double) value;
      // This property and Ratio are compared against 0.85 rather than 1.0. A value of 0.85 adds
      // nothing, while 0.9 or 1.0 adds an entry carrying that value.
      if (widthRatio != 0.85) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994680950), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.RatioProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double ratio;
      ratio = (double) value;
      if (ratio != 0.85) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994680836), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.ScaleXProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double scaleX;
      scaleX = (double) value;
      if (scaleX != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994690885), new []{ (value) }));
      }
    }
    // The fifth group holds the Reduction, Ratio and ScaleX entries that passed their comparisons.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    group = new List<ValueTuple<string, object[]>>();
    key = ValueFormatSettings.ScaleYProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double scaleY;
      scaleY = (double) value;
      if (scaleY != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994676847), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.SkewProperty;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double skew;
      skew = (double) value;
      if (skew != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994676861), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.Factor5Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double tilt;
      tilt = (double) value;
      if (tilt != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994676851), new []{ (value) }));
      }
    }
    key = ValueFormatSettings.Factor6Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double stretch;
      stretch = (double) value;
      if (stretch != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994676737), new []{ (value) }));
      }
    }
    // The sixth group covers ScaleY, Skew, Factor5 and Factor6.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    group = new List<ValueTuple<string, object[]>>();
    key = ValueFormatSettings.Factor7Property;
    if (!host.TryGetValue2(key, out value)) {
      result = new List<IEnumerable<ValueTuple<string, object[]>>>();
      return true;
    }
    if (value is double) {
      double weight;
      weight = (double) value;
      if (weight != 1.0) {
        group.Add(new ValueTuple<string,object[]>(StringDecoder.GetString(994690581), new []{ (value) }));
      }
    }
    // The last group has at most the Factor7 entry, which brings a completed run to seven groups
    // in the order they were read.
    groups.Add((IEnumerable<ValueTuple<string, object[]>>)group.ToArray());
    // groups is returned directly only here, on the path where every read succeeded, and every
    // early exit above returns a new empty list instead.
    result = groups;
    return success;
  }
}
