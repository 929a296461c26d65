/*
 * Abstract base for line dash settings. Its explicit serializer methods forward to the internal
 * abstract core methods, and the static ReadDash picks a concrete type from the current element's
 * local name.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public abstract class LineDashProperties : IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		internal abstract void ReadXmlCore(ReadContext context);
		internal abstract void WriteXmlCore(WriteContext context);
		#endregion
		#region Global Reader Methods

		public static LineDashProperties ReadDash(ReadContext context)
		{
			PresetLineDashProperties presetLineDashProperties;

			switch (context.ReaderLocalName)
			{
				case "prstDash":
					// prstDash is built directly and read through its internal ReadXmlCore, while
					// custDash goes through the generic ReadElement.
					presetLineDashProperties = new PresetLineDashProperties();
					presetLineDashProperties.ReadXmlCore(context);
					return presetLineDashProperties;
				case "custDash":
					return context.ReadElement<CustomDashProperties>();
				default:
					// Any other local name yields null, and this method reads nothing.
					return null;
			}
		}
		#endregion
	}
}
