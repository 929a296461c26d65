/*
 * Implements IPresentationSessionService by passing the project state to
 * SaveSessionCommand.SaveSession.
 */
using Data;
using Interfaces.Services;

namespace WPFComponents.Services.Session
{
    public class PresentationSessionService : IPresentationSessionService
    {      
        public void SaveSession(ProjectState projectState)
        {
            Workspace.Command.SaveSessionCommand.SaveSession(projectState);
        }
    }
}
