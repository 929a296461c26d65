/*
 * Presents a telephony call record. The per-item icon is picked from the call's type, and the
 * title lists that type followed by each party that has content. The subtitle joins the timestamp
 * and duration when present, and the plural label comes from the resource service. SmallClassIcon
 * is overridden with a fixed call icon, so it does not fall back to Icon as ModelVM's version
 * would.
 */
using System;
using System.Linq;
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using Data.Models.TelephonyModels;
using ViewModels.Resources;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(Call))]
    public class CallVM : ModelVM<Call>
    {
        public CallVM(Call content)
            : base(content)
        {
        }
        public override Bitmap Icon 
        {
            get
            {
                Bitmap img = null;
                // Incoming and Received share one icon, as do Outgoing and Dialed; Unknown, and
                // any type without a case, leaves img null so no per-item icon is returned.
                switch (Content.Type.Value)
                {
                    case CallType.Unknown:
                        img = null;
                        break;
                    case CallType.Incoming:
                    case CallType.Received:
                        img = Icons.incoming_16;
                        break;
                    case CallType.Outgoing:
                    case CallType.Dialed:
                        img = Icons.outgoing_16;
                        break;                    
                    case CallType.Missed:
                        img = Icons.missed_16;
                        break;
                    case CallType.Conference:
                        img = Icons.conference_16;
                        break;
                }
                return img;
            }
        }

        public override Bitmap ClassIcon { get { return Icons.call_32; } }
        public override Bitmap SmallClassIcon { get { return Icons.call_16; } }

        public override string Title
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The enum value is appended by its name; a party +100 named Home plus one empty
                // party give "Incoming: +100 Home", with the empty party skipped.
                sb.Append(Content.Type.Value); 
                foreach (var party in Content.Parties)
                    if (party.HasContent)
                        sb.AppendFormat(": {0} {1}", party.Identifier.Value, party.Name.Value); 
                return sb.ToString();
            }
        }
        public override string Subtitle
        {
            get 
            {
                StringBuilder sb = new StringBuilder();
                // Each part is written only when its field has content, so a call with neither
                // gives an empty subtitle; the tab separates the date from the bracketed duration.
                if (Content.TimeStamp.HasContent)
                    sb.AppendFormat("Date: {0}\t", Content.TimeStamp.Value);
                if (Content.Duration.HasContent)
                    sb.AppendFormat("({0})", Content.Duration.Value);
                return sb.ToString(); 
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsCallPlural");
            }
        }
    }
}
