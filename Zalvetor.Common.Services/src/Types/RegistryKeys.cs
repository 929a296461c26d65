namespace Zalvetor.Common.Services.Types
{
	/// <summary>
	/// Registry keys enum.
	/// </summary>
	public enum RegistryKeys
	{
		/// <summary>
		/// Full Link Analisys registry key
		/// </summary>
		LinkAnalisys, 

		/// <summary>
		/// Full Physical Analyzer registry key
		/// </summary>
		PhysicalAnalyzer,

		/// <summary>
		/// Link Analysis under its short name
		/// </summary>
		LKA = LinkAnalisys
	};
}
