using Zalvetor.Physical.Chains.Domain;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
	/// <summary>
	/// One row of the post-processing plugins page: the plugin, whether it runs after a chain
	/// (saved), and whether the row is selected for removal (not saved). A plugin added to the list
	/// runs until it is turned off, as in the saved settings.
	/// </summary>
	public class PostChainPluginViewModel : BaseViewModel
	{
		private bool _isEnabled = true;
		private bool _isSelected;

		public PluginDefinition Plugin { get; set; }

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (_isEnabled == value) return;
				_isEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected == value) return;
				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}
	}
}
