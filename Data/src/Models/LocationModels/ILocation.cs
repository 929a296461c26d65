/*
 * Describes an identifiable item's position: an address field, optional coordinates and a validity
 * flag.
 */
using Data.Fields;
using Services;

namespace Data.Models.LocationModels
{
    public interface ILocation : IIdentifiable
    {
        Field<string> PositionAddress { get; }
        double? PositionLongitude { get; }
        double? PositionLatitude { get; }
        bool IsLocationValid { get; }
    }
}
