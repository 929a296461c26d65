using System;
using Microsoft.Win32;
using Zalvetor.Common.Services.Types;

namespace Zalvetor.Common.Services.Common
{
    /// <summary>
    /// The company's products' keys in the machine registry: SOFTWARE\&lt;company&gt;\&lt;product&gt;,
    /// read in the 32-bit view, where the products register themselves on 64-bit Windows too.
    /// </summary>
    public static class RegistryService
    {
        public const string CompanyKeyName = "Zalvetor Mobile Data Secured";

        /// <summary>
        /// The product's key, or null when the product is not installed.
        /// </summary>
        public static RegistryKey GetZalvetorProducKey(RegistryKeys product, bool writable)
        {
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                return machine.OpenSubKey(GetProductKeyPath(product), writable);
            }
        }

        public static string GetProductKeyPath(RegistryKeys product)
        {
            return @"SOFTWARE\" + CompanyKeyName + @"\" + GetProductName(product);
        }

        private static string GetProductName(RegistryKeys product)
        {
            switch (product)
            {
                case RegistryKeys.LinkAnalisys:
                    return "UFED Link Analysis";
                case RegistryKeys.PhysicalAnalyzer:
                    return "UFED Physical Analyzer";
                default:
                    throw new ArgumentOutOfRangeException("product");
            }
        }
    }
}
