/*
 * Builds a list of item sequences for a version read from the host. Without a version key the
 * result is an empty list. Otherwise the version is converted through a cached dynamic site, and
 * the result holds one empty array.
 */
using System;
using System.Runtime.CompilerServices;
[System.Serializable]
internal sealed class VersionListCheck : CalcerStep {
	internal VersionListCheck(CalcerOwner owner, CalcKey key) : base(owner, key, false, StringDecoder.GetString(994725065)) {
	}
	/// <summary>
	/// Returns true on both paths, so callers see success whether or not the version key exists.
	/// </summary>
	internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result) {
		ValuePair pair = host as ValuePair;
		// A pair host has First called on it; any other host instead gets an EmptyDataSource built
		// over an empty host array.
		if (pair != null) {
			pair.First();
		} else {
			new EmptyDataSource(System.Array.Empty<CalcerInterop.ICalcerHost>());
		}
		bool success = true;
		System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>> lists = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
		System.Collections.Generic.List<System.ValueTuple<string, object[]>> items;
		object versionValue;
		if (!host.TryGetValue2(CalcerBase.VersionKey, out versionValue)) {
			result = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
			return true;
		}
		// Created once and shared by all instances through the static cache; a value that cannot
		// convert throws here.
		if (VersionListCheck.VersionCallSiteCache.VersionSite == null) {
			VersionListCheck.VersionCallSiteCache.VersionSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, BuildingDB.DB.EtabsVersion>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(BuildingDB.DB.EtabsVersion), typeof(VersionListCheck)));
		}
		VersionListCheck.VersionCallSiteCache.VersionSite.Target(VersionCallSiteCache.VersionSite, versionValue);
		items = new System.Collections.Generic.List<System.ValueTuple<string, object[]>>();
		// Items is still empty at this point, so lists ends up holding exactly one zero-length
		// array.
		lists.Add(items.ToArray());
		result = lists;
		return success;
	}
	private static class VersionCallSiteCache {
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, BuildingDB.DB.EtabsVersion>> VersionSite;
	}
}
