/*
 * Three application kinds, numbered implicitly from PhysicalAnalyzer at 0.
 */
namespace Data.Core
{
    public enum ApplicationType
    {
        PhysicalAnalyzer,
        LogicalAnalyzer,
        Reader
    }
}
