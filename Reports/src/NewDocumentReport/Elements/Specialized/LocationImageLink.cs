/*
 * Wraps an element with a latitude and a longitude, kept as the strings passed in, with no parsing
 * or range check.
 */
using Data.Fields;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Structure;
using Utils.Types;

namespace Reports.NewDocumentReport.Elements.Specialized
{
    public class LocationImageLink : ContentElement
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }

        public LocationImageLink(IElement content, string latitude, string longitude) : base(content)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
