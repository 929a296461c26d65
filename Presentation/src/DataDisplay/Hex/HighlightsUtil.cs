/*
 * Works out what owns each hex-view highlight, whether a model field, a file-system Node or an
 * ownerless MemoryNode, and derives display text, colors, an icon, a click action and a sort rank
 * from that owner. Most public entry points take a Chunk or a MemoryRange. A chunk is first
 * unwrapped to the MemoryRange that owns it as an OwnedChunk, and that range's Owner then picks
 * the branch. A field owner is resolved further to its Model and field name, and these select
 * configuration color keys or icon resources. Link actions either open a ModelsDocument for the
 * model's collection and append a selection to it, or select a project-tree node through a
 * ProjectTreeService fetched once when the type is first initialized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Components.HexView;
using Data.Files;
using Data.Memory;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Presentation.Core;
using Presentation.DataControllers;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.Properties;
using Presentation.Services.Document;
using Presentation.Services.ProjectTree;
using Utils.Collections;
using Utils.Streams;
using ViewModels;
using Data.Fields;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Services.Configuration;

namespace Presentation.DataDisplay.Hex
{
    /// <summary>
    /// Holds no state except the cached tree service; every method works only on the objects passed
    /// to it.
    /// </summary>
    internal static class HighlightsUtil
    {
        /// <summary>
        /// Presents an IModelCollection as a document. GetFieldLinkAction builds one for the
        /// collection that a linked model belongs to, opens it and then addresses it by its Guid.
        /// </summary>
        public class ModelsDocument : IDocument, INamed
        {
            public event EventHandler NameChanged;

            public ModelsDocument(IModelCollection modelCollection)
            {
                ModelCollection = modelCollection;
                // ModelType is captured once at construction; Name and Guid are both derived from
                // it.
                ModelType = modelCollection.ModelType;
            }

            public string Name
            {
                get
                {
                    // Computed on every read, so the count reflects the collection at that moment;
                    // for a plural name P and a collection of 12 models this gives "P (12)".
                    return string.Format(
                        "{0} ({1})", ViewModelService.GetPluralName(ModelType), ModelCollection.Count);
                }
            }

            public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
            {
                // ToList materializes the sequence, so callers get a snapshot rather than a query
                // that re-runs against the collection each time it is enumerated.
                return ModelsController.GetDataContents(ModelCollection, displayMethod).ToList();
            }

            /// <summary>
            /// Recomputed on every read from ModelType through Model.GetGuid rather than stored per
            /// instance.
            /// </summary>
            public Guid Guid { get { return Model.GetGuid(ModelType); } }

            IModelCollection ModelCollection { get; set; }
            Type ModelType { get; set; }
        }

        /// <summary>
        /// Resolved once during static initialization; GetNodeLinkAction and
        /// GetMemoryRangeLinkAction both use it to find and select tree nodes.
        /// </summary>
        private static readonly ProjectTreeService _treeService =
            ServiceManager.Get<ProjectTreeService>();

        /// <summary>
        /// Only an OwnedChunk yields text and any other chunk returns null; if the owner is not a
        /// MemoryRange, null is passed on to the range overload.
        /// </summary>
        public static string GetChunkText(Chunk chunk)
        {
            OwnedChunk ownedChunk = chunk as OwnedChunk;

            if (ownedChunk == null)
            {
                return null;
            }

            MemoryRange memoryRange = ownedChunk.Owner as MemoryRange;
            return GetChunkText(memoryRange);
        }

        public static string GetChunkText(MemoryRange chunkOwner)
        {
            return MemoryRangeUtil.GetName(chunkOwner);
        }

        /// <summary>
        /// Follows SubChunk, then Source.BaseStream as a MemoryRange, then that range's Owner as a
        /// Node; a failed cast at any step returns null.
        /// </summary>
        public static object GetChunkSource(Chunk chunk)
        {
            SubChunk subChunk = chunk as SubChunk;

            if (subChunk != null)
            {
                MemoryRange memoryRange = subChunk.Source.BaseStream as MemoryRange;

                if (memoryRange != null)
                {
                    Node node = memoryRange.Owner as Node;

                    if (node != null)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the ranges that use chunks between offset and offset + length, pairs each with
        /// its Node source (or null), and orders them for display. A null range returns null rather
        /// than an empty array.
        /// </summary>
        public static MemoryRange[] GetRangeSourceRanges(MemoryRange memoryRange, long offset, long length)
        {
            if (memoryRange != null)
            {
                var rangePairs = memoryRange.GetUsingChunks(offset, offset + length, false)
                    .Select(pair => new Pair<MemoryRange, object>(pair.A, GetRangeSource(pair.A)))
                    .ToList();

                // Ranges backed by a Node come first, and among those the longer AbsolutePath
                // comes first: for "/a/b/c" (6) against "/a/b" (4), CompareTo gives 1 and the -1
                // factor turns it into -1, so "/a/b/c" leads. Ranges without a Node compare equal,
                // and because List.Sort is unstable their relative order is not kept.
                rangePairs.Sort((p1, p2) =>
                {
                    if (p1.B is Node && p2.B is Node)
                    {
                        return ((Node)p1.B).AbsolutePath.Length.CompareTo(((Node)p2.B).AbsolutePath.Length) * -1;
                    }
                    else if (p1.B is Node && !(p2.B is Node))
                    {
                        return -1;
                    }
                    else if (!(p1.B is Node) && p2.B is Node)
                    {
                        return 1;
                    }
                    return 0;
                });

                return rangePairs.Select(p => p.A).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Only a Node owner counts as a source; any other owner gives null.
        /// </summary>
        public static object GetRangeSource(MemoryRange memoryRange)
        {
            if (memoryRange.Owner is Node)
            {
                return memoryRange.Owner;
            }

            return null;
        }

        /// <summary>
        /// Non-node sources give an empty string rather than null, so callers can show the result
        /// directly.
        /// </summary>
        public static string GetSourceText(object source)
        {
            if (source is Node)
            {
                return ((Node)source).AbsolutePath;
            }

            return string.Empty;
        }

        /// <summary>
        /// The colors are passed by ref and are only overwritten when the range's owner is an
        /// IField, so the caller's defaults remain for null ranges, node-owned ranges and other
        /// owners.
        /// </summary>
        public static void GetChunkColors(
            MemoryRange chunkOwner, HexDataViewConfiguration cfg, ref Color textColor, ref Color backgroundColor)
        {
            if (chunkOwner != null)
            {
                object obj = chunkOwner.Owner;
                IField field = obj as IField;

                if (field != null)
                {
                    GetFieldColors(cfg, field, chunkOwner, ref textColor, ref backgroundColor);
                }
            }
        }

        /// <summary>
        /// Unwraps an OwnedChunk to its owning range; any other chunk type leaves the caller's
        /// colors untouched.
        /// </summary>
        public static void GetChunkColors(
            Chunk chunk, HexDataViewConfiguration cfg, ref Color textColor, ref Color backgroundColor)
        {
            OwnedChunk ownedChunk = chunk as OwnedChunk;

            if (ownedChunk != null)
            {
                MemoryRange memoryRange = ownedChunk.Owner as MemoryRange;
                GetChunkColors(memoryRange, cfg, ref textColor, ref backgroundColor);
            }
        }

        /// <summary>
        /// Picks a color entry from cfg.KnownModels by model type, then by field name, and the
        /// first matching type branch wins. A null model leaves both colors unchanged. A branch
        /// whose switch has no case for the field falls through to the "Other" entry below, with
        /// one exception: Contact "Entries" always returns, even when no entry matched.
        /// </summary>
        private static void GetFieldColors(
            HexDataViewConfiguration cfg, IField field, MemoryRange owner, ref Color textColor, ref Color backgroundColor)
        {
            IndexingConfigletCollection<HexColorConfiglet, string> colors = cfg.KnownModels;
            Model model = field.Owner;

            if (model != null)
            {
                string fieldName = model.GetFieldName(field);

                if (model is SMS)
                {
                    switch (fieldName)
                    {
                        case "Status":
                        case "SMSC":
                        case "Folder":
                            textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                            backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                            return;
                        case "TimeStamp":
                            textColor = colors["PhoneDataTypeTimestamp"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeTimestamp"].BackColor;
                            return;
                        case "Body":
                            textColor = colors["PhoneDataTypeText"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeText"].BackColor;
                            return;
                        case "Name":
                            textColor = colors["PhoneDataTypeName"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeName"].BackColor;
                            return;
                    }
                }
                else if (model is Contact)
                {
                    switch (fieldName)
                    {
                        case "Name":
                            textColor = colors["PhoneDataTypeName"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeName"].BackColor;
                            return;
                        case "Notes":
                            textColor = colors["PhoneDataTypeNote"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeNote"].BackColor;
                            return;
                        case "Source":
                            textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                            backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                            return;
                        case "Entries":
                            // Finds the contact entry whose value's Source is this same range
                            // (compared with ==) and colors it by entry kind. The loop does not
                            // break, so if several entries match, the last one wins.
                            var entries = field as MultiModelField<ContactEntry>;

                            if (entries != null)
                            {
                                foreach (ContactEntry entry in entries)
                                {
                                    if (entry.Value.Source == owner)
                                    {
                                        if (entry is PhoneNumber)
                                        {
                                            textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                                            backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                                        }
                                        else if (entry is EmailAddress)
                                        {
                                            textColor = colors["PhoneDataTypeEmailaddres"].ForeColor;
                                            backgroundColor = colors["PhoneDataTypeEmailaddres"].BackColor;
                                        }
                                        else if (entry is WebAddress)
                                        {
                                            textColor = colors["PhoneDataTypeWebaddress"].ForeColor;
                                            backgroundColor = colors["PhoneDataTypeWebaddress"].BackColor;
                                        }
                                    }
                                }
                            }
                            // Returning here means an Entries range that matched no entry, or
                            // matched an entry of another kind, keeps the caller's colors instead
                            // of getting the "Other" colors.
                            return;
                    }
                }
                else if (model is Call)
                {
                    switch (fieldName)
                    {
                        case "Name":
                            textColor = colors["PhoneDataTypeName"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeName"].BackColor;
                            return;
                        case "Type":
                            textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                            backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                            return;
                        case "Party":
                            textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                            backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                            return;
                        case "TimeStamp":
                            textColor = colors["PhoneDataTypeTimestamp"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeTimestamp"].BackColor;
                            return;
                        case "Duration":
                            textColor = colors["PhoneDataTypeDuration"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeDuration"].BackColor;
                            return;
                    }
                }
                else if (model is StreetAddress)
                {
                    // Every field of a StreetAddress gets the same address colors, whatever the
                    // field name.
                    textColor = colors["PhoneDataTypeAddress"].ForeColor;
                    backgroundColor = colors["PhoneDataTypeAddress"].BackColor;
                    return;
                }
                else if (model is Organization)
                {
                    textColor = colors["PhoneDataTypeCompany"].ForeColor;
                    backgroundColor = colors["PhoneDataTypeCompany"].BackColor;
                    return;
                }
                else if (model is Data.Models.Party)
                {
                    textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                    backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                    return;
                }
                else if (model is CalendarEntry)
                {
                    switch (fieldName)
                    {
                        case "StartDate":
                        case "EndDate":
                        case "Reminder":
                        case "RepeatUntil":
                            textColor = colors["PhoneDataTypeTimestamp"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeTimestamp"].BackColor;
                            return;
                        case "RepeatRule":
                        case "RepeatDay":
                        case "RepeatInterval":
                            textColor = colors["PhoneDataTypeDuration"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeDuration"].BackColor;
                            return;
                        case "Location":
                            textColor = colors["PhoneDataTypeAddress"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeAddress"].BackColor;
                            return;
                        case "Status":
                        case "Priority":
                        case "Class":
                            textColor = colors["PhoneDataTypePhoneNumber"].ForeColor;
                            backgroundColor = colors["PhoneDataTypePhoneNumber"].BackColor;
                            return;
                        case "Category":
                            textColor = colors["PhoneDataTypeName"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeName"].BackColor;
                            return;
                        case "Subject":
                            textColor = colors["PhoneDataTypeText"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeText"].BackColor;
                            return;
                        case "Details":
                            textColor = colors["PhoneDataTypeNote"].ForeColor;
                            backgroundColor = colors["PhoneDataTypeNote"].BackColor;
                            return;
                    }
                }
                else if (model is HexBookmark)
                {
                    textColor = (model as HexBookmark).TextColor;
                    backgroundColor = (model as HexBookmark).BgColor;
                    return;
                }

                // Reached when the model type matches no branch, or when its switch has no case
                // for the field name.
                textColor = colors["PhoneDataTypeOther"].ForeColor;
                backgroundColor = colors["PhoneDataTypeOther"].BackColor;
            }
        }

        /// <summary>
        /// Dispatches on the runtime type. A Type whose simple Name is "SearchResult" gets the Find
        /// icon; only the name is compared. A Node passed directly gets null here, while
        /// GetLinkAction does handle Node.
        /// </summary>
        public static Bitmap GetIcon(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            if (obj is Type  && ((Type)obj).Name == "SearchResult")
            {
                return Resources.Find;
            }

            Chunk chunk = obj as Chunk;

            if (chunk != null)
            {
                return GetChunkIcon(chunk);
            }

            MemoryRange memoryRange = obj as MemoryRange;

            if (memoryRange != null)
            {
                return GetChunkIcon(memoryRange);
            }

            return null;
        }

        private static Bitmap GetChunkIcon(Chunk chunk)
        {
            OwnedChunk ownedChunk = chunk as OwnedChunk;

            if (ownedChunk == null)
            {
                return null;
            }

            MemoryRange memoryRange = ownedChunk.Owner as MemoryRange;
            return GetChunkIcon(memoryRange);
        }

        /// <summary>
        /// Checks the owner in a fixed order: fields first, then file-system nodes, then ownerless
        /// MemoryNode ranges.
        /// </summary>
        private static Bitmap GetChunkIcon(MemoryRange chunkOwner)
        {
            if (chunkOwner == null)
            {
                return null;
            }

            object obj = chunkOwner.Owner;
            IField field = obj as IField;

            if (field != null)
            {
                return GetFieldIcon(field, chunkOwner);
            }

            Node node = obj as Node;

            if (node != null)
            {
                return GetNodeIcon(node);
            }

            // A MemoryNode only gets an icon when its Owner is null; one owned by something other
            // than a field or Node falls through to null.
            if (obj == null && chunkOwner is MemoryNode)
            {
                return GetMemoryNodeIcon(chunkOwner as MemoryNode);
            }

            return null;
        }

        /// <summary>
        /// Follows the same type checks as GetFieldColors but covers fewer field names and has no
        /// fallback, so any unmatched field, HexBookmark fields included, gets null instead of a
        /// default icon.
        /// </summary>
        private static Bitmap GetFieldIcon(IField field, MemoryRange owner)
        {
            Model model = field.Owner;

            if (model != null)
            {
                string fieldName = model.GetFieldName(field);

                if (model is SMS)
                {
                    switch (fieldName)
                    {
                        case "Status":
                        case "SMSC":
                        case "Folder":
                            return Resources.LinkPhone;
                        case "TimeStamp":
                            return Resources.LinkTime;
                        case "Body":
                            return Resources.LinkText;
                        case "Name":
                            return Resources.LinkName;
                    }
                }
                else if (model is Contact)
                {
                    switch (fieldName)
                    {
                        case "Name":
                            return Resources.LinkName;
                        case "Notes":
                            return Resources.LinkNote;
                        // Returns on the first entry whose value's Source is this range and whose
                        // kind has an icon, whereas the color loop lets the last match win. When
                        // nothing matches, break leads to null.
                        case "Entries":
                            var entries = field as MultiModelField<ContactEntry>;

                            if (entries != null)
                            {
                                foreach (ContactEntry entry in entries)
                                {
                                    if (entry.Value.Source == owner)
                                    {
                                        if (entry is PhoneNumber)
                                        {
                                            return Resources.LinkPhone;
                                        }
                                        else if (entry is EmailAddress)
                                        {
                                            return Resources.LinkEmailAddress;
                                        }
                                        else if (entry is WebAddress)
                                        {
                                            return Resources.LinkWeb;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                else if (model is Call)
                {
                    switch (fieldName)
                    {
                        case "Name":
                            return Resources.LinkName;
                        case "Party":
                            return Resources.LinkPhone;
                        case "TimeStamp":
                            return Resources.LinkTime;
                        case "Duration":
                            return Resources.LinkDuration;
                    }
                }
                else if (model is CalendarEntry)
                {
                    switch (fieldName)
                    {
                        case "StartDate":
                        case "EndDate":
                        case "Reminder":
                        case "RepeatUntil":
                            return Resources.LinkTime;
                        case "Details":
                        case "Subject":
                        case "Location":
                            return Resources.LinkText;
                    }
                }
                else if (model is StreetAddress)
                {
                    return Resources.LinkAddress;
                }
                else if (model is Organization)
                {
                    return Resources.LinkCompany;
                }
                else if (model is Data.Models.Party)
                {
                    return Resources.LinkPhone;
                }
            }

            return null;
        }

        /// <summary>
        /// Only file nodes get an icon, with a separate icon for deleted ones; every other node
        /// type gives null.
        /// </summary>
        private static Bitmap GetNodeIcon(Node node)
        {
            if (node.Type == NodeType.File)
            {
                if (node.Deleted == DeletedState.Deleted)
                {
                    return Resources.LinkFileDeleted;
                }
                else
                {
                    return Resources.LinkFile;
                }
            }

            return null;
        }

        /// <summary>
        /// The argument is not inspected, so every memory node shares one icon.
        /// </summary>
        private static Bitmap GetMemoryNodeIcon(MemoryNode memoryNode)
        {
            return Resources.MemoryRange;
        }

        /// <summary>
        /// Returns null when the object cannot be navigated to. Lookups happen now, while the
        /// navigation itself runs only when the returned action is invoked.
        /// </summary>
        public static Action GetLinkAction(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            Chunk chunk = obj as Chunk;

            if (chunk != null)
            {
                return GetChunkLinkAction(chunk);
            }

            MemoryRange memoryRange = obj as MemoryRange;

            if (memoryRange != null)
            {
                return GetRangeLinkAction(memoryRange);
            }

            Node node = obj as Node;

            if (node != null)
            {
                return GetNodeLinkAction(node);
            }

            return null;
        }

        private static Action GetChunkLinkAction(Chunk chunk)
        {
            OwnedChunk ownedChunk = chunk as OwnedChunk;

            if (ownedChunk == null)
            {
                return null;
            }

            MemoryRange memoryRange = ownedChunk.Owner as MemoryRange;
            return GetRangeLinkAction(memoryRange);
        }

        /// <summary>
        /// Resolves the owner in the same order as GetChunkIcon: field, then Node, then an
        /// ownerless MemoryNode.
        /// </summary>
        private static Action GetRangeLinkAction(MemoryRange chunkOwner)
        {
            if (chunkOwner == null)
            {
                return null;
            }

            object obj = chunkOwner.Owner;
            IField field = obj as IField;

            if (field != null)
            {
                return GetFieldLinkAction(field, chunkOwner);
            }

            Node node = obj as Node;

            if (node != null)
            {
                return GetNodeLinkAction(node);
            }

            if (obj == null && chunkOwner is MemoryNode)
            {
                return GetMemoryRangeLinkAction(chunkOwner as MemoryNode);
            }

            return null;
        }

        /// <summary>
        /// Builds an action that opens the table of the model owning the field and appends a
        /// selection pointing at that field and range. Returns null when the field has no owner
        /// model or the top-level model has no collection with a data store.
        /// </summary>
        private static Action GetFieldLinkAction(IField field, MemoryRange chunkOwner)
        {
            Model model = field.Owner;

            if (model == null)
            {
                return null;
            }

            // Climbs out of nesting: as long as the model's collection is a multi-model field, the
            // model is replaced by that field's owner. For example, a model stored inside another
            // model's multi-model field becomes that owning model. The loop stops at a model whose
            // collection is null or is not a multi-model field.
            while (model.ModelCollection != null && model.ModelCollection is IMultiModelField)
            {
                IMultiModelField multiModelField = model.ModelCollection as IMultiModelField;
                model = multiModelField.Owner;
            }

            // Looks the field up by reference among the top-level model's fields. FirstOrDefault
            // returns a default pair with a null Value when nothing matches, and that null Value
            // is the not-found signal.
            KeyValuePair<string, IField> fieldNameAndValue =
                model.GetFields().FirstOrDefault(kv => (object.ReferenceEquals(kv.Value, field)));

            if (fieldNameAndValue.Value == null)
            {
                // A field that belongs to a nested model is not among the top-level model's
                // fields, so the lookup falls back to the field's direct owner.
                fieldNameAndValue = field.Owner.GetFields().FirstOrDefault(kv => (object.ReferenceEquals(kv.Value, field)));
            }

            // When neither lookup finds the field, the name is an empty string rather than null.
            string fieldName = fieldNameAndValue.Value != null ? fieldNameAndValue.Key : string.Empty;

            // The collection of the top-level model, not of the nested one; it determines which
            // document opens and which project is addressed.
            IModelCollection models = model.ModelCollection;

            if (models == null || models.DataStore == null)
            {
                return null;
            }

            // The document and the data content are created now and captured by the closure, so
            // each invocation reuses the same instances.
            ModelsDocument doc = new ModelsDocument(models);
            // The match carries the top-level model, the original field, the resolved name, an
            // empty string and the exact range, so the selection can point at that range.
            IDataContent dataContent = new GenericDataContent<WPFSearchMatch>(
                "WPFTableSelection", new WPFSearchMatch(model, field, fieldName, string.Empty, chunkOwner));
            // Open runs before AppendData, and AppendData addresses the opened document by
            // doc.Guid within the project identified by ProjectState.Guid.
            return () =>
                       {
                           DocumentService.Open(doc, models.DataStore.ProjectState.Guid);
                           DocumentService.AppendData(new IDataContent[] { dataContent }, models.DataStore.ProjectState.Guid, doc.Guid);
                       };
        }

        /// <summary>
        /// The tree node is looked up when the action is built; a Node with no corresponding tree
        /// node gives null, meaning no link.
        /// </summary>
        private static Action GetNodeLinkAction(Node node)
        {
            ITreeNode tNode = _treeService.GetFileSystemNodeFromNode(node);

            if (tNode != null)
            {
                return () =>
                           {
                               _treeService.SelectedNode = tNode;
                           };
            }

            return null;
        }

        /// <summary>
        /// Same pattern as GetNodeLinkAction, but looks up the memory-range tree node for a
        /// MemoryNode.
        /// </summary>
        private static Action GetMemoryRangeLinkAction(MemoryNode memoryNode)
        {
            ITreeNode tNode = _treeService.GetMemoryRangeNodeFromMemoryNode(memoryNode);

            if (tNode != null)
            {
                return () =>
                {
                    _treeService.SelectedNode = tNode;
                };
            }

            return null;
        }

        /// <summary>
        /// Expects a non-null chunkOwner, because its Owner is read straight away. Bookmark fields
        /// get Level1. Otherwise a region whose text or background color differs from the
        /// file-chunk marker colors gets Level2; for example, matching marker text with a different
        /// background still gives Level2. Only a region matching both marker colors gets Level3.
        /// </summary>
        public static HexDataViewController.HighlightLevel GetCustomHighlightLevel(
            MemoryRange chunkOwner, HexDataViewConfiguration cfg, HexControlHighlightRegion highlight)
        {
            if (chunkOwner.Owner is IField && ((IField)chunkOwner.Owner).Owner is HexBookmark)
            {
                return HexDataViewController.HighlightLevel.Level1;
            }

            if ((highlight.ColorText != cfg.FileChunkMarkerTextColor || highlight.ColorBg != cfg.FileChunkMarkerBgColor))
            {
                return HexDataViewController.HighlightLevel.Level2;
            }
            else
            {
                return HexDataViewController.HighlightLevel.Level3;
            }
        }

        /// <summary>
        /// Builds a HexControlHighlightRegionCollection from the input and sorts it by comparing y
        /// to x, which puts higher ranks from GetHighlightLevel first.
        /// </summary>
        public static IEnumerable<HexControlHighlightRegion> Sort(IEnumerable<HexControlHighlightRegion> highlights)
        {
            HexControlHighlightRegionCollection returnHighlights = new HexControlHighlightRegionCollection(highlights);
            returnHighlights.Sort((x, y) => (GetHighlightLevel(y).CompareTo(GetHighlightLevel(x))));
            return returnHighlights;
        }

        /// <summary>
        /// Ranks a region for Sort. A region whose Level is at least Level2 and below Level3 gets
        /// 4, and this is checked before its tag. Otherwise a field owner gives 3, a Node owner 2,
        /// a MemoryNode tag 1 and any other tag 0. A null region or null tag gives -1. For example,
        /// a region at exactly Level2 ranks 4 whatever its tag.
        /// </summary>
        private static int GetHighlightLevel(HexControlHighlightRegion highlightRegion)
        {
            if (highlightRegion == null)
            {
                return -1;
            }
            if (highlightRegion.Level < (long)HexDataViewController.HighlightLevel.Level3 && highlightRegion.Level >= (long)HexDataViewController.HighlightLevel.Level2)
            {
                return 4;
            }
            object tagObj = highlightRegion.Tag;

            if (tagObj == null)
            {
                return -1;
            }

            // Checked before unwrapping, so a MemoryNode tag ranks 1 without its owner ever being
            // examined.
            if (tagObj is MemoryNode)
            {
                return 1;
            }
            object ownerObj = null;

            // The tag can be an OwnedChunk or a MemoryRange directly; unwrapping the chunk first
            // lets both forms reach the owner checks below.
            OwnedChunk ownedChunk = tagObj as OwnedChunk;
            if (ownedChunk != null)
            {
                tagObj = ownedChunk.Owner;
            }
            
            MemoryRange range = tagObj as MemoryRange;
            if (range != null)
            {
                ownerObj = range.Owner;
            }

            if (ownerObj is IField)
            {
                return 3;
            }

            if (ownerObj is Node)
            {
                return 2;
            }

            // Any tag that is neither an OwnedChunk nor a MemoryRange, or a range owned by
            // something other than a field or Node, ranks 0, which puts it after every owned
            // region.
            return 0;
        }
    }
}
