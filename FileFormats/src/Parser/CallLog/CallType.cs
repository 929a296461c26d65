/*
 * Classifies a logged call as outgoing (0), incoming (1) or missed (2).
 */
namespace Parser.CallLog
{
	public enum CallType
	{
		Outgoing, Incoming, Missed
	}
}
