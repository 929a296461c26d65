/*
 * Builds the default grid column list for a model type by reflecting over its field properties.
 * GetDefaultColumnsLayoutFromType delegates to GetColumns, which walks Model.GetFieldProperties
 * and turns each matching property into one 100-pixel ColumnDescriptor bound to Fields[name]. The
 * display template is chosen by the field interface that the property's type implements.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Data.Fields;
using Data.Models;
using WPFComponents.WPFGrid;

namespace Presentation.DataBinding.DataFiles
{
    public static class ModelLayoutCreator
    {
        public static List<ColumnDescriptor> GetDefaultColumnsLayoutFromType(Type modelType)
        {
            return GetColumns(modelType);
        }

        private static List<ColumnDescriptor> GetColumns(Type modelType)
        {
            var retList = new List<ColumnDescriptor>();
            IEnumerable<PropertyInfo> fieldProperties = Model.GetFieldProperties(modelType);
            foreach (PropertyInfo property in fieldProperties)
            {
                const double width = 100.0;//column width in pixels
                // The binding path indexes the model's Fields collection by property name, so a
                // property named Title binds to "Fields[Title]".
                string binding = String.Format("Fields[{0}]", property.Name);
                Type fieldType = property.PropertyType;
                
                // The checks run from multi-model to plain single field, and the first match wins.
                // A type implementing both a model interface and a plain field interface therefore
                // gets the model template. A property matching none of the four interfaces
                // produces no column.
                if(typeof(IMultiModelField).IsAssignableFrom(fieldType))
                {
                    retList.Add(new ColumnDescriptor(property.Name, binding, "Model.MultiModelFieldColumn.Template", false, width) {
                        IsField = true,
                        IsFilterable = true,
                    });
                }
                else if(typeof(ISingleModelField).IsAssignableFrom(fieldType))
                {
                    retList.Add(new ColumnDescriptor(property.Name, binding, "Model.ModelFieldColumn.Template", false, width) {
                        IsField = true,
                        IsFilterable = true,
                    });
                }
                else if(typeof(IMultiField).IsAssignableFrom(fieldType))
                {
                    retList.Add(new ColumnDescriptor(property.Name, binding, "Model.MultiFieldColumn.Template", false, width) {
                        IsField = true,
                        IsFilterable = true,
                    });
                }
                else if(typeof(ISingleField).IsAssignableFrom(fieldType))
                {
                    // Plain single fields are the only kind given true as the fourth constructor
                    // argument; the other three kinds pass false.
                    retList.Add(new ColumnDescriptor(property.Name, binding, "Model.FieldColumn.Template", true, width) {
                        IsField = true,
                        IsFilterable = true,
                    });
                }
            }

            return retList;
        }
    }
}
