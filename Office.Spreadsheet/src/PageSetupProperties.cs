/*
 * Stores two page-setup flags, reads and writes them as attributes of a pageSetUpPr element, and
 * raises PropertyChanged whenever either flag is set through its property.
 */
using System.ComponentModel;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	public class PageSetupProperties : IOfficeXmlSerializable, INotifyPropertyChanged
	{
		bool _autoPageBreaks = true;
		bool _fitToPage = false;
		#region StandardIO and Events
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("pageSetUpPr"))
			{
				// Fields are assigned directly, so loading raises no PropertyChanged; absent
				// attributes fall back to the same defaults as the field initializers.
				_autoPageBreaks = c.GetOptionalBoolean("autoPageBreaks", true);
				_fitToPage = c.GetOptionalBoolean("fitToPage", false);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("pageSetUpPr"))
			{
				c.SetOptionalBoolean("autoPageBreaks", _autoPageBreaks, true);
				c.SetOptionalBoolean("fitToPage", _fitToPage, false);
			}
		}

		public bool AutoPageBreaks
		{
			get
			{
				return _autoPageBreaks;
			}
			set
			{
				_autoPageBreaks = value;
				notifyPropertyChanged("AutoPageBreaks");
			}
		}

		public bool FitToPage
		{
			get
			{
				return _fitToPage;
			}
			set
			{
				_fitToPage = value;
				notifyPropertyChanged("FitToPage");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void notifyPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local keeps the null check and the call on the same
			// handler if a subscriber detaches between them.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
