/*
 * Adds the web query part of a data connection. ReadProperties and WriteProperties map the
 * attributes of a webPr child element, and its optional tables element, onto the properties. Both
 * use the same defaults, so an absent attribute and a default value agree. The Type is set to
 * WebQuery when the object is constructed, and again after ReadConnection copies the file's
 * attributes in.
 */
using System;
using Office.Core.Serialization;
namespace Office.Spreadsheet.Data {
	public class WebQueryConnection : DataConnection {
		private string editPage;
		private HtmlFormat htmlFormat;
		private bool htmlTables;
		private string post;
		private string url;
		private bool xl2000;
		private bool textDates;
		private bool _xl97;
		private bool _firstRow;
		private bool consecutive;
		private bool parsePre;
		private bool sourceData;
		private bool xml;
		private Tables tables;
		/// <summary>
		/// Opens webPr under the connection context it is given. The attributes are read before
		/// tables, which is the only child element.
		/// </summary>
		internal override void ReadProperties(ReadContext context) {
			using(ReadContext c = context.Read("webPr")) {
				this.Xml = c.GetOptionalBoolean("xml", false);
				this.SourceData = c.GetOptionalBoolean("sourceData", false);
				this.ParsePre = c.GetOptionalBoolean("parsePre", false);
				this.Consecutive = c.GetOptionalBoolean("consecutive", false);
				this.FirstRow = c.GetOptionalBoolean("firstRow", false);
				this.Xl97 = c.GetOptionalBoolean("xl97", false);
				this.Xl2000 = c.GetOptionalBoolean("xl2000", false);
				// The textDates attribute maps to the DatesAsText property rather than a property
				// of the same name.
				this.DatesAsText = c.GetOptionalBoolean("textDates", false);
				this.Url = c.GetOptionalString("url");
				this.Post = c.GetOptionalString("post");
				this.HtmlTables = c.GetOptionalBoolean("htmlTables", false);
				this.HtmlFormat = c.GetOptionalEnum<HtmlFormat>("htmlFormat", HtmlFormat.None);
				this.EditPage = c.GetOptionalString("editPage");
				// Read last, because tables is a child element and every attribute comes from the
				// start tag.
				this.Tables = c.ReadOptionalElement<Tables>("tables");
			}
		}
		/// <summary>
		/// Writes webPr with the same attribute names and defaults the reader uses, with tables
		/// after all the attributes.
		/// </summary>
		internal override void WriteProperties(WriteContext context) {
			using(WriteContext c = context.Write("webPr")) {
				c.SetOptionalBoolean("xml", this.Xml, false);
				c.SetOptionalBoolean("sourceData", this.SourceData, false);
				c.SetOptionalBoolean("parsePre", this.ParsePre, false);
				c.SetOptionalBoolean("consecutive", this.Consecutive, false);
				c.SetOptionalBoolean("firstRow", this.FirstRow, false);
				c.SetOptionalBoolean("xl97", this.Xl97, false);
				c.SetOptionalBoolean("xl2000", this.Xl2000, false);
				c.SetOptionalBoolean("textDates", this.DatesAsText, false);
				c.SetOptionalString("url", this.Url);
				c.SetOptionalString("post", this.Post);
				c.SetOptionalBoolean("htmlTables", this.HtmlTables, false);
				c.SetOptionalEnum<HtmlFormat>("htmlFormat", this.HtmlFormat, HtmlFormat.None);
				c.SetOptionalString("editPage", this.EditPage);
				c.WriteOptionalElement(this.Tables);
			}
		}
		public string EditPage {
			get {
				return this.editPage;
			}
			set {
				this.editPage = value;
			}
		}
		public HtmlFormat HtmlFormat {
			get {
				return this.htmlFormat;
			}
			set {
				this.htmlFormat = value;
			}
		}
		public bool HtmlTables {
			get {
				return this.htmlTables;
			}
			set {
				this.htmlTables = value;
			}
		}
		public string Post {
			get {
				return this.post;
			}
			set {
				this.post = value;
			}
		}
		public string Url {
			get {
				return this.url;
			}
			set {
				this.url = value;
			}
		}
		public bool Xl2000 {
			get {
				return this.xl2000;
			}
			set {
				this.xl2000 = value;
			}
		}
		public bool DatesAsText {
			get {
				return this.textDates;
			}
			set {
				this.textDates = value;
			}
		}
		public bool Xl97 {
			get {
				return this._xl97;
			}
			set {
				this._xl97 = value;
			}
		}
		public bool FirstRow {
			get {
				return this._firstRow;
			}
			set {
				this._firstRow = value;
			}
		}
		public bool Consecutive {
			get {
				return this.consecutive;
			}
			set {
				this.consecutive = value;
			}
		}
		public bool ParsePre {
			get {
				return this.parsePre;
			}
			set {
				this.parsePre = value;
			}
		}
		public bool SourceData {
			get {
				return this.sourceData;
			}
			set {
				this.sourceData = value;
			}
		}
		public bool Xml {
			get {
				return this.xml;
			}
			set {
				this.xml = value;
			}
		}
		public Tables Tables {
			get {
				return this.tables;
			}
			set {
				this.tables = value;
			}
		}
		/// <summary>
		/// Sets WebQuery unconditionally, replacing whatever the type attribute held once
		/// ReadConnection copied it in.
		/// </summary>
		internal override void SetTypeIfNecessary() {
			this.Type = DataConnectionType.WebQuery;
		}
		/// <summary>
		/// Runs from the base constructor, so a new instance already reports WebQuery before
		/// anything is read.
		/// </summary>
		internal override void Initialize() {
			this.Type = DataConnectionType.WebQuery;
		}
	}
}
