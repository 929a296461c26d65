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
