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
        /// The groups of models (SMS, contacts, ...), active or not.
        /// </summary>
        public IEnumerable<ISetGroup> ModelGroups
        {
            get { return _groups.Where(g => typeof(Model).IsAssignableFrom(g.Type)); }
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
