/*
 * Serializable containers for saved data-file configuration. They hold one list of data-file
 * entries and one list of signature configlet entries. Each entry is a plain property bag tied to
 * a data file by a GUID.
 */
using System;
using System.Collections.Generic;

namespace WPFComponents.Configuration.SaveConfiguration
{
    [Serializable]
    public class DataFilesConfigurationSavings
    {
        /// <summary>
        /// Both lists start as null; nothing here creates them.
        /// </summary>
        public List<DataFilesConfigurationSavingsEntry> DataFilesConfigurationSavingsEntries { get; set; }

        public List<SignatureConfigletSavingsEntry> SignatureConfigletSavingsEntries { get; set; }
    }

    [Serializable]
    public class DataFilesConfigurationSavingsEntry
    {
       
        public Guid EntryId { get; set; }

        public bool Active { get; set; }

        public Guid DataFileId { get; set; }


        public string TagAs { get; set; }

        
        public string Description { get; set; }

        /// <summary>
        /// Extensions is kept as one string; no format is enforced here.
        /// </summary>
        public string Extensions { get; set; }
    }

    [Serializable]
    public  class SignatureConfigletSavingsEntry
    {

        public Guid DataFileId { get; set; }

        public bool Active { get; set; }

        public string Name { get; set;}
                
        public string Header { get; set; }

     
        public string Footer { get; set; }
                
        /// <summary>
        /// The offset limits are plain ints, and no range is checked here.
        /// </summary>
        public int MaxHeaderOffset { get; set; }

   
        public int MaxFooterOffset { get; set; }

    }
}
