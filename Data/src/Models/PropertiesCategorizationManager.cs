using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Resources;
using System.Reflection;
using Data.Files;

namespace Data.Models
{
    /// <summary>
    /// Builds a tree of groups from the property names in CategorizeByPropertiesAttribute, one tree
    /// level per property, and counts items and deleted items at every node.
    /// </summary>
    public class PropertiesCategorizationManager
    {
        /// <summary>
        /// Localized label used as the key for groups whose value is null or empty; CountOfCategory
        /// maps it back to an empty string.
        /// </summary>
        private static readonly string Uncategorized = ResourceService.GetString("DataModelsUncategorized");

        private static Func<object, string> _categoryDisplayFormatFunction =
                o => o.ToString();
        
        /// <summary>
        /// Categorizes a list of items by the categorizing properties of the type of the items.
        /// </summary>
        /// <typeparam name="T">The type of the items</typeparam>
        /// <param name="list">The list of items</param>
        /// <param name="type">The type of the items</param>
        /// <param name="categoryDisplayFunction">A function that receives an object of the type of the categorizing property and returns a string by which it should be categorized</param>
        public static GroupTree<T> Categorize<T>(IEnumerable<T> list, Type type, Func<object, string> categoryDisplayFunction = null)
        {
            var groupTree = new GroupTree<T>();
            string[] categorizingPropertyNames = GetCategorizingPropertyName(type);
            // The list is materialized once, so grouping and counting don't enumerate the source
            // again.
            Categorize(type, 0, categorizingPropertyNames,
                            list.ToList(), string.Empty, ref groupTree, categoryDisplayFunction);
            return groupTree;
        }

        public static void DeleteUncategorizedGroups<T>(ref GroupTree<T> groupedTree)
        {
            if (groupedTree.Children.Count > 0)
            {
                // Collapse only when every child is an Uncategorized leaf: their items move up and
                // this node becomes a leaf. Otherwise each child is checked the same way.
                if (groupedTree.Children.Where(c => c.GroupKey == Uncategorized && c.Children.Count() == 0).Count() == groupedTree.Children.Count())
                {
                    // An internal node built by Categorize still holds the empty list from the
                    // constructor, so this fills it.
                    groupedTree.Value.AddRange(groupedTree.Children.SelectMany(c => c.Value));
                    groupedTree.DeletedItemsCount = groupedTree.Children.Select(c => c.DeletedItemsCount).Sum();
                    groupedTree.ItemsCount = groupedTree.Children.Select(c => c.ItemsCount).Sum();
                    groupedTree.Children.Clear();
                    return;
                }
                else
                    for(int i=0;i<groupedTree.Children.Count();i++)
                        DeleteUncategorizedGroups<T>(ref groupedTree.Children.ToArray()[i]);
            }
        }

        /// <summary>
        /// Recursively groups the items by their categorizing propeties
        /// </summary>
        /// <param name="type">The type of the items</param>
        /// <param name="propIndex">The current index of the categorizing property on which to group</param>
        /// <param name="propNames">The list of the categorizing properties</param>
        /// <param name="listForGroup">The list of items to group</param>
        /// <param name="groupTree">The tree of grouped items</param>
        private static void Categorize<T>(Type type, int propIndex, string[] propNames, List<T> listForGroup, string propChain, 
                                            ref GroupTree<T> groupTree, Func<object, string> categoryDisplayFunction)
        {
            // Worked example: a root of type Call gets "Call", its child keyed "Incoming" gets
            // "Call_Incoming", and a grandchild keyed "Missed" gets "Call_Incoming_Missed".
            if (propIndex == 0)
            {
                groupTree.GroupFieldName = type.Name;
                groupTree.GroupsChain = new List<GroupsChainItem>();
            }
            else
                groupTree.GroupFieldName = propChain + "_" + groupTree.GroupKey;

            // All properties are used, so this node is a leaf, the only level that holds items.
            // Cast<Model> throws InvalidCastException unless every item derives from Model.
            if (propIndex > propNames.Count() - 1)
            {
                groupTree.Value = listForGroup;
                groupTree.ItemsCount = listForGroup.Count();
                groupTree.DeletedItemsCount = listForGroup.Cast<Model>().Count(t => t.Deleted == DeletedState.Deleted);
                return;
            }
            // Null when the type has no public property of that name.
            PropertyInfo propertyInfo = type.GetProperty(propNames[propIndex]);
            if (propertyInfo == null)
                throw new ArgumentException("Category defined does not match a string in type");
            bool isEnum = false;
            Type localizeClassType = null;
            // Enums, and generic types whose first type argument is an enum, get localized labels;
            // other types keep an empty label.
            if (typeof(Enum).IsAssignableFrom(propertyInfo.PropertyType))
            {
                isEnum = true;
                localizeClassType = propertyInfo.PropertyType;
            }
            else if (propertyInfo.PropertyType.IsGenericType)
            {
                var genericType = propertyInfo.PropertyType.GetGenericArguments()[0];
                if (genericType != null)
                {
                    isEnum = typeof(Enum).IsAssignableFrom(genericType);
                    localizeClassType = genericType;
                }
            }

            // Advanced before the recursive call so the children group by the next property.
            propIndex++;

            // Groups are sorted by the raw key string, not by the localized label.
            var groups = from item in listForGroup
                         group item by GetCategory(item, propertyInfo, categoryDisplayFunction) into c
                         orderby c.Key
                         select c;
            foreach (var subList in groups)
            {
                // Null and empty keys share the Uncategorized label.
                string key = string.IsNullOrEmpty(subList.Key) ? Uncategorized : subList.Key;
                string localizedKey = isEnum ? LocalizeStringEnum(key, localizeClassType) : string.Empty;

                GroupTree<T> tempGroup;
                // These counts cover every item below this node; the leaf call sets the same
                // values again.
                tempGroup = new GroupTree<T> { GroupKey = key, LocalizedGroupKey=localizedKey, ItemsCount = subList.Count(), 
                                               FieldName = propertyInfo.Name, GroupsChain=new List<GroupsChainItem>(),
                                               DeletedItemsCount = subList.Cast<Model>().Count(t => t.Deleted == DeletedState.Deleted) };

                // The parent's chain is copied and then extended, so each node owns its list and
                // the first entry is the topmost property.
                tempGroup.GroupsChain.AddRange(groupTree.GroupsChain);
                tempGroup.GroupsChain.Add(new GroupsChainItem(propertyInfo.Name, key));
                groupTree.Children.Add(tempGroup);

                // Passing the parent's GroupFieldName builds the underscore-joined name.
                Categorize(type, propIndex, propNames, subList.ToList<T>(), groupTree.GroupFieldName, ref tempGroup, categoryDisplayFunction);
            }
        }
               

        private static string LocalizeStringEnum(string enumValue, Type enumType)
        {
            // Worked example: enum type CallType with value Incoming looks up
            // "CallTypeEnumIncoming".
            string str = string.Format("{0}Enum{1}", enumType.Name, enumValue);
            string value = ResourceService.GetString(str);
            // A lookup that returns the key itself counts as missing, so the raw value is shown.
            return value == str ? enumValue : value;
        }

        public static string GetCategory<T>(T item, PropertyInfo propertyInfo, Func<object, string> categoryDisplayFunction)
        {
            // Without a display function a null value yields an empty string, which groups as
            // Uncategorized.
            object key = propertyInfo.GetValue(item, null);
            if (categoryDisplayFunction != null)
                return categoryDisplayFunction.Invoke(key);
            else
                return key == null ? string.Empty : key.ToString();
        }

        public static bool IsCategorized(Type type, bool forReport=false)
        {
            // In reports, Chat counts as categorized even without the attribute.
            bool isChat = forReport && type == typeof(Chat);
            return isChat || GetCategorizingPropertyName(type) != null;
        }

        public static string[] GetCategorizingPropertyName(Type type)
        {
            // Inherited attributes count, and only the first one found is used. Null means the
            // type is not categorized.
            var res = type.GetCustomAttributes(typeof(CategorizeByPropertiesAttribute), true).FirstOrDefault() as CategorizeByPropertiesAttribute;
            if (res == null)
                return null;
            return res.Properties;
        }

        /// <summary>
        /// Each filter narrows the previous result, so the count covers items that match every
        /// chain entry. Filters that name no property of the type are skipped.
        /// </summary>
        public static int CountOfCategory<T>(IEnumerable<GroupsChainItem> filters, IEnumerable<T> items, Type type)
        {
            foreach (var item in filters)
            {
                // Declared inside the loop so each deferred query keeps its own property and key
                // until Count runs.
                PropertyInfo propertyInfo = type.GetProperty(item.FieldName);
                string key = item.GroupKey == Uncategorized ? "" : item.GroupKey;

                if (propertyInfo != (PropertyInfo)null)
                    items = from subitem in items
                            group subitem by GetCategory(subitem, propertyInfo, null) into c
                            where c.Key == key
                            from i in c
                            select i;
            }

            return items.Count();
        }

        /// <summary>
        /// Returns only the leaf groups, in tree order. T itself must carry the categorizing
        /// attribute.
        /// </summary>
        public static IEnumerable<GroupTree<T>> GetAllGroups<T>(IEnumerable<T> items)
        {
            Type type = typeof(T);
            GroupTree<T> grouping = Categorize(items, type);
            List<GroupTree<T>> ret = new List<GroupTree<T>>();

            IEnumerable<GroupTree<T>> subs = ExtractAllChildren(grouping);
            ret.AddRange(subs);
            return ret;
        }

        /// <summary>
        /// Depth-first. A node without children yields itself, including a root with no
        /// categorizing properties.
        /// </summary>
        private static IEnumerable<GroupTree<T>> ExtractAllChildren<T>(GroupTree<T> parent)
                {
            if (parent.Children.Count==0)
            {
                yield return parent;
                yield break;
            }
            foreach (GroupTree<T> parentChild in parent.Children)
                foreach (GroupTree<T> child in ExtractAllChildren(parentChild))
                    yield return child;
        }

        /// <summary>
        /// Names that don't resolve to a property, or whose lookup throws, are skipped, so the
        /// result can be shorter than propertyNames. Empty values become Uncategorized to match the
        /// tree keys.
        /// </summary>
        public static IEnumerable<string> GetPropertyStringValues<T>(T item, IEnumerable<string> propertyNames)
        {
            foreach (string prop in propertyNames)
            {
                PropertyInfo propInfo;
                try
                {
                    propInfo = typeof(T).GetProperty(prop);
                }
                catch
                {
                    propInfo = null;
                }
                if (propInfo != null)
                {
                    string value = GetCategory<T>(item, propInfo, null);
                    yield return string.IsNullOrEmpty(value) ? Uncategorized: value;
                }
            }
        }
    }

    /// <summary>
    /// One node of the categorization tree. Of the nodes built by Categorize, only leaves hold
    /// items in Value.
    /// </summary>
    public class GroupTree<T>
    {
        /// <summary>
        /// The content of the group
        /// </summary>
        public List<T> Value { get; set; }

        /// <summary>
        /// The name of the group
        /// </summary>
        public string GroupKey { get; set; }

        /// <summary>
        /// The localized name of the group (will be empty if the group is not of a enum type)
        /// </summary>
        public string LocalizedGroupKey { get; set; }

        /// <summary>
        /// The object the group is created from (will be null of the group is not of an object type)
        /// </summary>
        public string GroupKeyObject { get; set; }

        /// <summary>
        /// The sub groups of this group, representing the groups of the next categorizing property
        /// </summary>
        public List<GroupTree<T>> Children { get; set; }

        /// <summary>
        /// The amount of items in the group, including the amount of items in all the subgroups
        /// </summary>
        public int ItemsCount { get; set; }

        /// <summary>
        /// The amount of deleted items in the group, including the amount of deleted items in all the subgroups
        /// </summary>
        public int DeletedItemsCount { get; set; }
        /// <summary>
        /// The name of the categorizing field that owns this group
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// The chain of items this group has, starting from the bottom group and going up to the top
        /// </summary>
        public string GroupFieldName { get; set; }

        /// <summary>
        /// The chain of filters this group has, starting from the bottom group and going up to the top
        /// </summary>
        public List<GroupsChainItem> GroupsChain { get; set; }
        /// <summary>
        /// Value and Children start empty and are never null here. GroupsChain stays null until
        /// Categorize sets it.
        /// </summary>
        public GroupTree()
        {
            Value = new List<T>();
            Children = new List<GroupTree<T>>();
        }

    }

    /// <summary>
    /// Immutable pair of property name and group key, one for each tree level above a group.
    /// </summary>
    public class GroupsChainItem
    {
        public string FieldName { get; private set; }
        public string GroupKey { get; private set; }

        public GroupsChainItem(string fieldName, string groupKey)
        {
            FieldName = fieldName;
            GroupKey = groupKey;
        }
    }


}
