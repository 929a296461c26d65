/*
 * Editable form of one data-file category, with its extension patterns and signatures;
 * DataFilesViewModel builds it from stored configuration entries and writes it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DataFilesConfig
{
    public class DataFile
    {
        /// <summary>
        /// Both lists start empty rather than null, unless a caller replaces them.
        /// </summary>
        public DataFile()
        {
            Signatures = new List<Signature>();
            Extensions = new List<string>();
        }

        [Browsable(false)]
        public Guid EntryId { get; set; }

        public bool Active { get; set; }

        public string TagAs { get; set; }

        public string Description { get; set; }

        public List<string> Extensions { get; set; }

        public List<Signature> Signatures { get; set; }

    }
}
