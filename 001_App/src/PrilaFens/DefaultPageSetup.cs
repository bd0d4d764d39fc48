/*
 * Empty page-setup item that only passes two true flags to ItemBase.
 */
namespace PrilaFens;

internal sealed class DefaultPageSetup : ItemBase
{
	internal DefaultPageSetup() : base(true, true)
	{
	}
}
