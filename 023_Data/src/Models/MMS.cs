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
        public override string __repr__()
        {
            return ToString();
        }
    }
}
