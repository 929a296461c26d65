/*
 * Reads the "Model" entry of a tag dictionary and, when present, wraps it in a metadata field
 * labelled by a localized resource string and placed in the shared export group; when absent, it
 * returns false with null output.
 */
using System.Collections.Generic;
using Data.Core;
using Common.Resources;

namespace Logic.Services.Media.Codecs.GenericImage
{
    public class CameraModelMetadataField : ICustomMetaDataField
    {
        public bool TryGetMetadata(IDictionary<string, string> source, out MetaDataField metadata)
        {
            string model;
            if (source.TryGetValue("Model", out model))
            {
                string cameraModelField = ResourceService.GetString("EXIFCameraModel");
                metadata = new MetaDataField(cameraModelField, model, CustomMetaData.GroupName);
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
