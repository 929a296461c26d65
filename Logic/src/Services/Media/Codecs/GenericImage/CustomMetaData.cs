/*
 * Builds the custom metadata fields that can be derived from a raw tag dictionary. Field handlers
 * are found once by reflection and shared by all instances. Each instance keeps a case-insensitive
 * copy of its source and lazily asks every handler in turn, yielding only the fields that succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data.Core;

namespace Logic.Services.Media.Codecs.GenericImage
{
    internal class CustomMetaData
    {
        internal static string GroupName { get { return MetaData.EXPORT_METADATA_GROUP_NAME; } }
        private static readonly List<ICustomMetaDataField> _customFields = InitCustomFields();

        private static List<ICustomMetaDataField> InitCustomFields()
        {
			// Each implementing type in this assembly needs a public parameterless constructor, or
			// CreateInstance throws and the static initialization fails.
			var fields = Assembly.GetExecutingAssembly().GetTypes()
				.Where(t => t.GetInterfaces().Contains(typeof(ICustomMetaDataField)))
				.Select(t => Activator.CreateInstance(t) as ICustomMetaDataField).ToList();
            return fields;
        }

        private readonly IDictionary<string, string> _source;

        public CustomMetaData(IDictionary<string, string> source)
        {
			// Source keys that differ only by case collide here and make the copy throw.
			_source = new Dictionary<string, string>(source, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<MetaDataField> CustomFields
        {
            get
            {
                foreach (var field in _customFields)
                {
                    MetaDataField metadata;
                    if (field.TryGetMetadata(_source, out metadata))
                    {
                        yield return metadata;
                    }
                }
            }
        }
    }
}
