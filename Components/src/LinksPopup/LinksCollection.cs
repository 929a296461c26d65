/*
 * A list of Link items built on ObservableList, adding only a parameterless constructor.
 */
using Utils.Collections;

namespace Components.LinksPopup
{
	public class LinksCollection :  ObservableList<Link>
	{
		public LinksCollection()
		{
		}
	}
}
