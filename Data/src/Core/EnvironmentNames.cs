/*
 * Holds the IsolatedPath key as a const, so callers compile its value in.
 */
namespace Data.Core
{
    public static class EnvironmentNames
    {
        public const string ISOLATED_PATH = "IsolatedPath";
    }
}
