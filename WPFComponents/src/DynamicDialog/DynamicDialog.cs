using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Common.Resources;

namespace WPFComponents.DynamicDialog
{
    /// <summary>
    /// A panel that shows configuration sections as forms: one collapsible box per section type,
    /// titled by the type's DynamicDialogSection name (a resource key), stacked from the top. The
    /// boxes write their values back into the sections on UpdateSections, and ValidateDialog asks
    /// each section to check them.
    /// </summary>
    public class DynamicDialog : Panel
    {
        private readonly List<DynamicDialogSectionContainer> _containers = new List<DynamicDialogSectionContainer>();

        /// <summary>
        /// True while no section is shown.
        /// </summary>
        public bool IsContainersEmpty
        {
            get { return _containers.Count == 0; }
        }

        /// <summary>
        /// Shows the section in the box of its type, adding the box when it is the first section of
        /// that type.
        /// </summary>
        public void AddSection(IDynamicDialogSection section)
        {
            var sectionType = section.GetType();
            var container = _containers.FirstOrDefault(c => c.DynamicDialogSectionCollection.SectionType == sectionType);
            if (container == null)
            {
                container = new DynamicDialogSectionContainer(GetSectionName(sectionType), sectionType)
                {
                    Dock = DockStyle.Top
                };
                _containers.Add(container);
                Controls.Add(container);
                // Docked controls added later sit above the earlier ones; bringing the new box to
                // the back keeps the boxes in the order they were added.
                container.SendToBack();
            }
            container.DynamicDialogSectionCollection.Add(section);
        }

        /// <summary>
        /// Drops the section, and its box when no section of that type is left.
        /// </summary>
        public void RemoveSection(IDynamicDialogSection section)
        {
            var container = _containers.FirstOrDefault(c => c.DynamicDialogSectionCollection.SectionType == section.GetType());
            if (container == null)
            {
                return;
            }

            container.DynamicDialogSectionCollection.Remove(section);
            if (container.DynamicDialogSectionCollection.Count == 0)
            {
                _containers.Remove(container);
                Controls.Remove(container);
                container.Dispose();
            }
        }

        /// <summary>
        /// Copies the values shown into the sections.
        /// </summary>
        public void UpdateSections()
        {
            foreach (var container in _containers)
            {
                container.UpdateSectionObject();
            }
        }

        /// <summary>
        /// Validates every box and returns the messages of those that fail; the failing fields are
        /// marked in the boxes.
        /// </summary>
        public bool ValidateDialog(out IEnumerable<string> errorMessages)
        {
            var messages = new List<string>();
            foreach (var container in _containers)
            {
                IEnumerable<string> containerMessages;
                if (!container.ValidateSectionObject(out containerMessages))
                {
                    messages.AddRange(containerMessages);
                }
            }

            errorMessages = messages;
            return messages.Count == 0;
        }

        private static string GetSectionName(Type sectionType)
        {
            var attribute = (DynamicDialogSectionAttribute)Attribute.GetCustomAttribute(sectionType, typeof(DynamicDialogSectionAttribute), true);
            return attribute == null ? sectionType.Name : ResourceService.GetString(attribute.Name);
        }
    }
}
