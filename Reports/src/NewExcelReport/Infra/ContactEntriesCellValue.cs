/*
 * Builds a multi-line string cell from contact entries, one "Domain-Category: value" line per
 * entry, and records a bold rich-text run over each "Domain-Category:" prefix in TextStyles. It
 * uses the protected StringCellValue constructor, so no field is attached and the base translation
 * lookup does not apply. Instead, the Value getter appends its own translation section built from
 * the stored entries.
 */
using System.Collections.Generic;
using System.Text;
using Aspose.Cells;
using Data.Models.ContactModels;
using WPFComponents.ModelPresenter.Chat;
using System.Linq;
using System.Drawing;

namespace Reports.NewExcelReport.Infra
{
    public class ContactEntriesCellValue : StringCellValue
    {
        private readonly IEnumerable<ContactEntry> _contactEntries;

        private readonly Style _style = new Style();

        public ContactEntriesCellValue(IEnumerable<ContactEntry> contactEntries)
        {
            // A null list gives an empty value and leaves _contactEntries null, so Value adds no
            // translation; TextStyles is still an empty list.
            if (contactEntries == null)
            {
                _value = "";
                return;
            }

            _contactEntries = contactEntries;

            if (this._style == null)
            {
                _style = new Style();
            }

            if (this._style.Font != null)
            {
                _style.Font.IsBold = true;
            }
            var chat = "";



            // for displaying the information as bold (type-category:) we need a rich text cell
            int j = 1;
            if (this.TextStyles == null)
            {
                TextStyles = new List<CellRichTextStyle>();
            }

            foreach (ContactEntry e in contactEntries)
            {
                if (e != null)
                {
                    var tmpPosition = chat.Length == 0 ? 0 : chat.Length - 1;
                    // A null domain or category value becomes empty, giving a prefix such as
                    // "-Work:".
                    var str = string.Format("{0}-{1}:", e.Domain.Value ?? "", e.Category.Value ?? "");

                    // Length covers the prefix with its colon, so "Phone-Mobile:" is 13
                    // characters; the space and value that follow are not bold.
                    this.TextStyles.Add(new CellRichTextStyle()
                    {
                        StartPosition = tmpPosition,
                        Length = str.Length ,
                        Style = this._style
                    });
                    // j counts entries written and is compared against the full count, so that no
                    // newline follows the last line.
                    chat += string.Format("{0} {1}{2}", str, e.Value,
                       ((j++) < contactEntries.Count()) ? "\n" : "");
                }
            }
            _value = chat;
        }

        public override object Value
        {
            get
            {
                var result = new StringBuilder();
                // base.Value is StringCellValue's getter, so the leading-apostrophe handling is
                // applied to the built text.
                if (base.Value != null)
                {
                    result.Append(base.Value.ToString());
                }

                if (IncludeTranslation && _contactEntries != null)
                {
                    int j = 1;
                    var first = true;
                    foreach (var item in _contactEntries)
                    {
                        // Only entries the translation service reports as translated are added;
                        // null entries are skipped.
                        if (item == null || !Services.Translation.TranslationService.IsTranslated(item.Id))
                            continue;

                        // The "Translation:" header is written once, before the first translated
                        // entry, and not at all when none are translated.
                        if (first)
                        {
                            result.Append("\n\nTranslation:\n");
                            first = false;
                        }

                        // Here the text comes from the InstanceValue of the view model's Domain,
                        // Category and Value fields rather than from the entry's own properties,
                        // with a bold run added for the prefix as above.
                        var contactItem = new ContactEntryVM(item);
                        var tmpPosition = result.Length == 0 ? 0 : result.Length - 1;
                        var str = string.Format("{0}-{1}:", contactItem.Fields["Domain"].InstanceValue, contactItem.Fields["Category"].InstanceValue);

                        TextStyles.Add(new CellRichTextStyle()
                        {
                            StartPosition = tmpPosition,
                            Length = str.Length,
                            Style = _style
                        });

                        result.Append(string.Format("{0} {1}{2}", str, contactItem.Fields["Value"].InstanceValue,
                                                    ((j++) < _contactEntries.Count()) ? "\n" : ""));
                    }
                }
                return result.ToString();
            }
        }

    }
}
