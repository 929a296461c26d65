/*
 * Adds nothing to AnalyticsActivityOther except a constructor setting Type to WhatsApp.
 */
using System;
using System.Xml.Serialization;
using Utils;

namespace Data.Analytics
{
	public class AnalyticsActivityWhatsApp : AnalyticsActivityOther
	{
		public AnalyticsActivityWhatsApp()
		{
			Type = ActivityType.WhatsApp;
		}
	}
}
