/*
 * Describes an attachment as a model with filename, content type, charset, data and metadata
 * fields, which it exposes to the base model through GetFields and GetUniqueFields. Whenever the
 * filename field's Value changes, a handler replaces it with a safe file name and traces a warning
 * if the name was altered.
 */
using System.Collections.Generic;
using Data.Fields;
using System.ComponentModel;
using Services.Trace;
using Services.Helpers;

namespace Data.Models
{
    [Model(true)]
    public class Attachment : Model
    {
        /// <summary>
        /// Backing field kept so the setter can detach the change handler from the previous field
        /// instance.
        /// </summary>
        Field<string> _filename;
        public Field<string> Filename 
        {
            get
            {
                return _filename;
            }
            // Unsubscribing from the old field first stops a replaced field from still rewriting
            // its value through this model; the null check covers the first assignment.
            protected set
            {
                if (_filename!=null)
                    _filename.PropertyChanged -= this.EnsureSafeFilename;
                _filename = value;
                _filename.PropertyChanged += this.EnsureSafeFilename;
            }
        }
        public Field<string> ContentType { get; protected set; }
        public Field<string> Charset { get; protected set; }
        public DataField Data { get; protected set; }
        public MultiField<string> MetaData { get; protected set; }

        /// <summary>
        /// Filename and ContentType together are the unique fields of an attachment.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Filename", Filename);
            yield return new KeyValuePair<string, IField>("ContentType", ContentType);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var keyValue in base.GetFields())
            {
                yield return keyValue;
            }
            yield return new KeyValuePair<string, IField>("Filename", Filename);
            yield return new KeyValuePair<string, IField>("ContentType", ContentType);
            yield return new KeyValuePair<string, IField>("Charset", Charset);
            yield return new KeyValuePair<string, IField>("Data", Data);
            yield return new KeyValuePair<string, IField>("MetaData", MetaData);
        }

        /// <summary>
        /// Reacts only to Value changes. Null or whitespace names are left as they are. The warning
        /// is traced only when the ordinal comparison shows GetSafeFileName changed the name, so a
        /// change in letter case alone also counts.
        /// </summary>
        private void EnsureSafeFilename(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value" && _filename!=null)
            {
                string origFilename = _filename.Value;
                if (!string.IsNullOrWhiteSpace(_filename.Value))
                    _filename.Value = PathHelper.GetSafeFileName(_filename.Value);
                if (string.CompareOrdinal(origFilename,_filename.Value)!=0)
                    TraceService.Trace(TraceLevel.Warning,string.Format("Found illegal filename in attachments {0}, changed to {1}",origFilename,_filename.Value));
            }
        }
    }
}
