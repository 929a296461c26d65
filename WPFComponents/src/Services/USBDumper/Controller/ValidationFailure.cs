/*
 * Reasons a dump target check can fail, three in all.
 */
namespace WPFComponents.Services.USBDumper.Controller
{
    public enum ValidationFailure
    {
        NotEnoughSpaceOnTargetPath,
        InvalidTargetPath,
        CantFindSelectedDisk
    }
}
