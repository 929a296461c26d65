/*
 * Models a pivot table definition part. ReadXml loads the pivotTableDefinition element's
 * attributes and child collections into private fields, then follows the part's first
 * pivotCacheDefinition relationship to load the cache. WriteXml emits the same attributes and
 * children in the same order and writes the cache as a new related part. Most attributes are
 * optional and use the same default on both sides. The cache id is not kept from the file: each
 * write takes a fresh id from the PivotCacheManager found in the write context, and the cache is
 * then registered with that manager under its new part URI.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;

namespace Office.Spreadsheet.PivotTable
{
    /// <summary>
    /// All state lives in private fields; apart from CacheId, PivotCacheDefinition and Formats, it
    /// is reachable only through ReadXml and WriteXml.
    /// </summary>
    class PivotTableDefinition : IOfficeXmlSerializable
    {
        /// <summary>
        /// Carries the auto-format attributes: ReadXml hands it the element context so it reads
        /// them itself, while WriteXml writes its AutoFormatId and Apply flags as attributes one by
        /// one.
        /// </summary>
        private AGAutoFormat agAutoFormat = new AGAutoFormat();
        private bool _asteriskTotals;
        /// <summary>
        /// Set from the file on read, then replaced in WriteXml by the next id from the
        /// PivotCacheManager, so after a write it holds the id that was actually written.
        /// </summary>
        private int _cacheId;
        private int _chartFormat;
        private List<ChartFormat> _chartFormats = new List<ChartFormat>();
        private bool _colGrandTotals;
        private string _colHeaderCaption;
        private ColumnHierarchiesUsage _colHierarchiesUsage;
        private List<Field> _colFields = new List<Field>();
        private List<RowColumnItem> _colItems = new List<RowColumnItem>();
        private bool _compact;
        /// <summary>
        /// Starts true, the same value ReadXml uses for compactData when that attribute is absent.
        /// </summary>
        private bool _compactData = true;
        private List<ConditionalFormat> _conditionalFormats = new List<ConditionalFormat>();
        private int _createdVersion;
        private bool _customListSort;
        private string _dataCaption;
        private List<DataField> _dataFields = new List<DataField>();
        private bool _dataOnRows;
        /// <summary>
        /// Nullable, unlike the other integer attributes, which are read with an explicit default;
        /// on write it goes to SetOptionalInteger without a default.
        /// </summary>
        private int? _dataPosition;
        private bool _disableFieldList;
        private bool _editData;
        private bool _enableDrill;
        private bool _enableFieldProperties;
        private bool _enableWizard;
        private string _errorCaption;
        private ExtensionList _extLst;
        /// <summary>
        /// Readonly, like _formats: ReadXml clears and refills it in place instead of assigning a
        /// new list.
        /// </summary>
        private readonly List<PivotFilter> _filters = new List<PivotFilter>();
        /// <summary>
        /// Formats returns this very list, so a caller holding it sees its contents replaced by a
        /// later ReadXml.
        /// </summary>
        private readonly List<PivotTableFormat> _formats = new List<PivotTableFormat>();
        private bool _fieldListSortAscending;
        private bool _fieldPrintTitles;
        private string _grandTotalCaption;
        private bool _gridDropZones;
        private bool _immersive;
        private int _indent;
        private bool _itemPrintTitles;
        /// <summary>
        /// Read with ReadElement and written with WriteElement rather than the optional variants,
        /// so a location element is expected in both directions.
        /// </summary>
        private Location _location;
        private bool _mdxSubqueries;
        private bool _mergeItem;
        private int _minRefreshableVersion;
        private string _missingCaption;
        private bool _multipleFieldFilters;
        private string _name;
        private bool _outline;
        private bool _outlineData;
        private bool _pageOverThenDown;
        private string _pageStyle;
        private int _pageWrap;
        private List<PageField> _pageFields = new List<PageField>();
        private string _pivotTableStyle;
        private List<PivotField> _pivotFields = new List<PivotField>();
        private List<PivotHierarchy> _pivotHierarchies = new List<PivotHierarchy>();
        private PivotTableStyle _pivotTableStyleInfo;
        private bool _preserveFormatting;
        private bool _printDrill;
        private bool _published;
        private List<Field> _rowFields = new List<Field>();
        private List<RowColumnItem> _rowItems = new List<RowColumnItem>();
        private bool _rowGrandTotals;
        private string _rowHeaderCaption;
        private RowHiecharchiesUsage _rowHierarchiesUsage;
        private bool _showCalcMbrs;
        private bool _showDataDropDown;
        private bool _showDataTips;
        private bool _showDrill;
        private bool _showDropZones;
        private bool _showEmptyCol;
        private bool _showEmptyRow;
        private bool _showError;
        private bool _showHeaders;
        private bool _showItems;
        private bool _showMemberPropertyTips;
        private bool _showMissing;
        private bool _showMultipleLabel;
        private bool _subtotalHiddenItems;
        private string _tag;
        private int _updatedVersion;
        private bool _useAutoFormatting;
        private string _vacatedStyle;
        private bool _visualTotals;

        /// <summary>
        /// Holds the id from whichever of ReadXml or WriteXml ran last; a write overwrites the
        /// value that was read.
        /// </summary>
        internal int CacheId { get { return _cacheId; } }

        /// <summary>
        /// the cache behind this pivot table
        /// </summary>
        private PivotCacheDefinition _pivotCacheDefinition;
        /// <summary>
        /// Set only by ReadXml, when the part has a pivotCacheDefinition relationship; WriteXml
        /// writes a cache part only when this is not null.
        /// </summary>
        public PivotCacheDefinition PivotCacheDefinition
        {
            get { return _pivotCacheDefinition; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it are what WriteXml later
        /// writes.
        /// </summary>
        public List<PivotTableFormat> Formats
        {
            get { return _formats; }
        }

        /// <summary>
        /// Element name shared by ReadXml and WriteXml; both sides must agree for a written table
        /// to be read back.
        /// </summary>
        private string xmlName = "pivotTableDefinition";

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Reads attributes first, then child elements, then the related cache part. The child
        /// reads run in a fixed sequence that mirrors the writes in WriteXml, and lists that are
        /// cleared first hold only the newly read items afterwards.
        /// </summary>
        public void ReadXml(ReadContext context)
        {
            // Every attribute and child read below goes through childContext, which is scoped to
            // the pivotTableDefinition element and disposed when the block ends, after the cache
            // part has been read.
            using (var childContext = context.Read(xmlName))
            {
                // AGAutoFormat picks its own attributes off this same element before the named
                // attributes below are read.
                agAutoFormat.ReadXml(childContext);
                // name and dataCaption use GetString instead of an optional getter, and WriteXml
                // likewise writes both with SetString.
                _name = childContext.GetString("name");
                // The attribute is unsigned in the file and is converted to int; the value is kept
                // only until the next write, which takes a new id from the PivotCacheManager.
                _cacheId = childContext.GetUIntegerAsInteger("cacheId");
                // Each optional attribute is read with the same default that WriteXml passes for
                // it, for example showMissing true and indent 1; keep each pair in step when
                // changing either side.
                _dataOnRows = childContext.GetOptionalBoolean("dataOnRows", false);
                _dataPosition = childContext.GetOptionalInteger("dataPosition");
                agAutoFormat.ReadXml(childContext);
                _dataCaption = childContext.GetString("dataCaption");
                _grandTotalCaption = childContext.GetOptionalString("grandTotalCaption");
                _errorCaption = childContext.GetOptionalString("errorCaption");
                _showError = childContext.GetOptionalBoolean("showError", false);
                _missingCaption = childContext.GetOptionalString("missingCaption");
                _showMissing = childContext.GetOptionalBoolean("showMissing", true);
                _pageStyle = childContext.GetOptionalString("pageStyle");
                _pivotTableStyle = childContext.GetOptionalString("pivotTableStyle");
                _vacatedStyle = childContext.GetOptionalString("vacatedStyle");
                _tag = childContext.GetOptionalString("tag");
                _updatedVersion = childContext.GetOptionalInteger("updatedVersion", 0);
                _minRefreshableVersion = childContext.GetOptionalInteger("minRefreshableVersion", 0);
                _asteriskTotals = childContext.GetOptionalBoolean("asteriskTotals", false);
                _showItems = childContext.GetOptionalBoolean("showItems", true);
                _editData = childContext.GetOptionalBoolean("editData", false);
                _disableFieldList = childContext.GetOptionalBoolean("disableFieldList", false);
                _showCalcMbrs = childContext.GetOptionalBoolean("showCalcMbrs", true);
                _visualTotals = childContext.GetOptionalBoolean("visualTotals", true);
                _showMultipleLabel = childContext.GetOptionalBoolean("showMultipleLabel", true);
                _showDataDropDown = childContext.GetOptionalBoolean("showDataDropDown", true);
                _showDrill = childContext.GetOptionalBoolean("showDrill", true);
                _printDrill = childContext.GetOptionalBoolean("printDrill", false);
                _showMemberPropertyTips = childContext.GetOptionalBoolean("showMemberPropertyTips", true);
                _showDataTips = childContext.GetOptionalBoolean("showDataTips", true);
                _enableWizard = childContext.GetOptionalBoolean("enableWizard", true);
                _enableDrill = childContext.GetOptionalBoolean("enableDrill", true);
                _enableFieldProperties = childContext.GetOptionalBoolean("enableFieldProperties", true);
                _preserveFormatting = childContext.GetOptionalBoolean("preserveFormatting", true);
                _useAutoFormatting = childContext.GetOptionalBoolean("useAutoFormatting", false);
                _pageWrap = childContext.GetOptionalInteger("pageWrap", 0);
                _pageOverThenDown = childContext.GetOptionalBoolean("pageOverThenDown", false);
                _subtotalHiddenItems = childContext.GetOptionalBoolean("subtotalHiddenItems", false);
                _rowGrandTotals = childContext.GetOptionalBoolean("rowGrandTotals", true);
                _colGrandTotals = childContext.GetOptionalBoolean("colGrandTotals", true);
                _fieldPrintTitles = childContext.GetOptionalBoolean("fieldPrintTitles", false);
                _itemPrintTitles = childContext.GetOptionalBoolean("itemPrintTitles", false);
                _mergeItem = childContext.GetOptionalBoolean("mergeItem", false);
                _showDropZones = childContext.GetOptionalBoolean("showDropZones", true);
                _createdVersion = childContext.GetOptionalInteger("createdVersion", 0);
                // Of the integer attributes read with a default, only indent uses a non-zero one,
                // 1.
                _indent = childContext.GetOptionalInteger("indent", 1);
                _showEmptyRow = childContext.GetOptionalBoolean("showEmptyRow", false);
                _showEmptyCol = childContext.GetOptionalBoolean("showEmptyCol", false);
                _showHeaders = childContext.GetOptionalBoolean("showHeaders", true);
                _compact = childContext.GetOptionalBoolean("compact", true);
                _outline = childContext.GetOptionalBoolean("outline", false);
                _outlineData = childContext.GetOptionalBoolean("outlineData", false);
                _compactData = childContext.GetOptionalBoolean("compactData", true);
                _published = childContext.GetOptionalBoolean("published", false);
                _gridDropZones = childContext.GetOptionalBoolean("gridDropZones", false);
                _immersive = childContext.GetOptionalBoolean("immersive", true);
                _multipleFieldFilters = childContext.GetOptionalBoolean("multipleFieldFilters", true);
                _chartFormat = childContext.GetOptionalInteger("chartFormat", 0);
                _rowHeaderCaption = childContext.GetOptionalString("rowHeaderCaption");
                _colHeaderCaption = childContext.GetOptionalString("colHeaderCaption");
                _fieldListSortAscending = childContext.GetOptionalBoolean("fieldListSortAscending", false);
                _mdxSubqueries = childContext.GetOptionalBoolean("mdxSubqueries", false);
                _customListSort = childContext.GetOptionalBoolean("customListSort", true);

                // Child elements are read from here on in the same order WriteXml emits them:
                // location, the field and item lists, formats, hierarchies, style info, filters,
                // the usage elements and extLst.
                _location = childContext.ReadElement<Location>();
                _pivotFields.Clear();
                // pivotFields goes through ReadElements, while the remaining collections go
                // through ReadOptionalListElement, each with a wrapper name and an item name.
                _pivotFields.AddRange(childContext.ReadElements<PivotField>("pivotFields", "pivotField"));
                _rowFields.AddRange(childContext.ReadOptionalListElement<Field>("rowFields", "field"));
                // Row and column items use the short element name i inside their rowItems and
                // colItems wrappers.
                _rowItems.AddRange(childContext.ReadOptionalListElement<RowColumnItem>("rowItems", "i"));
                _colFields.AddRange(childContext.ReadOptionalListElement<Field>("colFields", "field"));
                _colItems.AddRange(childContext.ReadOptionalListElement<RowColumnItem>("colItems", "i"));
                _pageFields.Clear();
                _pageFields.AddRange(childContext.ReadOptionalListElement<PageField>("pageFields", "pageField"));
                _dataFields.Clear();
                _dataFields.AddRange(childContext.ReadOptionalListElement<DataField>("dataFields", "dataField"));
                _formats.Clear();
                _formats.AddRange(childContext.ReadOptionalListElement<PivotTableFormat>("formats", "format"));
                _conditionalFormats.Clear();
                _conditionalFormats.AddRange(childContext.ReadOptionalListElement<ConditionalFormat>("conditionalFormats", "conditionalFormat"));
                _chartFormats.Clear();
                _chartFormats.AddRange(childContext.ReadOptionalListElement<ChartFormat>("chartFormats", "chartFormat"));
                _pivotHierarchies.Clear();
                _pivotHierarchies.AddRange(childContext.ReadOptionalListElement<PivotHierarchy>("pivotHierarchies", "pivotHierarchy"));
                // pivotTableStyleInfo sits between pivotHierarchies and filters, and WriteXml
                // writes it at the same position.
                _pivotTableStyleInfo = childContext.ReadOptionalElement<PivotTableStyle>("pivotTableStyleInfo");
                _filters.Clear();
                _filters.AddRange(childContext.ReadOptionalListElement<PivotFilter>("filters", "filter"));
                // The two usage elements and extLst are the last children, matching the final
                // writes in WriteXml before the cache part.
                _rowHierarchiesUsage = childContext.ReadOptionalElement<RowHiecharchiesUsage>("rowHierarchiesUsage");
                _colHierarchiesUsage = childContext.ReadOptionalElement<ColumnHierarchiesUsage>("colHierarchiesUsage");
                _extLst = childContext.ReadOptionalElement<ExtensionList>("extLst");

                // Looks up relationships on the part being read, context.Part, and FirstOrDefault
                // keeps only the first pivotCacheDefinition relationship, or null if there is
                // none; any further ones are ignored.
                PackageRelationship pivotCacheDefinitionRelation =
                    context.Part.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition").FirstOrDefault();
                // With no such relationship the cache read is skipped, and _pivotCacheDefinition
                // keeps whatever value it had before this call.
                if (pivotCacheDefinitionRelation != null)
                {
                    // Opens the relationship's target part with this element's namespace and reads
                    // its root as a PivotCacheDefinition; the nested using disposes the related
                    // context before the outer childContext.
                    using (
                        var relatedContext = childContext.OpenRelatedContext(pivotCacheDefinitionRelation,
                                                                              childContext.NamespaceUri))
                    {
                        _pivotCacheDefinition = relatedContext.ReadElement<PivotCacheDefinition>();
                    }
                }
            }
        }

        /// <summary>
        /// Needs a PivotCacheManager available through GetData on the write context, which supplies
        /// the cache id and records the written cache part. Attributes are written first, then
        /// child elements, and the cache part last.
        /// </summary>
        public void WriteXml(WriteContext context)
        {
            using (var childContext = context.Write(xmlName))
            {
                // Fetched once up front: the same manager hands out the id below and later
                // receives the cache part's URI.
                var cacheManager = childContext.GetData<PivotCacheManager>();
                childContext.SetString("name", _name);
                // Each write draws a new id and stores it, so CacheId afterwards returns the
                // written value; the id is drawn before the cache is added to the manager further
                // down.
                _cacheId = cacheManager.GetNextId();
                childContext.SetInteger("cacheId", _cacheId);
                childContext.SetOptionalBoolean("dataOnRows", _dataOnRows, false);
                // The nullable position is passed on without a default.
                childContext.SetOptionalInteger("dataPosition", _dataPosition);
                // The auto-format values come from agAutoFormat and are written as plain
                // attributes on this element, with false as the default argument for each apply
                // flag.
                childContext.SetOptionalUIntegerAsInteger("autoFormatId", agAutoFormat.AutoFormatId);
                childContext.SetOptionalBoolean("applyNumberFormats", agAutoFormat.ApplyNumberFormats, false);
                childContext.SetOptionalBoolean("applyBorderFormats", agAutoFormat.ApplyBorderFormats, false);
                childContext.SetOptionalBoolean("applyFontFormats", agAutoFormat.ApplyFontFormats, false);
                childContext.SetOptionalBoolean("applyPatternFormats", agAutoFormat.ApplyPatternFormats, false);
                childContext.SetOptionalBoolean("applyAlignmentFormats", agAutoFormat.ApplyAlignmentFormats, false);
                childContext.SetOptionalBoolean("applyWidthHeightFormats", agAutoFormat.ApplyWidthHeightFormats, false);
                // dataCaption is written unconditionally with SetString, matching the GetString
                // used on read.
                childContext.SetString("dataCaption", _dataCaption);
                childContext.SetOptionalString("grandTotalCaption", _grandTotalCaption);
                childContext.SetOptionalString("errorCaption", _errorCaption);
                childContext.SetOptionalBoolean("showError", _showError, false);
                childContext.SetOptionalString("missingCaption", _missingCaption);
                childContext.SetOptionalBoolean("showMissing", _showMissing, true);
                childContext.SetOptionalString("pageStyle", _pageStyle);
                childContext.SetOptionalString("pivotTableStyle", _pivotTableStyle);
                childContext.SetOptionalString("vacatedStyle", _vacatedStyle);
                childContext.SetOptionalString("tag", _tag);
                childContext.SetOptionalInteger("updatedVersion", _updatedVersion, 0);
                childContext.SetOptionalInteger("minRefreshableVersion", _minRefreshableVersion, 0);
                childContext.SetOptionalBoolean("asteriskTotals", _asteriskTotals, false);
                childContext.SetOptionalBoolean("showItems", _showItems, true);
                childContext.SetOptionalBoolean("editData", _editData, false);
                childContext.SetOptionalBoolean("disableFieldList", _disableFieldList, false);
                childContext.SetOptionalBoolean("showCalcMbrs", _showCalcMbrs, true);
                childContext.SetOptionalBoolean("visualTotals", _visualTotals, true);
                childContext.SetOptionalBoolean("showMultipleLabel", _showMultipleLabel, true);
                childContext.SetOptionalBoolean("showDataDropDown", _showDataDropDown, true);
                childContext.SetOptionalBoolean("showDrill", _showDrill, true);
                childContext.SetOptionalBoolean("printDrill", _printDrill, false);
                childContext.SetOptionalBoolean("showMemberPropertyTips", _showMemberPropertyTips, true);
                childContext.SetOptionalBoolean("showDataTips", _showDataTips, true);
                childContext.SetOptionalBoolean("enableWizard", _enableWizard, true);
                childContext.SetOptionalBoolean("enableDrill", _enableDrill, true);
                childContext.SetOptionalBoolean("enableFieldProperties", _enableFieldProperties, true);
                childContext.SetOptionalBoolean("preserveFormatting", _preserveFormatting, true);
                childContext.SetOptionalBoolean("useAutoFormatting", _useAutoFormatting, false);
                childContext.SetOptionalInteger("pageWrap", _pageWrap, 0);
                childContext.SetOptionalBoolean("pageOverThenDown", _pageOverThenDown, false);
                childContext.SetOptionalBoolean("subtotalHiddenItems", _subtotalHiddenItems, false);
                childContext.SetOptionalBoolean("rowGrandTotals", _rowGrandTotals, true);
                childContext.SetOptionalBoolean("colGrandTotals", _colGrandTotals, true);
                childContext.SetOptionalBoolean("fieldPrintTitles", _fieldPrintTitles, false);
                childContext.SetOptionalBoolean("itemPrintTitles", _itemPrintTitles, false);
                childContext.SetOptionalBoolean("mergeItem", _mergeItem, false);
                childContext.SetOptionalBoolean("showDropZones", _showDropZones, true);
                childContext.SetOptionalInteger("createdVersion", _createdVersion, 0);
                // indent is written with the default 1, the same one ReadXml uses, while the other
                // integer attributes use 0.
                childContext.SetOptionalInteger("indent", _indent, 1);
                childContext.SetOptionalBoolean("showEmptyRow", _showEmptyRow, false);
                childContext.SetOptionalBoolean("showEmptyCol", _showEmptyCol, false);
                childContext.SetOptionalBoolean("showHeaders", _showHeaders, true);
                childContext.SetOptionalBoolean("compact", _compact, true);
                childContext.SetOptionalBoolean("outline", _outline, false);
                childContext.SetOptionalBoolean("outlineData", _outlineData, false);
                childContext.SetOptionalBoolean("compactData", _compactData, true);
                childContext.SetOptionalBoolean("published", _published, false);
                childContext.SetOptionalBoolean("gridDropZones", _gridDropZones, false);
                childContext.SetOptionalBoolean("immersive", _immersive, true);
                childContext.SetOptionalBoolean("multipleFieldFilters", _multipleFieldFilters, true);
                childContext.SetOptionalInteger("chartFormat", _chartFormat, 0);
                childContext.SetOptionalString("rowHeaderCaption", _rowHeaderCaption);
                childContext.SetOptionalString("colHeaderCaption", _colHeaderCaption);
                childContext.SetOptionalBoolean("fieldListSortAscending", _fieldListSortAscending, false);
                childContext.SetOptionalBoolean("mdxSubqueries", _mdxSubqueries, false);
                childContext.SetOptionalBoolean("customListSort", _customListSort, true);

                // Children are written in the order ReadXml reads them; location goes through
                // WriteElement, not the optional variant.
                childContext.WriteElement(_location);
                // Every collection goes through WriteItems, which skips an empty list entirely, so
                // no empty wrapper element is written.
                WriteItems(childContext, "pivotFields", _pivotFields);
                WriteItems(childContext, "rowFields", _rowFields);
                WriteItems(childContext, "rowItems", _rowItems);
                WriteItems(childContext, "colFields", _colFields);
                WriteItems(childContext, "colItems", _colItems);
                WriteItems(childContext, "pageFields", _pageFields);
                WriteItems(childContext, "dataFields", _dataFields);
                WriteItems(childContext, "formats", _formats);
                WriteItems(childContext, "conditionalFormats", _conditionalFormats);
                WriteItems(childContext, "chartFormats", _chartFormats);
                WriteItems(childContext, "pivotHierarchies", _pivotHierarchies);
                // Single optional children are written with WriteOptionalElement between the list
                // writes, at the positions ReadXml reads them.
                childContext.WriteOptionalElement(_pivotTableStyleInfo);
                WriteItems(childContext, "filters", _filters);
                childContext.WriteOptionalElement(_rowHierarchiesUsage);
                childContext.WriteOptionalElement(_colHierarchiesUsage);
                childContext.WriteOptionalElement(_extLst);
                // Within this class only ReadXml sets _pivotCacheDefinition, so a cache part is
                // written only when one was loaded.
                if (PivotCacheDefinition != null)
                {
                    // Creates a new part at a URI that GetAvailableUri builds from the numbered
                    // pattern, linked from this part by a pivotCacheDefinition relationship and
                    // given the cache definition content type.
                    using (var relatedContext = childContext.CreateRelatedContext(null, childContext.NamespaceUri,
                                                                                   childContext.GetAvailableUri("/xl/pivotCache/pivotCacheDefinition{0}.xml"),
                                                                                   "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition",
                                                                                   "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml"))
                    {
                        relatedContext.WriteElement(PivotCacheDefinition);
                        // Registers the cache with the manager under the new part's URI, after its
                        // XML has been written.
                        cacheManager.Add(PivotCacheDefinition, relatedContext.Part.Uri);
                    }
                }
            }
        }


        /// <summary>
        /// Writes a wrapper element named by names, with a count attribute equal to the number of
        /// items, and then each item's own XML. For example, three row fields give a rowFields
        /// element with count 3 and three children, while an empty collection returns early and
        /// writes nothing, not even the wrapper.
        /// </summary>
        private static void WriteItems<T>(WriteContext context, string names, ICollection<T> items)
            where T : IOfficeXmlSerializable
        {
            if (items.Count == 0)
            {
                return;
            }
            using (var childContext = context.Write(names))
            {
                // count is taken from items.Count at the moment of writing, the same collection
                // handed to WriteElements on the next line.
                childContext.SetInteger("count", items.Count);
                childContext.WriteElements(items);
            }
        }
        #endregion
    }
}
