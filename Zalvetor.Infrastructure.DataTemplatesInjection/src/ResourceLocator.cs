/*
 * Loads a XAML resource dictionary from a named assembly's component path and returns its values
 * of type T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Zalvetor.Infrastructure.DataTemplatesInjection
{
    public static class ResourceLocator
    {
        public static IEnumerable<T> GetResource<T>(string assemblyName, string resourceFilename) where T : class
        {
            if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(resourceFilename))
            {
                // Missing names yield a one-element list holding null, not an empty sequence.
                return new List<T> { null };
            }

            // For example, "Foo" and "Views.xaml" give "/Foo;component/Views.xaml".
            string relativePath = string.Format("/{0};component/{1}", assemblyName, resourceFilename);
            var uri = new Uri(relativePath, UriKind.Relative);
            var resDictionary = Application.LoadComponent(uri) as ResourceDictionary;

            if (resDictionary == null)
            {
                return new List<T> { null };
            }

            return resDictionary.Values.OfType<T>();
        }        
    }
}
