/*
 * Log severity names; implicit values run from Unknown 0 to Error 6.
 */
namespace Data.Models
{
    public enum LogSeverity
    {
        Unknown,
        Information,
        Normal,
        AlwaysLogged,
        Warning,
        Debug,
        Error
    }
}
