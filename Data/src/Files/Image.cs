using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data.Core;
using Data.Memory;
using Data.Store;

namespace Data.Files
{
    /// <summary>
    /// An extraction image: the file it was read from, its memory and the hashes that vouch for
    /// it.
    /// </summary>
    public class Image
    {
        public Image(string file)
            : this(null, file)
        {
        }

        public Image(string name, string file)
        {
            Name = name;
            File = file;
            Guid = Guid.NewGuid();
            MetaData = new MetaData();
            ImageHashes = new List<ImageHash>();
        }

        public Guid Guid { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// The path of the image file, as given.
        /// </summary>
        public string File { get; set; }

        public string FileFullName
        {
            get { return string.IsNullOrEmpty(File) ? File : Path.GetFullPath(File); }
        }

        public MemoryNode Memory { get; set; }

        public MetaData MetaData { get; private set; }

        public List<ImageHash> ImageHashes { get; private set; }

        /// <summary>
        /// Set by the store's ImageCollection while the image is in it.
        /// </summary>
        public DataStore DataStore { get; internal set; }

        /// <summary>
        /// What the hashes say: a bad one outweighs the rest, then verified, then a hash calculated
        /// without a source value, then a source value not calculated yet. Without hashes there is
        /// nothing to verify against.
        /// </summary>
        public VerificationState VerificationState
        {
            get
            {
                var states = ImageHashes.Select(h => h.VerificationStatus).ToList();
                if (states.Count == 0)
                    return VerificationState.NoSourceValues;
                foreach (var state in new[] { VerificationState.BadVerification, VerificationState.Verified, VerificationState.CalculatedNoSourceValues, VerificationState.HoldsDataButNotCalculated })
                {
                    if (states.Contains(state))
                        return state;
                }
                return VerificationState.NoSourceValues;
            }
        }

        public override string ToString()
        {
            return string.Format("Image '{0}' ({1})", Name, File);
        }
    }
}
