using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The "does this sequence hold anything" test, under the several names its callers use
/// (CollectionChecks is this class under another name, see GlobalUsings.cs). Every one is
/// null-safe: a null sequence holds nothing.
/// </summary>
internal static class CollectionHelpers
{
    internal static bool HasItems<T>(this IEnumerable<T> source) => source != null && source.Any();

    internal static bool HasAny<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool IsNotEmpty<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool HasElements<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool NotEmptyOrNull<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool AnyShit<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool dnb<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool dnc<T>(this IEnumerable<T> source) => HasItems(source);

    internal static bool NotEmpty<T>(this IEnumerable<T> source) => HasItems(source);
}
