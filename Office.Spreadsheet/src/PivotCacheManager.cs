using System;
using System.Collections.Generic;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Class that helps keep track of existing pivot tables.
	/// </summary>
	internal class PivotCacheManager : Dictionary<object, Uri>
	{
		int _id = 1;

		/// <summary>
		/// Returns 1 on the first call, then 2, 3 and so on.
		/// </summary>
		public int GetNextId()
		{
			return _id++;
		}
	}

}
