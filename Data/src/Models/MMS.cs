using System.Collections.Generic;
using Data.Fields;

namespace Data.Models
{
    /// <summary>
    /// A multimedia message: a mail-like message (parties, subject, body, attachments) sent over
    /// the phone network. Messages are grouped first by Folder, then by Source.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("Folder,Source")]
    public class MMS : MailMessage
    {
        /// <summary>
        /// The name the phone gives the message.
        /// </summary>
        public Field<string> Name { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Name", Name);
        }

        public override string __repr__()
        {
            return ToString();
        }
    }
}
