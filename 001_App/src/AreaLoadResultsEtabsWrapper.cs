/*
 * Turns values read from a calculation host into the field lists that describe one area load
 * assignment for ETABS. TryEvaluate reads a version, an item count text, a load kind, a handler, a
 * configuration record and a factor in that order, and stops at the first one missing. A missing
 * count fails with a null result. Any other missing value, or a load kind that is not a
 * ConvertedValue, succeeds with an empty list. Otherwise the ETABS version, then for versions
 * other than ETABS16 the handler's mode, and finally the configuration's direction pick one fixed
 * layout of name and value pairs, which becomes the single entry of the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BuildingDB.DB;
using Dialogs;

/// <summary>
/// Marked for runtime serialization, so any field added to this type must itself be serializable or
/// be excluded from serialization.
/// </summary>
[Serializable]
internal sealed class AreaLoadResultsEtabsWrapper : EtabsWrapper
{
    /// <summary>
    /// Holds no state of its own: the node and key go straight to the base wrapper, together with a
    /// fixed false flag and a fixed name taken from StringDecoder.
    /// </summary>
    internal AreaLoadResultsEtabsWrapper(CalcerNode h, CalcerKey key) : base(h, key, false, StringDecoder.GetString(994725065)) { }

    /// <summary>
    /// Returns true in every case except a missing item count. The output is a list of rows, where
    /// each row is an array of (field name, arguments) pairs and each argument array holds exactly
    /// one value. At most one row is ever added, so callers see either zero rows or one.
    /// </summary>
    internal override bool TryEvaluate(IF.ICalcerHost db, out object wrappedObject)
    {
        var pair = db as ValuePair;
        if (pair != null) pair.First();
        else new EmptyDataSource(Array.Empty<IF.ICalcerHost>());
        // Each value is read through TryGetValue2 into a dynamic and then assigned to a typed
        // local, so a stored value of an incompatible type throws at run time instead of taking an
        // early exit. A missing version ends the evaluation successfully with an empty list.
        if (!db.TryGetValue2(CalcerBase.Version2, out dynamic versionValue)) { wrappedObject = new List<IEnumerable<(string, object[])>>(); return true; }
        EtabsVersion version = versionValue;
        // The count is the only value whose absence counts as a failure: wrappedObject is set to
        // null and false is returned. When present, its text goes unchanged into the first field
        // of every layout.
        if (!db.TryGetValue2(CalcerKeys2.ItemCountKey, out dynamic countValue)) { wrappedObject = null; return false; }
        string countText = countValue;
        if (!db.TryGetValue2(MarkerPlot.OperatorKindKey, out dynamic kindValue)) { wrappedObject = new List<IEnumerable<(string, object[])>>(); return true; }
        OperatorKind load = kindValue;
        // Only load kinds that are ConvertedValue instances produce output. Any other kind returns
        // an empty list with success, before the handler, configuration and factor are looked up.
        if (!(load is ConvertedValue)) { wrappedObject = new List<IEnumerable<(string, object[])>>(); return true; }
        if (!db.TryGetValue2(EntityRecord.HandlerCalcer, out dynamic handlerValue)) { wrappedObject = new List<IEnumerable<(string, object[])>>(); return true; }
        CalcerHandler handler = handlerValue;
        if (!db.TryGetValue2(MarkerPlot.ConfigKey, out dynamic configValue)) { wrappedObject = new List<IEnumerable<(string, object[])>>(); return true; }
        ChangeRecord config = configValue;
        // The factor is read under the caption calcer key and converted to double. It fills the
        // last two fields of every layout, so both always carry the same number; for example, a
        // stored 1.25 gives 1.25 in each.
        if (!db.TryGetValue2(EntityRecord.CaptionCalcer, out dynamic factorValue)) { wrappedObject = new List<IEnumerable<(string, object[])>>(); return true; }
        double factor = factorValue;
        // Starts empty, and if the direction matches none of the four cases below, this empty list
        // is what gets returned.
        var result = new List<IEnumerable<(string, object[])>>();
        // ETABS16 has its own field order: the load kind comes second, the handler's type name
        // third, and the handler's mode is never consulted.
        if (version == EtabsVersion.ETABS16)
        {
            // Both projected directions put the same fixed value in the fourth field. The lateral
            // projected row adds one more field, which gives it seven pairs against six for the
            // gravity projected row.
            if (config.Direction == LoadDirection.GravityProjected)
            {
                result.Add(new (string, object[])[] {
                    (StringDecoder.GetString(994659552), new object[1] { countText }),
                    (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                    (StringDecoder.GetString(994659568), new object[1] { handler.GetTypeName() }),
                    (StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994636387) }),
                    (StringDecoder.GetString(994660121), new object[1] { factor }),
                    (StringDecoder.GetString(994718264), new object[1] { factor })
                });
            }
            else if (config.Direction == LoadDirection.LateralProjected)
            {
                result.Add(new (string, object[])[] {
                    (StringDecoder.GetString(994659552), new object[1] { countText }),
                    (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                    (StringDecoder.GetString(994659568), new object[1] { handler.GetTypeName() }),
                    (StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994636387) }),
                    (StringDecoder.GetString(994636379), new object[1] { StringDecoder.GetString(994799370) }),
                    (StringDecoder.GetString(994660121), new object[1] { factor }),
                    (StringDecoder.GetString(994718264), new object[1] { factor })
                });
            }
            else if (config.Direction == LoadDirection.Gravity)
            {
                // Gravity and Lateral share a fourth-field value that differs from the projected
                // cases. Each adds a fifth field, and the two rows differ only in that field's
                // value, with seven pairs each.
                result.Add(new (string, object[])[] {
                    (StringDecoder.GetString(994659552), new object[1] { countText }),
                    (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                    (StringDecoder.GetString(994659568), new object[1] { handler.GetTypeName() }),
                    (StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994660193) }),
                    (StringDecoder.GetString(994660213), new object[1] { StringDecoder.GetString(994627792) }),
                    (StringDecoder.GetString(994660121), new object[1] { factor }),
                    (StringDecoder.GetString(994718264), new object[1] { factor })
                });
            }
            else if (config.Direction == LoadDirection.Lateral)
            {
                result.Add(new (string, object[])[] {
                    (StringDecoder.GetString(994659552), new object[1] { countText }),
                    (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                    (StringDecoder.GetString(994659568), new object[1] { handler.GetTypeName() }),
                    (StringDecoder.GetString(994801269), new object[1] { StringDecoder.GetString(994660193) }),
                    (StringDecoder.GetString(994660213), new object[1] { StringDecoder.GetString(994660101) }),
                    (StringDecoder.GetString(994660121), new object[1] { factor }),
                    (StringDecoder.GetString(994718264), new object[1] { factor })
                });
            }
        }
        else
        {
            // Versions other than ETABS16 put a load nature text second and the load kind third,
            // so the field that holds the handler's type name in ETABS16 holds this load nature
            // text here instead.
            var loadNature = string.Empty;
            // The Wind mode picks one load nature text. Every other LoadMode2 value falls to the
            // else branch and gets a different text.
            if (handler.Mode == LoadMode2.Wind)
            {
                loadNature = StringDecoder.GetString(994742265);
                if (config.Direction == LoadDirection.GravityProjected)
                {
                    // In the wind branch, all four directions carry a field whose value is the
                    // same fixed text as loadNature. The projected cases also add a field whose
                    // value tells the two projected directions apart.
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994636362) }),
                        (StringDecoder.GetString(994636379), new object[1] { StringDecoder.GetString(994802120) }),
                        (StringDecoder.GetString(994685784), new object[1] { StringDecoder.GetString(994742265) }),
                        (StringDecoder.GetString(994659517), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
                else if (config.Direction == LoadDirection.LateralProjected)
                {
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994636362) }),
                        (StringDecoder.GetString(994636379), new object[1] { StringDecoder.GetString(994799370) }),
                        (StringDecoder.GetString(994685784), new object[1] { StringDecoder.GetString(994742265) }),
                        (StringDecoder.GetString(994659517), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
                else if (config.Direction == LoadDirection.Gravity)
                {
                    // Gravity and Lateral under wind have no projected field, which leaves seven
                    // pairs, and they differ only in the value of the fourth field.
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994660177) }),
                        (StringDecoder.GetString(994685784), new object[1] { StringDecoder.GetString(994742265) }),
                        (StringDecoder.GetString(994659517), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
                else if (config.Direction == LoadDirection.Lateral)
                {
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994659474) }),
                        (StringDecoder.GetString(994685784), new object[1] { StringDecoder.GetString(994742265) }),
                        (StringDecoder.GetString(994659517), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
            }
            else
            {
                // The projected layouts here match the wind ones field for field except for the
                // load nature value. They still carry the field holding the same fixed text that
                // serves as loadNature in the wind branch.
                loadNature = StringDecoder.GetString(994810012);
                if (config.Direction == LoadDirection.GravityProjected)
                {
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994636362) }),
                        (StringDecoder.GetString(994636379), new object[1] { StringDecoder.GetString(994802120) }),
                        (StringDecoder.GetString(994685784), new object[1] { StringDecoder.GetString(994742265) }),
                        (StringDecoder.GetString(994659517), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
                else if (config.Direction == LoadDirection.LateralProjected)
                {
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994636362) }),
                        (StringDecoder.GetString(994636379), new object[1] { StringDecoder.GetString(994799370) }),
                        (StringDecoder.GetString(994685784), new object[1] { StringDecoder.GetString(994742265) }),
                        (StringDecoder.GetString(994659517), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
                else if (config.Direction == LoadDirection.Gravity)
                {
                    // Gravity and Lateral outside wind mode are the shortest non-ETABS16 rows at
                    // six pairs. They omit that repeated text field and give the first factor
                    // field a different name from every other non-ETABS16 layout.
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994660177) }),
                        (StringDecoder.GetString(994627813), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
                else if (config.Direction == LoadDirection.Lateral)
                {
                    result.Add(new (string, object[])[] {
                        (StringDecoder.GetString(994659552), new object[1] { countText }),
                        (StringDecoder.GetString(994659568), new object[1] { loadNature }),
                        (StringDecoder.GetString(994687650), new object[1] { load.ToString() }),
                        (StringDecoder.GetString(994659457), new object[1] { StringDecoder.GetString(994659474) }),
                        (StringDecoder.GetString(994627813), new object[1] { factor }),
                        (StringDecoder.GetString(994660169), new object[1] { factor })
                    });
                }
            }
        }

        // Hands back the list whether it holds one row or, for an unmatched direction, none, and
        // success is reported either way.
        wrappedObject = result;
        return true;
    }
}
