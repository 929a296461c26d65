/*
 * Closes all isolated storage through IsolatedStorageService.CloseAll, in one stateless call.
 */
using Services.IsolatedStorage;

namespace Logic.Services.Cleanup
{
    public class CleanupService
    {
        public void CleanupOnApplicationClose()
        {
            IsolatedStorageService.CloseAll();
        }
    }
}
