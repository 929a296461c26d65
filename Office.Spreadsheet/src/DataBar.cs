/*
 * Models a data-bar conditional format and serializes it as a dataBar element: length and
 * showValue attributes, then two value-object children, then a color. ReadXml assigns through the
 * property setters, so a minLength or maxLength outside 0 to 100 in the file throws just as a
 * direct assignment would. Clone gives the copy its own pair of value objects.
 */
using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet {
	class DataBar : IOfficeXmlSerializable {
		void IOfficeXmlSerializable.ReadXml(ReadContext context) { using(var c = context.Read("dataBar")) {
			MinimumLength = c.GetOptionalInteger("minLength", 10);
			MaximumLength = c.GetOptionalInteger("maxLength", 90);
			ShowValue = c.GetOptionalBoolean("showValue", true);
			// The two value objects are read by position: the first child becomes ValueObject1 and
			// the second ValueObject2, so their order in the file matters.
			ValueObject1 = c.ReadElement<ConditionalFormatValueObject>();
			ValueObject2 = c.ReadElement<ConditionalFormatValueObject>();
			Color = SpreadsheetColor.ReadColor("color", c);
		} }

		void IOfficeXmlSerializable.WriteXml(WriteContext context) { using(var c = context.Write("dataBar")) {
			c.SetOptionalInteger("minLength", MinimumLength, 10);
			c.SetOptionalInteger("maxLength", MaximumLength, 90);
			c.SetOptionalBoolean("showValue", ShowValue, true);
			c.WriteElement(ValueObject1);
			c.WriteElement(ValueObject2);
			Color.WriteXmlAs("color", c);
		} }

		public ConditionalFormatValueObject ValueObject1 { get { return _valueObject1; } private set { _valueObject1 = value; } }
		/// <summary>
		/// For bars built in code, these default to a min-type and a max-type value object, each
		/// with the text 0.
		/// </summary>
		ConditionalFormatValueObject _valueObject1 = new ConditionalFormatValueObject(CfvoType.min, "0");
		public ConditionalFormatValueObject ValueObject2 { get { return _valueObject2; } private set { _valueObject2 = value; } }
		ConditionalFormatValueObject _valueObject2 = new ConditionalFormatValueObject(CfvoType.max, "0");
		public SpreadsheetColor Color { get; set; }
		public int MinimumLength {
			get { return _minimumLength; }
			set {
				// Both ends are inclusive: 0 and 100 are accepted, while -1 or 101 throws.
				if(value < 0 || value > 100)
					throw new ArgumentException("value");
				_minimumLength = value;
			}
		}
		int _minimumLength = 10;
		public int MaximumLength {
			get { return maximumLength; }
			set {
				if(value < 0 || value > 100)
					throw new ArgumentException("value");
				maximumLength = value;
			}
		}
		int maximumLength = 90;
		public bool ShowValue { get { return _showValue; } set { _showValue = value; } }
		bool _showValue = true;

		internal DataBar Clone() {
			var result = (DataBar)MemberwiseClone();
			result.ValueObject1 = ValueObject1.Clone();
			result.ValueObject2 = ValueObject2.Clone();
			return result;
		}
	}
}
