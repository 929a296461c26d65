/*
 * Attribute that attaches one or more converter function names to a single property and exposes
 * them as a read-only list; construction fails when no names are given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Data.ModelAttributes {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ReportConverterAttribute : Attribute {
        private readonly List<string> _converterFunctions;

        public ReportConverterAttribute(params string[] converterFunctions) {
            // An empty params call such as [ReportConverter()] passes a zero-length array and
            // throws here.
            if(converterFunctions.Count() == 0)
                throw new ArgumentException($@"Can't create {GetType().Name} with empty parameters", nameof(converterFunctions));

            _converterFunctions = new List<string>(converterFunctions);
        }

        /// <summary>
        /// Callers get a read-only wrapper over the copied list, so they can't add or remove names.
        /// </summary>
        public ReadOnlyCollection<string> ConverterFunctions => _converterFunctions.AsReadOnly();
    }
}
