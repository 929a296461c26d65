/*
 * Models one custom workbook view: window placement and size, which bars and tabs are shown, how
 * comments and objects display, and its name and guid. Both serialization methods are explicit
 * IOfficeXmlSerializable members, so they run only through that interface. Reading takes a
 * customWorkbookView element; writing emits one with the attributes in the same order and with the
 * same defaults. Every public property is a plain getter and setter over one field, with no
 * checks, so values set in code reach WriteXml unchanged.
 */
using System;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class CustomWorkbookView : IOfficeXmlSerializable
    {
        /// <summary>
        /// Holds the optional extLst child element, which is read and written after all attributes.
        /// </summary>
        ExtensionElement _extension;

        string name;
        string guid;
        bool autoUpdate;
        int mergeInterval;
        bool changesSavedWin;
        bool onlySync;
        bool personalView;

        /// <summary>
        /// These flags, showFormulaBar, showStatusbar and tabRatio start at the values ReadXml uses
        /// as defaults, so a view built in code matches one read from an element that omits them.
        /// </summary>
        bool includePrintSettings = true;
        bool includeHiddenRowCol = true;

        bool maximized;
        bool minimized;
        /// <summary>
        /// Unlike their read defaults of true, showHorizontalScroll, showVerticalScroll and
        /// showSheetTabs have no initializer and start false in a view built in code.
        /// </summary>
        bool showHorizontalScroll;
        bool showVerticalScroll;
        bool showSheetTabs;
        int xWindow;
        int yWindow;
        int windowWidth;
        int windowHeight;
        int tabRatio = 600;
        int activeSheetId;

        bool showFormulaBar = true;
        bool showStatusbar = true;

        /// <summary>
        /// Both start at the enum's zero value in a new instance; ReadXml uses Indicator and All
        /// when the attributes are absent.
        /// </summary>
        CommentsDisplayType showComments;
        ObjectDisplayType showObjects;

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Reads attributes in the order the writer emits them. name, guid, windowWidth,
        /// windowHeight and activeSheetId are read without a default; every other attribute falls
        /// back to the value given beside it.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext reader = context.Read("customWorkbookView"))
            {
                // Name and Extension are assigned through their properties and the rest straight
                // into fields; both paths store into the same fields.
                this.Name = reader.GetString("name");
                this.guid = reader.GetString("guid");
                autoUpdate = reader.GetOptionalBoolean("autoUpdate", false);
                mergeInterval = reader.GetOptionalInteger("mergeInterval", 0);
                this.changesSavedWin = reader.GetOptionalBoolean("changesSavedWin", false);
                this.onlySync = reader.GetOptionalBoolean("onlySync", false);
                this.personalView = reader.GetOptionalBoolean("personalView", false);
                this.includePrintSettings = reader.GetOptionalBoolean("includePrintSettings", true);
                this.includeHiddenRowCol = reader.GetOptionalBoolean("includeHiddenRowCol", true);

                this.maximized = reader.GetOptionalBoolean("maximized", false);
                this.minimized = reader.GetOptionalBoolean("minimized", false);
                this.showHorizontalScroll = reader.GetOptionalBoolean("showHorizontalScroll", true);
                this.showVerticalScroll = reader.GetOptionalBoolean("showVerticalScroll", true);
                this.showSheetTabs = reader.GetOptionalBoolean("showSheetTabs", true);
                this.xWindow = reader.GetOptionalInteger("xWindow", 0);
                this.yWindow = reader.GetOptionalInteger("yWindow", 0);
                // Window size and active sheet id are read as unsigned attributes and stored as
                // int.
                this.windowWidth = reader.GetUIntegerAsInteger("windowWidth");
                this.windowHeight = reader.GetUIntegerAsInteger("windowHeight");
                this.tabRatio = reader.GetOptionalUIntegerAsInteger("tabRatio", 600);
                this.activeSheetId = reader.GetUIntegerAsInteger("activeSheetId");
                this.showFormulaBar = reader.GetOptionalBoolean("showFormulaBar", true);
                this.showStatusbar = reader.GetOptionalBoolean("showStatusbar", true);
                this.showComments = reader.GetOptionalEnum<CommentsDisplayType>("showComments", CommentsDisplayType.Indicator);
                this.showObjects = reader.GetOptionalEnum<ObjectDisplayType>("showObjects", ObjectDisplayType.All);
                this.Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>
        /// Mirrors ReadXml attribute by attribute. Each optional setter takes the same default its
        /// reader uses, so keep the two lists in step when adding an attribute.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext writer = context.Write("customWorkbookView"))
            {

                writer.SetString("name", Name);
                writer.SetString("guid", this.guid);
                writer.SetOptionalBoolean("autoUpdate", this.autoUpdate, false);
                writer.SetOptionalInteger("mergeInterval", this.mergeInterval, 0);
                writer.SetOptionalBoolean("changesSavedWin", this.changesSavedWin, false);
                writer.SetOptionalBoolean("onlySync", this.onlySync, false);
                writer.SetOptionalBoolean("personalView", this.personalView, false);
                writer.SetOptionalBoolean("includePrintSettings", this.includePrintSettings, true);
                writer.SetOptionalBoolean("includeHiddenRowCol", this.includeHiddenRowCol, true);

                writer.SetOptionalBoolean("maximized", this.maximized, false);
                writer.SetOptionalBoolean("minimized", this.minimized, false);
                writer.SetOptionalBoolean("showHorizontalScroll", this.showHorizontalScroll, true);
                writer.SetOptionalBoolean("showVerticalScroll", this.showVerticalScroll, true);
                writer.SetOptionalBoolean("showSheetTabs", this.showSheetTabs, true);
                writer.SetOptionalInteger("xWindow", this.xWindow, 0);
                writer.SetOptionalInteger("yWindow", this.yWindow, 0);
                writer.SetUIntegerAsInteger("windowWidth", this.windowWidth);
                writer.SetUIntegerAsInteger("windowHeight", this.windowHeight);
                // tabRatio goes through the unsigned writer with default 600, the same as on read.
                writer.SetOptionalUIntegerAsInteger("tabRatio", this.tabRatio, 600);
                writer.SetUIntegerAsInteger("activeSheetId", this.activeSheetId);
                writer.SetOptionalBoolean("showFormulaBar", this.showFormulaBar, true);
                writer.SetOptionalBoolean("showStatusbar", this.showStatusbar, true);
                writer.SetOptionalEnum<CommentsDisplayType>("showComments", this.showComments, CommentsDisplayType.Indicator);
                writer.SetOptionalEnum<ObjectDisplayType>("showObjects", this.showObjects, ObjectDisplayType.All);
                // The extLst child is written after every attribute has been set.
                writer.WriteOptionalElement(Extension);
            }
        }

        #endregion

        /// <summary>
        /// Settable from code; the instance assigned here is the one WriteXml passes to
        /// WriteOptionalElement.
        /// </summary>
        public ExtensionElement Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        /// <summary>
        /// Maps to the name attribute, which is read with GetString and so has no fallback.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Maps to the guid attribute; no format check is made when it is set.
        /// </summary>
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public bool AutoUpdate
        {
            get { return autoUpdate; }
            set { autoUpdate = value; }
        }
        /// <summary>
        /// Written with default 0; any int is accepted.
        /// </summary>
        public int MergeInterval
        {
            get { return mergeInterval; }
            set { mergeInterval = value; }
        }
        public bool ChangesSavedWin
        {
            get { return changesSavedWin; }
            set { changesSavedWin = value; }
        }
        public bool OnlySync
        {
            get { return onlySync; }
            set { onlySync = value; }
        }
        public bool PersonalView
        {
            get { return personalView; }
            set { personalView = value; }
        }
        public bool IncludePrintSettings
        {
            get { return includePrintSettings; }
            set { includePrintSettings = value; }
        }
        public bool IncludeHiddenRowCol
        {
            get { return includeHiddenRowCol; }
            set { includeHiddenRowCol = value; }
        }

        public bool Maximized
        {
            get { return maximized; }
            set { maximized = value; }
        }
        public bool Minimized
        {
            get { return minimized; }
            set { minimized = value; }
        }
        public bool ShowHorizontalScroll
        {
            get { return showHorizontalScroll; }
            set { showHorizontalScroll = value; }
        }
        public bool ShowVerticalScroll
        {
            get { return showVerticalScroll; }
            set { showVerticalScroll = value; }
        }
        public bool ShowSheetTabs
        {
            get { return showSheetTabs; }
            set { showSheetTabs = value; }
        }
        /// <summary>
        /// XWindow and YWindow default to 0 on read and write and can be negative, since they use
        /// the signed integer reader and writer.
        /// </summary>
        public int XWindow
        {
            get { return xWindow; }
            set { xWindow = value; }
        }
        public int YWindow
        {
            get { return yWindow; }
            set { yWindow = value; }
        }
        /// <summary>
        /// Read with GetUIntegerAsInteger and written with SetUIntegerAsInteger, with no default on
        /// either side.
        /// </summary>
        public int WindowWidth
        {
            get { return windowWidth; }
            set { windowWidth = value; }
        }
        public int WindowHeight
        {
            get { return windowHeight; }
            set { windowHeight = value; }
        }
        /// <summary>
        /// Default 600 in the field initializer, on read and on write.
        /// </summary>
        public int TabRatio
        {
            get { return tabRatio; }
            set { tabRatio = value; }
        }
        /// <summary>
        /// Stored as int but carried in the element as an unsigned attribute with no default.
        /// </summary>
        public int ActiveSheetId
        {
            get { return activeSheetId; }
            set { activeSheetId = value; }
        }
        public bool ShowFormulaBar
        {
            get { return showFormulaBar; }
            set { showFormulaBar = value; }
        }
        /// <summary>
        /// Maps to the showStatusbar attribute, read and written with default true.
        /// </summary>
        public bool ShowStatusBar
        {
            get { return showStatusbar; }
            set { showStatusbar = value; }
        }
        /// <summary>
        /// Falls back to Indicator when read from an element without showComments.
        /// </summary>
        public CommentsDisplayType ShowComments
        {
            get { return showComments; }
            set { showComments = value; }
        }
        /// <summary>
        /// Falls back to All when read from an element without showObjects.
        /// </summary>
        public ObjectDisplayType ShowObjects
        {
            get { return showObjects; }
            set { showObjects = value; }
        }
    }
}
