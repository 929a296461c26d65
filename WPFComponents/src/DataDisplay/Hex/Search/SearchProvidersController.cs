using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;
using Logic.Services.UserPlugins;

namespace WPFComponents.DataDisplay.Hex.Search
{
    /// <summary>
    /// Lists the search providers the data search offers - the built-in ones and those of the
    /// loaded user plugins - and creates them with their configuration sections. A provider gets
    /// its configuration in the fields marked SearchConfigurationInstance. A configuration marked
    /// single-instance is shared by all the providers created here that use its type, so the
    /// dialog shows it once; it is handed back for removal only when its last provider goes.
    /// </summary>
    internal class SearchProvidersController
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Dictionary<Type, SharedSection> _sharedSections = new Dictionary<Type, SharedSection>();
        private readonly Dictionary<ISearchProvider, List<IDynamicDialogSection>> _providerSections = new Dictionary<ISearchProvider, List<IDynamicDialogSection>>();

        private class SharedSection
        {
            public IDynamicDialogSection Section;
            public int Users;
        }

        /// <summary>
        /// Every concrete provider type with a SearchProvider attribute and a constructor without
        /// parameters; the description is shown localized.
        /// </summary>
        public static IEnumerable<SearchProviderDescriptor> SearchProviders
        {
            get
            {
                var types = typeof(SearchProvidersController).Assembly.GetTypes()
                    .Where(t => typeof(ISearchProvider).IsAssignableFrom(t))
                    .Concat(UserPluginsService.GetLoadedPluginsTypesImplementing<ISearchProvider>())
                    .Distinct();

                foreach (var type in types)
                {
                    var attribute = (SearchProviderAttribute)Attribute.GetCustomAttribute(type, typeof(SearchProviderAttribute), false);
                    if (attribute == null || type.IsAbstract || type.GetConstructor(InstanceMembers & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null)
                    {
                        continue;
                    }

                    string description = attribute.Description == null
                        ? null
                        : ResourceService.GetString(attribute.Description) ?? attribute.Description;
                    yield return new SearchProviderDescriptor(type, attribute.Name, attribute.Category, description);
                }
            }
        }

        /// <summary>
        /// Creates the provider and fills its configuration fields. The sections returned are the
        /// ones the dialog does not show yet.
        /// </summary>
        public ISearchProvider CreateSearchProvider(SearchProviderDescriptor descriptor, out IEnumerable<IDynamicDialogSection> dynamicDialogSections)
        {
            var provider = (ISearchProvider)Activator.CreateInstance(descriptor.Type, true);
            var used = new List<IDynamicDialogSection>();
            var added = new List<IDynamicDialogSection>();

            foreach (var member in ConfigurationMembers(descriptor.Type))
            {
                var sectionType = MemberType(member);
                var configurationAttribute = (SearchConfigurationAttribute)Attribute.GetCustomAttribute(sectionType, typeof(SearchConfigurationAttribute));
                bool singleInstance = configurationAttribute == null || configurationAttribute.SingleInstance;

                IDynamicDialogSection section;
                SharedSection shared;
                if (singleInstance && _sharedSections.TryGetValue(sectionType, out shared))
                {
                    section = shared.Section;
                    shared.Users++;
                }
                else
                {
                    section = (IDynamicDialogSection)Activator.CreateInstance(sectionType, true);
                    added.Add(section);
                    if (singleInstance)
                    {
                        _sharedSections[sectionType] = new SharedSection { Section = section, Users = 1 };
                    }
                }

                SetMember(member, provider, section);
                used.Add(section);
            }

            _providerSections[provider] = used;
            dynamicDialogSections = added;
            return provider;
        }

        /// <summary>
        /// Forgets the provider. The sections returned are those no other provider still uses,
        /// for the dialog to remove.
        /// </summary>
        public void RemoveSearchProvider(ISearchProvider searchProvider, out IEnumerable<IDynamicDialogSection> dynamicDialogSections)
        {
            var removed = new List<IDynamicDialogSection>();
            List<IDynamicDialogSection> used;
            if (_providerSections.TryGetValue(searchProvider, out used))
            {
                foreach (var section in used)
                {
                    var sectionType = section.GetType();
                    SharedSection shared;
                    if (_sharedSections.TryGetValue(sectionType, out shared) && ReferenceEquals(shared.Section, section))
                    {
                        if (--shared.Users > 0)
                        {
                            continue;
                        }
                        _sharedSections.Remove(sectionType);
                    }
                    removed.Add(section);
                }
                _providerSections.Remove(searchProvider);
            }
            dynamicDialogSections = removed;
        }

        /// <summary>
        /// The fields and properties marked SearchConfigurationInstance, of the type and of its
        /// base types.
        /// </summary>
        private static IEnumerable<MemberInfo> ConfigurationMembers(Type providerType)
        {
            for (var type = providerType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var member in type.GetFields(InstanceMembers).Cast<MemberInfo>().Concat(type.GetProperties(InstanceMembers)))
                {
                    if (member.IsDefined(typeof(SearchConfigurationInstanceAttribute), false)
                        && typeof(IDynamicDialogSection).IsAssignableFrom(MemberType(member)))
                    {
                        yield return member;
                    }
                }
            }
        }

        private static Type MemberType(MemberInfo member)
        {
            var field = member as FieldInfo;
            return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }

        private static void SetMember(MemberInfo member, object target, object value)
        {
            var field = member as FieldInfo;
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value, null);
            }
        }
    }
}
