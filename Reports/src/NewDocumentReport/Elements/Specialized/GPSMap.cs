/*
 * Report element that carries a heat map as its content under a given id and reports no related
 * fields.
 */
using Data.Fields;
using Reports.NewDocumentReport.Utils;
using System.Collections.Generic;

namespace Reports.NewDocumentReport.Elements.Specialized
{
    public class GPSMap : IElement
    {
        public string Id { get; set; }
        public HeatMap Source { get; set; }

        public GPSMap(HeatMap source, string id)
        {
            Source = source;
            Id = id;
        }
        
        #region Implementation of IElement
        public object Content
        {
            get { return Source; }
        }

        public int PageIndex { get; set; }
        public string PageName { get; set; }
        public int Tabbing { get; set; }
        /// <summary>
        /// RelatedFields is null, not an empty set; GetAllRelatedFields is the member that yields
        /// an empty sequence.
        /// </summary>
        public HashSet<IField> RelatedFields { get { return null; } }
        public IEnumerable<IField> GetAllRelatedFields()
        {
            yield break;
        }
        #endregion
    }
}
