using System;
using System.Collections.Specialized;
using System.Linq;
using Data.Files;
using Utils.Collections;

namespace Data.Store
{
    /// <summary>
    /// All images loaded by the UFED.
    /// </summary>
    public class ImageCollection : ObservableList<Image>
    {
        internal ImageCollection(DataStore owner)
        {
            DataStore = owner;
        }

        /// <summary>
        /// Added items take this store as their owner. Removed items lose it only if it is still
        /// this store. Owners are set before listeners are notified.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Reset DataStore on existing items
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Image image in e.OldItems)
                {
                    if (image.DataStore == DataStore)
                    {
                        image.DataStore = null;
                    }
                }
            }

            // Setup new items.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Image image in e.NewItems)
                {
                    image.DataStore = DataStore;
                }
            }

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Get the first image matching the file name.
        /// </summary>
        public Image GetByFileName(string file)
        {
            // The file match is exact and case-sensitive. Throws InvalidOperationException when no
            // image has this file.
            return this.First(x => x.File == file);
        }

        /// <summary>
        /// Overload for <see cref="GetByFileName"/>.
        /// </summary>
        /// <param name="fileName">File name of image to obtain.</param>
        /// <returns>First image matching the name.</returns>
        public Image this[string fileName]
        {
            get { return GetByFileName(fileName); }
        }

        public override string ToString()
        {
            // Sizes print with two decimals. For example, images of 1.5 MB and 2.25 MB give:
            // ImageCollection (total 2 images, 3.75MB) ["a.bin": 1.50MB, "b.bin": 2.25MB]
            string[] items = this.Select(x => String.Format("\"{0}\": {1:0.00}MB", x.File, x.Memory.LengthMB)).ToArray();

            return String.Format("ImageCollection (total {0} {1}, {2:0.00}MB) [{3}]",
                Count, (Count == 1) ? "image" : "images", this.Sum(x => x.Memory.LengthMB), String.Join(", ", items));
        }

        /// <summary>
        /// This method is called from python to get the string representation of a ImageCollection in repr() calls.
        /// </summary>
        public String __repr__()
        {
            return this.ToString();
        }

        /// <summary>
        /// Get the data store for which this collection is defined.
        /// </summary>
        public DataStore DataStore { get; internal set; }
    }
}
