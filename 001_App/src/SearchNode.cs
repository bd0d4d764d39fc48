/*
 * Represents one state in a search that assigns a value to each section returned by the designer.
 * A null slot means unassigned here, and GetValue falls back to the parent chain, so a child
 * created by the copy constructor starts empty and inherits everything. Supports hold, per section
 * index, the nodes whose values feed PropagateSingletons. ApplyConstraints must run before support
 * lookups, because it creates the supports list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SearchNode
{
	public SearchNode(FrameSectionDesigner designer, SearchNode parent, int count, List<ZeroValueProvider> values = null, ProcessorBase processor = null)
	{
		this.designer = designer;
		this.parent = parent;
		this.processor = processor;
		if (values == null)
		{
			// No values given: one null slot per section, meaning every section is inherited from
			// the parent.
			this.values = new List<ZeroValueProvider>(Enumerable.Repeat<ZeroValueProvider>(null, count));
			return;
		}
		this.values = new List<ZeroValueProvider>(values);
	}

	/// <summary>
	/// Creates an empty child whose parent is source, sized to the current section count.
	/// </summary>
	public SearchNode(SearchNode source) : this(source.designer, source, source.designer.GetSections().Count)
	{
	}

	internal List<ZeroValueProvider> GetValues()
	{
		return this.values;
	}

	internal void SetValues(List<ZeroValueProvider> values)
	{
		this.values = values;
	}

	internal List<List<SearchNode>> GetSupports()
	{
		return this.supports;
	}

	internal void SetSupports(List<List<SearchNode>> supports)
	{
		this.supports = supports;
	}

	public bool IsComplete()
	{
		// Uses GetValue, so a value inherited from any ancestor counts as assigned.
		if (this.designer.GetSections().Any(this.IsUnassigned))
		{
			return false;
		}
		return true;
	}

	internal double ResetAndGetCost()
	{
		// Cost is only ever zeroed here, so this always returns 0.
		this.cost = 0.0;
		return this.GetCost();
	}

	internal double GetCost()
	{
		return this.cost;
	}

	public int GetChangedIndex()
	{
		return this.changedIndex;
	}

	public void SetChangedIndex(int index)
	{
		this.changedIndex = index;
	}

	internal void ComputeHash()
	{
		// Null slots multiply the hash by -5 instead of adding a value. This means {A, null} and
		// {null, A} usually hash differently. GetHashCode returns whatever the last ComputeHash
		// call stored, which is 0 before the first call.
		this.hash = 1960429908;
		foreach (ZeroValueProvider value in this.values)
		{
			if (value != null)
			{
				this.hash = this.hash * -1521134295 + value.GetHashCode();
			}
			else
			{
				this.hash *= -5;
			}
		}
	}

	public override int GetHashCode()
	{
		return this.hash;
	}

	internal SearchNode Clone()
	{
		// Keeps the same parent and copies the value list, but leaves supports, cost, hash and
		// processor unset.
		return new SearchNode(this.designer, this.parent, this.values.Count, this.values, null);
	}

	internal ZeroValueProvider GetValue(IndexedNode node)
	{
		// Throws if node.Index is outside values.
		ZeroValueProvider value = this.values[node.Index];
		if (value != null)
		{
			return value;
		}
		if (this.parent != null)
		{
			return this.parent.GetValue(node);
		}
		return null;
	}

	internal ZeroValueProvider[] GetSupportValues(IndexedNode node)
	{
		if (this.supports == null)
		{
			return null;
		}
		List<SearchNode> nodeSupports = this.supports[node.Index];
		if (nodeSupports != null)
		{
			// Reads each supporting node's own slot, not the inherited value, then removes
			// duplicates.
			return nodeSupports.Select(s => s.GetValues()[node.Index]).Distinct().ToArray();
		}
		// Returns an empty array when the section has no support list. Returns null only when
		// supports were never created.
		return new ZeroValueProvider[0];
	}

	internal List<SearchNode> PropagateSingletons(bool force)
	{
		List<SearchNode> result = new List<SearchNode>();
		Dictionary<IndexedNode, ZeroValueProvider> singletons = new Dictionary<IndexedNode, ZeroValueProvider>();
		foreach (IndexedNode node in this.designer.GetSections())
		{
			List<SearchNode> nodeSupports = this.supports[node.Index];
			if (nodeSupports != null)
			{
				// Example: supports holding A, A give the singleton A. Supports holding A, B give
				// two values, so the section stays unset in the child and is inherited from this
				// node.
				ZeroValueProvider[] distinct = nodeSupports.Select(s => s.GetValues()[node.Index]).Distinct().ToArray();
				if (distinct != null && distinct.Length == 1)
				{
					singletons[node] = distinct[0];
				}
			}
		}
		SearchNode child = new SearchNode(this);
		foreach (KeyValuePair<IndexedNode, ZeroValueProvider> pair in singletons)
		{
			child.values[pair.Key.Index] = pair.Value;
		}
		result.Add(child);
		return result;
	}

	internal bool ApplyConstraints(List<ProcessorBase> processors)
	{
		bool ok = true;
		if (this.supports == null)
		{
			this.supports = new List<List<SearchNode>>();
		}
		foreach (ProcessorBase processor in processors)
		{
			if (!processor.CanHandle(this))
			{
				// Keeps looping after a failure, so every processor's CanHandle still runs.
				ok = false;
			}
		}
		return ok;
	}

	internal void Assign(IndexedNode node, ZeroValueProvider value, bool markChanged)
	{
		// Writes this node's own slot, which then shadows any value in the parent chain.
		this.values[node.Index] = value;
		if (markChanged)
		{
			this.changedIndex = node.Index;
		}
	}

	private bool IsUnassigned(IndexedNode node)
	{
		return this.GetValue(node) == null;
	}

	private int hash;

	private readonly FrameSectionDesigner designer;

	private readonly SearchNode parent;

	private readonly ProcessorBase processor;

	private List<ZeroValueProvider> values;

	private List<List<SearchNode>> supports;

	private double cost;

	/// <summary>
	/// A value of -1 means no assignment has been marked as the change.
	/// </summary>
	private int changedIndex = -1;
}
