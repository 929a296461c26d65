/*
 * Activity subclass of AnalyticsActivityOther whose constructor tags new instances as
 * BlackBerryMessenger.
 */
using System;
using System.Xml.Serialization;
using Utils;

namespace Data.Analytics
{
	public class AnalyticsActivityBlackBerryMessenger : AnalyticsActivityOther
	{
		public AnalyticsActivityBlackBerryMessenger()
		{
			Type = ActivityType.BlackBerryMessenger;
		}
	}
}
