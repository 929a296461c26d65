/*
 * Shows organizations in a string cell, one per line, each as its own string form. When
 * translation is requested, Value appends a localized header followed by the same organizations
 * again as rendered by their view models.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Fields;
using Data.Models.ContactModels;
using Services.Translation;
using WPFComponents.ModelPresenter.Chat;

namespace Reports.NewExcelReport.Infra
{
    public class OrganizationsCellValue : StringCellValue
    {
        private readonly IEnumerable<Organization> _organizations;

        public OrganizationsCellValue(IEnumerable<Organization> organizations)
        {
            _organizations = organizations;
            _value = string.Join("\n", organizations.Select(o => o.ToString()));
        }

        public override object Value
        {
            get
            {
                var val = new StringBuilder();
                // Value returns the StringBuilder itself, so consumers receive a StringBuilder and
                // not a string.
                if (base.Value != null)
                {
                    val.Append(base.Value.ToString());
                }

                if (IncludeTranslation)
                {
                    var tranlatedOrganizationsVMS = _organizations.Select(organization => new OrganizationVM(organization)).ToArray();
                    // The header is added whenever there is at least one organization; nothing
                    // checks whether any of them is translated.
                    if (tranlatedOrganizationsVMS.Length > 0)
                    {
                        val.Append(string.Format("\n\n{0}:\n", ResourceService.GetString("ReportTranslationPartHeader_D")));
                        val.Append(string.Join("\n", tranlatedOrganizationsVMS.Select(o => o.ToString())));
                    }                    
                }
                

                return val;
            }
        }
    }
}
