/*
 * Holds a preset text-warp shape type and its adjust-value guides, and reads or writes them as a
 * prstTxWarp element, with prst as an attribute and the guides under an optional avLst list.
 */
using System.Collections.ObjectModel;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class PresetTextShape : IOfficeXmlSerializable
	{
		TextShapeType _prst;
		public TextShapeType PresetShapeType { get { return _prst; } set { _prst = value; } }

		ObservableCollection<GeometryGuide> avLst;
		/// <summary>
		/// The getter never returns null: it creates an empty collection whenever ReadXml or the
		/// setter left the field null.
		/// </summary>
		public ObservableCollection<GeometryGuide> AdjustValueList {
			get {
				if (avLst == null)
					avLst = new ObservableCollection<GeometryGuide> ();
				return avLst;
			}
			set { avLst = value; }
		}

		void IOfficeXmlSerializable.ReadXml (ReadContext context)
		{
			using (var r = context.Read ("prstTxWarp")) {
				PresetShapeType = r.GetEnum<TextShapeType> ("prst");
				avLst = r.ReadOptionalCollection<GeometryGuide>("avLst", "gd");
			}
		}
	
		void IOfficeXmlSerializable.WriteXml (WriteContext context)
		{
			using (var w = context.Write ("prstTxWarp")) {
				w.SetEnum<TextShapeType> ("prst", PresetShapeType);
				// Passes the field rather than the property, so writing creates no collection of
				// its own.
				w.WriteOptionalElementList<GeometryGuide> (avLst, "avLst");
			}
		}
	}
}
