/*
 * Turns a date and time pair into report output by delegating to other writers through the
 * repository. When both strings are present, they become a vertical stack of two strings. When
 * only one is present, it becomes a single string element. A blank pair, or a delegate that
 * produces nothing, yields null.
 */
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class TwoLinesTimeStampElementWriter : ElementWriter<TwoLinesTimeStampElement>
    {
		public override ReportPdfElement Get(TwoLinesTimeStampElement element, Repo repo, float parentWidth)
		{
			if (element == null) 
				return null;
			ReportPdfElement wordElement = null;
			if (!string.IsNullOrWhiteSpace(element.DateString) && !string.IsNullOrWhiteSpace(element.TimeString))
			{
				// Both lines share the element's colour, and the vertical orientation puts the
				// time under the date.
				var stack = new Stack(new[] { new StringElement(element.DateString, element.Color), new StringElement(element.TimeString, element.Color) })
				{
					Orientation = Stack.OrientationType.Vertical
				};
				// The cast makes the repository use the writer registered for the stack's runtime
				// type.
				wordElement = repo.Get((Elements.IElement)stack, parentWidth);
			}
			else
			{
				// The date is preferred; the time is used only when the date is blank.
				var anyString = !string.IsNullOrWhiteSpace(element.DateString) ? element.DateString : element.TimeString;
				if (string.IsNullOrWhiteSpace(anyString)) 
					return null;
				var stringElement = new StringElement(anyString, element.Color);
				wordElement = repo.Get(stringElement, parentWidth);

			}
			// A result that exists but holds no PDF element is also turned into null, so callers
			// only need to check for null.
			if (wordElement == null)
				return null;
			if (wordElement.Element == null)
				return null;
	        return wordElement;
		}
    }
}
