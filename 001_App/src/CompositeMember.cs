/*
 * A serializable child node that owns an evaluator tree of load-case and factor entries.
 * ComputeValues creates a uniquely named sibling with copies of those entries, and Populate shows
 * the node's element and its tree.
 */
using System;
using System.Linq;
using Dialogs;
[Serializable]
internal sealed class CompositeMember: ChildRef
{
	internal BinderBase Evaluator;
	internal CompositeMember(NodeOwner b,AnnotationToolCommand e,string i,params ICalcerHost[] m):base(b,e,i,null,m)
	{
		BaseText=StringDecoder.GetString(994634410);
		Evaluator=new NodeFactory(this,e,false,true,new CalcerDescriptor(new ResourceKey(7,StringDecoder.GetString(994635081)),StringDecoder.GetString(994635106),StringDecoder.GetString(994635017),StringDecoder.GetString(994701329),default));
	}
	internal override bool IsCacheable() { return true; }
	internal override void ComputeValues()
	{
		// The copy's name is the display name plus a suffix, made unique within the parent. The
		// parent must be a CalcerCollection<ChildItem2>, or the cast throws.
		CompositeMember b = new CompositeMember(GetParent(),GetCommand(),AnnotationToolCommand.GetUniqueName((CalcerCollection<ChildItem2>)GetParent(),GetDisplayName()+StringDecoder.GetString(994823885),1,false,false,string.Empty));
		int e =0;
		// Children are copied in index order and renumbered from zero, which closes any gaps:
		// indices 2, 5, 9 become 0, 1, 2.
		foreach(CallNode m in Evaluator.Children.OrderBy(ll=> ll.GetIndex()))
		{
			LoadCaseElement p =m.GetCalcerValue(CallNode.LoadCaseKey);
			double r =m.GetCalcerValue(CallNode.FactorKey);
			CallNode y =new CallNode(b.Evaluator.Children,GetCommand(),b.Evaluator);
			y.SetCalcerLiteral(CallNode.LoadCaseKey,false,p);
			y.SetCalcerLiteral(CallNode.FactorKey,false,r);
			y.SetCalcerLiteral(BaseNode.IndexKey,false,e++);
		}
	}
	protected override void Populate(System.Collections.Generic.Dictionary<object, IBindingEntry> b)
	{
		// The element control is added before the tree view, which sets their display order.
		AddControl(CreateElement());
		AddControl(Evaluator.CreateTreeView());
	}
}
