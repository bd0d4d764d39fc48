using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// Parameter node pairing an editable name with its own calculation cell. It lists the cells that
/// cell depends on and shows the name and value as property rows.
/// </summary>
[Serializable]
internal sealed partial class FilterContext : CalcerNode, IPropertyEntryList
{
    /// <summary>
    /// The field is excluded from serialization, so handlers attached at run time are not persisted
    /// with the parameter.
    /// </summary>
    [field: NonSerialized]
    internal event EventHandler<ItemsChangedArgs> changeProperties;

    private string totality;
    private Dictionary<object, WeakReference> weakCache;
    private CalcerHolder<string> varic;
    private CalcerList<object> subsmers;
    private readonly CalcerKeys2 owner;
    private readonly Calcer calcers;
    private readonly ICalcResolver outputs;
    private Calcer estimates;
    private readonly string type;
    private readonly bool recursive;
    private readonly bool multiple;
    private readonly bool detached;
    private Calcer[] cavalrys;
    /// <summary>
    /// Not serialized. It is null after deserialization and gets rebuilt on the next
    /// BuildValueMembers call.
    /// </summary>
    [NonSerialized]
    private Dictionary<object, IPropertyItem> scopes;
    private object syncRoot = new object();

    #region Конструкторы

    /// <summary>
    /// Конструктор параметра с типом значения
    /// </summary>
    /// <param name="context"> Родитель </param>
    /// <param name="owner"> Владелец </param>
    /// <param name="defname"> Наименование параметра </param>
    /// <param name="deftype"> Категория параметра </param>
    /// <param name="valueType"> Тип значения </param>
    /// <param name="operand"> Значение </param>
    /// <param name="outputs"> Вычислитель свойств </param>
    /// <param name="estimates"> Предыдущий вычислитель </param>
    /// <param name="solemn"> Вычислители-источники </param>
    /// <param name="type"> Наименование типа </param>
    internal FilterContext(
        Context context, CalcerKeys2 owner, string defname, string deftype, Type valueType,
        object operand, ICalcResolver outputs, Calcer estimates, Calcer[] solemn, string type, bool @as, bool by)
        : base(context, false, owner.GetContext())
    {
        this.weakCache = new Dictionary<object, WeakReference>();
        this.varic = new CalcerHolder<string>(this, this.GetContext(), false, false);
        this.varic.SetValue(defname);
        // Renaming through the holder also renames the calculation cell, so the two names stay
        // equal.
        this.varic.onChangeThis += new EventHandler<EventArgs>(this.Rename);
        this.subsmers = new CalcerList<object>(this, false, Array.Empty<object>());

        this.estimates = estimates;
        this.type = type;
        this.recursive = @as;
        this.multiple = by;
        this.owner = owner;
        this.subsmers.DoAddValue(owner);
        this.outputs = outputs;
        this.subsmers.DoAddValue(outputs);

        // A fresh GUID makes every cell key unique, even when two parameters share a name.
        string guid = Guid.NewGuid().ToString();
        this.calcers = new Calcer(typeof(FilterContext), new CalcerDescriptor(new ResourceKey((byte)11, guid), defname, string.Empty, deftype, null),
            valueType, this, false, false);

        // Order is the previous calculator first, then the sources, then this cell last. For
        // example, E with sources [A, B] gives [E, A, B, cell], and no E gives [A, B, cell].
        // solemn must not be null, or Concat throws.
        if (estimates != null)
            this.cavalrys = new Calcer[] { estimates }.Concat(solemn).Concat(new Calcer[] { this.calcers }).ToArray();
        else
            this.cavalrys = solemn.Concat(new Calcer[] { this.calcers }).ToArray();

        // The initial value is stored through the owner after the cell exists, because the owner
        // needs the cell as the key.
        owner.SetCalcerLiteral(this.calcers, false, operand);
    }

    /// <summary>
    /// Конструктор параметра с типом сравнения
    /// </summary>
    /// <param name="context"> Родитель </param>
    /// <param name="owner"> Владелец </param>
    /// <param name="defname"> Наименование параметра </param>
    /// <param name="deftype"> Категория параметра </param>
    /// <param name="comparer"> Тип сравнения </param>
    /// <param name="operand"> Значение </param>
    /// <param name="outputs"> Вычислитель свойств </param>
    /// <param name="estimates"> Предыдущий вычислитель </param>
    /// <param name="solemn"> Вычислители-источники </param>
    /// <param name="type"> Наименование типа </param>
    internal FilterContext(
        Context context, CalcerKeys2 owner, string defname, string deftype, ComparableItem comparer,
        object operand, ICalcResolver outputs, Calcer estimates, Calcer[] solemn, string type, bool @as, bool by)
        : base(context, false, owner.GetContext())
    {
        this.weakCache = new Dictionary<object, WeakReference>();
        this.varic = new CalcerHolder<string>(this, this.GetContext(), false, false);
        this.varic.SetValue(defname);
        this.varic.onChangeThis += new EventHandler<EventArgs>(this.Rename);
        this.subsmers = new CalcerList<object>(this, false, Array.Empty<object>());

        this.estimates = estimates;
        this.type = type;
        this.recursive = @as;
        this.multiple = by;
        this.owner = owner;
        this.outputs = outputs;
        this.subsmers.DoAddValue(owner);

        string guid = Guid.NewGuid().ToString();
        // The value type comes from operand, so operand must not be null here.
        this.calcers = new TypedValueNode(typeof(FilterContext), new CalcerDescriptor(new ResourceKey((byte)12, guid), defname, string.Empty, deftype, null),
            comparer, this, operand.GetType());

        if (estimates != null)
            this.cavalrys = new Calcer[] { estimates }.Concat(solemn).Concat(new Calcer[] { this.calcers }).ToArray();
        else
            this.cavalrys = solemn.Concat(new Calcer[] { this.calcers }).ToArray();

        owner.SetCalcerLiteral(this.calcers, false, operand);
    }
    #endregion


    #region Свойства

    /// <summary>
    /// Adding and removing handlers through the interface is done under syncRoot, so concurrent
    /// calls cannot drop a handler.
    /// </summary>
    event EventHandler<ItemsChangedArgs> IPropertyEntryList.changeProperties
    {
        add
        {
            lock (this.syncRoot)
            {
                this.changeProperties += value;
            }
        }
        remove
        {
            lock (this.syncRoot)
            {
                this.changeProperties -= value;
            }
        }
    }

    /// <summary>
    /// Владелец
    /// </summary>
    internal CalcerKeys2 GetOwner()
    {
        return this.owner;
    }

    /// <summary>
    /// Вычислитель
    /// </summary>
    internal Calcer GetCalcCell()
    {
        return this.calcers;
    }

    /// <summary>
    /// Наименование типа
    /// </summary>
    public string GetKeyName()
    {
        return this.type;
    }

    /// <summary>
    /// Наименование
    /// </summary>
    public string Name
    {
        get
        {
            return this.varic.GetValue();
        }
    }

    /// <summary>
    /// Ключ вычислителя
    /// </summary>
    internal ResourceKey GetCellKey()
    {
        return this.calcers.GetResourceKey();
    }
    #endregion


    #region Методы

    IEnumerable<IPropertyItem> IPropertyEntryList.GetProperties()
    {
        return this.BuildValueMembers();
    }

    /// <summary>
    /// Свойства
    /// </summary>
    internal IEnumerable<IPropertyItem> BuildValueMembers()
    {
        // Rows are rebuilt only on first use, after deserialization, or when the cell's title (Totality)
        // changes. Otherwise the same row objects are returned.
        if (this.scopes == null || this.totality != this.calcers.GetDisplayName())
        {
            this.totality = this.calcers.GetDisplayName();

            this.scopes = new Dictionary<object, IPropertyItem>();
            this.scopes.Add(this, this.CreateNameCell());
            // The resolver must return an IPropertyItem, or the cast throws.
            this.scopes.Add(this.calcers, this.outputs.Execute(this.calcers, this.owner, this.recursive, this.multiple, this.detached));
        }

        return this.scopes.Values;
    }

    private void Rename(object item, EventArgs e)
    {
        this.calcers.GetDescriptor().Title = this.varic.GetValue();
    }

    internal IPropertyItem CreateNameCell()
    {
        // The name row edits varic directly, so changes reach the cell through Rename. The weak
        // cache lets repeated calls reuse the row.
        return WeakValue<string>.GetOrCreate(
            new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994995115)), StringDecoder.GetString(994820160),
                StringDecoder.GetString(994820160), StringDecoder.GetString(994994780), null),
            this.varic, false, true, this.weakCache, true);
    }

    internal override bool ValidateItems()
    {
        // An exempt parameter is never valid. Otherwise the owner decides (as DependencyNode's
        // CanBeVerified defers to Parent.CanVerifyFrom).
        if (this.IsExempt())
        {
            return false;
        }

        return this.owner.CanVerifyFrom(this);
    }

    /// <summary>
    /// Конвертировать в строку
    /// </summary>
    /// <returns> Строка </returns>
    public override string ToString()
    {
        return StringDecoder.GetString(994831786) + this.type + StringDecoder.GetString(994833695) + this.varic.GetValue().ToString();
    }

    /// <summary>
    /// Output
    /// </summary>
    internal void WriteTo(ICalcerHost register, Calcer calcs)
    {
        // The cell is registered with cavalrys as its inputs, which keeps the dependency order set
        // in the constructor.
        register.SetCalcer(calcs, false, this.type, this, this.cavalrys);
    }

    /// <summary>
    /// Input
    /// </summary>
    internal bool IsOwnedBy(ICalcerHost register)
    {
        object @object;
        // With a previous calculator, ownership is judged by the host stored for it in register.
        // If that entry is missing or is not an ICalcerHost, the result is false.
        if (this.estimates != null && register.TryGetValue2(this.estimates, out @object))
        {
            ICalcerHost estimate = @object as ICalcerHost;
            if (estimate != null && estimate.IsSameHost(this.GetOwner()))
                return true;
        }

        // Without a previous calculator, register itself must be the owner.
        if (this.estimates == null && register.IsSameHost(this.GetOwner()))
        {
            return true;
        }

        return false;
    }

    #endregion
}
