/*
 * Holds a table's name and a row count that may be set from several threads, raising a change
 * notification only when the count actually changes.
 */
using System.ComponentModel;

namespace WPFComponents.DatabaseView
{
	public class TableInfo : INotifyPropertyChanged
	{
		private long _rows;
		public event PropertyChangedEventHandler PropertyChanged;

		public TableInfo(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public long Rows
		{
			get
			{
				lock(this)
				return _rows;
			}
			set
			{
				var changed = false;
				lock (this)
				{
					if (_rows != value)
					{
						_rows = value;
						changed = true;
					}
				}

				// The event is raised after the lock is released, so handlers run without holding
				// it.
				if (changed) OnPropertyChanged("Rows");
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
