/*
 * Builds a two-part tabular report for one element from values it reads through the host's keyed
 * lookup. TryEvaluate fetches each required value in a fixed order, converts it with a dynamic
 * cast and stops at the first missing one. It then turns the linked configuration's section kind
 * into a label and assembles two groups of label and value pairs: seven descriptive entries and
 * eleven numeric result entries. Both groups go back to the caller together as one list through
 * the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class RowExporter : ValueSourceBase
{
    /// <summary>
    /// Forwards the owner and key to the base class with a fixed false flag and a decoded label.
    /// The class keeps no state of its own.
    /// </summary>
    internal RowExporter(
      CalcerNode owner,
      CalcerKey key)
      : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Has three outcomes. A missing item count returns false with null rows. Any other missing
    /// required value returns true with an empty list. Otherwise it returns true with a list of
    /// exactly two groups.
    /// </summary>
    internal override bool TryEvaluate(
      ICalcerHost host,
      out object rows)
    {
        // When the host is a ValuePair, First is called on it before any value is looked up.
        ValuePair pair = (object) host as ValuePair;
        if (pair != null)
            pair.First();
        else
            new EmptyDataSource(Array.Empty<ICalcerHost>());
        // Nothing reassigns this flag, so the full path always reports success.
        bool result = true;
        object versionValue;
        // A missing version ends evaluation with an empty report rather than a failure.
        if (!host.TryGetValue2(CalcerBase.Version2, out versionValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // The dynamic cast binds at run time, so a stored value of an incompatible type throws
        // here instead of taking the empty-report path.
        EtabsVersion version = (dynamic) versionValue;
        object itemCountValue;
        // This is the only lookup whose absence makes the method return false. Callers can use
        // that to tell a missing item count from other missing data.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out itemCountValue))
        {
            rows = null;
            return false;
        }
        // The label becomes the first entry of both groups, which ties the two groups to the same
        // item.
        string itemLabel = (dynamic) itemCountValue;
        object shapeValue;
        // From here to the configuration lookup, every missing value leads to the same empty
        // successful result, so a report is built only when all of them are present.
        if (!host.TryGetValue2(CalcElementBase.Shape, out shapeValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        CalculatedColumn shape = (dynamic) shapeValue;
        object spacingValue;
        if (!host.TryGetValue2(EntityRecord.Spacing, out spacingValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double spacing = (dynamic) spacingValue;
        object spanRatioValue;
        if (!host.TryGetValue2(DesignCheckElement.SpanRatioLimit, out spanRatioValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // Each limit and the composite flag must be present for a report to be produced, like
        // every value read before the note.
        double spanRatioLimit = (dynamic) spanRatioValue;
        object checkLimitValue;
        if (!host.TryGetValue2(DesignCheckElement.ColumnHeightLimit, out checkLimitValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double checkLimit = (dynamic) checkLimitValue;
        object beamDepthValue;
        if (!host.TryGetValue2(DesignCheckElement.BeamDepthLimit, out beamDepthValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double beamDepthLimit = (dynamic) beamDepthValue;
        object compositeValue;
        if (!host.TryGetValue2(DesignCheckElement.IsCompositeFlag, out compositeValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        bool isComposite = (dynamic) compositeValue;
        object momentXValue;
        // The moment, shear, force and deformation values are read in a different order from the
        // one in which they appear in the second group.
        if (!host.TryGetValue2(EntityRecord.MomentAxisX, out momentXValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double momentX = (dynamic) momentXValue;
        object momentYValue;
        if (!host.TryGetValue2(EntityRecord.MomentAxisY, out momentYValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double momentY = (dynamic) momentYValue;
        object shearXValue;
        if (!host.TryGetValue2(EntityRecord.ShearX, out shearXValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double shearX = (dynamic) shearXValue;
        object shearYValue;
        if (!host.TryGetValue2(EntityRecord.ShearY, out shearYValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double shearY = (dynamic) shearYValue;
        object axialValue;
        if (!host.TryGetValue2(EntityRecord.AxialForce, out axialValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double axialForce = (dynamic) axialValue;
        object torqueValue;
        if (!host.TryGetValue2(EntityRecord.Torque, out torqueValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double torque = (dynamic) torqueValue;
        object displacementValue;
        if (!host.TryGetValue2(EntityRecord.Displacement, out displacementValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double displacement = (dynamic) displacementValue;
        object rotationValue;
        if (!host.TryGetValue2(EntityRecord.Rotation, out rotationValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double rotation = (dynamic) rotationValue;
        object driftValue;
        if (!host.TryGetValue2(EntityRecord.Drift, out driftValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double drift = (dynamic) driftValue;
        object curvatureValue;
        if (!host.TryGetValue2(EntityRecord.Curvature, out curvatureValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double curvature = (dynamic) curvatureValue;
        object configValue;
        if (!host.TryGetValue2(CalcElementBase.LinkedItemsDescriptor, out configValue))
        {
            rows = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        ConfigRecord config = (dynamic) configValue;
        string caseTypeText = string.Empty;
        // APTL and aptm map to the same label. Any other kind leaves caseTypeText empty, and that
        // empty text still goes into the report.
        switch (config.Kind)
        {
            case SectionKind.APTL:
                caseTypeText = StringDecoder.GetString(994636362);
                break;
            case SectionKind.aptm:
                caseTypeText = StringDecoder.GetString(994636362);
                break;
            case SectionKind.atpm:
                caseTypeText = StringDecoder.GetString(994660177);
                break;
            case SectionKind.byu:
                caseTypeText = StringDecoder.GetString(994659474);
                break;
        }
        object noteValue;
        // The note is optional, so the lookup's result is ignored. If the note is missing,
        // noteValue stays null, the cast yields null, and the next step turns that into an empty
        // string.
        host.TryGetValue2(EntityRecord.Note, out noteValue);
        string note = (dynamic) noteValue;
        if (note == null)
            note = string.Empty;
        List<IEnumerable<(string, object[])>> reportRows = new List<IEnumerable<(string, object[])>>();
        // In the first group, every label pairs with a one-element value array. The third entry
        // joins the shape name and the note. For example, the name "W12" with an empty note gives
        // "W12".
        reportRows.Add((IEnumerable<(string, object[])>) new (string, object[])[7]
        {
      (StringDecoder.GetString(994659552), new object[1]
      {
        (object) itemLabel
      }),
      (StringDecoder.GetString(994659568), new object[1]
      {
        (object) StringDecoder.GetString(994742265)
      }),
      (StringDecoder.GetString(994687650), new object[1]
      {
        (shape.ReadName() + note)
      }),
      (StringDecoder.GetString(994659457), new object[1]
      {
        (object) caseTypeText
      }),
      (StringDecoder.GetString(994685784), new object[1]
      {
        (object) StringDecoder.GetString(994742265)
      }),
      (StringDecoder.GetString(994659517), new object[1]
      {
        (object) spacing
      }),
      (StringDecoder.GetString(994660169), new object[1]
      {
        (object) spacing
      })
        });
        // In the second group, moment and shear alternate per axis (X, then Y), followed by
        // torque, axial force, displacement, rotation, drift and curvature. All of these are boxed
        // doubles.
        reportRows.Add((IEnumerable<(string, object[])>) new (string, object[])[11]
        {
      (StringDecoder.GetString(994659552), new object[1]
      {
        (object) itemLabel
      }),
      (StringDecoder.GetString(994637052), new object[1]
      {
        (object) momentX
      }),
      (StringDecoder.GetString(994637043), new object[1]
      {
        (object) shearX
      }),
      (StringDecoder.GetString(994636934), new object[1]
      {
        (object) momentY
      }),
      (StringDecoder.GetString(994636949), new object[1]
      {
        (object) shearY
      }),
      (StringDecoder.GetString(994636968), new object[1]
      {
        (object) torque
      }),
      (StringDecoder.GetString(994636991), new object[1]
      {
        (object) axialForce
      }),
      (StringDecoder.GetString(994636978), new object[1]
      {
        (object) displacement
      }),
      (StringDecoder.GetString(994637633), new object[1]
      {
        (object) rotation
      }),
      (StringDecoder.GetString(994637652), new object[1]
      {
        (object) drift
      }),
      (StringDecoder.GetString(994637673), new object[1]
      {
        (object) curvature
      })
        });
        // The out parameter is typed object, so callers must cast it back to a list of groups of
        // label and value-array pairs.
        rows = (object) reportRows;
        return result;
    }
}
