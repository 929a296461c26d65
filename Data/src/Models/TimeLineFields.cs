namespace Data.Models
{
    /// <summary>
    /// Columns and parts shown for a timeline item.
    /// </summary>
    public enum TimeLineFields
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        TL_TimeStamp = TimeStamp,
        Time = TimeStamp,
        Timestamp = TimeStamp,
        TimeStampType = TimeStamp,
        TimeStamp = 0,
        Description = TableDescription,
        TableDescription = 1,
        TL_Description = TableDescription,
        GraphicDescription = 2,
        TL_Direction = Direction,
        Direction = 3,
        Position,
        PositionAddress,
        Attachments,
        TL_Attachments = Attachments,
        Party = 7,
        Parties = Party,
        TL_Position = Position,
        TL_Party = Party
    }
}
