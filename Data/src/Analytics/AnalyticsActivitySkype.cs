/*
 * Activity subclass of AnalyticsActivityOther whose constructor sets Type to Skype.
 */
using System;
using System.Xml.Serialization;
using Utils;

namespace Data.Analytics
{
	public class AnalyticsActivitySkype : AnalyticsActivityOther
	{
		public AnalyticsActivitySkype()
		{
			Type = ActivityType.Skype;
		}
	}
}
