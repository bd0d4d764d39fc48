// Stand-in for the Fluent.Localization namespace of the Fluent.Ribbon control library, which no registry serves
// here. 001_App imports the namespace (WinMain.WallDesignRequest) and uses nothing of it; this one empty type lets the import resolve.
namespace Fluent.Localization
{
    public abstract class RibbonLocalizationBase
    {
    }
}
