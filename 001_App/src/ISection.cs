/// <summary>
/// A cross-section handed to BuildingElement's column factories as their first argument. The tools
/// pass none (the section picked in the tool stands), and no caller asks anything of it.
/// </summary>
internal interface ISection
{
}
