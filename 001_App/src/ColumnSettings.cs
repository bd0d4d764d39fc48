/*
 * Defines a serializable entity that holds ten keyed values and turns each one into a column: an
 * Items list drawn from the owning command, eight text fields and one boolean. The constructor
 * gives every key a starting literal. The static CalcerKey fields describe each value's resource
 * key, display strings and value type. RegisterColumns then adds one property item per key through
 * the Build methods. Each Build method passes this entity, GetContext() and CaseTextSource, and
 * gives the same key as both its first and second argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
sealed class ColumnSettings : EntityBase {
	/// <summary>
	/// Set once in the constructor and read again in BuildItems, so the Items column's choices come
	/// from this command's current calc list whenever the column is built.
	/// </summary>
	AnnotationToolCommand command;


	/// <summary>
	/// Hands the command's allies, a new CalcerContext and an empty host array to the base, then
	/// seeds all ten keys with the same false flag. Items starts from the command's lookup table.
	/// Title and Description share one decoded string, Code and ItemName share a second, and
	/// Remark, Notes, Status and Owner share a third. IsActive starts as false, which matches its
	/// bool value type.
	/// </summary>
	internal ColumnSettings( AnnotationToolCommand b )
		: base( b.allies, new CalcerContext(), Array.Empty<Dialogs.ICalcerHost>() ) {
		command = b;
		SetCalcerLiteral( Items, false, b.GetLookupTable() );
		SetCalcerLiteral( Title, false, StringDecoder.GetString( 994748162 ) );
		SetCalcerLiteral( Description, false, StringDecoder.GetString( 994748162 ) );
		SetCalcerLiteral( Code, false, StringDecoder.GetString( 994797351 ) );
		SetCalcerLiteral( ItemName, false, StringDecoder.GetString( 994797351 ) );
		SetCalcerLiteral( Remark, false, StringDecoder.GetString( 994828982 ) );
		SetCalcerLiteral( Notes, false, StringDecoder.GetString( 994828982 ) );
		SetCalcerLiteral( Status, false, StringDecoder.GetString( 994828982 ) );
		SetCalcerLiteral( Owner, false, StringDecoder.GetString( 994828982 ) );
		SetCalcerLiteral( IsActive, false, false );
	}


	/// <summary>
	/// Items is the only key typed as ConvertedValue; the others are string or bool. Every key in
	/// this class uses resource category 11, a null last descriptor argument, a null after the
	/// value type and two trailing false flags.
	/// </summary>
	internal static readonly CalcerKey Items = 
		new CalcerKey( 
			typeof( ColumnSettings ), 
			new CalcerDescriptor( 
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752970 ) ), 
				StringDecoder.GetString( 994796004 ), 
				StringDecoder.GetString( 994784327 ), 
				StringDecoder.GetString( 994748363 ), 
				null ), 
			typeof( ConvertedValue ),
			null,
			false,
			false );
	internal static readonly CalcerKey Code =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994753023 ) ),
				StringDecoder.GetString( 994831115 ),
				StringDecoder.GetString( 994769512 ),
				StringDecoder.GetString( 994748990 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	internal static readonly CalcerKey ItemName =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752912 ) ),
				StringDecoder.GetString( 994832893 ),
				StringDecoder.GetString( 994749168 ),
				StringDecoder.GetString( 994748990 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	internal static readonly CalcerKey Title =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752581 ) ),
				StringDecoder.GetString( 994752638 ),
				StringDecoder.GetString( 994752450 ),
				StringDecoder.GetString( 994748990 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	internal static readonly CalcerKey Description =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752520 ) ),
				StringDecoder.GetString( 994752573 ),
				StringDecoder.GetString( 994752719 ),
				StringDecoder.GetString( 994748990 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	/// <summary>
	/// Remark, Notes, Status and Owner pass string.Empty as the third descriptor string, where the
	/// other keys pass a decoded string.
	/// </summary>
	internal static readonly CalcerKey Remark =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752726 ) ),
				StringDecoder.GetString( 994748134 ),
				string.Empty,
				StringDecoder.GetString( 994748154 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	internal static readonly CalcerKey Notes =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752651 ) ),
				StringDecoder.GetString( 994748750 ),
				string.Empty,
				StringDecoder.GetString( 994748154 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	internal static readonly CalcerKey Status =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994752700 ) ),
				StringDecoder.GetString( 994748791 ),
				string.Empty,
				StringDecoder.GetString( 994748683 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	internal static readonly CalcerKey Owner =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994753361 ) ),
				StringDecoder.GetString( 994748895 ),
				string.Empty,
				StringDecoder.GetString( 994748683 ),
				null ),
			typeof( string ),
			null,
			false,
			false );
	/// <summary>
	/// IsActive is the only bool-typed key, which is why its column is built differently in
	/// BuildActiveColumn.
	/// </summary>
	internal static readonly CalcerKey IsActive =
		new CalcerKey(
			typeof( ColumnSettings ),
			new CalcerDescriptor(
				new ResourceKey( (byte)11, StringDecoder.GetString( 994753290 ) ),
				StringDecoder.GetString( 994748540 ),
				StringDecoder.GetString( 994748471 ),
				StringDecoder.GetString( 994748683 ),
				null ),
			typeof( bool ),
			null,
			false,
			false );


	/// <summary>
	/// The dictionary is used only by the base call, so inherited columns are registered before
	/// these ten. Columns are added in the sequence of these calls, not in field order: IsActive
	/// comes right after Description and before Remark.
	/// </summary>
	protected override void RegisterColumns( Dictionary<object, Dialogs.IPropertyItem> b ) {
		base.RegisterColumns( b );

		AddPropertyItem( BuildItems() );
		AddPropertyItem( BuildCodeColumn() );
		AddPropertyItem( BuildNameColumn() );
		AddPropertyItem( BuildTitleColumn() );
		AddPropertyItem( BuildDescriptionColumn() );
		AddPropertyItem( BuildActiveColumn() );
		AddPropertyItem( BuildRemarkColumn() );
		AddPropertyItem( BuildNotesColumn() );
		AddPropertyItem( BuildStatusColumn() );
		AddPropertyItem( BuildOwnerColumn() );
	}


	/// <summary>
	/// BuildCalcList runs when this method is called, but Enumerable.Where filters lazily, so the
	/// test runs only when the sequence is enumerated. The test keeps a value only if it is a
	/// Dimension whose primary item is not Group. For example, given a Group Dimension, another
	/// Dimension and a non-Dimension value, only the second is offered. Unlike the text columns,
	/// this one uses ColumnMode.Custom and passes an extra decoded string before
	/// ButtonStyle.Hidden.
	/// </summary>
	internal CalcItem<ConvertedValue> BuildItems() {
		return CalcItem<ConvertedValue>.GetOrCreate(
			false, 
			Items, 
			Items, 
			this, 
			false, 
			true, 
			System.Linq.Enumerable.Where<ConvertedValue>(
				(System.Collections.Generic.IEnumerable<ConvertedValue>)command.BuildCalcList(), 
				( ConvertedValue b )=> { return b is Dimension && !( b.GetPrimaryItem() == CalcerTypeCodeValue.Group ); } ), 
			ColumnMode.Custom, 
			false,
			true, 
			false, 
			false, 
			true, 
			GetContext(), 
			CaseTextSource, 
			false, 
			StringDecoder.GetString( 994812518 ), 
			ButtonStyle.Hidden,
			null,
			false,
			null );				
	}
	/// <summary>
	/// A left-aligned ColumnMode.Text column. The Description, Code, Name, Remark, Notes, Status
	/// and Owner builders pass the same arguments and differ only in the key.
	/// </summary>
	internal AlignmentProperty BuildTitleColumn() {
		return AlignmentProperty.GetOrCreate(
			Title, 
			Title, 
			this,
			false, 
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false, 
			GetContext(), 
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}
	internal AlignmentProperty BuildDescriptionColumn() {
		return AlignmentProperty.GetOrCreate(
			Description,
			Description, 
			this,
			false,
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}


	/// <summary>
	/// Text column for Code, built the same way as Title.
	/// </summary>
	internal AlignmentProperty BuildCodeColumn() {
		return AlignmentProperty.GetOrCreate(
			Code,
			Code,
			this,
			false, 
			true, 
			ColumnMode.Text,
			false, 
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}	
	internal AlignmentProperty BuildNameColumn() {
		return AlignmentProperty.GetOrCreate(
			ItemName,
			ItemName,
			this,
			false, 
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}
	/// <summary>
	/// Text column for Remark, one of the four keys seeded with the shared third string.
	/// </summary>
	internal AlignmentProperty BuildRemarkColumn() {
		return AlignmentProperty.GetOrCreate(
			Remark,
			Remark,
			this,
			false, 
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}
	internal AlignmentProperty BuildNotesColumn() {
		return AlignmentProperty.GetOrCreate(
			Notes,
			Notes,
			this,
			false, 
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}		
	internal AlignmentProperty BuildStatusColumn() {
		return AlignmentProperty.GetOrCreate(
			Status,
			Status,
			this,
			false, 
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}
	internal AlignmentProperty BuildOwnerColumn() {
		return AlignmentProperty.GetOrCreate(
			Owner,
			Owner,
			this,
			false, 
			true, 
			ColumnMode.Text,					
			false,
			false,
			false,
			false, 
			false,
			GetContext(),
			CaseTextSource, 
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}
	/// <summary>
	/// Differs from the text builders in four places: it uses ColumnMode.Custom and passes true as
	/// the eighth, ninth and eleventh arguments where they pass false. It is also the only builder
	/// whose key holds a bool.
	/// </summary>
	internal AlignmentProperty BuildActiveColumn() {
		return AlignmentProperty.GetOrCreate(
			IsActive,
			IsActive,
			this,
			false,
			true,
			ColumnMode.Custom,				
			false,
			true,
			true,				
			false,
			true,
			GetContext(),
			CaseTextSource,
			ButtonStyle.Hidden,
			null,
			false,
			null,
			false,
			System.Windows.HorizontalAlignment.Left );
	}
}
