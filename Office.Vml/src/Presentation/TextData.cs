/*
 * Reads and writes the id of a textdata element in the PowerPoint namespace, holding nothing else;
 * the id goes through the non-optional getter and setter rather than the optional ones.
 */
using System.Text;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Presentation
{
    class TextData : ShapeElement
    {
        
        string _id;


        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using (Office.Core.Serialization.ReadContext element = context.Read(VmlConstants.PowerpointNamespace + "textdata"))
            {
                _id = element.GetString("id");
            }
        }

        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext element = context.Write(VmlConstants.PowerpointNamespace + "textdata"))
            {
                element.SetString("id", _id);
            }
        }
    }
}
