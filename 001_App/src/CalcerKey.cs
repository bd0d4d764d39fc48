using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Names one value of a calculation host: the owner type that declares it (keys are registered per
/// owner type), its descriptor (resource key, title, description, category), the type of its value,
/// a default (a plain value, or a FilterContext that computes it) and whether it holds a list of
/// items and owns them. Values are stored per host object under the key (see CalcerKeys2).
/// </summary>
[Serializable]
internal class CalcerKey
{
    private static readonly Dictionary<Type, List<CalcerKey>> registered = new Dictionary<Type, List<CalcerKey>>();

    private readonly Type ownerType;
    private readonly CalcerDescriptor descriptor;
    private readonly Type valueType;
    private readonly object defaultValue;
    private readonly bool isList;
    private readonly bool ownsItems;

    internal CalcerKey(Type ownerType, CalcerDescriptor descriptor, Type valueType = null, object defaultValue = null, bool isList = false, bool ownsItems = false)
    {
        this.ownerType = ownerType;
        this.descriptor = descriptor;
        this.valueType = valueType ?? typeof(object);
        this.defaultValue = defaultValue;
        this.isList = isList;
        this.ownsItems = ownsItems;
        if (ownerType != null)
        {
            lock (registered)
            {
                if (!registered.TryGetValue(ownerType, out List<CalcerKey> keys))
                {
                    registered[ownerType] = keys = new List<CalcerKey>();
                }
                keys.Add(this);
            }
        }
    }

    /// <summary>
    /// A key of the framework itself; its resource id is derived from the owner type and the name,
    /// so it is the same from run to run.
    /// </summary>
    internal static CalcerKey Framework(Type ownerType, string name, Type valueType)
    {
        using (MD5 md5 = MD5.Create())
        {
            var id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(ownerType.FullName + "." + name)));
            return new CalcerKey(ownerType, new CalcerDescriptor(new ResourceKey(11, id), name, string.Empty, string.Empty), valueType, null, false, false);
        }
    }

    /// <summary>A framework number key shown with the unit given (the same descriptor as Framework's).</summary>
    internal static TypedValueNode FrameworkValue(Type ownerType, string name, ComparableItem unit)
    {
        return new TypedValueNode(ownerType, Framework(ownerType, name, typeof(double)).GetDescriptor(), unit);
    }

    /// <summary>The keys declared by the type given and by the types it derives from.</summary>
    internal static IEnumerable<CalcerKey> GetKeys(Type type)
    {
        var result = new List<CalcerKey>();
        lock (registered)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                if (registered.TryGetValue(current, out List<CalcerKey> keys))
                {
                    result.AddRange(keys);
                }
            }
            foreach (Type face in type.GetInterfaces())
            {
                if (registered.TryGetValue(face, out List<CalcerKey> keys))
                {
                    result.AddRange(keys);
                }
            }
        }
        return result;
    }

    internal Type GetOwnerType()
    {
        return ownerType;
    }

    internal CalcerDescriptor GetDescriptor()
    {
        return descriptor;
    }

    /// <summary>The resource key of the key's descriptor (its level and id).</summary>
    internal ResourceKey GetResourceKey()
    {
        return GetDescriptor()?.GetOwner();
    }

    internal string GetDisplayName()
    {
        return descriptor?.Title ?? string.Empty;
    }

    internal Type GetValueType()
    {
        return valueType;
    }

    /// <summary>The value a host without its own value for this key reads.</summary>
    internal object DefaultValue
    {
        get
        {
            if (defaultValue is FilterContext)
            {
                return null;
            }
            if (defaultValue != null || !valueType.IsValueType || valueType == typeof(void))
            {
                return defaultValue;
            }
            return Activator.CreateInstance(valueType);
        }
    }

    /// <summary>The calculation a host without its own value for this key runs, if the key has one.</summary>
    internal FilterContext GetDependency()
    {
        return defaultValue as FilterContext;
    }

    /// <summary>The calculation the key's default comes from (null for a plain default), which
    /// the calculations of the key depend on.</summary>
    internal object GetValue()
    {
        return defaultValue as FilterContext;
    }

    internal bool IsList()
    {
        return isList;
    }

    internal bool OwnsItems()
    {
        return ownsItems;
    }

    /// <summary>Whether a value of the given object can be stored under this key.</summary>
    internal bool Accepts(object value)
    {
        return value == null ? !valueType.IsValueType || Nullable.GetUnderlyingType(valueType) != null : valueType.IsInstanceOfType(value) || valueType == typeof(object);
    }

    internal virtual bool IsEquivalentTo(CalcerKey other)
    {
        return ReferenceEquals(this, other);
    }

    public override string ToString()
    {
        return (ownerType == null ? string.Empty : ownerType.Name + ".") + GetDisplayName();
    }
}
