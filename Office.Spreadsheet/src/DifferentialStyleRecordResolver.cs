/*
 * Maps externally numbered differential style indices onto list positions by subtracting a fixed
 * offset.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet
{
	internal class DifferentialStyleRecordResolver
	{
        private List<DifferentialStyleRecord> _records;
		private readonly int offset;

		public DifferentialStyleRecordResolver(int offset)
		{
			this.offset = offset;
		}

		/// <summary>
		/// The single-argument constructor leaves _records null, so this must run before the
		/// indexer is used.
		/// </summary>
		public void Initialize(List<DifferentialStyleRecord> records)
		{
			this._records = records;
		}

		public DifferentialStyleRecordResolver(List<DifferentialStyleRecord> dxfs, int offset)
			: this(offset)
		{
			Initialize(dxfs);
		}

		public DifferentialStyleRecord this[int i]
		{
			get
			{
				// With offset 1, index 1 returns _records[0] and index 0 returns null; an index
				// past the end of the list throws ArgumentOutOfRangeException.
				int validIndex = i - offset;
				if (validIndex < 0) return null;
				return _records[validIndex];
			}
		}
	}
}
