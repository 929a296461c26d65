/*
 * Holds workbook-wide flags from the workbookPr element, each exposed through a plain get/set
 * property. ReadXml, reached only through the IOfficeXmlSerializable interface, fills every value
 * from its attribute or from a fixed default when the attribute is absent, and WriteXml emits the
 * same attributes against the same defaults. The date1904 attribute is the one translated value:
 * it is stored as a DateTimeOrigin and not as a boolean. Three boolean fields start as true to
 * match their read defaults.
 */
using Office.Core.Serialization;
using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// This class represents a collection of properties that apply to an Excel workbook, 
	/// such as whether to use the 1900 or the 1904 date system (<b>date1904</b>), whether
	/// to show objects, whether to save external values, and whether to save pictures in 
	/// files using a compression algorithm.
	/// </summary>
	public class WorkbookProperties : IOfficeXmlSerializable
	{
        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Each Get call names the default used when its attribute is missing, and the matching Set
        /// call in WriteXml names the same default, so the two must be changed together.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (context = context.Read("workbookPr"))
            {
                // The boolean becomes a DateTimeOrigin: date1904 set to true gives Gregorian1904,
                // while false or a missing attribute gives Gregorian1900.
                bool date1904 = context.GetOptionalBoolean("date1904", false);
                DateTimeOrigin = date1904 ? DateTimeOrigin.Gregorian1904 : DateTimeOrigin.Gregorian1900;
                // When the attribute is missing, ShowObjects falls back to ObjectDisplayType.All.
                ShowObjects = context.GetOptionalEnum("showObjects", ObjectDisplayType.All);
                ShowBorderUnselectedTable = context.GetOptionalBoolean("showBorderUnselectedTable", true);
                FilterPrivacy = context.GetOptionalBoolean("filterPrivacy", false);
                PromptedSolutions = context.GetOptionalBoolean("promptedSolutions", false);
                showInkAnnotation = context.GetOptionalBoolean("showInkAnnotation", false);
                backupFile = context.GetOptionalBoolean("backupFile", false);
                saveExternalLinkValues = context.GetOptionalBoolean("saveExternalLinkValues", true);
                // When the attribute is missing, the value falls back to UpdateLinks.UserSet,
                // which is not necessarily the value an unread instance holds.
                updateLinks = context.GetOptionalEnum("updateLinks", UpdateLinks.UserSet);
                // No default is given here, so a missing codeName attribute leaves the value null.
                codeName = context.GetOptionalString("codeName");
                hidePivotFieldList = context.GetOptionalBoolean("hidePivotFieldList", false);
                showPivotChartFilter = context.GetOptionalBoolean("showPivotChartFilter", false);
                allowRefreshQuery = context.GetOptionalBoolean("allowRefreshQuery", false);
                publishItems = context.GetOptionalBoolean("publishItems", false);
                checkCompatibility = context.GetOptionalBoolean("checkCompatibility", false);
                autoCompressPictures = context.GetOptionalBoolean("autoCompressPictures", true);
                // Stays null when the attribute is missing, and that null is passed straight back
                // to SetOptionalInteger on write.
                defaultThemeVersion = context.GetOptionalInteger("defaultThemeVersion");
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (context = context.Write("workbookPr"))
            {
                // The reverse mapping writes true only for Gregorian1904; every other
                // DateTimeOrigin value, including Gregorian1900, is written as false.
                context.SetOptionalBoolean("date1904", DateTimeOrigin == DateTimeOrigin.Gregorian1904, false);
                context.SetOptionalEnum<ObjectDisplayType>("showObjects", ShowObjects, ObjectDisplayType.All);
                context.SetOptionalBoolean("showBorderUnselectedTable", ShowBorderUnselectedTable, true);
                context.SetOptionalBoolean("filterPrivacy", FilterPrivacy, false);
                context.SetOptionalBoolean("promptedSolutions", PromptedSolutions, false);
                context.SetOptionalBoolean("showInkAnnotation", showInkAnnotation, false);
                context.SetOptionalBoolean("backupFile", backupFile, false);
                context.SetOptionalBoolean("saveExternalLinkValues", saveExternalLinkValues, true);
                context.SetOptionalEnum("updateLinks", updateLinks, UpdateLinks.UserSet);
                // Passed as stored, including null when the attribute was missing on read.
                context.SetOptionalString("codeName", codeName);
                context.SetOptionalBoolean("hidePivotFieldList", hidePivotFieldList, false);
                context.SetOptionalBoolean("showPivotChartFilter", showPivotChartFilter, false);
                context.SetOptionalBoolean("allowRefreshQuery", allowRefreshQuery, false);
                context.SetOptionalBoolean("publishItems", publishItems, false);
                context.SetOptionalBoolean("checkCompatibility", checkCompatibility, false);
                context.SetOptionalBoolean("autoCompressPictures", autoCompressPictures, true);
                context.SetOptionalInteger("defaultThemeVersion", defaultThemeVersion);
            }
        }
        #endregion

        #region Public Members

        public bool AllowRefreshQuery
        {
            get
            {
                return this.allowRefreshQuery;
            }
            set
            {
                this.allowRefreshQuery = value;
            }
        }

        /// <summary>
        /// Null stands for a workbookPr element that had no defaultThemeVersion attribute.
        /// </summary>
        public Int32? DefaultThemeVersion
        {
            get
            {
                return this.defaultThemeVersion;
            }
            set
            {
                this.defaultThemeVersion = value;
            }
        }

        public bool CheckCompatibility
        {
            get
            {
                return this.checkCompatibility;
            }
            set
            {
                this.checkCompatibility = value;
            }
        }

        public bool PublishItems
        {
            get
            {
                return this.publishItems;
            }
            set
            {
                this.publishItems = value;
            }
        }

        public bool ShowPivotChartFilter
        {
            get
            {
                return this.showPivotChartFilter;
            }
            set
            {
                this.showPivotChartFilter = value;
            }
        }

        public bool HidePivotFieldList
        {
            get
            {
                return this.hidePivotFieldList;
            }
            set
            {
                this.hidePivotFieldList = value;
            }
        }

        public bool AutoCompressPictures
        {
            get
            {
                return this.autoCompressPictures;
            }
            set
            {
                this.autoCompressPictures = value;
            }
        }

        /// <summary>
        /// Null when the workbookPr element had no codeName attribute.
        /// </summary>
        public string CodeName
        {
            get
            {
                return this.codeName;
            }
            set
            {
                this.codeName = value;
            }
        }

        /// <summary>
        /// Read with UserSet as the default when the attribute is absent.
        /// </summary>
        public UpdateLinks UpdateLinks
        {
            get
            {
                return this.updateLinks;
            }
            set
            {
                this.updateLinks = value;
            }
        }

        /// <summary>
        /// Stored in _date1904 and written back as date1904, which is true only for Gregorian1904.
        /// </summary>
        public DateTimeOrigin DateTimeOrigin
        {
            get { return _date1904; }
            set { _date1904 = value; }
        }

        public ObjectDisplayType ShowObjects
        {
            get { return _showObjects; }
            set { _showObjects = value; }
        }

        /// <summary>
        /// Backed by showBorderUnselectedTables, which starts as true to match the read default.
        /// </summary>
        public bool ShowBorderUnselectedTable
        {
            get { return this.showBorderUnselectedTables; }
            set { this.showBorderUnselectedTables = value; }
        }

        public bool FilterPrivacy
        {
            get { return this.filterPrivacy; }
            set { this.filterPrivacy = value; }
        }

        public bool PromptedSolutions
        {
            get { return this.promptedSolutions; }
            set { this.promptedSolutions = value; }
        }

        public bool ShowInkAnnotation
        {
            get { return this.showInkAnnotation; }
            set { this.showInkAnnotation = value; }
        }

        public bool BackupFile
        {
            get { return this.backupFile; }
            set { this.backupFile = value; }
        }

        /// <summary>
        /// Backed by saveExternalLinkValues, which is also the XML attribute name; it starts as
        /// true.
        /// </summary>
        public bool SaveExternalLinkValue
        {
            get { return this.saveExternalLinkValues; }
            set { this.saveExternalLinkValues = value; }
        }
        #endregion

        bool allowRefreshQuery;
        Nullable<int> defaultThemeVersion;
        bool checkCompatibility;
        bool publishItems;
        bool showPivotChartFilter;
        bool hidePivotFieldList;
        /// <summary>
        /// These three start as true so that an instance that was never read agrees with the
        /// defaults used for missing autoCompressPictures, showBorderUnselectedTable and
        /// saveExternalLinkValues attributes.
        /// </summary>
        bool autoCompressPictures = true;
        string codeName;
        UpdateLinks updateLinks;
        bool showBorderUnselectedTables = true;
        bool saveExternalLinkValues = true;
        /// <summary>
        /// Holds a DateTimeOrigin and not a boolean; ReadXml sets it from the date1904 attribute.
        /// </summary>
        private DateTimeOrigin _date1904;
        private ObjectDisplayType _showObjects;
        private bool filterPrivacy;
        private bool promptedSolutions;
        private bool showInkAnnotation;
        private bool backupFile;
    }

}
