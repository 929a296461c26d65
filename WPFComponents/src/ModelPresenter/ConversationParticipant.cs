/*
 * Holds one party in a conversation. Party is never null because a null argument is replaced by a
 * new Party. IsEmpty is fixed at construction and is true when that party has neither name nor
 * identifier content.
 */
namespace WPFComponents.ModelPresenter
{
    using System;
    using Data;
    using Data.Models;

    public class ConversationParticipant
    {
        public int Index { get; set; }

        public Party Party { get; private set; }

        public bool IsPhoneOwner { get; set; }

        public bool IsEmpty { get; private set; }

        public ConversationParticipant(Party party, bool isPhoneOwner = false)
        {
            // Handle null party case
            this.Party = party ?? new Party((string)null);
            this.IsPhoneOwner = isPhoneOwner;
            this.IsEmpty = !this.Party.Name.HasContent && !this.Party.Identifier.HasContent;
        }
    }
}
