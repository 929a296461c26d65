namespace Zalvetor.Common.Services.Interfaces.Licensing
{
    /// <summary>
    /// State of the licence dongle.
    /// </summary>
    public enum DongleStatuses
    {
        Absent
    }
}
