/*
 * Holds a fixed set of values for one entry in a dialog: a key, a descriptor, an active flag, a
 * NamedItem3 and several numbers. Its explicit interface members return the stored fields, and the
 * descriptor supplies the title, description and category text, so the object only reports what it
 * was built with.
 */
using System;
using PrilaFens;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using DEV = devDept.Eyeshot.Entities.Mesh;
using System.ComponentModel;

#pragma warning disable CS0108
internal sealed class ItemSnapshot : ItemBase, Dialogs.BCPPISSP, Dialogs.IPropertyItem 
{
	private readonly System.Object key;
	private readonly bool active;
	private readonly CalcerDescriptor descriptor;
	private NamedItem3 item;
	private double value1;
	private double value2;
	private double value3;
	private double value4;
	private double value5;
	private double value6;
	private int count;


    /// <summary>
    /// Argument order differs from field order: value5, value6 and count come before value3 and
    /// value4, so callers must pass them in that order.
    /// </summary>
    internal ItemSnapshot(System.Object key, CalcerDescriptor descriptor, bool active, NamedItem3 item, double value1, double value2, double value5, double value6, int count, double value3, double value4) : base(true, true) 
    {
		this.key = key;
		this.descriptor = descriptor;
		this.active = active;
		this.item = item;
		this.value1 = value1;
		this.value2 = value2;
		this.value5 = value5;
		this.value6 = value6;
		this.count = count;
		this.value3 = value3;
		this.value4 = value4;
    }

	#region Dialogs.IPropertyItem members
	object Dialogs.IPropertyItem.Key { get { return key; } }
	#endregion

	#region Dialogs.BCPPISSP members

	internal CalcerDescriptor GetDefinition() {
		return this.descriptor;
	}

	internal System.String GetTitle() {
		return this.descriptor.Title;
	}

	internal System.String GetDescription() {
		return this.descriptor.Description;
	}

	/// <summary>
	/// The summary is the descriptor's category, not its description.
	/// </summary>
	internal System.String GetSummary() {
		return this.descriptor.GetCategory();
	}

	internal System.Boolean IsActive() {
		return this.active;
	}

	/// <summary>
	/// Every snapshot reports the large button style, whatever its data.
	/// </summary>
	internal ButtonStyle GetKind() {
		return ButtonStyle.Large;
	}

	/// <summary>
	/// Each of these explicit members returns exactly one stored field and does no work of its own.
	/// </summary>
	NamedItem3 Dialogs.BCPPISSP.__n1a2a05249e450fc213d6c9fa() {
		return this.item;
	}

	double Dialogs.BCPPISSP.__n1cd34302c89d0024dfef5baa() {
		return this.value1;
	}

	double Dialogs.BCPPISSP.__nad5320345e3e2dec1e441d91() {
		return this.value2;
	}

	double Dialogs.BCPPISSP.__nab44319c57285c8505a18a76() {
		return this.value3;
	}

	double Dialogs.BCPPISSP.__n832b27c77d846df95990b2ec() {
		return this.value4;
	}

	double Dialogs.BCPPISSP.__nb485ad8c7def5cdd052154c7() {
		return this.value5;
	}

	double Dialogs.BCPPISSP.__nf78e4b53afedcafc44c58e5f() {
		return this.value6;
	}

	int Dialogs.BCPPISSP.__nd1d312c8fbe07b36565ecba0() {
		return this.count;
	}
	#endregion
}
#pragma warning restore CS0108
