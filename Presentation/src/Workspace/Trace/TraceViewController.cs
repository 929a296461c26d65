/*
 * Thin controller that passes trace messages with their level, and visibility toggles, straight on
 * to its view content, adding no logic of its own.
 */
using Presentation.Core;
using Presentation.Tasks.SDEvents;
using Infrastructure;
using System.Windows;
using Infrastructure.Events;
using Services.Trace;

namespace Presentation.Workspace.Trace
{
	public class TraceViewController : AbstractController<TraceViewContent>
	{
		public void AddTraceMessage(TraceLevel traceLevel, string message)
		{
			ViewContent.AddTraceMessage(traceLevel, message);
		}

		public void AlterVisibility()
		{
			ViewContent.AlterVisibility();
		}
	}
}
