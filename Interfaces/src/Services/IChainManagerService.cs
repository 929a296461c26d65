namespace Interfaces.Services
{
    /// <summary>
    /// The chain manager, where chains are composed and run on extractions: its window, and
    /// whether it is running a chain now (no project is opened meanwhile).
    /// </summary>
    public interface IChainManagerService
    {
        bool IsRunning { get; }

        void ShowChainManagerWindow();
    }
}
