/*
 * Exposes a CreateCommand property that returns the same fixed literal on every read.
 */
namespace JalriVex.Database.TablesViews
{
    internal static class FunctionToBinaryString
    {
        internal static string CreateCommand
        {
            get
            {
                return "";
            }
        }
    }
}
