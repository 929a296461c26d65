/*
 * Empty view model: it holds no state and its constructor does nothing.
 */
namespace Common.MapLibrary.ViewModels.OfflineMaps
{
    public class OfflineMapsDownloadInstructionsViewModel
    {
        #region [  Ctors  ]
        public OfflineMapsDownloadInstructionsViewModel()
        {
        }
        #endregion
    }
}
