/*
 * Holds the name and arguments of a call and renders them as text: the name, followed by each
 * argument formatted by reflectively invoking a public instance method chosen by a decoded name,
 * all joined between decoded delimiters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class InvocationText
{
	internal string name;

	internal List<dynamic> arguments;

	public InvocationText(string name, object[] arguments)
	{
		this.name = name;
		// The argument array is copied into a new list.
		this.arguments = new List<object>(arguments);
	}

	public sealed override string ToString()
	{
		string val = StringDecoder.GetString(994830660) + name + StringDecoder.GetString(994670879) + string.Join(StringDecoder.GetString(994821010), arguments.Select(FormatArgument)) + StringDecoder.GetString(994835602);
		return val;
	}

	private static object FormatArgument(object argument)
	{
		object value = argument.GetType().InvokeMember(StringDecoder.GetString(994787525), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, argument, null);
		return value + StringDecoder.GetString(994829768);
	}
}
