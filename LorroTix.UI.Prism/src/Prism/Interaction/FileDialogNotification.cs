using System;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace LorroTix.UI.Prism.Interaction
{
    /// <summary>
    /// A <see cref="FileDialogNotification"/> is a <see cref="Confirmation" /> that carries
    /// the settings and results of a file dialog.
    /// </summary>
    public abstract class FileDialogNotification : Confirmation
    {
        /// <summary>
        /// The backing filter of the dialog.
        /// </summary>
        protected string _filter;

        /// <summary>
        /// Creates a new <see cref="FileDialogNotification" />.
        /// </summary>
        public FileDialogNotification()
        {
            // These defaults match the usual file dialog starting values, so a notification that
            // is shown unchanged behaves like a plain dialog.
            this.AddExtension = true;
            this.CheckPathExists = true;
            this.DefaultExt = string.Empty;
            this.DereferenceLinks = true;
            this.FileName = string.Empty;
            // A single empty entry rather than an empty array, so reading FileNames[0] right after
            // construction never throws.
            this.FileNames = new[] { string.Empty };
            // FilterIndex counts from 1, so 1 selects the first description and pattern pair.
            this.FilterIndex = 1;
            this.InitialDirectory = string.Empty;
            this.SafeFileName = string.Empty;
            // Shares the same array instance as FileNames until either property is reassigned.
            this.SafeFileNames = this.FileNames;
            this.Title = string.Empty;
        }

        /// <summary>
        /// Gets or sets the AddExtension property.
        /// </summary>
        public bool AddExtension { get; set; }

        /// <summary>
        /// Gets or sets the CheckFileExists property.
        /// </summary>
        public virtual bool CheckFileExists { get; set; }

        /// <summary>
        /// Gets or sets the CheckPathExists property.
        /// </summary>
        public bool CheckPathExists { get; set; }

        /// <summary>
        /// Gets or sets the DefaultExt property.
        /// </summary>
        public string DefaultExt { get; set; }

        /// <summary>
        /// Gets or sets the DereferenceLinks property.
        /// </summary>
        public bool DereferenceLinks { get; set; }

        /// <summary>
        /// Gets or sets the FileName property.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets the FileNames property.
        /// </summary>
        public string[] FileNames { get; set; }

        /// <summary>
        /// Gets or sets the Filter property.
        /// </summary>
        public string Filter
        {
            get
            {
                if (this._filter != null)
                {
                    return this._filter;
                }
                // A null backing field is reported as empty, so readers never see null.
                return string.Empty;
            }
            set
            {
                // Setting the same value again skips validation and leaves the stored filter as it
                // is.
                if (!string.Equals(value, this._filter, StringComparison.Ordinal))
                {
                    var filter = value;
                    if (!string.IsNullOrEmpty(filter))
                    {
                        var filterParts = filter.Split('|');
                        // The filter must alternate description and pattern, so it needs an even
                        // number of parts: "Text|*.txt|All|*.*" splits into 4 and passes, while
                        // "Text|*.txt|All" splits into 3 and throws.
                        if ((filterParts.Length%2) != 0)
                        {
                            throw new ArgumentException("The filter is invalid.");
                        }
                    }
                    else
                    {
                        // An empty string is stored as null; the getter still returns an empty
                        // string.
                        filter = null;
                    }
                    this._filter = filter;
                }
            }
        }

        /// <summary>
        /// Gets or sets the FilterIndex property.
        /// </summary>
        public int FilterIndex { get; set; }

        /// <summary>
        /// Gets or sets the InitialDirectory property.
        /// </summary>
        public string InitialDirectory { get; set; }

        /// <summary>
        /// Gets the SafeFileName property.
        /// </summary>
        public string SafeFileName { get; internal set; }

        /// <summary>
        /// Gets the SafeFileNames property.
        /// </summary>
        public string[] SafeFileNames { get; internal set; }

        /// <summary>
        /// Gets or sets the ValidateNames property.
        /// </summary>
        public bool ValidateNames { get; set; }
    }
}
