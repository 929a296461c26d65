/*
 * Clause token with an empty code whose Apply always throws NotSupportedException, so
 * FormatClause.Create fails on it.
 */
using System;

namespace Office.Core.Formatting
{
	internal class TotalHoursToken : ClauseFormatToken
	{
		public TotalHoursToken()
		{
		}
		
		internal override void Apply(FormatClause result)
		{
			throw new NotSupportedException();
		}

		
		internal override string Code
		{
			get { return ""; }
		}
	}
}
