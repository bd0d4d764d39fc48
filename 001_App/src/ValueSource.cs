/*
 * Holds a state choice (values, mass or directional) for a command descriptor and, unless derived,
 * a value slot whose content node matches that state. The constructor seeds the state as Values,
 * fills the slot with the matching container and registers the instance in the model's source
 * table. Apply compares the stored state with the kind the slot's value reports, replaces the slot
 * content on mismatch, then invalidates. AddEntries exposes the state selector followed by the
 * slot's own properties.
 */
using System;
using System.Collections.Generic;


[Serializable]
internal class ValueSource : CommandDescriptor
{
    private CalcerHolder<KeyNames> valueSlot;
    /// <summary>
    /// When true, no slot is created and valueSlot stays null, so Apply and AddEntries skip all
    /// slot work.
    /// </summary>
    protected bool isDerived;

    internal ValueSource(CalcerNode owner, AnnotationToolCommand command, string name, DimensionLayer layer, bool derived, params Dialogs.ICalcerHost[] hosts)
        : base(owner, command, name, layer, hosts)
    {
        isDerived = derived;
        if (!derived)
        {
            SetCalcerLiteral(Descriptor, false, new StateResult(ValueKind.Values));
            valueSlot = new CalcerHolder<KeyNames>(this, GetContext(), false, false);
            new ContainerNode2(valueSlot, GetModel(), StringDecoder.GetString(994675185));
            GetModel().GetSourceTable().DoAddValue(this);
        }
    }

    /// <summary>
    /// Static property key under which the state is stored as a StateResult literal; the
    /// constructor, Apply, BuildOutput and the getters all read or write through it.
    /// </summary>
    internal static readonly CalcerProperty Descriptor =
        new CalcerProperty(typeof(ValueSource),
            new CalcerDescriptor(
                new ResourceKey(0xb, StringDecoder.GetString(994675102)),
                StringDecoder.GetString(994675123),
                "",
                StringDecoder.GetString(994684398),
                null),
            typeof(StateResult), null, false, false);

    internal override void Apply(BuildOptions options)
    {
        StateResult temp = GetCalcerLiteral(Descriptor);
        // Example: the state is changed to Mass while the slot still holds a Values container, so
        // a ListKeys node replaces it; a kind outside the three handled ones leaves the slot as it
        // is.
        if (!isDerived && temp.Kind != valueSlot.GetValue().CreateValueNode())
        {
            if (temp.Kind == ValueKind.Values)
                new ContainerNode2(valueSlot, GetModel(), StringDecoder.GetString(994674779));
            else if (temp.Kind == ValueKind.Mass)
                new ListKeys(valueSlot, GetModel(), StringDecoder.GetString(994674786));
            else if (temp.Kind == ValueKind.Directional)
                new SlotKeys(valueSlot, GetModel(), StringDecoder.GetString(994674698));
        }
        // Invalidation runs on every Apply, including derived instances and unchanged states.
        Invalidate();
    }

    protected override void AddEntries(Dictionary<object, Dialogs.IPropertyItem> entries)
    {
        base.AddEntries(entries);
        if (!isDerived)
        {
            AddItem(BuildOutput());
            foreach (Dialogs.IPropertyItem entry in valueSlot.GetValue().GetProperties())
            {
                AddItem(entry);
            }
        }
    }

    internal CalcItem<StateResult> BuildOutput()
    {
        return CalcItem<StateResult>.GetOrCreate(
          false,
          Descriptor,
          Descriptor,
          this,
          false,
          true,
          StateResult.GetAllValues(),
          ColumnMode.Wide,
          false,
          false,
          false,
          false,
          true,
          GetContext(),
          CaseTextSource,
          false,
          StringDecoder.GetString(994812518),
          ButtonStyle.Flat, null, false, null);
    }

    internal KeyNames GetValueSource()
    {
        return valueSlot.GetValue();
    }

    internal ValueKind GetState()
    {
        return ((StateResult)GetCalcerLiteral(Descriptor)).Kind;
    }

    internal string GetStateText()
    {
        StateResult state = GetCalcerLiteral(Descriptor);
        if (state.Kind == ValueKind.Values)
            return StringDecoder.GetString(994674733);
        if (state.Kind == ValueKind.Directional)
            return StringDecoder.GetString(994674723);
        // Any kind other than Values or Directional, Mass included, falls through to this text.
        return StringDecoder.GetString(994674737);
    }
}
