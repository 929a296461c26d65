namespace WPFComponents.DecodingTool.UI.ViewModels.Persistency
{
  using System.Threading.Tasks;
  using Common;
  using DecodingTool.Logic.Decoding.Models;

  /// <summary>
  /// Saves the decoding of the open database to the decoding file at FilePath.
  /// </summary>
  public class SaveDecodingViewModel : ViewModelBase
  {
    private readonly IDecodingPackageModel _model;
    private string _filePath;

    public SaveDecodingViewModel(IDecodingPackageModel model)
    {
      _model = model;
    }

    public string FilePath
    {
      get { return _filePath; }
      set
      {
        if (value == _filePath) return;
        _filePath = value;
        RaisePropertyChanged(() => FilePath);
      }
    }

    public Task Save()
    {
      return _model.SaveDecodingFileAsync(FilePath);
    }
  }
}
