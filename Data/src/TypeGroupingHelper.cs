/*
 * Groups arbitrary objects by type, folding evidence into two marker types and every Node subclass
 * into Node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data.Files;
using Data.Models;
using Data.Store;

namespace Data
{
    public static class TypeGroupingHelper
    {
        /// <summary>
        /// Non-generic input is cast to object; a null element reaches SafeGetType and throws on
        /// GetType.
        /// </summary>
        public static IEnumerable<IGrouping<Type, object>> GroupByType(this IEnumerable items)
        {
            return items.Cast<object>().GroupBy(SafeGetType);
        }

        public static Type SafeGetType(object o)
        {
            var evidence = o as ManualEvidence;
            if (evidence != null)
            {
                // Any evidence type other than Camera, Phone included, maps to PhoneEvidence.
                return evidence.EvidenceType == ManualEvidenceType.Camera ? typeof(CameraEvidence) : typeof(PhoneEvidence);
            }

            var type = o.GetType();
            if (typeof(Node).IsAssignableFrom(type))
                return typeof(Node);

            return type;
        }

    }
}
