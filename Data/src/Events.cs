/*
 * Gives each session object kind a display name and value equality. GetTypeName checks the runtime
 * subclass and returns a localized resource string for it, falling back to the bare type name.
 * Equals treats two objects as equal only when their runtime types match and, for the subclasses
 * that carry a value, that value matches too. Subclasses with no properties therefore act as plain
 * markers: every instance of one equals every other instance of the same class.
 */
using System;
using Services.Configuration;
using Zalvetor.Physical.Chains.Domain;
using Data.Core;
using Data.Fields;
using Data.Files;
using Data.EntityKey;
using Data.Memory;
using Data.Models;
using Data.Reporting;
using Data.Store;
using Microsoft.Practices.Prism.Events;
using Utils.Types;
using Utils.Collections;
using Common.Resources;

namespace Data
{
    [Serializable]
    public class SessionObjectType
    {
        /// <summary>
        /// this type name is used as an XML tag. make sure it does not have invalid characters
        /// </summary>
        public string GetTypeName()
        {
            // Exact runtime types are compared below, so a class derived from one of these
            // subclasses falls through to its own type name.
            Type type = GetType();

            // The resource key is built from the model type's name, e.g. a ModelType named X gives
            // the key DataModelsXPlural.
            if (type == typeof(SessionModelType))
                return ResourceService.GetString(string.Format("DataModels{0}Plural", ((SessionModelType)this).ModelType.ToString()));
            if (type == typeof(SessionNodeType))
                return ResourceService.GetString("ReportsDocumentReportDocumentReportDataFiles");
            if (type == typeof(SessionAnalyticsType))
            {
                switch (((SessionAnalyticsType)this).AnalyticsType)
                {
                    case AnalyticsActivityType.AnalyticsActivity:
                        return ResourceService.GetString("ActivityAnalytics");
                    case AnalyticsActivityType.AnalyticsActivityEmail:
                        return ResourceService.GetString("AnalyticsEmails");
                    case AnalyticsActivityType.AnalyticsActivityOther:
                        return ResourceService.GetString("AnalyticsActivityOtherCount");
                    case AnalyticsActivityType.AnalyticsActivityPhone:
                        return ResourceService.GetString("AnalyticsPhones");
                    // Unknown yields an empty name; an enum value not listed here leaves the
                    // switch and ends at the type-name fallback, returning SessionAnalyticsType.
                    case AnalyticsActivityType.Unknown:
                        return string.Empty;
                }
            }
            if (type == typeof(SessionEntityBookmarkType))
                return ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks");
            if (type == typeof(SessionInfectedNodeType))
                return ResourceService.GetString("MalwareScannerInfectedFiles");
            if (type == typeof(SessionMetaDataFieldType))
                return ResourceService.GetString("GlobalDeviceInfo");
            // Reached by SessionMultiFieldType and any other subclass not matched above; its
            // TypeName property is not used for the name.
            return type.Name;
        }
        public override bool Equals(object obj)
        {
            Type type = obj.GetType();
            Type tT = GetType();
            // A base-class instance never equals a subclass instance, even when the subclass adds
            // no value.
            if (tT != type) return false;
            if (type == typeof(SessionModelType))
                return ((SessionModelType)obj).ModelType == ((SessionModelType)this).ModelType;
            // IsCarved alone decides, so a carved and a non-carved node type are different keys.
            if (type == typeof(SessionNodeType))
                return ((SessionNodeType)obj).IsCarved == ((SessionNodeType)this).IsCarved;
            if (type == typeof(SessionAnalyticsType))
                return ((SessionAnalyticsType)obj).AnalyticsType == ((SessionAnalyticsType)this).AnalyticsType;
            if (type == typeof(SessionMultiFieldType))
                return ((SessionMultiFieldType)obj).TypeName == ((SessionMultiFieldType)this).TypeName;
            // Reached when the types match and the type has no compared value, e.g. two
            // SessionInfectedNodeType instances are always equal.
            return true;
        }
    }

    /// <summary>
    /// Aids in initializing a specific model type, used only for applying the initial filter before discovering which 
    /// models are available in the project.
    /// </summary>
    [Serializable]
    public class SessionModelType : SessionObjectType
    {
        public ModelType ModelType { get; set; }
    }

    [Serializable]
    public class SessionNodeType : SessionObjectType
    {
        public bool IsCarved { get; set; }
    }

    [Serializable]
    public class SessionInfectedNodeType : SessionObjectType
    {
    }
    [Serializable]
    public class SessionAnalyticsType : SessionObjectType
    {
        public AnalyticsActivityType AnalyticsType { get; set; }
    }

    [Serializable]
    public class SessionEntityBookmarkType : SessionObjectType
    {
    }

    [Serializable]
    public class SessionMetaDataFieldType : SessionObjectType
    {
    }
    [Serializable]
    public class SessionMultiFieldType : SessionObjectType
    {
        public string TypeName { get; set; }
    }
}
