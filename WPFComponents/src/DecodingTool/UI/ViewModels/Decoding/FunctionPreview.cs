/*
 * Builds previews of decoding functions applied to a single value. FunctionPreviewViewModel runs
 * its function once when it is constructed and exposes the function's name, its first named
 * parameter and the result. FunctionsPreviewViewModel creates one preview per function and skips,
 * with a trace line, any whose construction throws. FunctionsPreviewConfirmation carries the
 * functions and the value for an interaction request.
 */
namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;

  using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
  using Microsoft.Practices.Prism.ViewModel;

  using Common;

  using DecodingTool.Logic.Decoding.Expressions;

  public class FunctionPreviewViewModel : NotificationObject
  {
    private readonly DecodingFunction _decodingFunction;
    private readonly string _rawValue;
    private readonly string _previewValue;

    public FunctionPreviewViewModel(DecodingFunction decodingFunction, string rawValue)
    {
      _decodingFunction = decodingFunction;
      _rawValue = rawValue;
      // The function is evaluated once here, so PreviewValue never changes later; an exception
      // from Evaluate propagates to the caller.
      _previewValue = decodingFunction.Evaluate(rawValue);
    }

    public DecodingFunction DecodingFunction
    {
      get { return _decodingFunction; }
    }

    public string Name
    {
      get { return _decodingFunction.Descriptor.DisplayName; }
    }

    public object Parameter
    {
      // This is evaluated on every read, and First throws if the function has no named parameters.
      get { return _decodingFunction.NamedParameters.First().Evaluate(); }
    }

    public object RawValue
    {
      get { return _rawValue; }
    }

    public string PreviewValue
    {
      get { return _previewValue; }
    }
  }

  public class FunctionsPreviewConfirmation : Confirmation
  {
    public IEnumerable<DecodingFunction> PreviewFunctions { get; set; }
    public string PreviewValue { get; set; }
  }

  public class FunctionsPreviewViewModel : ViewModelBase
  {
    public FunctionsPreviewViewModel(IEnumerable<DecodingFunction> decodingFunctions, string previewValue)
    {
      var functions = new List<FunctionPreviewViewModel>();

      foreach (var function in decodingFunctions)
      {
        try
        {
          var preview = new FunctionPreviewViewModel(function, previewValue);

          functions.Add(preview);
        }
        catch (Exception)
        {
          // A failed function is left out, so PreviewFunctions can hold fewer entries than were
          // passed in.
          Trace.WriteLine(
            string.Format(
              "Failed to create preview function {0} for value {1}.", 
              function.Descriptor.DisplayName, 
              previewValue));
        }
      }

      PreviewFunctions = functions;
    }

    public IEnumerable<FunctionPreviewViewModel> PreviewFunctions { get; private set; }
    /// <summary>
    /// Setting this raises no change notification.
    /// </summary>
    public FunctionPreviewViewModel SelectedPreviewFunction { get; set; }
  }
}
