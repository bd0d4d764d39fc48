/*
 * Fills the thirty-two slot fields of AnnotationToolCommand with elements from Columns and, on
 * request, creates and registers the ones it could not find. PopulateSlots first runs every
 * lookup. Some slots take the first element that passes a category predicate held in a lazily
 * filled DelegateCache field. The rest take the first element whose GetName equals a string
 * returned by StringDecoder. Only after all lookups, and only when createMissing is true, does it
 * build a LoadCaseElement for each slot still null and pass it to RegisterSlot, also calling
 * OnRepeatItem for the first nine.
 */
using System;
using System.Linq;
using Dialogs;

internal sealed partial class AnnotationToolCommand : EntityBase {
    /// <summary>
    /// With createMissing false, any unmatched slot stays null, so code that reads the slots after
    /// such a call must allow for null. With true, every slot field ends up non-null, because each
    /// null one is assigned a new element. For the name-matched slots, the created element is given
    /// the same StringDecoder key that its lookup compares against, so keep the two keys in step
    /// when editing either.
    /// </summary>
    private void PopulateSlots(bool createMissing) {
        // Each predicate is built once. The ?? keeps a delegate that is already stored, and only
        // on first use wraps the DelegateCache.Instance method and stores it in the static field,
        // so later calls reuse the same Func. Each slot scans Columns separately, and
        // FirstOrDefault keeps the first match in enumeration order or yields null if no element
        // passes. Any matches after the first are ignored.
        slot01 = Columns.Where(DelegateCache.IsLabeledKindA ?? (DelegateCache.IsLabeledKindA = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryWall))).FirstOrDefault();
        slot02 = Columns.Where(DelegateCache.IsLabeledKindB ?? (DelegateCache.IsLabeledKindB = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryFloor))).FirstOrDefault();
        slot03 = Columns.Where(DelegateCache.IsLabeledKindC ?? (DelegateCache.IsLabeledKindC = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryRoof))).FirstOrDefault();
        slot04 = Columns.Where(DelegateCache.IsLabeledKindD ?? (DelegateCache.IsLabeledKindD = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryBeam))).FirstOrDefault();
        slot05 = Columns.Where(DelegateCache.IsLabeledKindE ?? (DelegateCache.IsLabeledKindE = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryColumn))).FirstOrDefault();
        // Name-matched slots compare GetName with the string StringDecoder returns for the key.
        // The lambda calls GetString again for each element it tests, until one matches. The
        // comparison is ordinal and case-sensitive, as string == is.
        slot06 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994754002)).FirstOrDefault();
        slot07 = Columns.Where(DelegateCache.IsLabeledKindG ?? (DelegateCache.IsLabeledKindG = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryDoor))).FirstOrDefault();
        slot08 = Columns.Where(DelegateCache.IsLabeledKindH ?? (DelegateCache.IsLabeledKindH = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryWindow))).FirstOrDefault();
        slot09 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994823791)).FirstOrDefault();
        slot10 = Columns.Where(DelegateCache.IsLabeledKindJ ?? (DelegateCache.IsLabeledKindJ = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryStair))).FirstOrDefault();
        slot11 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753925)).FirstOrDefault();
        slot12 = Columns.Where(DelegateCache.IsLabeledKindL ?? (DelegateCache.IsLabeledKindL = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryRamp))).FirstOrDefault();
        slot13 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753942)).FirstOrDefault();
        slot14 = Columns.Where(DelegateCache.IsLabeledKindN ?? (DelegateCache.IsLabeledKindN = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryRailing))).FirstOrDefault();
        slot15 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753981)).FirstOrDefault();
        slot16 = Columns.Where(DelegateCache.IsLabeledKindP ?? (DelegateCache.IsLabeledKindP = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryCeiling))).FirstOrDefault();
        slot17 = Columns.Where(DelegateCache.IsLabeledKindQ ?? (DelegateCache.IsLabeledKindQ = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryFurniture))).FirstOrDefault();
        slot18 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753603)).FirstOrDefault();
        slot19 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753626)).FirstOrDefault();
        slot20 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753645)).FirstOrDefault();
        slot21 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753636)).FirstOrDefault();
        slot22 = Columns.Where(DelegateCache.IsLabeledKindV ?? (DelegateCache.IsLabeledKindV = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryPlumbing))).FirstOrDefault();
        slot23 = Columns.Where(DelegateCache.IsLabeledKindW ?? (DelegateCache.IsLabeledKindW = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryDuct))).FirstOrDefault();
        slot24 = Columns.Where(DelegateCache.IsLabeledKindX ?? (DelegateCache.IsLabeledKindX = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryCable))).FirstOrDefault();
        slot25 = Columns.Where(DelegateCache.IsLabeledKindY ?? (DelegateCache.IsLabeledKindY = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryPipe))).FirstOrDefault();
        slot26 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753573)).FirstOrDefault();
        slot27 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753594)).FirstOrDefault();
        slot28 = Columns.Where(DelegateCache.IsLabeledKindAB ?? (DelegateCache.IsLabeledKindAB = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryZone))).FirstOrDefault();
        slot29 = Columns.Where(DelegateCache.IsLabeledKindAC ?? (DelegateCache.IsLabeledKindAC = new Func<LoadCaseElement, bool>(DelegateCache.Instance.IsCategoryGrid))).FirstOrDefault();
        slot30 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753775)).FirstOrDefault();
        slot31 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753762)).FirstOrDefault();
        slot32 = Columns.Where(element => element.GetName() == StringDecoder.GetString(994753777)).FirstOrDefault();
        // Creation starts only after every lookup above has run, so an element created here for
        // one slot cannot be picked up by another slot's lookup in the same call.
        if (createMissing) {
            if (slot01 == null) {
                // The constructor arguments used throughout this block are: the Columns collection
                // and this command, a name from StringDecoder, a SlotKind, a number that is 1.0
                // only for slot01 and 0.0 for every other slot, an AttributeCode, an optional
                // SeriesStyle, a flag, and an empty ICalcerHost array. Array.Empty returns a
                // shared zero-length array, so no array is allocated per slot.
                slot01 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994823954), SlotKind.Value0, 1.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot01);
                // Slots one through nine are passed to OnRepeatItem right after RegisterSlot. From
                // slot10 on only RegisterSlot is called, so moving a slot between these groups
                // changes which elements OnRepeatItem sees.
                OnRepeatItem(slot01);
            }
            if (slot02 == null) {
                slot02 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753847), SlotKind.Value1, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot02);
                OnRepeatItem(slot02);
            }
            if (slot03 == null) {
                slot03 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994824067), SlotKind.Value2, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot03);
                OnRepeatItem(slot03);
            }
            if (slot04 == null) {
                // SlotKind values repeat across slots: slot03, slot04 and slot08 all use Value2,
                // and slot05 and slot06 share Value3, so the kind alone does not identify a slot.
                slot04 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753994), SlotKind.Value2, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot04);
                OnRepeatItem(slot04);
            }
            if (slot05 == null) {
                slot05 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994754009), SlotKind.Value3, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot05);
                OnRepeatItem(slot05);
            }
            if (slot06 == null) {
                slot06 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994754002), SlotKind.Value3, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot06);
                OnRepeatItem(slot06);
            }
            if (slot07 == null) {
                slot07 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994754017), SlotKind.Value4, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot07);
                OnRepeatItem(slot07);
            }
            if (slot08 == null) {
                slot08 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994754037), SlotKind.Value2, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot08);
                OnRepeatItem(slot08);
            }
            if (slot09 == null) {
                slot09 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994823791), SlotKind.Value5, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot09);
                OnRepeatItem(slot09);
            }
            if (slot10 == null) {
                // slot10, slot12 and slot13 take SlotKind.Value13 with no style and a false flag,
                // while slot11 alone takes Value10.
                slot10 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994787939), SlotKind.Value13, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot10);
            }
            if (slot11 == null) {
                slot11 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753925), SlotKind.Value10, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot11);
            }
            if (slot12 == null) {
                slot12 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994768236), SlotKind.Value13, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot12);
            }
            if (slot13 == null) {
                slot13 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753942), SlotKind.Value13, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot13);
            }
            if (slot14 == null) {
                // Slots 14 to 19 and 21 to 24 pass AttributeCode.Styled with a SeriesStyle, while
                // every other slot passes AttributeCode.None and a null style. Slots 14 to 17 use
                // 0.05 as the first style argument and AnchorPosition.Start. Each sets a different
                // one of the six middle booleans to true: the second for slot14, the third for
                // slot15, the fifth for slot16 and the sixth for slot17. The final style flag is
                // true for slot14 and slot15 and false for slot16 and slot17.
                slot14 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753963), SlotKind.Value7, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, true, false, false, false, false, AnchorPosition.Start, true), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot14);
            }
            if (slot15 == null) {
                slot15 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753981), SlotKind.Value7, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, false, true, false, false, false, AnchorPosition.Start, true), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot15);
            }
            if (slot16 == null) {
                slot16 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753975), SlotKind.Value7, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, false, false, false, true, false, AnchorPosition.Start, false), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot16);
            }
            if (slot17 == null) {
                slot17 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753609), SlotKind.Value7, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, false, false, false, false, true, AnchorPosition.Start, false), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot17);
            }
            if (slot18 == null) {
                // slot18 and slot19 differ from their neighbours by a first style argument of 0.0.
                // They also set the first and the fourth boolean respectively, and they are the
                // only slots that use those two positions.
                slot18 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753603), SlotKind.Value7, 0.0, AttributeCode.Styled, new SeriesStyle(0.0, true, false, false, false, false, false, AnchorPosition.Start, true), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot18);
            }
            if (slot19 == null) {
                slot19 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753626), SlotKind.Value7, 0.0, AttributeCode.Styled, new SeriesStyle(0.0, false, false, false, true, false, false, AnchorPosition.Start, false), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot19);
            }
            if (slot20 == null) {
                slot20 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753645), SlotKind.Value13, 0.0, AttributeCode.None, null, false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot20);
            }
            if (slot21 == null) {
                // slot21 to slot24 repeat the boolean pattern of slot14 to slot17 one for one,
                // including the final style flag. The differences are SlotKind.Value8 and
                // AnchorPosition.End in place of Value7 and Start.
                slot21 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753636), SlotKind.Value8, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, true, false, false, false, false, AnchorPosition.End, true), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot21);
            }
            if (slot22 == null) {
                slot22 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753656), SlotKind.Value8, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, false, true, false, false, false, AnchorPosition.End, true), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot22);
            }
            if (slot23 == null) {
                slot23 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753548), SlotKind.Value8, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, false, false, false, true, false, AnchorPosition.End, false), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot23);
            }
            if (slot24 == null) {
                slot24 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753536), SlotKind.Value8, 0.0, AttributeCode.Styled, new SeriesStyle(0.05, false, false, false, false, false, true, AnchorPosition.End, false), false, Array.Empty<ICalcerHost>());
                RegisterSlot(slot24);
            }
            if (slot25 == null) {
                // From slot25 to slot32 the eighth constructor argument is true, where all earlier
                // slots pass false, and none of these eight takes a style.
                slot25 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753556), SlotKind.Value7, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot25);
            }
            if (slot26 == null) {
                slot26 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753573), SlotKind.Value7, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot26);
            }
            if (slot27 == null) {
                slot27 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753594), SlotKind.Value7, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot27);
            }
            if (slot28 == null) {
                slot28 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753739), SlotKind.Value7, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot28);
            }
            if (slot29 == null) {
                // slot29 to slot32 switch to SlotKind.Value13 while keeping the true flag, unlike
                // slot10, slot12, slot13 and slot20, which use Value13 with false.
                slot29 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753752), SlotKind.Value13, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot29);
            }
            if (slot30 == null) {
                slot30 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753775), SlotKind.Value13, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot30);
            }
            if (slot31 == null) {
                slot31 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753762), SlotKind.Value13, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot31);
            }
            if (slot32 == null) {
                // slot32 is the last slot handled. When createMissing is true the method returns
                // with all thirty-two fields set, and none of the elements created from slot10
                // onward reaches OnRepeatItem.
                slot32 = new LoadCaseElement(Columns, this, StringDecoder.GetString(994753777), SlotKind.Value13, 0.0, AttributeCode.None, null, true, Array.Empty<ICalcerHost>());
                RegisterSlot(slot32);
            }
        }
    }
}
