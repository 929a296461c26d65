/*
 * Holds the database source passed to its constructor and exposes no properties or commands.
 */
namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
  using System.ComponentModel;

  using DecodingTool.Logic.DataSource;

  using Common;

  [Description("DoNotDisplay")]
  public class ModelingViewModel : ViewModelBase
  {
    private readonly IDatabaseDataSource _model;

    public ModelingViewModel(IDatabaseDataSource model)
    {
      _model = model;
    }
  }
}
