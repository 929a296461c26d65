/*
 * Dialog-section attribute for search configurations. It passes the name to the base class and
 * turns SingleInstance on unless it is set otherwise.
 */
using System;
using Zalvetor.LegacyPlugins.DynamicDialog;

namespace Zalvetor.LegacyPlugins.Search.String
{
    public class SearchConfigurationAttribute : DynamicDialogSectionAttribute
    {
        public SearchConfigurationAttribute(string name)
            : base(name)
	    {
            SingleInstance = true;
	    }

        public bool SingleInstance { get; set; }
    }
}
