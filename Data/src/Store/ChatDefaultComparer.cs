/*
 * Orders Chat items ascending by StartTime, with no negation, so smaller StartTime values come
 * first.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
	public class ChatDefaultComparer : IComparer<Models.Chat>
	{
		#region IComparer<Chat> Members

		public int Compare(Models.Chat x, Models.Chat y)
		{
			return x.StartTime.CompareTo(y.StartTime);
		}
		#endregion
	}
}
