/*
 * Tree node for one project image, with an openable view whose title is the image's name followed
 * by the file's name in parentheses, or only the file name when the image has no name. The title
 * is refreshed whenever the image's data raises a property change, and content for display comes
 * from ImageController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data.Files;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;
using Data.Memory;


namespace WPFComponents.ViewModels.Tree
{
    public class ImageNode : BaseNode
    {
        public ImageNode(Guid projectId, BaseNode parent, Image image)
            : base(
                projectId, image, parent, null, "pack://application:,,,/WPFComponents;component/Resources/images.png")
        {
            RefreshTitle();
        }

        /// <summary>
        /// Reports the count of child tree nodes.
        /// </summary>
        public override int Count
        {
            get { return Nodes.Count; }
        }

        public Image ImageData
        {
            get { return Data as Image; }
        }

        public override bool CanBeOpened
        {
            get { return true; }
        }

        protected override void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshTitle();
        }

        /// <summary>
        /// For example, a name "Disk" with File "C:\dumps\disk.img" gives "Disk (disk.img)"; an
        /// empty name gives just "disk.img".
        /// </summary>
        private void RefreshTitle()
        {
            Title = !string.IsNullOrEmpty(ImageData.Name)
                        ? string.Format("{0} ({1})", ImageData.Name, Path.GetFileName(ImageData.File))
                        : Path.GetFileName(ImageData.File);
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return ImageController.GetDataContents(ImageData, displayMethod);
        }

        public static ImageNode FromMemoryNode(MemoryNode memoryNode)
        {
            return null;
        }
    }
}
