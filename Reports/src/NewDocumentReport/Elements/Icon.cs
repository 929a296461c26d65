/*
 * Pairs an icon id with its bitmap and owns that bitmap: Dispose releases it, so Data must not be
 * used afterwards.
 */
using System;
using System.Drawing;

namespace Reports.NewDocumentReport.Elements {
        public class Icon : IDisposable {

        public String Id { get; private set; }
        public Bitmap Data { get; private set; }

        public Icon(String id, Bitmap data) {
            Id = id;
            Data = data;
        }

        
        public void Dispose() {
            Data.Dispose();
        }
    }
}
