/*
 * Tree node for one media type whose title is that type's localized tag name; it hands its
 * evidence items to ManualEvidenceController to build the displayed content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WPFComponents.DataControllers;

namespace WPFComponents.ViewModels.Tree
{
	public class ManualEvidenceNode : CollectionNode
	{
		public ManualEvidenceNode(Guid projectId, IList collection, BaseNode parent, string mediaType, string image)
			: base(projectId, collection, parent, global::Data.Tags.MediaTags.GetLocalizedName(mediaType), image)
		{
			MediaType = mediaType;
		}

		public string MediaType { get; private set; }

		public override IEnumerable<Infrastructure.Interfaces.Data.IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
		{
			// The cast goes through object, so it throws InvalidCastException unless the
			// collection is an IList<ManualEvidence>.
			return ManualEvidenceController.GetDataContents((IList<global::Data.Store.ManualEvidence>)(object)Collection, displayMethod, MediaType, ProjectId);
		}
	}
}
