using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents the web publishing options.
    /// </summary>
    public class WebPublishing : IOfficeXmlSerializable
    {
        //This element specifies the publishing options used to create an HTML file from a workbook.

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            // Each default here must equal the field initialiser and the write default. Otherwise
            // an empty element read back differs from a new instance, and writing adds or drops
            // attributes.
            using (var reader = context.Read("webPublishing"))
            {
                css = reader.GetOptionalBoolean("css", true);
                thicket = reader.GetOptionalBoolean("thicket", true);
                longFileNames = reader.GetOptionalBoolean("longFileNames", true);
                vml = reader.GetOptionalBoolean("vml", false);
                allowPng = reader.GetOptionalBoolean("allowPng", false);
                targetScreenSize = reader.GetOptionalEnum("targetScreenSize", TargetScreenSize.Size800x600);
                dpi = reader.GetOptionalInteger("dpi", 96);
                // No default: null means the attribute was absent.
                codePage = reader.GetOptionalInteger("codePage");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var writer = context.Write("webPublishing"))
            {
                // Write defaults mirror the read defaults, so values equal to the default are
                // omitted and read back unchanged.
                writer.SetOptionalBoolean("css", css, true);
                writer.SetOptionalBoolean("thicket", thicket, true);
                writer.SetOptionalBoolean("longFileNames", longFileNames, true);
                writer.SetOptionalBoolean("vml", vml, false);
                writer.SetOptionalBoolean("allowPng", allowPng, false);
                writer.SetOptionalEnum("targetScreenSize", targetScreenSize, TargetScreenSize.Size800x600);
                writer.SetOptionalInteger("dpi", dpi, 96);
                // Written only when a code page is set.
                writer.SetOptionalInteger("codePage", codePage);
            }
        }

        #endregion

        /// <summary>
        /// The true defaults here and the false defaults of vml and allowPng match ReadXml and
        /// WriteXml.
        /// </summary>
        private bool css = true;
        private bool thicket = true;
        private bool longFileNames = true;

        private bool vml;
        private bool allowPng;

        private TargetScreenSize targetScreenSize;

        /// <summary>
        /// 96 matches the read and write default, so an unchanged dpi is never written.
        /// </summary>
        private int dpi = 96;

        private int? codePage;

        /// <summary>
        /// Gets or sets a bool value on whether CSS will be used by the html generation engine
        /// </summary>
        public bool Css
        {
            get { return css; }
            set { css = value; }
        }
        /// <summary>
        /// Gets or sets whether thicket should be enabled.
        /// </summary>
        public bool Thicket
        {
            get { return thicket; }
            set { thicket = value; }
        }
        /// <summary>
        /// Gets or sets whether long file names should be supported.
        /// </summary>
        public bool LongFileNames
        {
            get { return longFileNames; }
            set { longFileNames = value; }
        }

        /// <summary>
        /// Gets or sets a bool value indicating whehter VML should be generated.
        /// </summary>
        public bool Vml
        {
            get { return vml; }
            set { vml = value; }
        }
        /// <summary>
        /// Gets or sets whether PNG is allowed when generating VML
        /// </summary>
        public bool AllowPng
        {
            get { return allowPng; }
            set { allowPng = value; }
        }
        /// <summary>
        /// Gets or sets the screen size that the web page will be designed for.
        /// </summary>
        public TargetScreenSize TargetScreenSize
        {
            get { return targetScreenSize; }
            set { targetScreenSize = value; }
        }
        /// <summary>
        /// Gets or sets the number of pixels per one inch.
        /// </summary>
        public int Dpi
        {
            get
            {
                return dpi;
            }
            set
            {
                // No range check. Zero or negative values are stored and written as given.
                dpi = value;
            }
        }
        /// <summary>
        /// Gets or sets the code page used for the generated page.
        /// </summary>
        public int? CodePage
        {
            get
            {
                return codePage;
            }
            set
            {
                codePage = value;
            }
        }
    }


}
