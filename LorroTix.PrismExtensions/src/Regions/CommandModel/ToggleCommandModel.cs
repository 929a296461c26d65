/*
 * A command model with a three-state active flag and a group name, both raising change
 * notifications. ReevaluateIsActiveState asks an optional delegate whether to flip the flag.
 */
namespace LorroTix.PrismExtensions.Regions.CommandModel
{
  public class ToggleCommandModel : CommandModel
  {
    private bool? _isActive;
    private string _groupName;
    public bool? IsActive
    {
      get { return _isActive; }
      set
      {
        if (_isActive != value)
        {
          _isActive = value;
          RaisePropertyChanged("IsActive");
        }
      }
    }
    public string GroupName
    {
      get { return _groupName; }
      set
      {
        if (_groupName != value)
        {
          _groupName = value;
          RaisePropertyChanged("GroupName");
        }
      }
    }
    public ChangeActiveStateHandler ChangeActiveStateDelegate
    {
      get; set;
    }
    public object ChangeActiveStateParameter
    {
      get; set;
    }
    /// <summary>
    /// The delegate gets the parameter and the proposed flipped state, and IsActive is set to that
    /// state only if the delegate returns true. Example: true proposes false and becomes false on
    /// approval; null proposes null and stays null, so no notification is raised.
    /// </summary>
    public void ReevaluateIsActiveState()
    {
      if (ChangeActiveStateDelegate != null)
      {
        if (ChangeActiveStateDelegate(ChangeActiveStateParameter, _isActive != null ? (bool?)!_isActive.Value : null))
          IsActive = _isActive != null ? (bool?)!_isActive.Value : null;
      }
    }
  }
}
