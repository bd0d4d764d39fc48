/*
 * Defines three calcer types. CollectionViewBase keeps a collection of command descriptors and
 * shows it as one list view whose only command hands the chosen items to the subclass's
 * ApplyItems. DynamicResult30 keeps a collection of load-case entries. Its constructor seeds an
 * item-count literal and six boolean settings, and on registration it adds a count column, an
 * entry grid and one column per setting. The grid's two commands act on load cases not yet listed
 * and on selected entries, and each records a named change on the context. BinaryOperationCalcer
 * evaluates by reading an operator and a second operand from its host and applying that operator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shell;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Text;
using System.Windows.Automation.Peers;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using Dialogs;

#pragma warning disable 1591

#region CollectionViewBase
/// <summary>
/// Abstract list-style layer whose subclasses decide, through ApplyItems, what the view's command
/// does with the items it is given.
/// </summary>
[Serializable]
internal abstract class CollectionViewBase : DimensionLayer
{
	#region Members & constructors.

	internal readonly CalcerCollection<CommandDescriptor>
		Commands;

	/// <summary>
	/// BuildView passes this method as the action of the view's single command, so it receives
	/// whatever items that command is invoked with.
	/// </summary>
	protected abstract void
		ApplyItems(
			IEnumerable items );

	internal CollectionViewBase(
		CalcerNode owner,
		AnnotationToolCommand command ,
		string caption ,
		params ICalcerHost [] hosts)
		: base(owner, command , caption , hosts)
	{
		// The base constructor has already run when this line executes, so GetContext() is called
		// on a constructed base.
		Commands =
			new CalcerCollection<CommandDescriptor>(
				this ,
				true ,
				GetContext() );
	}

	/// <summary>
	/// Adds no handlers of its own and only defers to the base registration.
	/// </summary>
	protected override void
		RegisterHandlers(
			System . Collections . Generic .
			Dictionary < object , ICalcerHandler > handlers )
	{
		base . RegisterHandlers ( handlers );
	}

	#endregion

	#region Data items.

	/// <summary>
	/// Builds a list-mode view over Commands whose single command calls ApplyItems.
	/// </summary>
	public SortedObservableList<CommandDescriptor> BuildView ()
	{
		return SortedObservableList<CommandDescriptor>.GetOrCreate (
			new CalcerDescriptor (
				new ResourceKey (
					((byte)1),
					StringDecoder . GetString ( 994665986 ) ),
				StringDecoder . GetString ( 994666039 ),
				StringDecoder . GetString ( 994666039),
				StringDecoder . GetString ( 994818859 )) ,
			Commands ,
			true ,
			CaseTextSource ,
			false ,
			false ,
			ViewMode.List ,
			new ItemCommand
				[] {
					new ItemCommand (
						new CalcerDescriptor (
							new ResourceKey (
								((byte)20),
								StringDecoder . GetString ( 994666205 ) ),
							StringDecoder . GetString ( 994692359 ),
							string . Empty ,
							string . Empty ),
						ApplyItems ,
						StringDecoder . GetString ( 994774351 ),
						null ,
						string . Empty )} );
	}

	[ SpecialName ]
	internal override
		IEnumerable
		<IEnumerable
		<CommandDescriptor>>
		GetCommandLists ()
	{
		// Always returns exactly one command list, and calls BuildView again on each call.
		return new []
					{
						BuildView () };
	}

	#endregion
}
#endregion CollectionViewBase

#region DynamicResult30
[Serializable]
internal sealed partial class DynamicResult30 : CalcerBase
{
	#region Members & constructors.

	internal CalcerCollection<LoadCaseEntry>
		Entries;

	internal DynamicResult30(
		CalcerNode owner,
		AnnotationToolCommand command,
		string itemCount,
		params ICalcerHost [] hosts)
		: base(
			owner ,
			command ,
			hosts )
	{
		// Stores the itemCount text as a literal under the shared count key. CreateKeyColumn later
		// exposes that key.
		SetCalcerLiteral(
			CalcerKeys2.ItemCountKey ,
			false,
			itemCount );

		Entries =
			new CalcerCollection<LoadCaseEntry>(
				this ,
				true ,
				GetContext() );


		// Seeds the six setting keys in declaration order: header shown, not sortable, filterable,
		// not resizable, not read-only, enabled.
		SetCalcerLiteral(
			ShowHeaderKey,
			false,
			(object)true );

		SetCalcerLiteral(
			SortableKey,
			false,
			(object)false );

		SetCalcerLiteral(
			FilterableKey,
			false,
			(object)true );

		SetCalcerLiteral(
			ResizableKey,
			false,
			(object)false );

		SetCalcerLiteral(
			ReadOnlyKey,
			false,
			(object)false );

		SetCalcerLiteral(
			EnabledKey,
			false,
			(object)true );
	}

	#endregion

	#region Data items.

	/// <summary>
	/// Each of the six setting keys is declared with value type bool and resource byte 11, and all
	/// share the same fourth descriptor string. They differ only in their other strings.
	/// </summary>
	internal static readonly
		CalcerKey
		ShowHeaderKey =
			new CalcerKey (
				typeof (
					DynamicResult30 ),
				new CalcerDescriptor (
					new ResourceKey (
						((byte)11),
						StringDecoder . GetString ( 994599475 ) ),
					StringDecoder . GetString ( 994599652 ),
					string . Empty ,
					StringDecoder . GetString ( 994599561 ) ),
				typeof (bool),
				null );

	internal static readonly
		CalcerKey
		SortableKey =
			new CalcerKey (
				typeof (
					DynamicResult30 ),
				new CalcerDescriptor (
					new ResourceKey (
						((byte)11),
						StringDecoder . GetString (
							994599588 ) ),
					StringDecoder . GetString ( 994600281 ),
					string . Empty ,
					StringDecoder . GetString ( 994599561 ) ),
				typeof (bool), null );

	internal static readonly
		CalcerKey
		FilterableKey =
			new CalcerKey (
				typeof (
					DynamicResult30 ),
				new CalcerDescriptor (
					new ResourceKey (
						((byte)11),
						StringDecoder . GetString ( 994600317 ) ),
					StringDecoder . GetString ( 994600214 ),
					string . Empty ,
					StringDecoder . GetString ( 994599561 ) ),
				typeof (bool),
				null );

	internal static readonly
		CalcerKey
		ResizableKey =
			new CalcerKey (
				typeof (
					DynamicResult30 ),
				new CalcerDescriptor (
					new ResourceKey (
						((byte)11),
						StringDecoder . GetString (
							994600398 ) ),
					StringDecoder . GetString ( 994600419 ),
					string . Empty ,
					StringDecoder . GetString ( 994599561 ) ),
				typeof (bool),
				null );

	internal static readonly
		CalcerKey
		ReadOnlyKey =
			new CalcerKey (
				typeof (
					DynamicResult30 ),
				new CalcerDescriptor (
					new ResourceKey (
						((byte)11),
						StringDecoder . GetString ( 994600331 ) ),
					StringDecoder . GetString ( 994662635 ),
					string . Empty ,
					StringDecoder . GetString ( 994599561 ) ),
				typeof (bool),
				null );

	internal static readonly
		CalcerKey
		EnabledKey =
			new CalcerKey (
				typeof (
					DynamicResult30 ),
				new CalcerDescriptor (
					new ResourceKey (
						((byte)11),
						StringDecoder . GetString ( 994600380 ) ),
					StringDecoder . GetString ( 994600017 ),
					string . Empty ,
					StringDecoder . GetString ( 994599561 ) ),
				typeof (bool),
				null );

	#endregion

	#region Writable items.

	protected override void
		RegisterHandlers(
			Dictionary < object , ICalcerHandler > handlers )
	{
		// The base registration runs first. Items are then added in a fixed sequence: count
		// column, entry grid, then the six setting columns in the order their keys are declared.
		base . RegisterHandlers ( handlers );

		AddItem ( CreateKeyColumn () );
		AddItem ( BuildGrid () );
		AddItem ( CreateShowHeaderColumn () );
		AddItem ( CreateSortableColumn () );
		AddItem ( CreateFilterableColumn () );
		AddItem ( CreateResizableColumn () );
		AddItem ( CreateReadOnlyColumn () );
		AddItem ( CreateEnabledColumn () );
	}

	/// <summary>
	/// Passes the same key as both of its first two arguments. The six setting columns below pass
	/// identical flags, so each column differs from the others only in its key.
	/// </summary>
	internal AlignmentProperty
		CreateKeyColumn ()
	{
		return
			AlignmentProperty . GetOrCreate (
				CalcerKeys2.ItemCountKey ,
				CalcerKeys2.ItemCountKey ,
				this ,
				false ,
				true ,
				ColumnMode.Default ,
				false ,
				false,
				false,
				false,
				false,
				GetContext (),
				CaseTextSource,
				ButtonStyle.Icon );
	}

	internal AlignmentProperty
		CreateShowHeaderColumn ()
	{
		return
			AlignmentProperty . GetOrCreate (
				ShowHeaderKey,
				ShowHeaderKey,
				this ,
				false ,
				true ,
				ColumnMode.Default ,
				false ,
				false,
				false , 
				false , 
				false , 
				GetContext (),
				CaseTextSource,
				ButtonStyle.Icon );
	}

	internal AlignmentProperty
		CreateSortableColumn ()
	{
		return
			AlignmentProperty . GetOrCreate (
				SortableKey,
				SortableKey,
				this ,
				false ,
				true ,
				ColumnMode.Default ,
				false ,
				false,
				false ,
				false ,
				false ,
				GetContext (),
				CaseTextSource,
				ButtonStyle.Icon );
	}

	internal AlignmentProperty
		CreateFilterableColumn ()
	{
		return
			AlignmentProperty . GetOrCreate (
				FilterableKey,
				FilterableKey,
				this ,
				false ,
				true ,
				ColumnMode.Default ,
				false ,
				false,
				false , 
				false , 
				false , 
				GetContext (),
				CaseTextSource,
				ButtonStyle.Icon );
	}

	internal AlignmentProperty
		CreateResizableColumn ()
	{
		return
			AlignmentProperty . GetOrCreate (
				ResizableKey,
				ResizableKey,
				this ,
				false ,
				true ,
				ColumnMode.Default ,
				false ,
				false,
				false , 
				false , 
				false , 
				GetContext (),
				CaseTextSource,
				ButtonStyle.Icon );
	}

	internal AlignmentProperty
		CreateReadOnlyColumn ()
	{
		return
			AlignmentProperty . GetOrCreate ( ReadOnlyKey, ReadOnlyKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext (), CaseTextSource, ButtonStyle.Icon );
	}

	internal AlignmentProperty
		CreateEnabledColumn ()
	{
		return
			AlignmentProperty . GetOrCreate (
				EnabledKey,
				EnabledKey,
				this ,
				false ,
				true ,
				ColumnMode.Default ,
				false ,
				false,
				false,
				false,
				false,
				GetContext (),
				CaseTextSource,
				ButtonStyle.Icon );
	}

	/// <summary>
	/// Grid-mode view over the Entries held at call time, with the two commands from
	/// CreateGridCommands.
	/// </summary>
	public SortedObservableList<LoadCaseEntry>
		BuildGrid ()
	{
		return
			SortedObservableList<LoadCaseEntry>.GetOrCreate (
				new CalcerDescriptor (
					new ResourceKey (
						((byte)1),
						StringDecoder . GetString ( 994600063 ) ),
					StringDecoder . GetString ( 994614465 ),
					StringDecoder . GetString ( 994614465 ),
					StringDecoder . GetString (
						994613989 ) ),
				Entries ,
				true ,
				CaseTextSource ,
				false ,
				false ,
				ViewMode.Grid ,
				CreateGridCommands());
	}

	/// <summary>
	/// Two commands: the first checks for a load case not yet in Entries, and the second passes the
	/// chosen items to VerifyEntries.
	/// </summary>
	private ItemCommand []
		CreateGridCommands ()
	{
		return
			new []
			{
				new ItemCommand (
					new CalcerDescriptor (
						new ResourceKey (
							((byte)20),
							StringDecoder . GetString ( 994599952 ) ),
						StringDecoder . GetString (
							994740445 ),
						string . Empty ,
						string . Empty ),
					(IEnumerable items) =>
					{
						// The items argument is ignored. The entry built by GetSelectedEntry is
						// not kept, and only whether one exists decides if a change is opened and
						// committed.
						if (GetSelectedEntry() != null)
						{
							// BeginChange and CommitChange are called as a pair, so the named
							// change is opened and closed within this one action.
							GetContext ()
								. BeginChange(
									StringDecoder . GetString (
										994600190 ) );
							GetContext ()
								. CommitChange();
						}
					},
					StringDecoder . GetString ( 994774351 ),
					null ,
					string . Empty ),
				new ItemCommand (
					new CalcerDescriptor (
						new ResourceKey (
							((byte)20),
							StringDecoder . GetString ( 994600133 ) ),
						StringDecoder . GetString (
							994725470 ),
						string . Empty ,
						string . Empty ),
					VerifyEntries ,
					StringDecoder . GetString (
						994835995 ),
					null ,
					string . Empty )};
	}

	internal CalcerCollection<LoadCaseEntry>
		GetEntries ()
	{
		return
			Entries;
	}

	/// <summary>
	/// Replaces the collection reference. BuildGrid and GetSelectedEntry read the field when
	/// called, so they see the new collection only on later calls.
	/// </summary>
	internal void
		SetEntries (
			CalcerCollection<LoadCaseEntry>
				entries )
	{
		Entries =
			entries;
	}

	private void
		VerifyEntries (
			IEnumerable items )
	{
		bool
			verified =
				false;

		// foreach casts each item to LoadCaseEntry, so an item of any other type throws
		// InvalidCastException. Entries before it are deleted by then.
		foreach (LoadCaseEntry entry in
				items)
		{
			entry . Delete ();
			verified =
				true;
		}

		// An empty selection deletes nothing and records no change on the context.
		if (verified)
		{
			GetContext()
				. BeginChange(
					StringDecoder . GetString ( 994615069 ) );
			GetContext()
				. CommitChange();
		}
	}

	internal LoadCaseEntry
		GetSelectedEntry ()
	{
		// Takes the first load case from the tool command's repeat list that no entry's
		// GetLoadCase returns, using default equality. The inner Select reruns for each candidate.
		// For example, with a list of A, B and C and entries holding A and C, B is chosen.
		LoadCaseElement
			loadCase =
				GetToolCommand ()
					. CreateRepeatList ()
					. Where (
						x =>
							!Entries . Select (
								entry =>
									entry . GetLoadCase ()).Contains (x))
					. FirstOrDefault();

		// A found case gets a new entry with weight 1.0. If every case is already listed, or the
		// list is empty, the method returns null.
		if (loadCase != null)
			return
				new LoadCaseEntry (
					Entries,
					GetToolCommand (),
					this ,
					loadCase,
					1.0);

		return null;
	}

	internal LoadCaseEntry
		SetWeight (
			LoadCaseElement
				loadCase ,
			double factor)
	{
		// Builds the entry for the given case and factor without checking whether Entries already
		// holds that case.
		return
			new LoadCaseEntry (
				Entries ,
				GetToolCommand () ,
				this ,
				loadCase ,
				factor );
	}

	#endregion
}
#endregion DynamicResult30

#region BinaryOperationCalcer
/// <summary>
/// Function calcer that draws its first operand from a ValuePair host, and its operator and second
/// operand from the host's primary and secondary keys.
/// </summary>
[Serializable]
internal sealed class BinaryOperationCalcer : CalcerFunction
{
	#region Members & constructors.

	private IElementSet
		elements;

	internal BinaryOperationCalcer(
		CalcerNode owner,
		CalcerKey key,
		bool isReadOnly,
		IElementSet elementSet)
		: base (
			owner ,
			key ,
			isReadOnly ,
			StringDecoder.GetString (994725065) )
	{
		// Stores the element set given to the constructor.
		elements =
			elementSet;
	}

	#endregion

	#region Internal methods.

	internal override bool
		TryEvaluate(
			ICalcerHost host ,
			out object result)
	{
		ValuePair
			pair =
				host as ValuePair;

		ICalcerHost
			first;

		// A ValuePair host supplies the first operand. Second() is called, but its result is not
		// used.
		if (pair != null)
		{
			first =
				pair . First ();
			pair . Second ();
		}
		else
		{
			// A host that is not a ValuePair gets a new EmptyDataSource as the first operand.
			first =
				new EmptyDataSource ();
		}

		CalcerOperator
			operation;

		ICalcerHost
			second;

		dynamic
			primaryValue;

		// The primary value is checked before the secondary one, so a missing operator returns
		// false without the secondary key being read.
		if (!host . TryGetValue2(CalcerKeys3.CalcerKeyPrimary , out primaryValue))
		{
			result = null;
			return
				false;
		}

		// Conversion from dynamic happens at runtime. A primary value that cannot convert to
		// CalcerOperator throws RuntimeBinderException instead of returning false.
		operation =
			primaryValue;

		dynamic
			secondaryValue;

		if (!host . TryGetValue2(CalcerKeys3.CalcerKeySecondary , out secondaryValue))
		{
			result = null;
			return
				false;
		}

		// The same runtime conversion applies here: the secondary value must convert to
		// ICalcerHost.
		second =
			secondaryValue;

		// Whether evaluation succeeds, and what it yields, is left to the operator. The host is
		// passed along as context.
		return
			operation . TryApply(first,second,out result, host);
	}
	#endregion
}
#endregion BinaryOperationCalcer

#pragma warning restore 1591
