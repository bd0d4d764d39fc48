/*
 * Keeps a list of CacheEntry objects owned by this entity, builds a sorted observable query over
 * that list, and creates new entries against it, while ProviderOptions only holds a string field.
 */
using System;

#pragma warning disable
[Serializable]
internal sealed class EntryCache : EntityBase
{
	private CalcerList<CacheEntry> entries;

	internal EntryCache() : base((EntityContext)null, new CacheSchema(), Array.Empty<Dialogs.ICalcerHost>())
	{
		// Runs after the base constructor, so GetContext() can supply the context for the new
		// list.
		entries = new CalcerList<CacheEntry>(this, true, GetContext());
	}

	internal SortedObservableList<CacheEntry> CreateEntryQuery()
	{
		return SortedObservableList<CacheEntry>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(995006479)), StringDecoder.GetString(995006496), StringDecoder.GetString(995006496), StringDecoder.GetString(994818859), default(Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), entries, true, CaseTextSource, false, false, ViewMode.Default, null, null, null, null, false);
	}

	internal void AddEntry(string b)
	{
		// The new entry receives the list in its constructor, and the created object is not kept
		// here.
		new CacheEntry(entries, b, Array.Empty<Dialogs.ICalcerHost>());
	}
}

[Serializable]
internal sealed class ProviderOptions
{
	private string value = string.Empty;
}
