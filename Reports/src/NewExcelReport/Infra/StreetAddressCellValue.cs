/*
 * Lists street addresses in one string cell, one line each: an optional category label followed by
 * the address's short form, with each label marked bold through TextStyles. When translation is
 * requested, Value adds a localized header and then lines for those addresses the translation
 * service reports as translated. These lines take their category and short address from each
 * address's view model and also add bold ranges for their labels. Value returns the StringBuilder
 * itself, not a string.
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
    public class StreetAddressCellValue : StringCellValue
    {
        private readonly Aspose.Cells.Style _style;
        private readonly IEnumerable<StreetAddress> _addresses;

        public StreetAddressCellValue(IEnumerable<StreetAddress> addresses)
        {
            _addresses = addresses;
            string val = "";
            _style = new Aspose.Cells.Style();
            _style.Font.IsBold = true;
            // ind is the 1-based position of the address being written. A newline follows every
            // line except the last, so two addresses give "Home: A\nWork: B" with no trailing
            // newline.
            int ind = 1;
            foreach (var address in addresses)
            {
                // The bold range starts at 0 for the first line and at the current length minus
                // one after that.
                int start = val.Length == 0 ? 0 : val.Length-1;
                // An address without category content gets no label and no bold range, and its
                // line begins with a space.
                var category = address.Category.HasContent ? string.Format("{0}:", address.Category.Value) : "";

                if (!string.IsNullOrEmpty(category))
                {
                    TextStyles.Add(new CellRichTextStyle()
                    {
                        StartPosition = start,
                        Length = category.Length,
                        Style = _style,
                    });
                }

                val += string.Format("{0} {1}{2}", category, address.ShortFormat,
                    ind++ < addresses.Count() ? "\n" : "");
            }
            _value = val;
        }

        public override object Value
        {
            get
            {
                var val = new StringBuilder();
                if (base.Value != null)
                {
                    val.Append(base.Value.ToString());
                }
                if (IncludeTranslation)
                {
                    // The header is written once, just before the first translated address, and
                    // only when such an address exists.
                    bool firstTime = true;
                    int ind = 1;
                    foreach (var address in _addresses)
                    {
                        if (TranslationService.IsTranslated(address.Id))
                        {
                            if (firstTime)
                            {
                                val.Append(string.Format("\n\n{0}:\n", ResourceService.GetString("ReportTranslationPartHeader_D")));
                                firstTime = false;
                            }

                            var translatedAddress = new StreetAddressVM(address);
                            // Positions here are measured in the builder, which already holds the
                            // base text and the header.
                            int start = val.Length == 0 ? 0 : val.Length-1;
                            var category = address.Category.HasContent ? string.Format("{0}:", translatedAddress.Fields["Category"].InstanceValue) : "";

                            if (!string.IsNullOrEmpty(category))
                            {
                                TextStyles.Add(new CellRichTextStyle()
                                {
                                    StartPosition = start,
                                    Length = category.Length,
                                    Style = _style,
                                });
                            }

                            val.Append(string.Format("{0} {1}{2}", category,
                                translatedAddress.ShortAddress, ind++ < _addresses.Count() ? "\n" : ""));
                        }
                    }
                }
                
                return val;
            }
        }
    }
}
