using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Vml
{
  /// <summary>
  /// The colour replacements of a picture (recolorinfo), one recolorinfoentry each. Like the
  /// entries, the element is matched by its local name.
  /// </summary>
  internal class ReColorInfo : ShapeElement
  {
    internal const string xmlName = "recolorinfo";

    internal override void ReadXmlCore(ReadContext context)
    {
      using (ReadContext ctx = context.Read(xmlName))
      {
        entries.Clear();
        entries.AddRange(ctx.ReadOptionalWhile<ReColorInfoEntry>(ReColorInfoEntry.xmlName));
      }
    }

    internal override void WriteXmlCore(WriteContext context)
    {
      using (WriteContext ctx = context.Write(xmlName))
      {
        ctx.WriteElements(entries);
      }
    }

    private readonly List<ReColorInfoEntry> entries = new List<ReColorInfoEntry>();
  }
}
