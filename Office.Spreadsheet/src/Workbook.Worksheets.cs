/*
 * Abstract base for a workbook sheet that keeps the sheet's name and visibility in step with its
 * owning workbook. Each setter checks the other sheets first, then updates the field, calls
 * SetDirty on the workbook's document, and raises PropertyChanged. Subclasses supply reading and
 * writing through ReadXmlCore and WriteXmlCore, which the explicit IOfficeXmlSerializable members
 * forward to, along with their package URI prefix, content type and relationship type.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Office.Core;
using Office.Core.Serialization;
using Office.Spreadsheet.Collections;

namespace Office.Spreadsheet
{
	public abstract class Sheet : IOfficeXmlSerializable, INotifyPropertyChanged
	{
		private string _name;

		private readonly Workbook _workbook;

		internal bool _isVisible = true;

		internal Sheet(Workbook wb, SheetInfo info)
		{
			_workbook = wb;
			_name = info.Name;
			info.CopyTo(this);
		}

		#region Properties

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				// Hiding throws NotSupportedException unless some other sheet is still visible, so
				// the workbook can never be left with every sheet hidden.
				if (!value)
				{
					bool otherVisibleSheet = false;
					foreach (var sheet in _workbook.Sheets)
					{
						if (sheet.IsVisible && sheet != this)
						{
							otherVisibleSheet = true;
							break;
						}
					}
					if (!otherVisibleSheet)
					{
						throw new NotSupportedException();
					}
				}
				_isVisible = value;
				if (_workbook != null)
				{
					_workbook.Document.SetDirty();
				}
				// A hidden active sheet hands activation to the next visible sheet, or failing
				// that the previous one. With sheets A, B and C and B active, hiding B activates
				// C; if C is already hidden, A is activated instead.
				if (!_isVisible && _workbook.View.ActiveSheet == this)
				{
					// If this sheet is the active sheet make some other sheet active
					var index = _workbook.Sheets.IndexOf(this);
					bool found = false;
					for (int i = index + 1; i < _workbook.Sheets.Count; i++)
					{
						if (_workbook.Sheets[i].IsVisible)
						{
							_workbook.View.ActiveSheet = _workbook.Sheets[i];
							found = true;
							break;
						}
					}
					if (!found)
					{
						for (int i = index - 1; i >= 0; i--)
						{
							if (_workbook.Sheets[i].IsVisible)
							{
								_workbook.View.ActiveSheet = _workbook.Sheets[i];
								found = true;
								break;
							}
						}
					}
				}
				NotifyPropertyChanged("IsVisible");
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (value == null)
				{
					throw new NullReferenceException();
				}
				foreach (var sheet in Workbook.Sheets)
				{
					if (sheet != this)
					{
						// The comparison ignores case, so "Data" clashes with another sheet's
						// "DATA". The sheet being renamed is skipped, which lets it change only
						// its own casing.
						if (String.Compare(sheet.Name, value, true) == 0)
						{
							throw new ArgumentException("value");
						}
					}
				}
				_name = value;
				if (_workbook != null)
				{
					_workbook.Document.SetDirty();
				}

				NotifyPropertyChanged("Name");
			}
		}

		internal string SafeName
		{
			// The internal prefix is added before quoting, so it ends up inside the quotes.
			get { return GetSafeName(Workbook.InternalPrefix + Name); }
		}

		internal static string GetSafeName(string name)
		{
			// Any non-letter, such as a digit or space, forces quoting, and embedded apostrophes
			// are doubled; "Q1 Sales" becomes 'Q1 Sales'.
			if (!name.All(c => char.IsLetter(c)))
			{
				return "'" + name.Replace("'", "''") + "'";
			}
			return name;
		}

		public Workbook Workbook
		{
			get { return _workbook; }
		}

		#endregion

		#region INotifyPropertyChanged

		internal void NotifyPropertyChanged(string propertyName)
		{
			invokePropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void invokePropertyChanged(PropertyChangedEventArgs e)
		{
			// Copying the handler to a local keeps an unsubscribe between the null check and the
			// call from causing a null invocation.
			var h = PropertyChanged;
			if (h != null)
			{
				h(this, e);
			}
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		#endregion

		internal abstract IEnumerable<CustomSheetView> GetCustomSheetViews();

		#region Serialization

		internal abstract string UriPrefix { get; }

		internal abstract string ContentType { get; }

		internal abstract string RelationshipType { get; }

		#endregion

		#region IOfficeXmlSerializable Members

		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		#endregion
	}
}
