/*
 * Reads and writes one recolorinfoentry element that carries an optional pair of colours, tocolor
 * and fromcolor, kept as raw strings.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
  internal class ReColorInfoEntry : IOfficeXmlSerializable
  {
    internal const string xmlName = "recolorinfoentry";

    public void ReadXml(ReadContext context)
    {
      using (ReadContext ctx = context.Read(xmlName))
      {
        // Both attributes are stored in fields and written back unchanged.
        tocolor = ctx.GetOptionalString("tocolor");
        fromcolor = ctx.GetOptionalString("fromcolor");
      }
    }

    public void WriteXml(WriteContext context)
    {
      using (WriteContext ctx = context.Write(xmlName))
      {
        ctx.SetOptionalString("tocolor", tocolor);
        ctx.SetOptionalString("fromcolor", fromcolor);
      }
    }

    private string fromcolor;

    private string tocolor;
  }
}
