/*
 * Holds the protection settings of one worksheet and moves them to and from a "sheetProtection"
 * XML element, raising PropertyChanged whenever a public property is assigned. ReadXml fills each
 * value from an optional attribute, using a fixed default when the attribute is absent. Most
 * values go through the property setters, so reading raises one notification per property;
 * password, sort and autoFilter are stored straight into fields and raise none. WriteXml passes
 * each attribute the same default that ReadXml uses, so the two stay paired attribute by
 * attribute.
 */
using Office.Core.Serialization;
using System.ComponentModel;

namespace Office.Spreadsheet {
	public class SheetProtection : IOfficeXmlSerializable, INotifyPropertyChanged {
		#region "Private variables"
		private string _password;
		private bool _sheet;
		private bool _objects;
		private bool _scenarios;
		/// <summary>
		/// The format, insert, delete, sort, autoFilter and pivotTables flags start true and the
		/// others false, matching the defaults in ReadXml and WriteXml, so a new instance holds the
		/// same values as one read from an element with no attributes.
		/// </summary>
		private bool _formatCells = true;
		private bool _formatColumns = true;
		private bool _formatRows = true;
		private bool _insertColumns = true;
		private bool _insertRows = true;
		private bool _insertHyperlinks = true;
		private bool _deleteColumns = true;
		private bool _deleteRows = true;
		private bool _selectLockedCells;
		private bool _sort = true;
		private bool _autoFilter = true;
		private bool _pivotTables = true;
		private bool _selectUnlockedCells;
		#endregion

		#region "Public interface"
		/// <summary>
		/// Nothing to do here; the field initializers above supply every starting value.
		/// </summary>
		public	SheetProtection() {
		}

		public string Password {
			get { return _password; }
			// Each setter raises PropertyChanged on every assignment, even when the new value
			// equals the old one.
			set {
				_password = value;
				notifyPropertyChanged("Password");
			}
		}

		public bool Sheet {
			get { return _sheet; }
			set {
				_sheet = value;
				notifyPropertyChanged("Sheet");
			}
		}

		public bool Objects {
			get { return _objects; }
			set {
				_objects = value;
				notifyPropertyChanged("Objects");
			}
		}

		public bool Scenarios {
			get { return _scenarios; }
			set {
				_scenarios = value;
				notifyPropertyChanged("Scenarios");
			}
		}

		public bool FormatCells {
			get { return _formatCells; }
			set {
				_formatCells = value;
				notifyPropertyChanged("FormatCells");
			}
		}

		public bool FormatColumns {
			get { return _formatColumns; }
			set {
				_formatColumns = value;
				notifyPropertyChanged("FormatColumns");
			}
		}

		public bool FormatRows {
			get { return _formatRows; }
			set {
				_formatRows = value;
				notifyPropertyChanged("FormatRows");
			}
		}

		public bool InsertColumns {
			get { return _insertColumns; }
			set {
				_insertColumns = value;
				notifyPropertyChanged("InsertColumns");
			}
		}

		public bool InsertRows {
			get { return _insertRows; }
			set {
				_insertRows = value;
				notifyPropertyChanged("InsertRows");
			}
		}

		public bool InsertHyperlinks {
			get { return _insertHyperlinks; }
			set {
				_insertHyperlinks = value;
				notifyPropertyChanged("InsertHyperlinks");
			}
		}

		public bool DeleteColumns {
			get { return _deleteColumns; }
			set {
				_deleteColumns = value;
				notifyPropertyChanged("DeleteColumns");
			}
		}

		public bool DeleteRows {
			get { return _deleteRows; }
			set {
				_deleteRows = value;
				notifyPropertyChanged("DeleteRows");
			}
		}

		public bool SelectLockedCells {
			get { return _selectLockedCells; }
			set {
				_selectLockedCells = value;
				notifyPropertyChanged("SelectLockedCells");
			}
		}

		public bool PivotTables {
			get { return _pivotTables; }
			set {
				_pivotTables = value;
				notifyPropertyChanged("PivotTables");
			}
		}

		public bool SelectUnlockedCells {
			get { return _selectUnlockedCells; }
			set {
				_selectUnlockedCells = value;
				notifyPropertyChanged("SelectUnlockedCells");
			}
		}
		#endregion

		#region "IOfficeXmlSerializable Members"
		void IOfficeXmlSerializable.ReadXml(ReadContext context) {
			// The using block disposes the element's read context once the last attribute has been
			// read.
			using(ReadContext xctx = context.Read("sheetProtection")) {
				// Assigned to the field rather than the property, so loading a password raises no
				// PropertyChanged event.
				_password = xctx.GetOptionalString("password");

				// These go through the setters, so each assignment notifies listeners during
				// loading.
				Sheet = xctx.GetOptionalBoolean("sheet", false);
				Objects = xctx.GetOptionalBoolean("objects", false);
				Scenarios = xctx.GetOptionalBoolean("scenarios", false);

				FormatCells = xctx.GetOptionalBoolean("formatCells", true);
				FormatColumns = xctx.GetOptionalBoolean("formatColumns", true);
				FormatRows = xctx.GetOptionalBoolean("formatRows", true);

				InsertColumns = xctx.GetOptionalBoolean("insertColumns", true);
				InsertRows = xctx.GetOptionalBoolean("insertRows", true);
				InsertHyperlinks = xctx.GetOptionalBoolean("insertHyperlinks", true);

				DeleteColumns = xctx.GetOptionalBoolean("deleteColumns", true);
				DeleteRows = xctx.GetOptionalBoolean("deleteRows", true);

				SelectLockedCells = xctx.GetOptionalBoolean("selectLockedCells", false);

				// Sort and autoFilter have no public property; they are read into fields directly
				// and carried unchanged to WriteXml.
				_sort = xctx.GetOptionalBoolean("sort", true);
				_autoFilter = xctx.GetOptionalBoolean("autoFilter", true);
				PivotTables = xctx.GetOptionalBoolean("pivotTables", true);

				SelectUnlockedCells = xctx.GetOptionalBoolean("selectUnlockedCells", false);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context) {
			// The using block disposes the element's write context after the last attribute is
			// written.
			using (WriteContext xctx = context.Write("sheetProtection")) {
				xctx.SetOptionalString("password", _password);

				// The third argument is the same default that ReadXml uses for this attribute, so
				// the read and write sides agree.
				xctx.SetOptionalBoolean("sheet", Sheet, false);
				xctx.SetOptionalBoolean("objects", Objects, false);
				xctx.SetOptionalBoolean("scenarios", Scenarios, false);

				xctx.SetOptionalBoolean("formatCells", FormatCells, true);
				xctx.SetOptionalBoolean("formatColumns", FormatColumns, true);
				xctx.SetOptionalBoolean("formatRows", FormatRows, true);

				xctx.SetOptionalBoolean("insertColumns", InsertColumns, true);
				xctx.SetOptionalBoolean("insertRows", InsertRows, true);
				xctx.SetOptionalBoolean("insertHyperlinks", InsertHyperlinks, true);

				xctx.SetOptionalBoolean("deleteColumns", DeleteColumns, true);
				xctx.SetOptionalBoolean("deleteRows", DeleteRows, true);

				xctx.SetOptionalBoolean("selectLockedCells", SelectLockedCells, false);

				// Writes the fields read earlier, so these two values round-trip even though
				// callers cannot change them.
				xctx.SetOptionalBoolean("sort", _sort, true);
				xctx.SetOptionalBoolean("autoFilter", _autoFilter, true);
				xctx.SetOptionalBoolean("pivotTables", PivotTables, true);

				xctx.SetOptionalBoolean("selectUnlockedCells", SelectUnlockedCells, false);
			}
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private void notifyPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local means a handler removed after the null check cannot
			// leave a null to invoke.
			System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				// Listeners receive the property name as a string literal, so renaming a property
				// also means updating the string passed from its setter.
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
