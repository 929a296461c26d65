/*
 * A device holds connectors to the decoding methods it supports. It also builds a display name
 * from its vendor, model and name.
 */
using System;
using System.Collections.Generic;

namespace Zalvetor.Physical.Chains.Domain
{
    public class DeviceDefinition : Entity
    {
        public DeviceDefinition()
        {
            DecodingMethods = new List<DeviceDecodingMethodConnector>();
        }

        public virtual string Model { get; set; }
        public virtual string Vendor { get; set; }
        public virtual string Name { get; set; }
        public virtual bool IsLegacy { get; set; }
        public virtual Guid UniqueId { get; set; }

        public virtual IList<DeviceDecodingMethodConnector> DecodingMethods { get; set; }

        /// <summary>
        /// Creates a connector and adds it to this device's DecodingMethods list.
        /// </summary>
        public virtual DeviceDecodingMethodConnector AddDecodingMethod(DecodingMethodDefinition decodingMethodDefinition)
        {
            var deviceDecodingMethodConnector = new DeviceDecodingMethodConnector { DecodingMethodDefinition = decodingMethodDefinition, DeviceDefinition = this };
            DecodingMethods.Add(deviceDecodingMethodConnector);
            return deviceDecodingMethodConnector;
        }

        /// <summary>
        /// Walks backwards so RemoveAt keeps earlier indexes valid. Every matching connector is
        /// detached, and the earliest one is returned, or null if none match.
        /// </summary>
        public virtual DeviceDecodingMethodConnector RemoveDecodingMethod(DecodingMethodDefinition decodingMethodDefinition)
        {
            DeviceDecodingMethodConnector conn = null;
            for (int i = DecodingMethods.Count - 1; i >= 0; i--)
            {
                if (DecodingMethods[i].DecodingMethodDefinition == decodingMethodDefinition)
                {
                    conn = DecodingMethods[i];

                    decodingMethodDefinition.Devices.Remove(conn);
                    DecodingMethods[i].DecodingMethodDefinition = null;
                    DecodingMethods[i].DeviceDefinition = null;
                    DecodingMethods.RemoveAt(i);
                }
            }

            return conn;
        }

        /// <summary>
        /// If either part is null or both are empty, Name is returned. Equal vendor and model
        /// ignoring case, such as "Nova" and "NOVA", return the vendor alone. Otherwise both are
        /// joined and trimmed, so an empty vendor with model "X200" gives "X200".
        /// </summary>
        public virtual string GetDeviceFullName()
        {
            if (Vendor == null || Model == null || (String.IsNullOrEmpty(Vendor) && String.IsNullOrEmpty(Model)))
                return Name;

            if (Vendor.ToLower() == Model.ToLower())
                return Vendor;

            return String.Format("{0} {1}", Vendor, Model).Trim();
        }
    }
}
