namespace LorroTix
{
    /// <summary>
    /// The direction in which a selector's selected index last moved.
    /// </summary>
    public enum SelectorIndexMovement
    {
        Forward,
        Backward
    }
}
