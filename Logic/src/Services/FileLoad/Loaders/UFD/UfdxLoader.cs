using System;
using System.IO;
using System.Linq;
using System.Xml;
using Data;
using Data.Store;
using Plugins.FileLoad;
using Zalvetor.Common.Services.Common.Ufd;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    /// <summary>
    /// Loader of extraction bundles (.ufdx): an index of extraction files beside it. Opening a
    /// bundle from the program opens each of its extractions as a project of its own (the open
    /// command tells bundles by this loader's ID); loaded into one project, a bundle gives its
    /// first extraction that is not a manual evidence.
    /// </summary>
    [FileLoader("UFED bundle (*.ufdx)", "*.ufdx", IdText, 0.1f)]
    public class UfdxLoader : IFileLoader
    {
        private const string IdText = "0893a254-c7ad-422f-9b70-7f29b285887c";

        public static readonly Guid ID = new Guid(IdText);

        /// <summary>
        /// A bundle can be loaded when its index reads and lists at least one extraction.
        /// </summary>
        public bool CanLoad(string path)
        {
            try
            {
                return new UfdxFile(path).Extractions.Length > 0;
            }
            catch (XmlException)
            {
                return false;
            }
            catch (NullReferenceException)
            {
                // An index without the attributes every extraction needs.
                return false;
            }
        }

        public void LoadFile(string path, ProjectState projectState)
        {
            var bundle = new UfdxFile(path);
            var extraction = bundle.Extractions.FirstOrDefault(e => !e.IsEvidence);
            if (extraction == null)
            {
                throw new LoaderException();
            }

            var extractionPath = Path.Combine(Path.GetDirectoryName(path) ?? string.Empty, extraction.RelativePath);
            var loader = FileLoadService.GetLoaderDescriptor(extractionPath);
            if (loader == null || loader.Guid == ID)
            {
                throw new LoaderException();
            }
            loader.Loader.LoadFile(extractionPath, projectState);
        }
    }
}
