/*
 * Maps hex-view memory chunks and ranges back to what owns them (model fields, file-tree nodes or
 * memory nodes) and derives from that owner a label, a source path, highlight colors, an icon, a
 * navigation action and a sort rank. Most entry points take a Chunk, unwrap an OwnedChunk to its
 * owning MemoryRange, then branch on that range's Owner. An IField owner leads to lookups by model
 * type and field name, a Node owner to file handling, and an ownerless MemoryNode to memory-range
 * handling. Link actions are built up front but run only when invoked, and they share one project
 * tree service resolved when the class is initialized.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.Properties;
using WPFComponents.Services.ProjectTree;
using Components.HexView;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Services.Configuration;
using Utils.Collections;
using Utils.Streams;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.Services.Document;
using ViewModels;
using WPFComponents.Core;
using WPFComponents.DataControllers;

namespace WPFComponents.DataDisplay.Hex
{
	internal static class HighlightsUtil
	{
		#region ModelsDocument

		/// <summary>
		/// Document over one model collection, opened by field link actions to show the collection
		/// as a table. The collection and its model type are fixed at construction. The document
		/// Guid comes from the model type alone, so two collections of the same type yield the same
		/// Guid.
		/// </summary>
		public class ModelsDocument : IDocument, INamed
		{
			public string Name
			{
				// Plural type name plus the current item count, e.g. a collection of 12 items
				// gives "<plural> (12)". The count is read on each access, so it follows the
				// collection.
				get { return string.Format("{0} ({1})", ViewModelService.GetPluralName(ModelType), ModelCollection.Count); }
			}

			public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
			{
				// ToList materialises the contents at call time instead of returning a lazy
				// sequence tied to the collection.
				return ModelsController.GetDataContents(ModelCollection, displayMethod).ToList();
			}

			public ModelsDocument(IModelCollection modelCollection)
			{
				this.ModelCollection = modelCollection;
				// Reads modelCollection.ModelType, so a null collection throws here.
				this.ModelType = modelCollection.ModelType;
			}

			private IModelCollection ModelCollection { get; set; }
			private Type ModelType { get; set; }

			public event EventHandler NameChanged;


			public Guid Guid
			{
				get { return Model.GetGuid(ModelType); }
			}
		}

		#endregion

		/// <summary>
		/// Returns null unless the chunk is an OwnedChunk whose owner is a MemoryRange; otherwise
		/// the label is that range's name.
		/// </summary>
		public static string GetChunkText(Chunk chunk)
		{
			OwnedChunk ownedChunk = chunk as OwnedChunk;
			MemoryRange chunkOwner = ownedChunk == null ? null : ownedChunk.Owner as MemoryRange;
			return chunkOwner == null ? null : GetChunkText(chunkOwner);
		}

		/// <summary>
		/// The range must not be null. The Chunk overload returns null itself when an owned chunk's
		/// owner is not a MemoryRange.
		/// </summary>
		public static string GetChunkText(MemoryRange chunkOwner)
		{
			return chunkOwner.GetName();
		}

		/// <summary>
		/// Only a SubChunk whose source stream has a MemoryRange as base stream can yield a result,
		/// and only when that range is owned by a Node; every other case gives null.
		/// </summary>
		public static object GetChunkSource(Chunk chunk)
		{
			SubChunk subChunk = chunk as SubChunk;
			if(subChunk != null)
			{
				MemoryRange memoryRange = subChunk.Source.BaseStream as MemoryRange;
				if(memoryRange != null)
				{
					return memoryRange.Owner as Node;
				}
			}
			return null;
		}

		/// <summary>
		/// Collects the ranges that use the span from offset to offset + length and pairs each with
		/// its Node source or null. It then orders them so Node-owned ranges come first, longer
		/// paths before shorter ones. A null range gives null.
		/// </summary>
		public static MemoryRange[] GetRangeSourceRanges(MemoryRange memoryRange, long offset, long length)
		{
			if(memoryRange != null)
			{
				var rangesWithSource = memoryRange.GetUsingChunks(offset, offset + length, false).Select(pair => new Pair<MemoryRange, object>(pair.A, GetRangeSource(pair.A))).ToList();
				rangesWithSource.Sort((p1, p2) =>
				              	{
				              		if((p1.B is Node) && (p2.B is Node))
				              		{
				              			// Negated so the longer AbsolutePath sorts first: lengths
				              			// 20 and 8 compare as -(20.CompareTo(8)) = -1, which puts
				              			// the 20-character path ahead.
				              			return -((Node) (p1.B)).AbsolutePath.Length.CompareTo(((Node) (p2.B)).AbsolutePath.Length);
				              		}
				              		if((p1.B is Node) && (!(p2.B is Node)))
				              		{
				              			return -1;
				              		}
				              		if((!(p1.B is Node)) && (p2.B is Node))
				              		{
				              			return 1;
				              		}
				              		// Two ranges without a Node source compare equal, and
				              		// List.Sort is unstable, so their relative order is not
				              		// guaranteed.
				              		return 0;
				              	});
				return rangesWithSource.Select(p => p.A).ToArray();
			}
			return null;
		}

		/// <summary>
		/// Null when the owner is anything but a Node, such as a field; memoryRange itself must not
		/// be null.
		/// </summary>
		public static object GetRangeSource(MemoryRange memoryRange)
		{
			if(memoryRange.Owner is Node) return memoryRange.Owner;
			return null;
		}

		public static string GetSourceText(object source)
		{
			if(source is Node)
			{
				return ((Node) source).AbsolutePath;
			}
			// Empty string rather than null, so callers can show the result directly as cell text.
			return string.Empty;
		}

		/// <summary>
		/// The ref parameters carry the caller's defaults; they change only when the range is owned
		/// by an IField.
		/// </summary>
		public static void GetChunkColors(MemoryRange chunkOwner, HexDataViewConfiguration cfg, ref Color textColor, ref Color backgroundColor)
		{
			if(chunkOwner != null)
			{
				object chunkOwnerOwner = chunkOwner.Owner;

				IField fieldOwner = chunkOwnerOwner as IField;
				if(fieldOwner != null)
				{
					GetFieldColors(cfg, fieldOwner, chunkOwner, ref textColor, ref backgroundColor);
				}
			}
		}

		/// <summary>
		/// Only an OwnedChunk contributes. A failed cast of its owner to MemoryRange becomes null,
		/// and the range overload ignores null.
		/// </summary>
		public static void GetChunkColors(Chunk chunk, HexDataViewConfiguration cfg, ref Color textColor, ref Color backgroundColor)
		{
			OwnedChunk ownedChunk = chunk as OwnedChunk;
			if(ownedChunk != null)
			{
				MemoryRange chunkOwner = ownedChunk.Owner as MemoryRange;
				GetChunkColors(chunkOwner, cfg, ref textColor, ref backgroundColor);
			}
		}

		/// <summary>
		/// Picks a named entry from cfg.KnownModels by model type and field name. In the SMS, Call
		/// and CalendarEntry branches, and for unlisted Contact fields, a field name with no case
		/// falls out of the switch to the "PhoneDataTypeOther" entry at the end. A null owning
		/// model leaves both colors untouched.
		/// </summary>
		private static void GetFieldColors(HexDataViewConfiguration cfg, IField field, MemoryRange owner, ref Color textColor, ref Color backgroundColor)
		{
			IndexingConfigletCollection<HexColorConfiglet, string> color = cfg.KnownModels;

			Model model = field.Owner;
			if(model != null)
			{
				string fieldName = model.GetFieldName(field);
				if(model is SMS)
				{
					switch(fieldName)
					{
						case "Status":
						case "SMSC":
						case "Folder":
							textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
							backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
							return;
						case "TimeStamp":
							textColor = color["PhoneDataTypeTimestamp"].ForeColor;
							backgroundColor = color["PhoneDataTypeTimestamp"].BackColor;
							return;
						case "Body":
							textColor = color["PhoneDataTypeText"].ForeColor;
							backgroundColor = color["PhoneDataTypeText"].BackColor;
							return;
						case "Name":
							textColor = color["PhoneDataTypeName"].ForeColor;
							backgroundColor = color["PhoneDataTypeName"].BackColor;
							return;
					}
				}
				else if(model is Contact)
				{
					switch(fieldName)
					{
						case "Name":
							textColor = color["PhoneDataTypeName"].ForeColor;
							backgroundColor = color["PhoneDataTypeName"].BackColor;
							return;
						case "Notes":
							textColor = color["PhoneDataTypeNote"].ForeColor;
							backgroundColor = color["PhoneDataTypeNote"].BackColor;
							return;
						case "Source":
							textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
							backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
							return;
						case "Entries":
							// Entries holds many contact entries in one field, so the entry whose
							// value came from this exact range decides the color. The loop does
							// not stop at a match, so if several entries point at the range, the
							// last one wins. If none match, or the field is not a
							// MultiModelField<ContactEntry>, the return below keeps the caller's
							// colors instead of falling back to "Other".
							MultiModelField<ContactEntry> entriesField = field as MultiModelField<ContactEntry>;
							if(entriesField != null)
							{
								foreach(ContactEntry entry in entriesField)
								{
									if(entry.Value.Source == owner)
									{
										if(entry is PhoneNumber)
										{
											textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
											backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
										}
										else if(entry is EmailAddress)
										{
											textColor = color["PhoneDataTypeEmailaddres"].ForeColor;
											backgroundColor = color["PhoneDataTypeEmailaddres"].BackColor;
										}
										else if(entry is WebAddress)
										{
											textColor = color["PhoneDataTypeWebaddress"].ForeColor;
											backgroundColor = color["PhoneDataTypeWebaddress"].BackColor;
										}
									}
								}
							}
							return;
					}

				}
				else if(model is Call)
				{
					switch(fieldName)
					{
						case "Name":
							textColor = color["PhoneDataTypeName"].ForeColor;
							backgroundColor = color["PhoneDataTypeName"].BackColor;
							return;
						case "Type":
							textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
							backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
							return;
						case "Party":
							textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
							backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
							return;
						case "TimeStamp":
							textColor = color["PhoneDataTypeTimestamp"].ForeColor;
							backgroundColor = color["PhoneDataTypeTimestamp"].BackColor;
							return;
						case "Duration":
							textColor = color["PhoneDataTypeDuration"].ForeColor;
							backgroundColor = color["PhoneDataTypeDuration"].BackColor;
							return;

					}
				}
				else if(model is StreetAddress)
				{
					textColor = color["PhoneDataTypeAddress"].ForeColor;
					backgroundColor = color["PhoneDataTypeAddress"].BackColor;
					return;
				}
				else if(model is Organization)
				{
					textColor = color["PhoneDataTypeCompany"].ForeColor;
					backgroundColor = color["PhoneDataTypeCompany"].BackColor;
					return;
				}
				else if(model is Party)
				{
					textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
					backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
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
							textColor = color["PhoneDataTypeTimestamp"].ForeColor;
							backgroundColor = color["PhoneDataTypeTimestamp"].BackColor;
							return;
						case "RepeatRule":
						case "RepeatDay":
						case "RepeatInterval":
							textColor = color["PhoneDataTypeDuration"].ForeColor;
							backgroundColor = color["PhoneDataTypeDuration"].BackColor;
							return;
						case "Location":
							textColor = color["PhoneDataTypeAddress"].ForeColor;
							backgroundColor = color["PhoneDataTypeAddress"].BackColor;
							return;
						case "Status":
						case "Priority":
						case "Class":
							textColor = color["PhoneDataTypePhoneNumber"].ForeColor;
							backgroundColor = color["PhoneDataTypePhoneNumber"].BackColor;
							return;
						case "Category":
							textColor = color["PhoneDataTypeName"].ForeColor;
							backgroundColor = color["PhoneDataTypeName"].BackColor;
							return;
						case "Subject":
							textColor = color["PhoneDataTypeText"].ForeColor;
							backgroundColor = color["PhoneDataTypeText"].BackColor;
							return;
						case "Details":
							textColor = color["PhoneDataTypeNote"].ForeColor;
							backgroundColor = color["PhoneDataTypeNote"].BackColor;
							return;
					}
				}
				else if(model is HexBookmark)
				{
					// Bookmarks carry their own colors instead of taking an entry from the
					// configuration.
					textColor = (model as HexBookmark).TextColor;
					backgroundColor = (model as HexBookmark).BgColor;
					return;
				}

				// Fallback for model types not listed above and for field names not matched by the
				// switched branches.
				textColor = color["PhoneDataTypeOther"].ForeColor;
				backgroundColor = color["PhoneDataTypeOther"].BackColor;
			}
		}

		/// <summary>
		/// Accepts a Type, a Chunk or a MemoryRange. A Type matches only when its simple name is
		/// "SearchResult"; anything else, including null, gives no icon.
		/// </summary>
		public static Bitmap GetIcon(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			Type type = obj as Type;
			if(type != null && type.Name == "SearchResult")
			{
				return Resources.Find;
			}
			Chunk chunk = obj as Chunk;
			if(chunk != null)
			{
				return GetChunkIcon(chunk);
			}
			MemoryRange range = obj as MemoryRange;
			if(range != null)
			{
				return GetChunkIcon(range);
			}
			return null;
		}

		private static Bitmap GetChunkIcon(Chunk chunk)
		{
			OwnedChunk ownedChunk = chunk as OwnedChunk;
			return ownedChunk == null ? null : GetChunkIcon(ownedChunk.Owner as MemoryRange);
		}

		/// <summary>
		/// Checks the owner in a fixed order: field first, then file-tree Node, then a MemoryNode
		/// with no owner. A range with any other owner gets no icon.
		/// </summary>
		private static Bitmap GetChunkIcon(MemoryRange chunkOwner)
		{
			if(chunkOwner == null)
			{
				return null;
			}
			object refObj = chunkOwner.Owner;

			IField fieldOwner = refObj as IField;
			if(fieldOwner != null)
			{
				return GetFieldIcon(fieldOwner, chunkOwner);
			}
			Node nodeOwner = refObj as Node;
			if(nodeOwner != null)
			{
				return GetNodeIcon(nodeOwner);
			}
			if(refObj == null && chunkOwner is MemoryNode)
			{
				return GetMemoryNodeIcon(chunkOwner as MemoryNode);
			}
			return null;
		}

		/// <summary>
		/// Follows the field cases of GetFieldColors but has no fallback, so an unlisted model type
		/// or field name returns null. For Contact entries, the first entry whose value came from
		/// this range and is a phone, email or web entry decides the icon; otherwise the break
		/// leads to null.
		/// </summary>
		private static Bitmap GetFieldIcon(IField field, MemoryRange owner)
		{
			Model model = field.Owner;
			if(model != null)
			{
				string fieldName = model.GetFieldName(field);
				if(model is SMS)
				{
					switch(fieldName)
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
				else if(model is Contact)
				{
					switch(fieldName)
					{
						case "Name":
							return Resources.LinkName;
						case "Notes":
							return Resources.LinkNote;
						case "Entries":
							MultiModelField<ContactEntry> entriesField = field as MultiModelField<ContactEntry>;
							if(entriesField != null)
							{
								foreach(ContactEntry entry in entriesField)
								{
									if(entry.Value.Source == owner)
									{
										if(entry is PhoneNumber)
										{
											return Resources.LinkPhone;
										}
										else if(entry is EmailAddress)
										{
											return Resources.LinkEmailAddress;
										}
										else if(entry is WebAddress)
										{
											return Resources.LinkWeb;
										}
									}
								}
							}
							break;
					}
				}
				else if(model is Call)
				{
					switch(fieldName)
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
				else if(model is StreetAddress)
				{
					return Resources.LinkAddress;
				}
				else if(model is Organization)
				{
					return Resources.LinkCompany;
				}
				else if(model is Party)
				{
					return Resources.LinkPhone;
				}
			}
			return null;
		}

		private static Bitmap GetNodeIcon(Node node)
		{
			if(node.Type == NodeType.File)
			{
				// Only file nodes get an icon, with a separate one for nodes marked deleted; other
				// node types get null.
				return node.Deleted != DeletedState.Deleted ? Resources.LinkFile : Resources.LinkFileDeleted;
			}
			return null;
		}

		private static Bitmap GetMemoryNodeIcon(MemoryNode memoryNode)
		{
			return Resources.MemoryRange;
		}

		/// <summary>
		/// Returns a deferred action, or null when there is nothing to navigate to; nothing is
		/// selected or opened until the caller invokes it. Unlike GetIcon, a bare Node is accepted
		/// here.
		/// </summary>
		public static Action GetLinkAction(object obj)
		{
			//if chunk is owned by field map to model and set wpftableselection
			//if chunk is owned by node map to file-structure set filestructureselection
			if(obj == null)
			{
				return null;
			}
			Chunk chunk = obj as Chunk;
			if(chunk != null)
			{
				return GetChunkLinkAction(chunk);
			}
			MemoryRange range = obj as MemoryRange;
			if (range != null)
			{
				return GetRangeLinkAction(range);
			}
			Node nodeOwner = obj as Node;
			if(nodeOwner != null)
			{
				return GetNodeLinkAction(nodeOwner);
			}
			return null;
		}

		/// <summary>
		/// Resolved once when the class is initialized and shared by every node and memory-range
		/// link action.
		/// </summary>
		static ProjectTreeService _treeService = ServiceManager.Get<ProjectTreeService>();

		private static Action GetChunkLinkAction(Chunk chunk)
		{
			OwnedChunk ownedChunk = chunk as OwnedChunk;
			return ownedChunk == null ? null : GetRangeLinkAction(ownedChunk.Owner as MemoryRange);
		}

		/// <summary>
		/// Uses the same owner order as GetChunkIcon: field, then Node, then a MemoryNode with no
		/// owner.
		/// </summary>
		private static Action GetRangeLinkAction(MemoryRange chunkOwner)
		{
			if(chunkOwner == null)
			{
				return null;
			}
			object refObj = chunkOwner.Owner;

			IField fieldOwner = refObj as IField;
			if(fieldOwner != null)
			{
				return GetFieldLinkAction(fieldOwner, chunkOwner);
			}
			Node nodeOwner = refObj as Node;
			if(nodeOwner != null)
			{
				return GetNodeLinkAction(nodeOwner);
			}
			if(refObj == null && chunkOwner is MemoryNode)
			{
				return GetMemoryRangeLinkAction(chunkOwner as MemoryNode);
			}
			return null;
		}

		private static Action GetFieldLinkAction(IField field, MemoryRange chunkOwner)
		{
			Model model = field.Owner;
			if (model == null)
			{
				return null;
			}
			// Climbs from a nested model, one held in another model's multi-model field such as a
			// contact entry, to the outermost owning model, so the link opens that model's
			// collection.
			while (model.ModelCollection != null && model.ModelCollection is IMultiModelField)
			{
				IMultiModelField multiModelField = model.ModelCollection as IMultiModelField;
				model = multiModelField.Owner;
			}

			// Matches by reference, not by name. A field of a nested model is absent from the
			// outer model's fields, so the second lookup searches the field's own owner. If both
			// miss, the default pair has a null Value and fieldName stays empty.
			KeyValuePair<string,IField> fieldKV = model.GetFields().FirstOrDefault(kv => ReferenceEquals(kv.Value, field));
			if(fieldKV.Value == null)
			{
				fieldKV = field.Owner.GetFields().FirstOrDefault(kv => ReferenceEquals(kv.Value, field));
			}
			string fieldName = fieldKV.Value != null ? fieldKV.Key : string.Empty;
			IModelCollection modelCollection = model.ModelCollection;
			// With no data store there is no project Guid to open the document under, so no action
			// is offered.
			if((modelCollection == null) || modelCollection.DataStore == null)
			{
				return null;
			}

			// The document and the selection payload are built now; the returned action only uses
			// them.
			ModelsDocument doc = new ModelsDocument(modelCollection);
			WPFSearchMatch selectInfo = new WPFSearchMatch(model, field, fieldName, string.Empty, chunkOwner);
			IDataContent content = new GenericDataContent<WPFSearchMatch>("WPFTableSelection", selectInfo); 

			return () =>
			       	{
						// Open runs before AppendData, because the append targets doc.Guid in the
						// same project.
						DocumentService.Open(doc, modelCollection.DataStore.ProjectState.Guid);
			       		DocumentService.AppendData(new []{content}, modelCollection.DataStore.ProjectState.Guid, doc.Guid, false);
			       	};
		}

		private static Action GetNodeLinkAction(Node node)
		{
			// A node with no counterpart in the project tree's file system yields no action.
			ITreeNode treeNode = _treeService.GetFileSystemNodeFromNode(node);

			if(treeNode != null)
			{
				return () =>
				       	{
				       		_treeService.SelectedNode = treeNode;
				       	};
			}
			return null;
		}

		private static Action GetMemoryRangeLinkAction(MemoryNode memoryNode)
		{
			// Same pattern as GetNodeLinkAction, but the lookup is among the tree's memory-range
			// nodes.
			ITreeNode treeNode = _treeService.GetMemoryRangeNodeFromMemoryNode(memoryNode);

			if (treeNode != null)
			{
				return () =>
				{
					_treeService.SelectedNode = treeNode;
				};
			}
			return null;
		}

		/// <summary>
		/// Three tiers: ranges of bookmark fields get Level1, highlights whose colors differ from
		/// the configured file chunk marker colors get Level2, and plain file chunk markers get
		/// Level3. chunkOwner is read without a check, so it must not be null.
		/// </summary>
		public static HexDataViewController.HighlightLevel GetCustomHighlightLevel(MemoryRange chunkOwner, HexDataViewConfiguration cfg, HexControlHighlightRegion highlight)
		{
			if (chunkOwner.Owner is IField && ((IField)chunkOwner.Owner).Owner is HexBookmark)
				return HexDataViewController.HighlightLevel.Level1;

			if (highlight.ColorText != cfg.FileChunkMarkerTextColor || highlight.ColorBg != cfg.FileChunkMarkerBgColor)
				return HexDataViewController.HighlightLevel.Level2;
			
			return HexDataViewController.HighlightLevel.Level3;
		}

		public static IEnumerable<HexControlHighlightRegion> Sort(IEnumerable<HexControlHighlightRegion> highlights)
		{
			HexControlHighlightRegionCollection hs = new HexControlHighlightRegionCollection(highlights);

			// The arguments are swapped in the comparison, so higher ranks come first: a
			// field-owned region (3) sorts ahead of a node-owned one (2), and null regions (-1) go
			// last.
			hs.Sort((x, y) => GetHighlightLevel(y).CompareTo(GetHighlightLevel(x)));

			return hs;
		}

		/// <summary>
		/// Gives 4 for a Level in [131072, 196608); otherwise ranks by Tag. A MemoryNode gives 1. A
		/// MemoryRange, or an OwnedChunk's owning range, gives 3 when owned by an IField, 2 when
		/// owned by a Node, and 0 otherwise. A null region or tag gives -1.
		/// </summary>
		private static int GetHighlightLevel(HexControlHighlightRegion highlightRegion)
		{
			if (highlightRegion == null)
			{
				return -1;
			}
			if ((highlightRegion.Level < 196608) && (highlightRegion.Level >= 131072))
			{
				return 4;
			}
			object r = highlightRegion.Tag;
			if (r == null)
			{
				return -1;
			}
			// Checked before the OwnedChunk unwrap, so a MemoryNode tag ranks 1 whatever its owner
			// is.
			if (r is MemoryNode)
			{
				return 1;
			}
			object rChunkOwner = null;
			OwnedChunk ownedChunk = r as OwnedChunk;
			if (ownedChunk != null)
			{
				r = ownedChunk.Owner;
			}
			MemoryRange range = r as MemoryRange;
			if (range != null)
			{
				rChunkOwner = range.Owner;
			}
			if (rChunkOwner is IField)
			{
				return 3;
			}
			if (rChunkOwner is Node)
			{
				return 2;
			}
			return 0;
		}
	}
}
