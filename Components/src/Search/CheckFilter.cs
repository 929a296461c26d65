namespace Components.Search {
    /// <summary>
    /// Check filter delegate definition.
    /// </summary>
    /// <param name="filter">Filter to check</param>
    /// <param name="data">Data to check</param>
    /// <returns>True iff filter matches data</returns>
    public delegate bool CheckFilter(string filter, string data);
}
