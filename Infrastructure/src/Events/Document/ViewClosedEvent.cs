/*
 * Prism event raised when a view closes, carrying an untyped object payload.
 */
using Microsoft.Practices.Prism.Events;

namespace Infrastructure.Events.Document
{
	public class ViewClosedEvent : CompositePresentationEvent<object>
	{
	}
}
