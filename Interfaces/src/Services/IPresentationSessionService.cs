using Data;

namespace Interfaces.Services
{
    /// <summary>
    /// Saves a project's session through the UI, which asks where to save it.
    /// </summary>
    public interface IPresentationSessionService
    {
        void SaveSession(ProjectState projectState);
    }
}
