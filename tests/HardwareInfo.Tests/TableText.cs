// Test input is built through the string table, never through guessed plain text.
internal static class TableText
{
    internal static string L(int id)
    {
        return StringSource.ResourceLookup.Lookup(id);
    }
}
