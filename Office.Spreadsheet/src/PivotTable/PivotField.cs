/*
 * Holds the settings of one pivot table field and moves them between the field's pivotField XML
 * element and these fields. ReadXml fills every field from the element's attributes, and takes a
 * fixed default for each attribute that is absent. It then loads the item list and an optional
 * autoSortScope child. WriteXml walks the same attributes in the same order, and hands each
 * attribute its value and, for most, the same default that ReadXml used. It then writes the items
 * and autoSortScope. The two methods share nothing but the fields, so a change to an attribute's
 * name or default must be made in both for a read followed by a write to stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
    /// <summary>
    /// Serialized through IOfficeXmlSerializable: ReadXml loads the fields from a pivotField
    /// element and WriteXml emits them back as one.
    /// </summary>
    class PivotField : IOfficeXmlSerializable
    {
        /// <summary>
        /// Items of the field in document order; ReadXml replaces the whole list, and WriteXml
        /// emits it only when it holds at least one entry.
        /// </summary>
        List<Item> _items = new List<Item>();
        string _name;
        /// <summary>
        /// Nullable so that a missing axis attribute stays distinct from every Axis value;
        /// _numFmtId, _dataSourceSort and _rankBy follow the same rule, being read and written
        /// without a default.
        /// </summary>
        Axis? _axis;
        bool _dataField;
        string _subtotalCaption;
        bool _showDropDowns;
        bool _hiddenLevel;
        string _uniqueMemberProperty;
        bool _compact;
        bool _allDrilled;
        int? _numFmtId;
        bool _outline;
        bool _subtotalTop;
        bool _dragToRow;
        bool _dragToCol;
        bool _multipleItemSelectionAllowed;
        bool _dragToPage;
        bool _dragToData;
        bool _dragOff;
        bool _showAll;
        bool _insertBlankRow;
        bool _serverField;
        bool _insertPageBreak;
        bool _autoShow;
        bool _topAutoShow;
        bool _hideNewItems;
        bool _measureFilter;
        bool _includeNewItemsInFilter;
        /// <summary>
        /// Read with a default of 10, so an element without itemPageCount yields 10 here.
        /// </summary>
        int _itemPageCount;
        FieldSortType _sortType;
        bool? _dataSourceSort;
        bool _nonAutoSortDefault;
        int? _rankBy;
        bool _defaultSubtotal;
        bool _sumSubtotal;
        bool _countASubtotal;
        bool _avgSubtotal;
        bool _maxSubtotal;
        bool _minSubtotal;
        bool _productSubtotal;
        bool _countSubtotal;
        bool _stdDevSubtotal;
        bool _stdDevPSubtotal;
        bool _varSubtotal;
        bool _varPSubtotal;
        bool _showPropCell;
        bool _showPropTip;
        bool _showPropAsCaption;
        bool _defaultAttributeDrillState;
        /// <summary>
        /// A child element rather than an attribute; holds whatever ReadOptionalElement returned
        /// for autoSortScope and is handed unchanged to WriteOptionalElement.
        /// </summary>
        AutoSortScope _autoSortScope;

        /// <summary>
        /// Assigns every field, including the item list, so nothing from an earlier read on the
        /// same object survives this call.
        /// </summary>
        public void ReadXml(ReadContext context)
        {
            // All reads below go through ctx, which is tied to the pivotField element for the
            // length of the using block.
            using (var ctx = context.Read("pivotField"))
            {
                _name = ctx.GetOptionalString("name");
                _axis = ctx.GetOptionalEnum<Axis>("axis");
                // Each boolean takes the default given as its second argument when the attribute
                // is absent; for example, a field without showDropDowns reads as true while one
                // without dataField reads as false, and WriteXml passes the same defaults.
                _dataField = ctx.GetOptionalBoolean("dataField", false);
                _subtotalCaption = ctx.GetOptionalString("subtotalCaption");
                _showDropDowns = ctx.GetOptionalBoolean("showDropDowns", true);
                _hiddenLevel = ctx.GetOptionalBoolean("hiddenLevel", false);
                _uniqueMemberProperty = ctx.GetOptionalString("uniqueMemberProperty");
                _compact = ctx.GetOptionalBoolean("compact", true);
                _allDrilled = ctx.GetOptionalBoolean("allDrilled", false);
                _numFmtId = ctx.GetOptionalInteger("numFmtId");
                _outline = ctx.GetOptionalBoolean("outline", true);
                _subtotalTop = ctx.GetOptionalBoolean("subtotalTop", true);
                _dragToRow = ctx.GetOptionalBoolean("dragToRow", true);
                _dragToCol = ctx.GetOptionalBoolean("dragToCol", true);
                _multipleItemSelectionAllowed = ctx.GetOptionalBoolean("multipleItemSelectionAllowed", false);
                _dragToPage = ctx.GetOptionalBoolean("dragToPage", true);
                _dragToData = ctx.GetOptionalBoolean("dragToData", true);
                _dragOff = ctx.GetOptionalBoolean("dragOff", true);
                _showAll = ctx.GetOptionalBoolean("showAll", true);
                _insertBlankRow = ctx.GetOptionalBoolean("insertBlankRow", false);
                _serverField = ctx.GetOptionalBoolean("serverField", false);
                _insertPageBreak = ctx.GetOptionalBoolean("insertPageBreak", false);
                _autoShow = ctx.GetOptionalBoolean("autoShow", false);
                _topAutoShow = ctx.GetOptionalBoolean("topAutoShow", true);
                _hideNewItems = ctx.GetOptionalBoolean("hideNewItems", false);
                _measureFilter = ctx.GetOptionalBoolean("measureFilter", false);
                _includeNewItemsInFilter = ctx.GetOptionalBoolean("includeNewItemsInFilter", false);
                _itemPageCount = ctx.GetOptionalInteger("itemPageCount", 10);
                _sortType = ctx.GetOptionalEnum<FieldSortType>("sortType", FieldSortType.Manual);
                // No default is passed, so dataSourceSort keeps three states: absent, true or
                // false.
                _dataSourceSort = ctx.GetOptionalBoolean("dataSourceSort");
                _nonAutoSortDefault = ctx.GetOptionalBoolean("nonAutoSortDefault", false);
                _rankBy = ctx.GetOptionalInteger("rankBy");
                _defaultSubtotal = ctx.GetOptionalBoolean("defaultSubtotal", true);
                _sumSubtotal = ctx.GetOptionalBoolean("sumSubtotal", false);
                _countASubtotal = ctx.GetOptionalBoolean("countASubtotal", false);
                _avgSubtotal = ctx.GetOptionalBoolean("avgSubtotal", false);
                _maxSubtotal = ctx.GetOptionalBoolean("maxSubtotal", false);
                _minSubtotal = ctx.GetOptionalBoolean("minSubtotal", false);
                _productSubtotal = ctx.GetOptionalBoolean("productSubtotal", false);
                _countSubtotal = ctx.GetOptionalBoolean("countSubtotal", false);
                _stdDevSubtotal = ctx.GetOptionalBoolean("stdDevSubtotal", false);
                _stdDevPSubtotal = ctx.GetOptionalBoolean("stdDevPSubtotal", false);
                _varSubtotal = ctx.GetOptionalBoolean("varSubtotal", false);
                _varPSubtotal = ctx.GetOptionalBoolean("varPSubtotal", false);
                _showPropCell = ctx.GetOptionalBoolean("showPropCell", false);
                _showPropTip = ctx.GetOptionalBoolean("showPropTip", false);
                _showPropAsCaption = ctx.GetOptionalBoolean("showPropAsCaption", false);
                _defaultAttributeDrillState = ctx.GetOptionalBoolean("defaultAttributeDrillState", false);

                // Clearing first makes a second ReadXml on the same object replace the items
                // instead of appending them to those from the earlier read.
                _items.Clear();
                _items.AddRange(ctx.ReadOptionalListElement<Item>("items", "item"));

                _autoSortScope = ctx.ReadOptionalElement<AutoSortScope>("autoSortScope");

                // extLst is not stored in any field, so its content never reaches WriteXml; the
                // WarnIf call is all the handling it gets.
                ctx.WarnIf("extLst");
            }
        }

        public void WriteXml(WriteContext context)
        {
            // Attributes are set in the same order and with the same defaults as in ReadXml; keep
            // the two lists aligned when adding or changing an attribute.
            using (var ctx = context.Write("pivotField"))
            {
                ctx.SetOptionalString("name", _name);
                ctx.SetOptionalEnum("axis", _axis);
                ctx.SetOptionalBoolean("dataField", _dataField, false);
                ctx.SetOptionalString("subtotalCaption", _subtotalCaption);
                ctx.SetOptionalBoolean("showDropDowns", _showDropDowns, true);
                ctx.SetOptionalBoolean("hiddenLevel", _hiddenLevel, false);
                ctx.SetOptionalString("uniqueMemberProperty", _uniqueMemberProperty);
                ctx.SetOptionalBoolean("compact", _compact, true);
                ctx.SetOptionalBoolean("allDrilled", _allDrilled, false);
                ctx.SetOptionalInteger("numFmtId", _numFmtId);
                ctx.SetOptionalBoolean("outline", _outline, true);
                ctx.SetOptionalBoolean("subtotalTop", _subtotalTop, true);
                ctx.SetOptionalBoolean("dragToRow", _dragToRow, true);
                ctx.SetOptionalBoolean("dragToCol", _dragToCol, true);
                ctx.SetOptionalBoolean("multipleItemSelectionAllowed", _multipleItemSelectionAllowed, false);
                ctx.SetOptionalBoolean("dragToPage", _dragToPage, true);
                ctx.SetOptionalBoolean("dragToData", _dragToData, true);
                ctx.SetOptionalBoolean("dragOff", _dragOff, true);
                ctx.SetOptionalBoolean("showAll", _showAll, true);
                ctx.SetOptionalBoolean("insertBlankRow", _insertBlankRow, false);
                ctx.SetOptionalBoolean("serverField", _serverField, false);
                ctx.SetOptionalBoolean("insertPageBreak", _insertPageBreak, false);
                ctx.SetOptionalBoolean("autoShow", _autoShow, false);
                ctx.SetOptionalBoolean("topAutoShow", _topAutoShow, true);
                ctx.SetOptionalBoolean("hideNewItems", _hideNewItems, false);
                ctx.SetOptionalBoolean("measureFilter", _measureFilter, false);
                ctx.SetOptionalBoolean("includeNewItemsInFilter", _includeNewItemsInFilter, false);
                // The default passed here is 10, matching ReadXml, so the two sides agree on what
                // an absent itemPageCount means.
                ctx.SetOptionalInteger("itemPageCount", _itemPageCount, 10);
                ctx.SetOptionalEnum("sortType", _sortType, FieldSortType.Manual);
                ctx.SetOptionalBoolean("dataSourceSort", _dataSourceSort);
                ctx.SetOptionalBoolean("nonAutoSortDefault", _nonAutoSortDefault, false);
                ctx.SetOptionalInteger("rankBy", _rankBy);
                ctx.SetOptionalBoolean("defaultSubtotal", _defaultSubtotal, true);
                ctx.SetOptionalBoolean("sumSubtotal", _sumSubtotal, false);
                ctx.SetOptionalBoolean("countASubtotal", _countASubtotal, false);
                ctx.SetOptionalBoolean("avgSubtotal", _avgSubtotal, false);
                ctx.SetOptionalBoolean("maxSubtotal", _maxSubtotal, false);
                ctx.SetOptionalBoolean("minSubtotal", _minSubtotal, false);
                ctx.SetOptionalBoolean("productSubtotal", _productSubtotal, false);
                ctx.SetOptionalBoolean("countSubtotal", _countSubtotal, false);
                ctx.SetOptionalBoolean("stdDevSubtotal", _stdDevSubtotal, false);
                ctx.SetOptionalBoolean("stdDevPSubtotal", _stdDevPSubtotal, false);
                ctx.SetOptionalBoolean("varSubtotal", _varSubtotal, false);
                ctx.SetOptionalBoolean("varPSubtotal", _varPSubtotal, false);
                ctx.SetOptionalBoolean("showPropCell", _showPropCell, false);
                ctx.SetOptionalBoolean("showPropTip", _showPropTip, false);
                ctx.SetOptionalBoolean("showPropAsCaption", _showPropAsCaption, false);
                ctx.SetOptionalBoolean("defaultAttributeDrillState", _defaultAttributeDrillState, false);

                // An empty list writes no items element at all, so a field that was read with an
                // empty items element is written back without one.
                if (_items.Count > 0)
                {
                    using (var items = ctx.Write("items"))
                    {
                        // count is derived from the list and is not stored: with three items it is
                        // written as 3 and followed by three item elements, whatever count the
                        // source file held.
                        items.SetInteger("count", _items.Count);
                        items.WriteElements(_items);
                    }
                }

                // Written after items, which is the same order in which ReadXml reads the two
                // children.
                ctx.WriteOptionalElement(_autoSortScope);

                // As on the read side, nothing for extLst is written from this object.
                ctx.WarnIf("extLst");
            }
        }
    }
}
