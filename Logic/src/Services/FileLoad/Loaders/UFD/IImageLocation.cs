using System;
using System.Windows.Input;

using Zalvetor.Common.Services.Common.Ufd;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    public interface IImageLocation
    {
        /// <summary>
        /// Raised with no arguments, so handlers must read Path themselves.
        /// </summary>
        event Action PathUpdated;

        /// <summary>
        /// Passes its own location along, so a listener holding several can tell which one to
        /// remove.
        /// </summary>
        event Action<IImageLocation> RemoveRequested;

        string Image { get; set; }

        string Path { get; set; }

        string Filter { get; set; }

        bool CanRemoveElement { get; set; }

        ICommand RemoveElementCommand { get; }

        bool IsCompleted { get; }

        /// <summary>Gets or sets the UFD section.</summary>
        /// <value>The UFD section.</value>
        System.Collections.Generic.List<UfdProperty> UfdSection { get; set; }

        bool IsSplit { get; set; }

        /// <summary>
        /// Hashes are kept as strings next to the path and split flag.
        /// </summary>
        string MD5 { get; set; }

        string SHA256 { get; set; }

        ImageData GetImageData();

        void SetPath();

        /// <summary>Gets the type of the UFD.</summary>
        /// <value>The type of the UFD.</value>
        UfdType UfdType { get; }
    }
}
