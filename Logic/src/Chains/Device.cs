using System.Collections.Generic;

namespace Logic.Chains
{
    /// <summary>
    /// A device of the catalog with the chains its decoding methods offer.
    /// </summary>
    public class Device
    {
        public Device()
        {
            Chains = new List<ChainDef>();
        }

        public string Name { get; set; }

        public string Vendor { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// Vendor and model, e.g. "Apple iPhone 4"; the name alone when neither is known.
        /// </summary>
        public string FullName
        {
            get
            {
                string fullName = string.Join(" ", new[] { Vendor, Model }).Trim();
                return fullName.Length == 0 ? Name : fullName;
            }
        }

        public List<ChainDef> Chains { get; private set; }

        public ChainDef DefaultChain { get; set; }
    }
}
