/*
 * Links a node to the model it belongs to, with a message direction. CreateSourceEvent marks the
 * node as an attachment, infers the direction from the model's kind (sender role for instant
 * messages, status for email and MMS), and appends a SourceEvent to the node's SourceModels.
 * Equality looks at the owning model's Id only.
 */
using System;
using Data.Models;
using Data.Files;

namespace Data
{
    public class SourceEvent : IEquatable<SourceEvent>
    {
        public bool Equals(SourceEvent other)
        {
            // Direction is ignored, so two events for the same model with different directions
            // compare equal.
            return Owner.Id == other.Owner.Id;
        }

        public SourceEvent(Model owner, EventDirection direction)
        {
            Owner = owner;
            Direction = direction;
        }

        public Model Owner { get; private set; }
        public EventDirection Direction { get; private set; }

        public static void CreateSourceEvent(Node node, Model model)
        {
            if (node == null)
                return;
            // Stays Unknown for any model kind, role or status not mapped below.
            var eventDirection = EventDirection.Unknown;

            // irrelevant for all messaging models, only relevant to email and maybe a few more.
            // if models change this as well need to maintain this.
            node.IsAttachment = true;

            // A null model still leaves the node marked as an attachment, but no source event is
            // added.
            if (model != null)
            {
                // identify direction
                if (model is InstantMessage)
                {
                    var im = model as InstantMessage;
                    if (im.From.Value == null)
                    {
                        eventDirection = EventDirection.Unknown;
                    }
                    else
                    {
                        // A From party whose role is From makes the message incoming, role To
                        // makes it outgoing; any other role keeps Unknown.
                        if (im.From.Value.Role.Value == PartyRole.From)
                            eventDirection = EventDirection.Incoming;
                        else if (im.From.Value.Role.Value == PartyRole.To)
                            eventDirection = EventDirection.Outgoing;
                    }
                }
                else if (model is Email)
                {
                    var email = model as Email;
                    // Sent and Unsent map to outgoing, Read and Unread to incoming; a status not
                    // listed keeps Unknown.
                    switch (email.Status.Value)
                    {
                        case MessageStatus.None:
                            eventDirection = EventDirection.Unknown;
                            break;
                        case MessageStatus.Sent:
                        case MessageStatus.Unsent:
                            eventDirection = EventDirection.Outgoing;
                            break;
                        case MessageStatus.Read:
                        case MessageStatus.Unread:
                            eventDirection = EventDirection.Incoming;
                            break;
                    }
                }
                else if (model is MMS)
                {
                    // Same status mapping as email.
                    var mms = model as MMS;
                    switch (mms.Status.Value)
                    {
                        case MessageStatus.None:
                            eventDirection = EventDirection.Unknown;
                            break;
                        case MessageStatus.Sent:
                        case MessageStatus.Unsent:
                            eventDirection = EventDirection.Outgoing;
                            break;
                        case MessageStatus.Read:
                        case MessageStatus.Unread:
                            eventDirection = EventDirection.Incoming;
                            break;

                    }
                }
                // Added for every non-null model, including ones whose kind was not recognised.
                node.SourceModels.Add(new SourceEvent(model, eventDirection));
            }
        }
    }
}
