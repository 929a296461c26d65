/*
 * Dumper controller states; Original is zero and thus the default value.
 */
namespace WPFComponents.Services.USBDumper.Controller
{
    public enum USBDumperState
    {
        Original,
        DuringDump,
        NoDrivesFound
    }
}
