/*
 * Carries a textpath element's attributes through a read and a write unchanged, with no public
 * access to them.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
	class TextPath : ShapeElement
	{
		string _string;
		string _Style = null;
		/// <summary>
		/// Nullable booleans keep an absent attribute apart from an explicit false.
		/// </summary>
		bool? fitpath = null;
		bool? fitshape = null;
		string id = null;
		bool? on = null;
		bool? trim = null;
		bool? xscale = null;
        

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext element = context.Read("textpath"))
            {
                // Every attribute is assigned on each read, so a second read resets absent ones to
                // null.
                id = element.GetOptionalString("id");
                _Style = element.GetOptionalString("style");
                on = element.GetOptionalBoolean("on");
                fitshape = element.GetOptionalBoolean("fitshape");
                fitpath = element.GetOptionalBoolean("fitpath");
                trim = element.GetOptionalBoolean("trim");
                xscale = element.GetOptionalBoolean("xscale");
                // The text itself comes from the string attribute, not from element content.
                _string = element.GetOptionalString("string");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext element = context.Write("textpath"))
            {
                // Writes in the same order as ReadXmlCore reads.
                element.SetOptionalString("id", id);
                element.SetOptionalString("style", _Style);
                element.SetOptionalBoolean("on", on);
                element.SetOptionalBoolean("fitshape", fitshape);
                element.SetOptionalBoolean("fitpath", fitpath);
                element.SetOptionalBoolean("trim", trim);
                element.SetOptionalBoolean("xscale", xscale);
                element.SetOptionalString("string", _string);
            }
        }
	}
}
