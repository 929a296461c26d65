using System.Collections.Generic;
using Utils.Types;
using Data.Fields;

namespace Data.Models
{
    /// <summary>
    /// Network connection record placed on the timeline by TimeStamp and described by Domain.
    /// </summary>
    [ModelAttribute(false)]
    public class IPConnection : TimeLineModel
    {
        /// <summary>
        /// Network access domain (group of network nodes) to which this device belongs
        /// </summary>
        public Field<string> Domain { get; protected set; }

        /// <summary>
        /// Router address used by all devices in the domain
        /// </summary>
        public Field<string> RouterAddress { get; protected set; }

        /// <summary>
        /// MAC address of the network interface
        /// </summary>
        public Field<string> MACAddress { get; protected set; }

        /// <summary>
        /// Repeater Cellular Wireless Access Network identified by routing
        /// </summary>
        public Field<string> CellularWAN { get; protected set; }

        /// <summary>
        /// Timestamp connection was established
        /// </summary>
        public Field<TimeStamp> TimeStamp { get; protected set; }

        /// <summary>
        /// IP addresses used by device
        /// </summary>
        public MultiField<string> DeviceIP { get; protected set; }

        /// <summary>
        /// DNS addresses or proxy in use that may be used for routing outside of the domain
        /// </summary>
        public MultiField<string> DNSAddresses { get; protected set; }
        
        /// <summary>
        /// Service to which the device is connected - e.g. Wi-Fi@Coffee-Shop or LTE in Country
        /// </summary>
        public Field<string> ServiceName { get; protected set; }

        /// <summary>
        /// Get the fields unique to this model used for identifying the model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Identity rests on the timestamp, device IPs, MAC address and DNS addresses. Domain,
            // router, cellular WAN and service name do not count.
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("DeviceIP", DeviceIP);
            yield return new KeyValuePair<string, IField>("MACAddress", MACAddress);
            yield return new KeyValuePair<string, IField>("DNSAddresses", DNSAddresses);
        }

        /// <summary>
        /// Get the fields of this model
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            yield return new KeyValuePair<string, IField>("Domain", Domain);
            yield return new KeyValuePair<string, IField>("RouterAddress", RouterAddress);
            yield return new KeyValuePair<string, IField>("MACAddress", MACAddress);
            yield return new KeyValuePair<string, IField>("CellularWAN", CellularWAN);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("DeviceIP", DeviceIP);
            yield return new KeyValuePair<string, IField>("DNSAddresses", DNSAddresses);
            yield return new KeyValuePair<string, IField>("ServiceName", ServiceName);
        }

        /// <summary>
        /// Return the time line property of this model( for choosing specific property for the time lin - description for example )
        /// </summary>
        /// <param name="field"></param>
        /// <returns>The property for the time line</returns>
        public override string GetTimeLineField(TimeLineFields field)
        {
            // The names returned here must match keys yielded by GetFields, because
            // TimeLineModelComparer looks up the timestamp field by this name.
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Domain";
                default:
                    return base.GetTimeLineField(field);
            }
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                // TableDescription and GraphicDescription both show the domain. The direction is
                // always the text "Unknown".
                case TimeLineFields.TimeStamp:
                    return this.TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return this.Domain.Value;
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                // A connection has no parties, so this case always returns null rather than an
                // empty list.
                case TimeLineFields.Party:
                    return null;
                default:
                    return base.GetTimeLineFieldValue(field);
            }
        }

        /// <summary>
        /// A string representation of the IP connection for debugging purposes
        /// </summary>
        /// <returns>A string representation of the IP connection</returns>
        public override string __repr__()
        {
            return this.ToString();
        }
    }
}
