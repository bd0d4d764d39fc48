using System;
using System.Collections.Generic;

internal abstract class BindableBase : ItemBase, Dialogs.IPropertyItemValue, Dialogs.IDisplayable, Dialogs.IPropertyItem {
	protected readonly object Key;
	protected object Instance;
	protected string PropertyName;
	protected Type PropertyType;
	private readonly bool isReadOnly;
	internal ButtonStyle Editor;
	private readonly CalcerDescriptor descriptor;
	protected bool IsVisible2;
	protected System.Windows.HorizontalAlignment Alignment;
	private int hashCode;
	/// <summary>
	/// Fields are copied from the arguments, then visibility defaults to true and alignment to
	/// Left. The hash code is computed once here from the key, property type and property name
	/// only, so later changes to the non-readonly Instance or PropertyName fields do not alter it.
	/// </summary>
	internal BindableBase(object key, CalcerDescriptor definition, object instance, string propertyName, System.Type propertyType, bool readOnly, ButtonStyle editor) : base(true, true) {
		Key = key;
		descriptor = definition;
		Instance = instance;
		PropertyName = propertyName;
		PropertyType = propertyType;
		isReadOnly = readOnly;
		Editor = editor;
		IsVisible2 = true;
		Alignment = System.Windows.HorizontalAlignment.Left;
		// Each step multiplies the running value by a constant and adds one member's hash. The
		// default comparer returns 0 for a null key, type or name, so nulls do not throw here.
		hashCode = -1263845894;
		hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(key);
		hashCode = hashCode * -1521134295 + EqualityComparer<Type>.Default.GetHashCode(propertyType);
		hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(propertyName);
	}
	public bool IsReadOnly {
		get {
			return isReadOnly;
		}
	}
	object Dialogs.IPropertyItem.Key {
		get {
			return GetKey();
		}
	}
	internal object GetKey() {
		return Key;
	}
	internal CalcerDescriptor GetDefinition() {
		return descriptor;
	}
	ResourceKey Dialogs.IDisplayable.GetDescriptor() {
		return GetDefinitionSource();
	}
	/// <summary>
	/// This getter reads through the descriptor, as do the title, description and category getters
	/// below. A null definition passed to the constructor therefore fails only when one of these is
	/// called.
	/// </summary>
	internal ResourceKey GetDefinitionSource() {
		return descriptor.GetOwner();
	}
	string Dialogs.IDisplayable.GetHeader() {
		return GetTitle();
	}
	internal string GetTitle() {
		return descriptor.Title;
	}
	string Dialogs.IDisplayable.GetDisplayName() {
		return GetDescription();
	}
	internal string GetDescription() {
		return descriptor.Description;
	}
	string Dialogs.IDisplayable.GetCategory() {
		return GetCategory();
	}
	internal string GetCategory() {
		return descriptor.GetCategory();
	}
	/// <summary>
	/// The interface members from here on forward to the internal getters, so dialog code and
	/// internal callers read the same fields.
	/// </summary>
	object Dialogs.IPropertyItemValue.GetDefaultValue() {
		return GetInstance();
	}
	internal object GetInstance() {
		return Instance;
	}
	string Dialogs.IPropertyItemValue.GetFormat() {
		return GetPropertyName();
	}
	internal string GetPropertyName() {
		return PropertyName;
	}
	Type Dialogs.IPropertyItemValue.GetValueType() {
		return GetPropertyType();
	}
	internal Type GetPropertyType() {
		return PropertyType;
	}
	bool Dialogs.IPropertyItemValue.IsReadOnly {
		get {
			return isReadOnly;
		}
	}
	ButtonStyle Dialogs.IDisplayable.GetFormatter() {
		return GetEditor();
	}
	internal ButtonStyle GetEditor() {
		return Editor;
	}
	bool Dialogs.IPropertyItemValue.IsRequired() {
		return GetIsVisible();
	}
	internal bool GetIsVisible() {
		return IsVisible2;
	}
	System.Windows.HorizontalAlignment Dialogs.IPropertyItemValue.GetHorizontalAlignment() {
		return GetAlignment();
	}
	internal System.Windows.HorizontalAlignment GetAlignment() {
		return Alignment;
	}
	/// <summary>
	/// Values are not cached: each get or set resolves PropertyName against the current Instance
	/// through BindingEvaluator.
	/// </summary>
	object Dialogs.IPropertyItemValue.GetValue() {
		return BindingEvaluator.GetBoundValue(Instance, PropertyName);
	}
	void Dialogs.IPropertyItemValue.SetValue(object value) {
		BindingEvaluator.SetBoundValue(Instance, PropertyName, value);
	}
	public override int GetHashCode() {
		return hashCode;
	}
	/// <summary>
	/// The default comparer treats two nulls as equal and one null as unequal; otherwise it defers
	/// to the virtual Equals.
	/// </summary>
	public static bool operator ==(BindableBase left, BindableBase right) {
		return EqualityComparer<BindableBase>.Default.Equals(left, right);
	}
	public static bool operator !=(BindableBase left, BindableBase right) {
		return !(left == right);
	}
}
