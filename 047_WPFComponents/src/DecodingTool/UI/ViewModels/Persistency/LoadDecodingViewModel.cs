namespace WPFComponents.DecodingTool.UI.ViewModels.Persistency
{
  using System.ComponentModel;

  using Common;
  

  [Description("DoNotDisplay")]
  public class LoadDecodingViewModel : ViewModelBase
  {
  }
}
