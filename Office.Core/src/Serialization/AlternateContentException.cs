/*
 * Parameterless exception type derived from ApplicationException, carrying no message or data.
 */
using System;

namespace Office.Core.Serialization
{
	public class AlternateContentException : ApplicationException
	{
		public AlternateContentException()
		{
		}

	}
}
