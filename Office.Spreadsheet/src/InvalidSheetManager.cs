/*
 * Keeps one validity flag per Add call; GetValidIndex(i) counts the true flags before i, so [true,
 * false, true] gives 1 for 2.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
internal class InvalidSheetManager
{
	List<bool> valids = new List<bool>();
	public void Add(bool b)
	{
		valids.Add(b);
	}

	public int GetValidIndex(int i)
	{
		int rval = 0;

		for (int j = 0; j < i; j++)
			if (valids[j])
				rval++;

		return rval;
	}

}
}
