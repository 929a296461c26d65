/*
 * Keeps dialog sections whose runtime type equals the type given at construction in
 * CollectionBase's inner list, and offers them as a typed sequence and by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zalvetor.LegacyPlugins.DynamicDialog;

namespace WPFComponents.DynamicDialog
{
    /// <summary>
    /// Collection of sections
    /// </summary>
    public class DynamicDialogSectionCollection : CollectionBase, IEnumerable<IDynamicDialogSection>
    {

        /// <summary>
        /// With a null sectionType, every Add throws, since no instance type equals null.
        /// </summary>
        public DynamicDialogSectionCollection(Type sectionType)
        {
            SectionType = sectionType;
        }

        /// <summary>
        /// A null section throws NullReferenceException at GetType, before the type check.
        /// </summary>
        public void Add(IDynamicDialogSection section)
        {
            // Exact type match; subclasses of SectionType are refused.
            if (section.GetType() != SectionType)
                throw new ArgumentException(string.Format("Section must be of type {0}", SectionType));

            InnerList.Add(section);
        }

        public void Remove(IDynamicDialogSection section)
        {
            // Removing a section that isn't present leaves the list unchanged.
            InnerList.Remove(section);
        }

        #region From IEnumerable<IDynamicDialogSection> Interface

        public IEnumerator<IDynamicDialogSection> GetEnumerator()
        {
            // Lazy iterator; changing the collection mid-enumeration makes the underlying
            // enumerator throw.
            foreach (IDynamicDialogSection dialogSection in InnerList)
            {
                yield return dialogSection;
            }
        }

        #endregion

        #region Properties

        public IDynamicDialogSection this[int index]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
            get { return (IDynamicDialogSection)InnerList[index]; }
            // The indexer setter skips the type check done by Add.
            set { InnerList[index] = value; }
        }

        public Type SectionType { get; private set; }

        #endregion
    }
}
