/*
 * FilePath is set through a change-notifying property, and Load hands that path to the package
 * model's asynchronous load, returning its task for the caller to await.
 */
namespace WPFComponents.DecodingTool.UI.ViewModels.Persistency
{
  using System.ComponentModel;
  using System.Threading.Tasks;
  using Common;
  using DecodingTool.Logic.Decoding.Models;

  /// <summary>
  /// Loads the decoding file at FilePath onto the open database.
  /// </summary>
  [Description("DoNotDisplay")]
  public class LoadDecodingViewModel : ViewModelBase
  {
    private readonly IDecodingPackageModel _model;
    private string _filePath;

    public LoadDecodingViewModel(IDecodingPackageModel model)
    {
      _model = model;
    }

    public string FilePath
    {
      get { return _filePath; }
      set
      {
        // Assigning the same path raises no notification.
        if (value == _filePath) return;
        _filePath = value;
        RaisePropertyChanged(() => FilePath);
      }
    }

    public Task Load()
    {
      return _model.LoadDecodingPackageAsync(FilePath);
    }
  }
}
