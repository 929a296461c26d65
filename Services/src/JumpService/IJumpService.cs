namespace Services.JumpService
{
    public interface IJumpService
    {
        void JumpTo(JumpTarget jumpTarget);
        /// <summary>
        /// When specifyType is true the name also states what kind of target it is.
        /// </summary>
        string GetTargetName(JumpTarget entity, bool specifyType);
    }

    /// <summary>
    /// ItemFiltered is kept apart from FailedUnknown so callers can tell a hidden item from a
    /// failed jump.
    /// </summary>
    public enum TryJumpResult
    {
        Ok,
        FailedUnknown,
        ItemFiltered,

        // Other names callers use for the same results.
        OK = Ok,
        Success = Ok,
        NoData = FailedUnknown,
        NeedRemoveFiltering = ItemFiltered,
        CleanFilter = ItemFiltered
    }
    public enum JumpTargetType
    {
        /// <summary>
        /// Locates the Item in his model and select it there.
        /// </summary>
        Model,
        /// <summary>
        /// Locates the item in its belonging timeline, continue adjacent items (events).
        /// </summary>
        TimeLine,
        /// <summary>
        /// Jumps to the corresponding File System and select the item's file.
        /// </summary>
        DataFile,

        // Other names callers use for the same targets.
        DataStore = Model,
        Source = Model,
        Media = DataFile
    }
}
