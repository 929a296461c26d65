/*
 * Opens the project-tree document that shows a jump target and selects the target in it, and
 * builds the localized label for a target. JumpTo finds the owning project and picks a tree node
 * from the target type: the device-locations map, a data table under the analyzed-data node, a
 * data-file category, or the timeline. It then wraps the target in a data content and asks
 * DocumentService whether that content can be appended to the node's document. Only on OK, or on
 * NeedRemoveFiltering once the user agrees, is the document opened and the content appended. A
 * missing project, node or model ends the jump silently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data;
using Data.Fields;
using Data.Files;
using Data.Models;
using Data.Models.LocationModels;
using Data.Store;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Project;
using Services.JumpService;
using Services.Messages;
using WPFComponents.Services.Document;
using WPFComponents.Services.ProjectTree;
using WPFComponents.ViewModels.Tree;

namespace WPFComponents.Services.JumpService
{
	public class JumpService : IJumpService
	{
		/// <summary>
		/// Fetched from ServiceManager once, when the instance is created.
		/// </summary>
		private readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();

		public void JumpTo(JumpTarget target)
		{
			ProjectState projectByEntity = ProjectService.GetProjectByEntity(target.Target);
			// Without an owning project there is no tree to look in, so the jump does nothing.
			if (projectByEntity == null)
			{
				return;
			}
			// searchMatch is set only when the target sits inside a multi-model field, and
			// isMapEntity switches the content key from WPFTableSelection to Map.
			WPFSearchMatch searchMatch = null;
			ITreeNode node = null;
			bool isMapEntity = false;
			switch (target.TargetType)
			{
			case JumpTargetType.DataStore:
			{
				Type type = target.Target.GetType();
				// Locations go to the device-locations node and are appended under the Map key
				// rather than as a table selection.
				if (type == typeof(Location))
				{
					node = _projectTreeService.GetNode(projectByEntity.Guid, TreeNodeCategories.DeviceLocations);
					isMapEntity = true;
					break;
				}
				Model model = target.Target as Model;
				if (model == null)
				{
					return;
				}
				bool isInstantMessage = type == typeof(InstantMessage);
				ITreeNode tableNode = _projectTreeService.GetNode(projectByEntity.Guid, TreeNodeCategories.AnalyzedData);
				// A model held in a multi-model field is shown in its owner's table. The table
				// type therefore becomes the owner's type, and the match records which field to
				// select in.
				if (model.ModelCollection is IMultiModelField multiModelField)
				{
					searchMatch = new WPFSearchMatch(model, multiModelField);
					type = multiModelField.Owner.GetType();
				}
				else if (isInstantMessage)
				{
					// Instant messages not reached through a multi-model field are searched for in
					// every chat. A chat whose Messages contain the same Id supplies the table,
					// and because the loop never stops early, the last such chat wins.
					IModelCollection modelCollection = projectByEntity.DataStore.Models.FirstOrDefault((IModelCollection c) => c.ModelType == typeof(Chat));
					if (modelCollection != null)
					{
						foreach (Chat item in (IEnumerable)modelCollection)
						{
							if (!item.Messages.HasContent)
							{
								continue;
							}
							MultiModelField<InstantMessage> messages = item.Messages;
							if (!messages.Any((InstantMessage m) => m.Id == model.Id))
							{
								continue;
							}
							searchMatch = new WPFSearchMatch(model, item.Messages);
							type = typeof(Chat);
						}
					}
				}
				// type is the target's own type unless a branch above replaced it. With no
				// collection of that type, node stays null and the jump ends below.
				IModelCollection typeCollection = projectByEntity.DataStore.Models.FirstOrDefault((IModelCollection c) => c.ModelType == type);
				if (typeCollection != null)
				{
					node = tableNode.GetNode(typeCollection);
				}
				break;
			}
			case JumpTargetType.Media:
			{
				if (!(target.Target is Node fileNode))
				{
					return;
				}
				// Only the first tag is matched against each data-file node's MediaType, and files
				// with no tag are not jumped to.
				string tag = fileNode.Tags.FirstOrDefault();
				if (string.IsNullOrEmpty(tag))
				{
					return;
				}
				ITreeNode mediaNode = _projectTreeService.GetNode(projectByEntity.Guid, TreeNodeCategories.DataFiles);
				{
					// The break inside the loop leaves only the foreach; the one after the loop
					// leaves the switch.
					foreach (DataFileNode dataFileNode in mediaNode.Nodes)
					{
						if (dataFileNode.MediaType == tag)
						{
							node = dataFileNode;
							break;
						}
					}
					break;
				}
			}
			// TimeLine and every other target type open the project's timeline node.
			default:
				node = _projectTreeService.GetNode(projectByEntity.Guid, TreeNodeCategories.TimeLine);
				break;
			}
			if (node == null)
			{
				return;
			}
			if (searchMatch == null)
			{
				// The content is built once for the check and again, as a new instance with the
				// same key and target, for the append.
				IDataContent[] dataToAppend = new IDataContent[] { new GenericDataContent<JumpTarget>(isMapEntity ? "Map" : "WPFTableSelection", target) };
				TryJumpResultArgs jumpResultArgs = DocumentService.CanAppendData(dataToAppend, projectByEntity.Guid, node.Id);
				bool canJump = false;
				bool shouldForceFilter = false;
				switch (jumpResultArgs.JumpResult)
				{
				case TryJumpResult.OK:
					canJump = true;
					break;
				case TryJumpResult.NeedRemoveFiltering:
					// The user is asked whether to remove filtering, and Yes lets the jump go
					// ahead with the force flag set for AppendData. Any result other than OK or
					// NeedRemoveFiltering leaves canJump false.
					if (MessageService.Show(ResourceService.GetString("WpfDataGridVMSuggestRemoveFiltering"), ResourceService.GetString("WpfDataGridVMSuggestRemoveFilteringTitle"), MessageInput.YesNo, MessageType.Confirmation) == MessageResponse.Yes)
					{
						canJump = true;
						shouldForceFilter = true;
					}
					break;
				}
				if (canJump)
				{
					DocumentService.Open(node, projectByEntity.Guid);
					dataToAppend = new IDataContent[] { new GenericDataContent<JumpTarget>(isMapEntity ? "Map" : "WPFTableSelection", target) };
					DocumentService.AppendData(dataToAppend, projectByEntity.Guid, node.Id, shouldForceFilter);
				}
			}
			else
			{
				IDataContent[] matchToAppend = new IDataContent[] { new GenericDataContent<WPFSearchMatch>("WPFTableSelection", searchMatch) };
				TryJumpResultArgs matchJumpResultArgs = DocumentService.CanAppendData(matchToAppend, projectByEntity.Guid, node.Id);
				bool shouldRemoveFilter = false;
				// This is the same check for nested matches. OK jumps at once, while
				// NeedRemoveFiltering jumps only after the user answers Yes, and in that case the
				// flag passed to AppendData is true.
				if (matchJumpResultArgs.JumpResult == TryJumpResult.OK || (matchJumpResultArgs.JumpResult == TryJumpResult.NeedRemoveFiltering && MessageService.Show(ResourceService.GetString("WpfDataGridVMSuggestRemoveFiltering"), ResourceService.GetString("WpfDataGridVMSuggestRemoveFilteringTitle"), MessageInput.YesNo, MessageType.Confirmation) == MessageResponse.Yes))
				{
					shouldRemoveFilter = matchJumpResultArgs.JumpResult == TryJumpResult.NeedRemoveFiltering;
					DocumentService.Open(node, projectByEntity.Guid);
					matchToAppend = new IDataContent[] { new GenericDataContent<WPFSearchMatch>("WPFTableSelection", searchMatch) };
					DocumentService.AppendData(matchToAppend, projectByEntity.Guid, node.Id, shouldRemoveFilter);
				}
			}
		}

		/// <summary>
		/// Returns a localized label for each target type: the timeline name, with the model type
		/// in parentheses when specifyType is set; the model's resource name; or the media tag's
		/// single name. Other targets give an empty string.
		/// </summary>
		public string GetTargetName(JumpTarget target, bool specifyType = false)
		{
			switch (target.TargetType)
			{
			case JumpTargetType.TimeLine:
			{
				string timelineName = ResourceService.GetString("WpfTreeViewTimeLine");
				if (specifyType)
				{
					Type type = target.Target.GetType();
					// The resource key is Model_ plus the runtime type name, so a target whose
					// type is named X looks up Model_X.
					string typeName = ResourceService.GetString($"Model_{type.Name}");
					return $"{timelineName} ({typeName})";
				}
				return timelineName;
			}
			case JumpTargetType.DataStore:
			{
				if (target.Target is Model model)
				{
					Type modelType = model.GetType();
					string name = modelType.Name;
					// Instant messages inside a multi-model field get a chat-message label instead
					// of the Model_InstantMessage one.
					if (modelType == typeof(InstantMessage) && model.ModelCollection is IMultiModelField)
					{
						return ResourceService.GetString("Model_Chat_IM");
					}
					return ResourceService.GetString($"Model_{name}");
				}
				return string.Empty;
			}
			case JumpTargetType.Media:
			{
				if (target.Target is Node node)
				{
					string tag = node.Tags.FirstOrDefault();
					// Untagged media falls back to the Uncategorized name.
					if (string.IsNullOrEmpty(tag))
					{
						return MediaTags.GetLocalizedSingleName("Uncategorized");
					}
					return MediaTags.GetLocalizedSingleName(tag);
				}
				return string.Empty;
			}
			default:
				return string.Empty;
			}
		}
	}
}
