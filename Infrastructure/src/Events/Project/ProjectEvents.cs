/*
 * Five Prism events for a project's lifecycle (created, loaded, active changed, closing, closed),
 * all sharing one payload that carries its ProjectState.
 */
using Microsoft.Practices.Prism.Events;
using Data;

namespace Infrastructure.Events.Project
{
	public class ActiveProjectChangedEvent : CompositePresentationEvent<ProjectEventArgs> { }
	public class ProjectClosedEvent : CompositePresentationEvent<ProjectEventArgs> { }
	public class ProjectClosingEvent : CompositePresentationEvent<ProjectEventArgs> { }
	public class ProjectCreatedEvent : CompositePresentationEvent<ProjectEventArgs> { }
	public class ProjectLoadedEvent : CompositePresentationEvent<ProjectEventArgs> { }

	/// <summary>
	/// ProjectState is set once in the constructor, since its setter is private.
	/// </summary>
	public class ProjectEventArgs : System.EventArgs
	{
		public ProjectState ProjectState { get; private set; }

		public ProjectEventArgs(ProjectState projectState)
		{
			this.ProjectState = projectState;
		}
	}
}
