/*
 * Turns a reader function into a lazy sequence: it calls fn until fn returns null and yields each
 * non-null result in turn.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Vml
{
    class ReadHelper 
    {
        #region operation public static IEnumerable<T> ReadMany<T>(fn)

        public static IEnumerable<T> ReadMany<T>(Func<T> fn)
            where T : class, IOfficeXmlSerializable
        {
            T t = fn();
            
            while (t != null)
            {
                yield return t;
                t = fn();
            }
        }

        #endregion
    }
}
