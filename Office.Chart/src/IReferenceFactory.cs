namespace Office.Chart
{
    /// <summary>
    /// Provides creation methods for references.
    /// </summary>
	public interface IReferenceFactory
	{
        /// <summary>
        /// Creates a new NumericReference instance
        /// </summary>
		NumericReference CreateNumericReference();

        /// <summary>
        /// Creates a new StringReference instance
        /// </summary>
		StringReference CreateStringReference();

        /// <summary>
        /// Creates a new MultiLevelStringReference instance
        /// </summary>
		MultiLevelStringReference CreateMultiLevelStringReference();
	}
}
