/*
 * String cell value built from either a raw object or a field. On request it appends a translation
 * block, and it adds an extra apostrophe to text that starts with one. Only the protected
 * parameterless constructor creates TextStyles; the other constructors leave it null unless it is
 * set later.
 */
using System;
using Data.Fields;
using System.Collections.Generic;

namespace Reports.NewExcelReport.Infra
{
    [System.Diagnostics.DebuggerDisplay("Value={Value}")]
    public class StringCellValue : BaseCellValue
    {
        private readonly IField _field;

        public StringCellValue(object value) : base(value) { }

        /// <summary>
        /// A non-null value wins over the field. Otherwise the field's text is used when it has
        /// content, else an empty string, so the field must not be null when value is null.
        /// </summary>
        public StringCellValue(IField field, string value)
        {
            _field = field;
            if (value != null)
            {
                _value = value;
                return;
            }
            _value = _field.HasContent ? _field.ToString() : string.Empty;
        }

        public StringCellValue(IField field) : this(field, null) { }

        protected StringCellValue()
        {
            TextStyles = new List<CellRichTextStyle>();
        }

        public override Reports.NewExcelReport.Infra.CellType CellType { get { return Reports.NewExcelReport.Infra.CellType.String; } }

        public override object Value
        {
            get
            {
                var result = string.Empty;
                if (base.Value != null)
                {
                    result = base.Value.ToString();
                }

                // The translation is looked up by the field owner's id and the field's name, and
                // only for non-empty text with a field attached. It is appended as a blank line,
                // then the header resource with a colon, then the translated text.
                if (IncludeTranslation && !string.IsNullOrEmpty(result) && _field != null)
                {
                    var translation = Services.Translation.TranslationService.GetTranslationData(_field.Owner.Id, _field.Owner.GetFieldName(_field));
                    if (translation != null && translation.IsTranslated)
                    {
                        var text = translation.TranslatedText;
                        result += string.Format("\n\n{0}:\n{1}", Common.Resources.ResourceService.GetString("ReportTranslationPartHeader_D"), text);
                    }
                }

                // Runs after the translation step, so it checks the start of the combined text.
                result = FixIgnoredApostrophe(result);
                return result;
            }
        }
        /// <summary>
        /// Example: "'abc" becomes "''abc", and "abc" is unchanged.
        /// </summary>
        private static string FixIgnoredApostrophe(string value)
        {
            // Fixing an issue with Aspose (a string containing '('<#>' will not be read as a string, but as a number, unless we explicitly set it as a string)
            // Aspose treats values starting with ' as declaration of a string
            return value.StartsWith("'") ? "'" + value : value;
        }

        public List<CellRichTextStyle> TextStyles { get; set; }

        /// <summary>
        /// Shared instance built from an empty string through the object constructor, so its
        /// TextStyles is null.
        /// </summary>
        public static StringCellValue Empty = new StringCellValue(string.Empty);
    }
}
