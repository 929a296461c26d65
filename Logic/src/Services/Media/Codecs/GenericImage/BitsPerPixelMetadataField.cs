/*
 * A custom metadata field that never produces a value: it always returns false with null output.
 */
using System.Collections.Generic;
using Data.Core;

namespace Logic.Services.Media.Codecs.GenericImage
{
	public class BitsPerPixelMetadataField : ICustomMetaDataField
	{
		public bool TryGetMetadata(IDictionary<string, string> source, out MetaDataField metadata)
		{
			metadata = null;
			return false;
		}
	}
}
