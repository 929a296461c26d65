using System;
using System.Collections.Generic;
using Common.Resources;
using Data;
using Data.Store;
using Data.Tags;

namespace ReportBase.ReportSet
{
    /// <summary>
    /// The manual evidence of one kind (camera or phone), one media type (FileType, a MediaTags
    /// tag) and, for evidence of a model (a photographed contact list), one model type.
    /// </summary>
    public class ManualEvidenceGroup : SetGroup<ManualEvidenceExportedNode>
    {
        public ManualEvidenceGroup(ProjectState project, ManualEvidenceType evidenceType, string fileType, Type modelType, IEnumerable<ManualEvidenceExportedNode> nodes)
            : base(GetReportTitle(project, evidenceType, modelType, fileType), nodes, -1)
        {
            Project = project;
            EvidenceType = evidenceType;
            FileType = fileType;
            ModelType = modelType;
        }

        public ProjectState Project { get; private set; }

        public ManualEvidenceType EvidenceType { get; private set; }

        /// <summary>
        /// The media tag of the files (MediaTags.Image, ...).
        /// </summary>
        public string FileType { get; private set; }

        /// <summary>
        /// The model the evidence shows, or null for plain media.
        /// </summary>
        public Type ModelType { get; private set; }

        /// <summary>
        /// The group's title without the kind of evidence before it.
        /// </summary>
        public string NameWithoutEvidenceType
        {
            get { return GetReportTitle(Project, ModelType, FileType); }
        }

        /// <summary>
        /// The title of the evidence of a media type: the media's plural name, with the model's
        /// plural name after it when the evidence shows a model, e.g. "Images (Contacts)".
        /// </summary>
        public static string GetReportTitle(ProjectState project, Type modelType, string tag)
        {
            var mediaName = string.IsNullOrEmpty(tag) ? string.Empty : MediaTags.GetLocalizedName(tag);
            if (modelType == null)
                return mediaName;

            var modelName = ResourceService.GetString(string.Format("DataModels{0}Plural", modelType.Name));
            return string.IsNullOrEmpty(mediaName) ? modelName : string.Format("{0} ({1})", mediaName, modelName);
        }

        /// <summary>
        /// As above, after the kind of evidence, e.g. "Camera Evidence - Images".
        /// </summary>
        public static string GetReportTitle(ProjectState project, ManualEvidenceType evidenceType, Type modelType, string tag)
        {
            var title = GetReportTitle(project, modelType, tag);
            string kind;
            try
            {
                kind = ManualEvidence.GetManualEvidenceTypeString(evidenceType);
            }
            catch (InvalidOperationException)
            {
                kind = evidenceType.ToString();
            }
            return string.IsNullOrEmpty(title) ? kind : string.Format("{0} - {1}", kind, title);
        }
    }
}
