namespace Presentation.Services.USBDumper.Controller
{
    /// <summary>
    /// A exception enum that indicate tne type of the validation failure.
    /// </summary>
    public enum ValidationFailure
    {
        /// <summary>
        /// The members name the distinct reasons a dump target or source disk fails validation.
        /// </summary>
        NotEnoughSpaceOnTargetPath,
        InvalidTargetPath,
        CantFindSelectedDisk
    }
}
