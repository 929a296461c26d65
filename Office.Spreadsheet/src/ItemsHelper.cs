/*
 * Reads and writes a list of XML-serializable items wrapped in one container element. ReadItems
 * yields items only while the reader sits inside the named container. WriteItems writes a
 * container holding a count and then the items.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet {
    internal static class ItemsHelper {
        public static IEnumerable<T> ReadItems<T>(ReadContext c, string webpublishitems)
            where T : IOfficeXmlSerializable, new() {
            // As an iterator, this body runs only when the result is enumerated, so the context
            // must still be on the container at that point; on any other element nothing is
            // yielded.
            if (c.ReaderLocalName == webpublishitems) {
                using (var r = c.Read(webpublishitems)) {
                    while (r.ReaderLocalName != null) {
                        yield return r.ReadElement<T>();
                    }
                }
            }
        }


        public static void WriteItems<T>(WriteContext context, List<T> items, string names)
            where T : IOfficeXmlSerializable {
            // A null or empty list writes no container at all.
            if (items == null || items.Count == 0) {
                return;
            }
            using (var c = context.Write(names)) {
                c.SetInteger("count", items.Count);
                c.WriteElements(items);
            }
        }
    }
}
