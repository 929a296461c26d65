/*
 * A string-keyed object dictionary whose typed lookups cast a found value to the requested type.
 */
using System.Collections.Generic;


namespace Data.Core
{
    public class Environment : Dictionary<string,object>
    {
        public bool TryGetValue<T>(string key, out T result)
        {
            object resultValue;
            var retVal = base.TryGetValue(key, out resultValue);
            // A stored value of another type throws InvalidCastException here instead of making
            // the lookup return false.
            result = retVal ? (T) resultValue : default (T);
            return retVal;
        }

        public bool TryGetValue<T>(string key, out T result, T defaultValue)
        {
            object resultValue;
            var retVal = TryGetValue(key, out resultValue);
            result = retVal ? (T)resultValue : defaultValue;
            return retVal;
        }
    }
}
