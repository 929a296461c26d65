/*
 * Timestamp source categories: Device, Network, or Unknown at 0.
 */
namespace Data.Models
{
    public enum TimeStampCategory
    {
        Unknown = 0, 
        Device = 1, 
        Network = 2
    }
}
