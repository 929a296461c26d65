/*
 * Try-pattern: returns whether a metadata field could be built from string pairs.
 */
using System.Collections.Generic;

namespace Logic.Services.Media.Codecs.GenericImage
{
    internal interface ICustomMetaDataField
    {
        bool TryGetMetadata(IDictionary<string, string> source, out Data.Core.MetaDataField metadata);
    }
}
