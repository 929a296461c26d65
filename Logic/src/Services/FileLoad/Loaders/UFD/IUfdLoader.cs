/*
 * Loads a named UFD path and property section into a file system and an image through out
 * parameters, raising progress events that carry integers.
 */
using System;
using System.Collections.Generic;

using Zalvetor.Common.Services.Common.Ufd;

using Data.Files;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    internal interface IUfdLoader
    {
        void Load(string name, string path, List<UfdProperty> section, out FileSystem fileSystem, out Image image);

        event Action<int> OnFileSystemReadStarted;

        event Action<int> OnFileAdvanced;
    }
}
