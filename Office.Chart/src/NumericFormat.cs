using System.ComponentModel;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Chart
{
	/// <summary>
	/// Represents the formatting that is applied to a number value.
	/// </summary>
	public class NumericFormat : IOfficeXmlSerializable, INotifyPropertyChanged
	{
		#region Fields

		Format format;
		bool sourceLinked;

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (var c = context.Read("numFmt"))
			{
				// Both formatCode and sourceLinked are read as required attributes of numFmt.
				Format = Format.Parse(c.GetString("formatCode"));
				SourceLinked = c.GetBoolean("sourceLinked");
				c.WarnIf("crtExt");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (var c = context.Write("numFmt"))
			{
				// Format must be set before writing, since its Code is read without a null check.
				c.SetString("formatCode", Format.Code);
				c.SetBoolean("sourceLinked", SourceLinked);
				c.WarnIf("crtExt");
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the number format.
		/// </summary>
		public Format Format
		{
			get { return format; }
			set
			{
				format = value;
				notifyPropertyChanged("Format");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the format is linked to the source data.
		/// </summary>
		public bool SourceLinked
		{
			get { return sourceLinked; }
			set
			{
				sourceLinked = value;
				notifyPropertyChanged("SourceLinked");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void notifyPropertyChanged(string propertyName)
		{
			var eventHandler = PropertyChanged;
			if (eventHandler != null)
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
