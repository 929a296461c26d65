/*
 * Event delegate taking a sender and a DriveDetectorEventArgs payload.
 */
namespace WPFComponents.Services.USBDumper.Util
{
    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);
}
