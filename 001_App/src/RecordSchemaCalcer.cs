/*
 * Supplies a field's value by evaluating to an empty BDSRRIS array for any host, always reporting
 * success.
 */
using Dialogs;
using System;
using System.Windows;

#nullable disable
[Serializable]
internal sealed class RecordSchemaCalcer : ValueSourceBase
{
  protected readonly SchemaHost Owner;

  internal RecordSchemaCalcer(
    CalcerNode context,
    CalcerKey field,
    SchemaHost host)
    : base(context, field, false, StringDecoder.GetString(994725065))
  {
    this.Owner = host;
  }

  internal override bool TryEvaluate(
    ICalcerHost host,
    out object result)
  {
    // For a ValuePair host, First and Second are called before the result is set. Any other host
    // goes straight to the empty result.
    switch (host)
    {
      case ValuePair pair:
        pair.First();
        pair.Second();
        break;
    }
    result = (object) new BDSRRIS[0];
    return true;
  }
}
