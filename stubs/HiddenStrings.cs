// Stand-in for the hidden-string table that PublicConfig reads through LookupString. The real
// table is not part of this source; this one decodes nothing, holds no text and returns an empty
// string for every id.
namespace HJf05QJ7X5bfioLDhH
{
    internal static class CXDi2FaRPGac25b1J2
    {
        internal static string TDBcPuwyCh(int id)
        {
            return string.Empty;
        }
    }
}
