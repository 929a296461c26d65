namespace Common.MapLibrary.Models
{
    /// <summary>
    /// Why an offline package install failed. Each name has its message under the resource key
    /// "ML_OfflineServiceErrors_" followed by the name.
    /// </summary>
    public enum OfflineServiceErrors
    {
        ServiceIsMissing,
        ServiceIsDown,
        ZipCorrupted,
        DestinationDirectoryNotFound,
        NotEnoughFreeDiskSpace,
        DestinationDirectoryPrivilegesProblem
    }
}
