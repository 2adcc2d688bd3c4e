namespace Obsalin.Base
{
    /// <summary>
    /// Stand-in for the maker's string decoder. The strings it receives stay hidden: it decodes nothing and
    /// returns an empty text, so every default that the code hides starts empty.
    /// </summary>
    public static class ENCD
    {
        public static string TStringSE(string text) => "";
    }
}
