internal sealed partial class CodeFilters
{
}
