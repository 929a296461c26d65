/*
 * Builds default grid columns for a model type by reflection. GetDefaultColumnsLayoutFromType
 * delegates to GetColumns, which asks Model for the type's field properties and maps each one to a
 * column bound to Fields[name]. The cell template is picked from the interface the property type
 * implements. Properties whose type matches none of the four field interfaces get no column.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Data.Fields;
using Data.Models;
using WPFComponents.WPFGrid;

namespace WPFComponents.DataBinding.DataFiles
{
    public static class ModelLayoutCreator
    {
        public static List<ColumnDescriptor> GetDefaultColumnsLayoutFromType(Type modelType)
        {
            List<ColumnDescriptor> columns = GetColumns(modelType);
            return columns;
        }

        private static List<ColumnDescriptor> GetColumns(Type modelType)
        {
            List<ColumnDescriptor> columns = new List<ColumnDescriptor>();

            IEnumerable<PropertyInfo> modelProperties = Model.GetFieldProperties(modelType);
            
            foreach (PropertyInfo propertyInfo in modelProperties)
            {
                string modelPath = string.Format("Fields[{0}]", propertyInfo.Name);
                Type propType = propertyInfo.PropertyType;
                // Checks run in this order and stop at the first match, so a type implementing
                // several of these interfaces takes the earliest template. For example, an
                // IMultiModelField that is also an ISingleField gets the multi-model template.
                if (typeof(IMultiModelField).IsAssignableFrom(propType))
                {
                    columns.Add(new ColumnDescriptor(propertyInfo.Name, modelPath, "Model.MultiModelFieldColumn.Template", false) { IsField = true, IsFilterable = true });
                    continue;
                }
                if (typeof(ISingleModelField).IsAssignableFrom(propType))
                {
                    columns.Add(new ColumnDescriptor(propertyInfo.Name, modelPath, "Model.ModelFieldColumn.Template", false) { IsField = true, IsFilterable = true });
                    continue;
                }

                if (typeof(IMultiField).IsAssignableFrom(propType))
                {
                    columns.Add(new ColumnDescriptor(propertyInfo.Name, modelPath, "Model.MultiFieldColumn.Template", false) { IsField = true, IsFilterable = true });
                    continue;
                }

                // Only plain single fields pass true for the constructor's boolean argument; the
                // other three cases pass false.
                if (typeof(ISingleField).IsAssignableFrom(propType))
                {
                    columns.Add(new ColumnDescriptor(propertyInfo.Name, modelPath, "Model.FieldColumn.Template", true) { IsField = true, IsFilterable = true });
                    continue;
                }

            }

            return columns;
        }
    }
}
