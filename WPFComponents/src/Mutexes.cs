/*
 * Two mutex name strings, kept as static fields that are not readonly.
 */
namespace WPFComponents
{
    public static class Mutexes
    {
        public static string LinkAnalysis18Mutext = "UFED_LINK_ANALYSIS_MUTEX";
        public static string LinkAnalysis20Mutext = "UFED_LINK_ANALYSIS_2_0_MUTEX";
    }
}
