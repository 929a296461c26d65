/*
 * iOS extraction kinds, five values; Logical is zero and the default.
 */
namespace WPFComponents.iOS
{
    public enum iOSExtractionTypes
    {
        Logical,
        LogicalFileSystem,
        PhysicalFileSystem,
        Physical,
        Passcode
    }
}
