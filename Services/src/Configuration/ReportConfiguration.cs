/*
 * Keeps report settings as a configuration section with two collections bound to it: extra fields
 * shown on reports, and stored default values grouped by report type. The constructor creates both
 * collections. InitializeProperties runs the base load first. If the section then reports no
 * database initialization, it swaps the loaded extra fields for the three built-in system fields.
 * GetDefaultReportValue reads a single default back by report type and key.
 */
namespace Services.Configuration
{
    using System.Collections.Generic;
    using System.Linq;

    using System.Configuration;

    [ConfigurationSection("ReportConfiguration")]
    public class ReportConfiguration : ConfigurationSection
    {
        public const string ExaminerName = "ReportTemplateExaminerName";
        public const string Department = "ReportTemplateDepartment";
        public const string Location = "ReportTemplateLocation";

        /// <summary>
        /// Builds fresh objects on each enumeration, since this is an iterator. Only the examiner
        /// name field is marked required. Each field uses its name constant as its localization key
        /// and is flagged as a system field.
        /// </summary>
        public IEnumerable<AdditionalFieldConfiglet> GetDefaultAdditionalFields()
        {
           yield return new AdditionalFieldConfiglet { Name = ExaminerName, Required = true, LocalizedKey = ExaminerName, FieldType = AdditionalFieldType.ExaminerName, IsSystem = true };
           yield return new AdditionalFieldConfiglet { Name = Department, LocalizedKey = Department, FieldType = AdditionalFieldType.Department, IsSystem = true };
           yield return new AdditionalFieldConfiglet { Name = Location, LocalizedKey = Location, FieldType = AdditionalFieldType.Location, IsSystem = true };
        }

        public ConfigletCollection<AdditionalFieldConfiglet> AddtionalFields { get; private set; }
        public GroupingConfigletCollection<ReportDefaultConfiglet, string> ReportDefaults { get; private set; }

        public ReportConfiguration()
        {
            AddtionalFields = new ConfigletCollection<AdditionalFieldConfiglet>(this);
            // The grouping key is ReportType, the same property GetDefaultReportValue filters on.
            ReportDefaults = new GroupingConfigletCollection<ReportDefaultConfiglet, string>(this, r => r.ReportType);
        }

        public override void InitializeProperties(bool forceLoadingFromDb)
        {
            base.InitializeProperties(forceLoadingFromDb);

            // The base call must run first, because it sets _isDbSectionInitialized. Clear comes
            // before AddRange so the three defaults replace the current fields instead of being
            // appended to them.
            if (!_isDbSectionInitialized)
            {
                AddtionalFields.Clear();
                AddtionalFields.AddRange(GetDefaultAdditionalFields());
            }
        }

        /// <summary>
        /// The lookup matches name against DbKey, not Name. It returns null when there is no entry
        /// for the report type or no entry with that DbKey.
        /// </summary>
        public object GetDefaultReportValue(string reportType, string name)
        {
            var defaults = ReportDefaults.Where(g => g.ReportType == reportType);

            if(defaults.Count() > 0)
            {
                var cur = defaults.FirstOrDefault(c => c.DbKey == name);
                if (cur != null)
                {
                    return cur.Value;
                }
            }

            return null;
        }

    }
}
