/*
 * Tree node for one project image. It can always be opened, is identified by the image's Guid and
 * shows contents from ImageController.
 */
using WPFComponents.DataControllers;
using Data.Core;
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.IO;

namespace WPFComponents.ProjectTree
{
    internal class ProjectImage : ProjectNode
    {
        public ProjectImage(Image image)
            : base(ProjectNodeType.Image, GetImageName(image))
        {
            Image = image;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return ImageController.GetDataContents(Image, displayMethod);
        }

        private static string GetImageName(Image image)
        {
            // Example: Name "Phone" and File "images\phone.bin" give "Phone (phone.bin)"; an empty
            // or null Name gives just "phone.bin".
            return string.IsNullOrEmpty(image.Name) ? Path.GetFileName(image.File) : string.Format("{0} ({1})", image.Name, Path.GetFileName(image.File));
        }

        internal override bool CanOpen
        {
            get
            {
                return true;
            }
        }

        public Image Image { get; private set; }
        public override Guid Guid 
        {
            get
            {
                return Image.Guid;
            }
        }
    }
}
