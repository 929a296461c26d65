namespace Data.Models
{
    /// <summary>
    /// Columns and parts shown for a timeline item.
    /// </summary>
    public enum TimeLineFields
    {
        TimeStamp,
        TableDescription,
        GraphicDescription,
        Direction,
        Position,
        PositionAddress,
        Attachments,
        Party
    }
}
