/*
 * The named top of a command tree. EndInit refuses an empty Name before running the usual
 * end-of-initialization sort, and IsActive notifies only on a real change. CommandGroupModel
 * refuses this type as a child.
 */
using System;
using System.ComponentModel;
using System.Windows.Markup;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
  [RuntimeNameProperty("Name")]
  public class CommandTreeRootModel : CommandGroupModel, ISupportInitialize
  {
    private bool _isActive;
    public string Name
    {
      get;
      set;
    }
    public override void EndInit()
    {
      if (string.IsNullOrEmpty(Name))
        throw new Exception("The Name property must be set to a non-empty string.");
      base.EndInit();
    }
		public bool IsActive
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
  }
}
