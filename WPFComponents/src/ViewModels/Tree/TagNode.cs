/*
 * Collection node for the files carrying one media tag. Its title is the tag's localized name, and
 * it is marked IsAsync. Its contents come from DataFilesController, filtered by the stored media
 * type and carved flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;

namespace WPFComponents.ViewModels.Tree
{
    public class TagNode : CollectionNode
    {
        readonly string _mediaType;
        readonly bool _isCarved;

        public TagNode(Guid projectId, IList collection, BaseNode parent, string mediaType, bool isCarved, string image = null)
            : base(projectId, collection, parent, null, image)
        {
            // The base receives a null title, which is replaced here by the localized tag name.
            Title = LocalizedName = MediaTags.GetLocalizedName(mediaType);
            _mediaType = mediaType;
            _isCarved = isCarved;
            IsAsync = true;
        }

        public string MediaType { get { return _mediaType; } }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return DataFilesController.GetDataContents(ProjectId, Collection, displayMethod, _mediaType, _isCarved);
        }
    }
}
