/*
 * A row holding one configuration key and value within a section. IsConfiglet is true when
 * ConfigletId is non-empty.
 */
using System;
using Db = Services.Db;

namespace Services.Configuration {
	public class Config : Db.IDbItem {
		public Guid Id { get; set; }
		public string Section { get; set; }
		public string ElementKey { get; set; }
		public string ElementValue { get; set; }
		public Guid ConfigletId { get; set; }
		public bool IsConfiglet {
			get { return ConfigletId != Guid.Empty; }
		}
	}
}
