namespace WPFComponents.MessageConversationView
{
    /// <summary>
    /// Chooses which conversation party property drives sorting and comparison.
    /// </summary>
    public enum ComparePartyBy
    {
        /// <summary>
        /// Sorting by ConversationParty.Name
        /// </summary>
        Name,

        /// <summary>
        /// Sorting by ConversationParty.Identifier
        /// </summary>
        Identifier
    }
}
