namespace Presentation.Services.USBDumper.Util
{
    /// <summary>
    /// The event hadler for drives changes in the computer.
    /// </summary>
    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);
}
