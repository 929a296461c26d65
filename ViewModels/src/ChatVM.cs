/*
 * Presents a chat: the title is the localized singular word followed by the participants'
 * identifiers, and the subtitle is a preview of the first message. The two static formatters do
 * the string work and are public, so they can be called without a ChatVM. Name and PluralName come
 * from the resource service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;
using Data.Fields;
using Data.Models.TelephonyModels;

namespace ViewModels
{
    [ViewModel(typeof(Chat))]
    public class ChatVM : ModelVM<Chat>
    {
        public ChatVM(Chat content)
            : base(content)
        {
        }

        public override Bitmap Icon { get { return Icons.chat_16; } }
        public override Bitmap ClassIcon { get { return Icons.chat_32; } }
        
        public override string Title
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}: {1}", Common.Resources.ResourceService.GetString("DataModelsChatSingle"), FormatParticipants(Content.Participants));

                return sb.ToString();
            }
        }

        public override string Subtitle
        {
            get
            {
                return FormatMessages(Content.Messages);
            }
        }

        #region Static Format Stuff
        public static string FormatParticipants(MultiModelField<Party> peeps)
        {
            // Null parties and parties with an empty identifier are dropped before joining, so
            // identifiers a, empty and b give "a, b", and no usable party gives an empty string.
            return string.Join(", ", peeps.Where((p) => p != null && !string.IsNullOrEmpty(p.Identifier.Value)).
                Select((p) => p.Identifier.Value).ToArray());
        }

        public static string FormatMessages(IList<InstantMessage> messages)
        {
            StringBuilder sb = new StringBuilder();
            string fromfield;
            string tofield;
            // hack to only take the first one
            foreach (var msg in messages.Where((m) => m != null).Take(1))
            {
                // The recipient side uses the To field's ToString rather than a party identifier,
                // and the arrow prefix needs only a sender, so an empty To gives "a=>: ".
                fromfield = (msg.From.HasContent) ? msg.From.Value.Identifier.Value : "";
                tofield = (msg.To.HasContent) ? msg.To.ToString() : "";

                if (msg.From.HasContent)
                    sb.AppendFormat("{0}=>{1}: ", fromfield, tofield);

                if (msg.Body.HasContent)
                    sb.Append(msg.Body.Value);

                if (msg.TimeStamp.HasContent)
                    sb.AppendFormat(" ({0})", msg.TimeStamp.Value);
                // Ends the preview with a line break; an empty or all-null list never enters the
                // loop and yields an empty string.
                sb.AppendLine();
            }
            return sb.ToString();
        }
        #endregion

        public override string Name
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsChatSingle");
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsChatPlural");
            }
        }
    }
}
