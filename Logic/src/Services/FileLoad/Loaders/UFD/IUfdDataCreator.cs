/*
 * Collects UFD data through calls that set device and extraction details, add named image
 * locations by UFD type and clear previous images, and it holds device metadata fields.
 */
using System.Collections.Generic;

using Zalvetor.Common.Services.Common.Ufd;

using Zalvetor.Physical.Chains.Domain;

using Data.Core;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    public interface IUfdDataCreator
    {
        void SetDevice(string device, ExtractionTypeEnum extractionType, string extractionMethod, string ufdVer);

        IImageLocation AddImageLocation(UfdType type, string name);

        IEnumerable<MetaDataField> DeviceInfo { get; set; }

        void ClearPreviousImages();
    }
}
