namespace WPFComponents.DecodingTool.UI.ViewModels.Persistency
{
  using Common;

  /// <summary>
  /// Has no members; all behavior comes from the base view model.
  /// </summary>
  public class SaveDecodingViewModel : ViewModelBase
  {
  }
}
