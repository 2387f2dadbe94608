/*
 * Supplies a creation command property whose getter returns an empty string.
 */
namespace JalriVex.Database.TablesViews
{
    static class FunctionToBinaryString
    {
        internal static string CreateCommand
        {
            get => "";
        }
    }
}
