/*
 * Declares the "CrashInfo" configuration section, whose RecentDumpsPath collection holds string
 * configlets, each with one Item value that raises a change notification on every assignment.
 */
using System.Security.Cryptography;
using Services.Configuration;

namespace Logic.Sessions
{
    [ConfigurationSection("CrashInfo")]
    public class CrashInfoConfiguration : ConfigurationSection
    {
        public CrashInfoConfiguration()
        {
            // The collection is created once here and bound to this section; its setter is
            // private.
            RecentDumpsPath = new ConfigletCollection<StringConfiglet>(this);
        }

        public ConfigletCollection<StringConfiglet> RecentDumpsPath { get; private set; }
    }

    /// <summary>
    /// Simple string configlet
    /// </summary>
    public class StringConfiglet : Configlet
    {
        private string _item;

        /// <summary>
        /// any string value
        /// </summary>
        [PropertySettings]
        public string Item
        {
            get { return _item; }
            set
            {
                _item = value; OnPropertyChanged("Item");
            }
        }
    }
}
