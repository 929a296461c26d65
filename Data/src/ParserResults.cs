/*
 * Collects parser output as lists of models, device info fields and file systems, and merges such
 * collections by appending.
 */
using System.Collections.Generic;
using Data.Core;
using Data.Files;
using Data.Models;

namespace Data
{
	public class ParserResults
	{
		public List<Model> Models { get; set; }
		public List<MetaDataField> DeviceInfoFields { get; set; }
        public List<FileSystem> FileSystems { get; set; }
        public ParserResults()
		{
			Models = new List<Model>();
			DeviceInfoFields = new List<MetaDataField>();
            FileSystems = new List<FileSystem>();
		}

		/// <summary>
		/// Copies the three lists into new lists holding the same items, so adding to the copy
		/// leaves pr unchanged. A null pr leaves the empty lists created by this().
		/// </summary>
		public ParserResults(ParserResults pr)
            : this()
        {
			if (null == pr)
				return;

			Models = new List<Model>(pr.Models);
			DeviceInfoFields = new List<MetaDataField>(pr.DeviceInfoFields);
            FileSystems = new List<FileSystem>(pr.FileSystems);
		}

		public void Add(ParserResults pr)
		{
			if (null == pr)
				return;

			Models.AddRange(pr.Models);
			DeviceInfoFields.AddRange(pr.DeviceInfoFields);
            FileSystems.AddRange(pr.FileSystems);
		}

		/// <summary>
		/// Neither operand is changed: the sum is a copy of pr1 with pr2 appended, and a null on
		/// either side counts as empty.
		/// </summary>
		public static ParserResults operator +(ParserResults pr1, ParserResults pr2)
		{
			ParserResults p1 = new ParserResults(pr1);
			p1.Add(pr2);
			return p1;
		}
	}
}
