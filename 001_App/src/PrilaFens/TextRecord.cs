/*
 * Mutable record of four strings (index, value, label and description) with plain get/set
 * properties over private fields.
 */
using Aspose.Words;
using devDept.Geometry;
using System;

namespace PrilaFens;

internal sealed class TextRecord {
	public string Index {
		get {
			return this.index;
		}
		set {
			this.index = value;
		}
	}

	public string Value {
		get {
			return this.value;
		}
		set {
			this.value = value;
		}
	}

	public string Label {
		get {
			return this.label;
		}
		set {
			this.label = value;
		}
	}

	public string Description {
		get {
			return this.description;
		}
		set {
			this.description = value;
		}
	}

	/// <summary>
	/// Assigns through the property setters, which store values as given, so null or empty strings
	/// are kept unchanged.
	/// </summary>
	public TextRecord(string index, string value, string label, string description) {
		this.Index = index;
		this.Value = value;
		this.Label = label;
		this.Description = description;
	}

	private string index;

	private string value;

	private string label;

	private string description;
}
