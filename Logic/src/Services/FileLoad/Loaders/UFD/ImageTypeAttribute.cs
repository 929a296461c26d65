/*
 * Attribute that stores the UfdType values passed to its constructor in a list exposed through
 * UfdTypes, which only the constructor sets.
 */
using System;
using System.Collections.Generic;
using Zalvetor.Common.Services.Common.Ufd;

namespace Logic.Services.FileLoad.Loaders.UFD
{

    public class ImageTypeAttribute : Attribute
    {
        public List<UfdType> UfdTypes { get; private set; } 

        public ImageTypeAttribute(params UfdType[] types)
        {
            UfdTypes = new List<UfdType>(types);
        }
    }
}
