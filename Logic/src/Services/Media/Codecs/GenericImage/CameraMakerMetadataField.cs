/*
 * Reads the "Make" entry of a tag dictionary and, when present, wraps it in a metadata field
 * labelled by a localized resource string and placed in the shared export group; when absent, it
 * returns false with null output.
 */
using System.Collections.Generic;
using Data.Core;
using Common.Resources;

namespace Logic.Services.Media.Codecs.GenericImage
{
    public class CameraMakerMetadataField : ICustomMetaDataField
    {
        public bool TryGetMetadata(IDictionary<string, string> source, out MetaDataField metadata)
        {
            string camera;
            if (source.TryGetValue("Make", out camera))
            {
                string cameraMakerField = ResourceService.GetString("EXIFCameraMaker");
                metadata = new MetaDataField(cameraMakerField, camera, CustomMetaData.GroupName);
                return true;
            }
            else
            {
                metadata = null;
                return false;
            }
        }
    }
}
