using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Models;

namespace ReportBase.ReportSet
{
    /// <summary>
    /// What one report holds: the project and its groups, in report order.
    /// </summary>
    public class Set
    {
        private readonly List<ISetGroup> _groups;

        private readonly HashSet<Guid> _exportedNodesHash = new HashSet<Guid>();

        public Set(ProjectState project, IEnumerable<ISetGroup> groups)
        {
            Project = project;
            _groups = groups.ToList();
        }

        public ProjectState Project { get; private set; }

        /// <summary>
        /// Whether translated text is written beside the original.
        /// </summary>
        public bool IncludeTranslations { get; set; }

        /// <summary>
        /// Whether the SHA-256 of each reported file is written.
        /// </summary>
        public bool CalculateSha256 { get; set; }

        /// <summary>
        /// Whether the MD5 of each reported file is written.
        /// </summary>
        public bool CalculateMd5 { get; set; }

        /// <summary>
        /// Whether the reader program is put beside the report (for the kinds that are opened
        /// with it).
        /// </summary>
        public bool IncludeUfedReader { get; set; }

        public IEnumerable<ISetGroup> Groups
        {
            get { return _groups; }
        }

        public IEnumerable<ISetGroup> ActiveGroups
        {
            get { return _groups.Where(g => g.Active); }
        }

        /// <summary>
        /// The reported groups of models (SMS, contacts, ...).
        /// </summary>
        public IEnumerable<ISetGroup> ModelGroups
        {
            get { return AllModelGroups.Where(g => g.Active); }
        }

        /// <summary>
        /// The groups of models, active or not.
        /// </summary>
        public IEnumerable<ISetGroup> AllModelGroups
        {
            get { return _groups.Where(g => typeof(Model).IsAssignableFrom(g.Type)); }
        }

        /// <summary>
        /// The files of all tagged groups, active or not.
        /// </summary>
        public IEnumerable<ExportedNode> AllTaggedNodes
        {
            get { return _groups.OfType<TaggedNodeGroup>().SelectMany(g => g); }
        }

        /// <summary>
        /// The reported infected files.
        /// </summary>
        public IEnumerable<InfectedExportedNode> InfectedNodes
        {
            get { return Get<InfectedExportedNode>(); }
        }

        /// <summary>
        /// The ids of the files that the report being written wrote out in full, so later
        /// references to them write the id only.
        /// </summary>
        public HashSet<Guid> ExportedNodesHash
        {
            get { return _exportedNodesHash; }
        }

        /// <summary>
        /// The device's full name, or its short name when it has none.
        /// </summary>
        public string DeviceName
        {
            get { return Project == null ? null : (string.IsNullOrEmpty(Project.DeviceFullName) ? Project.Device : Project.DeviceFullName); }
        }

        public IEnumerable<TaggedNodeGroup> ActiveTaggedNodeGroups
        {
            get { return _groups.OfType<TaggedNodeGroup>().Where(g => g.Active); }
        }

        /// <summary>
        /// The manual evidence groups that are reported.
        /// </summary>
        public IEnumerable<ManualEvidenceGroup> ActiveManualEvidenceGroups
        {
            get { return _groups.OfType<ManualEvidenceGroup>().Where(g => g.Active); }
        }

        public void AddSetGroup(ISetGroup group)
        {
            _groups.Add(group);
        }

        /// <summary>
        /// The reported items of the active groups of this type (or a type derived from it).
        /// </summary>
        public IEnumerable Get(Type type)
        {
            return ActiveGroups.Where(g => type.IsAssignableFrom(g.Type)).SelectMany(g => g.Items.Cast<object>());
        }

        public IEnumerable<T> Get<T>()
        {
            return Get(typeof(T)).Cast<T>();
        }

        public bool HasData<T>()
        {
            return Get(typeof(T)).Cast<object>().Any();
        }
    }
}
