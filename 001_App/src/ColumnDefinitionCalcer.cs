/*
 * Defines the editable columns of a calcer as static node descriptors, with text, flag, count and
 * summary values. At construction it seeds default literals for those nodes and then hands itself
 * to the command's source table. RegisterColumns builds one property item per node through the
 * Build methods. Each Build method passes the shared context and CaseTextSource. The Read methods
 * and RefreshDirtyState turn stored literals into typed values through lazily created dynamic
 * conversion call sites, whose caches are the nested static classes. ValueBox simply holds one
 * ResourceKey.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;



[global::System.Serializable()]
internal sealed class ColumnDefinitionCalcer : CalcerBase
{
	protected readonly DefaultLiteralInitializer context;

	/// <summary>
	/// The context must be assigned before anything else, because GetContext hands it to every
	/// Build method and RefreshDirtyState reads its hidden flag.
	/// </summary>
	internal ColumnDefinitionCalcer(CalcerParent b, AnnotationToolCommand e, DefaultLiteralInitializer i, params Dialogs.ICalcerHost[] m)
	: base(b, e, m)
	{
		context = i;
		// The summary default is a boxed int 1, so ReadSummaryCount returns 1 until the value is
		// changed.
		SetCalcerLiteral(SummaryColumn, false, (object)1);
		SetCalcerLiteral(IdColumn, false, StringDecoder.GetString(994797322));
		SetCalcerLiteral(TitleColumn, false, StringDecoder.GetString(994797334));
		SetCalcerLiteral(DescriptionColumn, false, StringDecoder.GetString(994797351));
		// Both flag columns start true and the dirty column starts false; CountColumn gets no
		// default here.
		SetCalcerLiteral(IsVisibleColumn, false, (object)(true));
		SetCalcerLiteral(IsEnabledColumn, false, (object)(true));
		SetCalcerLiteral(IsDirtyColumn, false, (object)(false));
	
		// Registration with the source table comes last, so the table receives an instance whose
		// defaults are already set.
		GetCommand().GetSourceTable().DoAddValue(this);
	}
	
	/// <summary>
	/// Each descriptor pairs a ResourceKey with three strings and a value type; IdColumn,
	/// TitleColumn and DescriptionColumn hold strings, and the flag columns hold bools.
	/// </summary>
	internal static readonly PropertyNode IdColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(995070392)), StringDecoder.GetString(995070061), StringDecoder.GetString(995069956), StringDecoder.GetString(995069974)), typeof(string));
	
	internal static readonly PropertyNode TitleColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(995070159)), StringDecoder.GetString(995070176), StringDecoder.GetString(995069956), StringDecoder.GetString(995069974)), typeof(string));
	
	internal static readonly PropertyNode DescriptionColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(995070121)), StringDecoder.GetString(995070786), StringDecoder.GetString(995070735), StringDecoder.GetString(995069974)), typeof(string));
	
	internal static readonly PropertyNode IsVisibleColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(995070747)), StringDecoder.GetString(995070924), StringDecoder.GetString(995070869), StringDecoder.GetString(995069974)), typeof(bool));
	
	internal static readonly PropertyNode IsEnabledColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(995070539)), StringDecoder.GetString(995070588), StringDecoder.GetString(995070657), StringDecoder.GetString(995069974)), typeof(bool));
	
	/// <summary>
	/// CountColumn is the only node typed int, and ReadCount reads it.
	/// </summary>
	internal static readonly PropertyNode CountColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(994635046)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(995069974)), typeof(int));
	
	/// <summary>
	/// SummaryColumn is a TypedValueNode typed by AnnotationToolCommand.Literal rather than a CLR
	/// type, which is why ReadSummaryCount needs an explicit conversion.
	/// </summary>
	internal static readonly TypedValueNode SummaryColumn = new TypedValueNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(12), StringDecoder.GetString(995071324)), StringDecoder.GetString(995071345), StringDecoder.GetString(994595774), StringDecoder.GetString(995069974)), AnnotationToolCommand.Literal);
	
	/// <summary>
	/// IsDirtyColumn takes three more constructor arguments than the other PropertyNodes: null,
	/// false, false.
	/// </summary>
	internal static readonly PropertyNode IsDirtyColumn = new PropertyNode(typeof(ColumnDefinitionCalcer),
		new CalcerDescriptor(new ResourceKey((byte)(11), StringDecoder.GetString(995071252)), StringDecoder.GetString(995071433), StringDecoder.GetString(995082031), StringDecoder.GetString(995069974)), typeof(bool), null, false, false);
	
	/// <summary>
	/// The node is passed twice, and the owner is this instance; the text columns use ColumnMode 0
	/// and a false final flag.
	/// </summary>
	internal AlignmentProperty BuildIdColumn()
	{
		return AlignmentProperty.GetOrCreate(IdColumn, IdColumn, this, false, true, (ColumnMode)(0), false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)(2));
	}
	
	internal AlignmentProperty BuildTitleColumn()
	{
		return AlignmentProperty.GetOrCreate(TitleColumn, TitleColumn, this, false, true, (ColumnMode)(0), false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)(2));
	}
	
	internal AlignmentProperty BuildDescriptionColumn()
	{
		return AlignmentProperty.GetOrCreate(DescriptionColumn, DescriptionColumn, this, false, true, (ColumnMode)(0), false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)(2));
	}
	
	/// <summary>
	/// The bool and summary builders use ColumnMode 2 and set the last boolean before the context
	/// to true.
	/// </summary>
	internal AlignmentProperty BuildIsVisibleColumn()
	{
		return AlignmentProperty.GetOrCreate(IsVisibleColumn, IsVisibleColumn, this, false, true, (ColumnMode)(2), false, false, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)(2));
	}
	
	internal AlignmentProperty BuildIsEnabledColumn()
	{
		return AlignmentProperty.GetOrCreate(IsEnabledColumn, IsEnabledColumn, this, false, true, (ColumnMode)(2), false, false, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)(2));
	}
	
	/// <summary>
	/// The count builder differs from the others in its first boolean (true) and in ButtonStyle 1.
	/// </summary>
	internal AlignmentProperty BuildCountColumn()
	{
		return AlignmentProperty.GetOrCreate(CountColumn, CountColumn, this, true, true, (ColumnMode)(0), false, false, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)(1));
	}
	
	internal DoublePropertyItem BuildSummaryColumn()
	{
		return DoublePropertyItem.GetOrCreate(SummaryColumn, SummaryColumn, this, false, true, (ColumnMode)(2), false, false, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)(2), null, false, null);
	}
	
	internal AlignmentProperty BuildIsDirtyColumn()
	{
		return AlignmentProperty.GetOrCreate(IsDirtyColumn, IsDirtyColumn, this, false, true, (ColumnMode)(2), false, false, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)(2));
	}
	
	internal DefaultLiteralInitializer GetContext()
	{
		return context;
	}
	
	/// <summary>
	/// The stored CountColumn literal is converted to int with implicit C# rules. A boxed int
	/// passes through. A value with no implicit conversion, such as a double, makes the runtime
	/// binder throw.
	/// </summary>
	internal int ReadCount()
	{
		// The call site is created on the first call and reused on later calls.
		if (ToIntSiteCache.ToIntSite == null)
		{
			ToIntSiteCache.ToIntSite = CallSite<Func<CallSite, object, int>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(int), typeof(ColumnDefinitionCalcer)));
		}
		
		return ToIntSiteCache.ToIntSite.Target(ToIntSiteCache.ToIntSite, GetLiteral(CountColumn));
	}
	
	/// <summary>
	/// Uses explicit conversion, so a stored double 2.7 becomes 2 and a long is narrowed instead of
	/// rejected.
	/// </summary>
	internal int ReadSummaryCount()
	{
		if (ToExplicitIntSiteCache.ToExplicitIntSite == null)
		{
			ToExplicitIntSiteCache.ToExplicitIntSite = CallSite<Func<CallSite, object, int>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(int), typeof(ColumnDefinitionCalcer)));
		}
		
		return ToExplicitIntSiteCache.ToExplicitIntSite.Target(ToExplicitIntSiteCache.ToExplicitIntSite, GetLiteral(SummaryColumn));
	}
	
	/// <summary>
	/// The base class registers its columns first. This class then adds seven items, from summary
	/// to dirty, in this order.
	/// </summary>
	protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> b)
	{
	
		base.RegisterColumns(b);
		AddColumn(BuildSummaryColumn());
		AddColumn(BuildIdColumn());
		AddColumn(BuildTitleColumn());
		AddColumn(BuildDescriptionColumn());
		AddColumn(BuildIsVisibleColumn());
		AddColumn(BuildIsEnabledColumn());
		AddColumn(BuildIsDirtyColumn());
	}
	
	/// <summary>
	/// IsDirtyColumn is recomputed only when IsValid reports it invalid, and only after the base
	/// refresh has run.
	/// </summary>
	internal override void RefreshDirtyState()
	{
	
		base.RefreshDirtyState();
	
		if(!IsValid(IsDirtyColumn))
		{
			if (ToBoolSiteCache.ToBoolSite == null)
			{
				ToBoolSiteCache.ToBoolSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(ColumnDefinitionCalcer)));
			}
			
			// The context's hidden flag is converted dynamically to bool; a stored value that
			// can't convert implicitly makes the binder throw.
			bool hidden = ToBoolSiteCache.ToBoolSite.Target(ToBoolSiteCache.ToBoolSite, context.GetLiteral(DefaultLiteralInitializer.HiddenFlag));
			// The dirty column then mirrors that hidden flag, so a true flag stores true.
			SetCalcerLiteral(IsDirtyColumn, false, (object)(hidden));
		}
	}
	
	/// <summary>
	/// Each cache holds one call site for one target type and one binder flag, so the implicit and
	/// explicit int conversions never share a site.
	/// </summary>
	private static class ToIntSiteCache
	{
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, int>> ToIntSite;
	}
	
	private static class ToExplicitIntSiteCache
	{
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, int>> ToExplicitIntSite;
	}
	
	private static class ToBoolSiteCache
	{
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>> ToBoolSite;
	}
}

/// <summary>
/// Wraps a single ResourceKey that is set in the constructor and only read afterwards, through
/// GetValue.
/// </summary>
[global::System.Serializable()]
internal class ValueBox
{
	private ResourceKey value;

	public ValueBox(ResourceKey b)
	{
		value = b;
	}

	internal ResourceKey GetValue()
	{
		return value;
	}
}
