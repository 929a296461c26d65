namespace FileFormats.DALRARIO {
	/// <summary>
	/// This enum defines match levels between files with same signature equal to 32 bytes.
	/// </summary>
	public enum FileMatch : int {
		/// <summary>
		/// Indicates that file matcheseach other 100% - EXACTLY!
		/// </summary>
		ExectMatch = 0,

		/// <summary>
		/// Indicates that file matches loosely.
		/// </summary>
		LooseMatch,

		/// <summary>
		/// Indicates that file matches very loosely.
		/// </summary>
		VeryLooseMatch,

		/// <summary>
		/// No looser match: the search stops after the exact-name pass.
		/// </summary>
		None = -1
	}
}
