/*
 * Keeps a static list of dirty projects matched by Guid, and since the list is private and
 * AddDirtyProject skips known Guids, each Guid appears at most once. Adding and removing only
 * touch the list, while CheckProject, for a listed project, asks the user whether to save, saves
 * through the presentation session service on Yes, and then drops the project from the list.
 */
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Interfaces.Services;
using Services.Messages;
using Common.Resources;

namespace Logic.Sessions
{
    public static class SessionService
    {
        private static readonly List<ProjectState> Projects = new List<ProjectState>();

        #region Projects Management

        public static void CheckProject(ProjectState projectState)
        {
            if (Projects.Any(p => p.Guid == projectState.Guid))
            {
                var response =
                    (MessageResponse)MessageService.Show(ResourceService.GetString("SessionServiceProjectClosing", projectState.Name), ResourceService.GetString("GlobalWarning"), MessageInput.YesNo, MessageType.Warning);
                if (response == MessageResponse.Yes)
                    ServiceManager.Get<IPresentationSessionService>().SaveSession(projectState);
                // Runs on Yes or No, so the project leaves the list even when it was not saved.
                RemoveDirtyProject(projectState);
            }
        }

        public static void AddDirtyProject(ProjectState projectState)
        {
            if (!Projects.Any(p => p.Guid == projectState.Guid))
                Projects.Add(projectState);
        }

        public static void RemoveDirtyProject(ProjectState projectState)
        {
            if (Projects.Any(p => p.Guid == projectState.Guid))
                Projects.RemoveAll(p => p.Guid == projectState.Guid);
        }
        #endregion
    }
}
