/*
 * Reads and writes a spreadsheet data connection element. The element holds a set of common
 * attributes, typed property elements, an optional parameter list and an optional extension
 * element. Subclasses supply the typed part through ReadProperties and WriteProperties, which the
 * base calls between the common attributes and the trailing parameters. ReadConnection loads a
 * connection whose kind is not yet known. It parks the attributes in ConnectionAttributes, picks
 * or combines subclasses from the child element names, copies the attributes in, lets the subclass
 * adjust its type, and then reads the trailing elements. The IOfficeXmlSerializable path instead
 * reads into an object whose subclass is already fixed.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;
namespace Office.Spreadsheet.Data {
	/// <summary>
	/// Each common attribute is handled in places that must be kept in step, all with matching
	/// defaults: ReadAttributes, the ConnectionAttributes fields, its ReadAttributes and CopyTo,
	/// and WriteXml.
	/// </summary>
	public abstract class DataConnection : IOfficeXmlSerializable {
		private int _id;
		private ExtensionElement _extension;
		private List<ConnectionParameter> parameters;
		private string _sourceFile;
		private string odcFile;
		private bool keepAlive;
		private int interval;
		private string name;
		private string description;
		private DataConnectionType _type;
		private int reconnectionMethod;
		private int refreshedVersion;
		private int minRefreshableVersion;
		private bool savePassword;
		private bool _new;
		private bool deleted;
		private bool onlyUseConnectionFile;
		private bool _background;
		private bool _refreshOnLoad;
		private bool _saveData;
		private CredentialsMethod credentials;
		private string singleSignOnId;
		/// <summary>
		/// Called from the base constructor after the base defaults are set, so a subclass can give
		/// a fresh instance its own Type.
		/// </summary>
		internal abstract void Initialize();
		/// <summary>
		/// Reads the subclass's own child element from the connection's context. It is called by
		/// ReadXml on an existing instance and by ReadConnection on a freshly constructed one.
		/// </summary>
		internal abstract void ReadProperties(ReadContext context);
		internal abstract void WriteProperties(WriteContext context);
		/// <summary>
		/// Called by ReadConnection after the file's attributes are copied in, so a subclass can
		/// replace the Type taken from the type attribute.
		/// </summary>
		internal abstract void SetTypeIfNecessary();
		public DataConnection() {
			// The id is the absolute value of a fresh GUID's hash, so a new connection gets a
			// non-negative id for the unsigned id attribute; reading a file replaces it.
			this._id = Math.Abs(Guid.NewGuid().GetHashCode());
			this.parameters = new List<ConnectionParameter>();
			// A fresh GUID string gives each new connection a name that is unlikely to clash with
			// another connection's name.
			this.name = Guid.NewGuid().ToString();
			// Matches the default of 1 that ReadAttributes and WriteXml use for
			// reconnectionMethod, so a new connection and one read without that attribute agree.
			this.reconnectionMethod = 1;
			// Runs last so the subclass sees the base defaults already in place and can override
			// them.
			Initialize();
		}
		/// <summary>
		/// Reads into this instance, whose subclass is already fixed. The order is attributes, then
		/// the subclass element, then parameters and extension, which is the order they appear
		/// inside the element.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context) {
			using(ReadContext c = context.Read("connection")) {
				ReadAttributes(c);
				ReadProperties(c);
				ReadEnd(c);
			}
		}
		private void ReadEnd(ReadContext c) {
			// Cleared first so that reading into an instance that already has parameters replaces
			// them rather than appending to them.
			this.Parameters.Clear();
			foreach(ConnectionParameter p in c.ReadOptionalListElement<ConnectionParameter>("parameters", "parameter")) {
				this.Parameters.Add(p);
			}
			// Assigned whatever the optional read returns, so any earlier extension on this
			// instance is replaced.
			this.Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
		}
		private void ReadAttributes(ReadContext c) {
			// Each default passed here equals the one WriteXml passes for the same attribute, so
			// both sides agree on what an absent attribute means.
			this.Id = c.GetUIntegerAsInteger("id");
			this.SourceFile = c.GetOptionalString("sourceFile");
			this.OdcFile = c.GetOptionalString("odcFile");
			this.KeepAlive = c.GetOptionalBoolean("keepAlive", false);
			this.Interval = c.GetOptionalUIntegerAsInteger("interval", 0);
			this.Name = c.GetOptionalString("name");
			this.Description = c.GetOptionalString("description");
			// The type defaults to 0 when absent; on the ReadConnection path a subclass may
			// replace this value through SetTypeIfNecessary.
			this.Type = (DataConnectionType)c.GetOptionalUIntegerAsInteger("type", 0);
			this.ReconnectionMethod = c.GetOptionalUIntegerAsInteger("reconnectionMethod", 1);
			// Apart from id, refreshedVersion is the only attribute read without a default.
			this.RefreshedVersion = c.GetInteger("refreshedVersion");
			this.MinRefreshableVersion = c.GetOptionalInteger("minRefreshableVersion", 0);
			this.SavePassword = c.GetOptionalBoolean("savePassword", false);
			this.IsNew = c.GetOptionalBoolean("new", false);
			this.IsDeleted = c.GetOptionalBoolean("deleted", false);
			this.OnlyUseConnectionFile = c.GetOptionalBoolean("onlyUseConnectionFile", false);
			this.Background = c.GetOptionalBoolean("background", false);
			this.RefreshOnLoad = c.GetOptionalBoolean("refreshOnLoad", false);
			this.SaveData = c.GetOptionalBoolean("saveData", false);
			this.Credentials = c.GetOptionalEnum<CredentialsMethod>("credentials", CredentialsMethod.Integrated);
			this.SingleSignOnId = c.GetOptionalString("singleSignOnId");
		}
		void IOfficeXmlSerializable.WriteXml(WriteContext context) {
			using(WriteContext c = context.Write("connection")) {
				// Every attribute is set before WriteProperties and the parameters element,
				// because attributes belong to the start tag and must precede child elements.
				c.SetUIntegerAsInteger("id", this.Id);
				c.SetOptionalString("sourceFile", this.SourceFile);
				c.SetOptionalString("odcFile", this.OdcFile);
				c.SetOptionalBoolean("keepAlive", this.KeepAlive, false);
				c.SetOptionalUIntegerAsInteger("interval", this.Interval, 0);
				c.SetOptionalString("name", this.Name);
				c.SetOptionalString("description", this.Description);
				// The type is written unconditionally, although ReadAttributes treats it as
				// optional with a default of 0.
				c.SetUIntegerAsInteger("type", (int)this.Type);
				c.SetOptionalUIntegerAsInteger("reconnectionMethod", this.ReconnectionMethod, 1);
				c.SetInteger("refreshedVersion", this.RefreshedVersion);
				c.SetOptionalInteger("minRefreshableVersion", this.MinRefreshableVersion, 0);
				c.SetOptionalBoolean("savePassword", this.SavePassword, false);
				c.SetOptionalBoolean("new", this.IsNew, false);
				c.SetOptionalBoolean("deleted", this.IsDeleted, false);
				c.SetOptionalBoolean("onlyUseConnectionFile", this.OnlyUseConnectionFile, false);
				c.SetOptionalBoolean("background", this.Background, false);
				c.SetOptionalBoolean("refreshOnLoad", this.RefreshOnLoad, false);
				c.SetOptionalBoolean("saveData", this.SaveData, false);
				c.SetOptionalEnum<CredentialsMethod>("credentials", this.Credentials, CredentialsMethod.Integrated);
				c.SetOptionalString("singleSignOnId", this.SingleSignOnId);
				// The subclass writes its own property element here, between the attributes and
				// the parameters, which is where ReadXml expects it.
				WriteProperties(c);
				// An empty list writes no parameters wrapper at all; ReadEnd treats the wrapper as
				// optional and clears the list before reading it.
				if(this.Parameters.Count > 0) {
					using(WriteContext p = c.Write("parameters")) {
						foreach(ConnectionParameter parameter in this.Parameters) {
							p.WriteElement(parameter);
						}
					}
				}
				// Written last, after the parameters, which is the position ReadEnd reads it from.
				c.WriteOptionalElement(this.Extension);
			}
		}
		public ExtensionElement Extension {
			get {
				return this._extension;
			}
			set {
				this._extension = value;
			}
		}
		public List<ConnectionParameter> Parameters {
			get {
				return this.parameters;
			}
			set {
				this.parameters = value;
			}
		}
		/// <summary>
		/// Internal, so only this assembly can replace the generated id; the readers set it from
		/// the file.
		/// </summary>
		internal int Id {
			get {
				return this._id;
			}
			set {
				this._id = value;
			}
		}
		public string SourceFile {
			get {
				return this._sourceFile;
			}
			set {
				this._sourceFile = value;
			}
		}
		public string OdcFile {
			get {
				return this.odcFile;
			}
			set {
				this.odcFile = value;
			}
		}
		public bool KeepAlive {
			get {
				return this.keepAlive;
			}
			set {
				this.keepAlive = value;
			}
		}
		public int Interval {
			get {
				return this.interval;
			}
			set {
				this.interval = value;
			}
		}
		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}
		public string Description {
			get {
				return this.description;
			}
			set {
				this.description = value;
			}
		}
		public DataConnectionType Type {
			get {
				return this._type;
			}
			set {
				this._type = value;
			}
		}
		public int ReconnectionMethod {
			get {
				return this.reconnectionMethod;
			}
			set {
				this.reconnectionMethod = value;
			}
		}
		public int RefreshedVersion {
			get {
				return this.refreshedVersion;
			}
			set {
				this.refreshedVersion = value;
			}
		}
		public int MinRefreshableVersion {
			get {
				return this.minRefreshableVersion;
			}
			set {
				this.minRefreshableVersion = value;
			}
		}
		public bool SavePassword {
			get {
				return this.savePassword;
			}
			set {
				this.savePassword = value;
			}
		}
		public bool IsNew {
			get {
				return this._new;
			}
			set {
				this._new = value;
			}
		}
		public bool IsDeleted {
			get {
				return this.deleted;
			}
			set {
				this.deleted = value;
			}
		}
		public bool OnlyUseConnectionFile {
			get {
				return this.onlyUseConnectionFile;
			}
			set {
				this.onlyUseConnectionFile = value;
			}
		}
		public bool Background {
			get {
				return this._background;
			}
			set {
				this._background = value;
			}
		}
		public bool RefreshOnLoad {
			get {
				return this._refreshOnLoad;
			}
			set {
				this._refreshOnLoad = value;
			}
		}
		public bool SaveData {
			get {
				return this._saveData;
			}
			set {
				this._saveData = value;
			}
		}
		public CredentialsMethod Credentials {
			get {
				return this.credentials;
			}
			set {
				this.credentials = value;
			}
		}
		public string SingleSignOnId {
			get {
				return this.singleSignOnId;
			}
			set {
				this.singleSignOnId = value;
			}
		}
		/// <summary>
		/// Builds a connection of the right subclass from its child element names. For example,
		/// children dbPr then olapPr give ComplexConnection(OlapConnection, DatabaseConnection),
		/// and a following webPr wraps that again as ComplexConnection(WebQueryConnection,
		/// previous). If none of the four elements is present, an EmptyConnection is returned.
		/// </summary>
		internal static DataConnection ReadConnection(ReadContext context) {
			DataConnection connection = null;
			// This struct local holds the attributes until an object exists to receive them; its
			// methods mutate the local in place.
			ConnectionAttributes attributes = new ConnectionAttributes();
			using(ReadContext c = context.Read("connection")) {
				// Read on the connection's own context, before its first child moves the reader
				// into the content.
				attributes.ReadAttributes(c);
				// Each test looks at the reader's current element after the previous read. The
				// sequence dbPr, olapPr, webPr, textPr therefore fixes the order in which these
				// children are recognised.
				if(c.ReaderLocalName == "dbPr") {
					connection = ReadProperties<DatabaseConnection>(c);
				}
				if(c.ReaderLocalName == "olapPr") {
					connection = readAndCombine<OlapConnection>(c, connection);
				}
				if(c.ReaderLocalName == "webPr") {
					connection = readAndCombine<WebQueryConnection>(c, connection);
				}
				if(c.ReaderLocalName == "textPr") {
					connection = readAndCombine<TextConnection>(c, connection);
				}
				if(connection == null) {
					connection = new EmptyConnection();
				}
				// Copying after construction overwrites the generated id and name and the defaults
				// set by the constructor.
				attributes.CopyTo(connection);
				// Must follow CopyTo; otherwise the copied type attribute would overwrite the
				// subclass's choice of type.
				connection.SetTypeIfNecessary();
				// Parameters and extension follow the property elements, so they are read last.
				connection.ReadEnd(c);
				return connection;
			}
		}
		/// <summary>
		/// Mirrors the common attributes of DataConnection field for field. Its ReadAttributes
		/// duplicates the base one, so both must change together.
		/// </summary>
		private struct ConnectionAttributes {
			private int _id;
			private string _sourceFile;
			private string odcFile;
			private bool keepAlive;
			private int interval;
			private string name;
			private string description;
			private DataConnectionType _type;
			private int reconnectionMethod;
			private int refreshedVersion;
			private int minRefreshableVersion;
			private bool savePassword;
			private bool _new;
			private bool deleted;
			private bool onlyUseConnectionFile;
			private bool _background;
			private bool _refreshOnLoad;
			private bool _saveData;
			private CredentialsMethod credentials;
			private string singleSignOnId;
			internal void ReadAttributes(ReadContext c) {
				this.Id = c.GetUIntegerAsInteger("id");
				this.SourceFile = c.GetOptionalString("sourceFile");
				this.OdcFile = c.GetOptionalString("odcFile");
				this.KeepAlive = c.GetOptionalBoolean("keepAlive", false);
				this.Interval = c.GetOptionalUIntegerAsInteger("interval", 0);
				this.Name = c.GetOptionalString("name");
				this.Description = c.GetOptionalString("description");
				this.Type = (DataConnectionType)c.GetOptionalUIntegerAsInteger("type", 0);
				this.ReconnectionMethod = c.GetOptionalUIntegerAsInteger("reconnectionMethod", 1);
				this.RefreshedVersion = c.GetInteger("refreshedVersion");
				this.MinRefreshableVersion = c.GetOptionalInteger("minRefreshableVersion", 0);
				this.SavePassword = c.GetOptionalBoolean("savePassword", false);
				this.IsNew = c.GetOptionalBoolean("new", false);
				this.IsDeleted = c.GetOptionalBoolean("deleted", false);
				this.OnlyUseConnectionFile = c.GetOptionalBoolean("onlyUseConnectionFile", false);
				this.Background = c.GetOptionalBoolean("background", false);
				this.RefreshOnLoad = c.GetOptionalBoolean("refreshOnLoad", false);
				this.SaveData = c.GetOptionalBoolean("saveData", false);
				this.Credentials = c.GetOptionalEnum<CredentialsMethod>("credentials", CredentialsMethod.Integrated);
				this.SingleSignOnId = c.GetOptionalString("singleSignOnId");
			}
			public int Id {
				get {
					return this._id;
				}
				set {
					this._id = value;
				}
			}
			public string SourceFile {
				get {
					return this._sourceFile;
				}
				set {
					this._sourceFile = value;
				}
			}
			public string OdcFile {
				get {
					return this.odcFile;
				}
				set {
					this.odcFile = value;
				}
			}
			public bool KeepAlive {
				get {
					return this.keepAlive;
				}
				set {
					this.keepAlive = value;
				}
			}
			public int Interval {
				get {
					return this.interval;
				}
				set {
					this.interval = value;
				}
			}
			public string Name {
				get {
					return this.name;
				}
				set {
					this.name = value;
				}
			}
			public string Description {
				get {
					return this.description;
				}
				set {
					this.description = value;
				}
			}
			public DataConnectionType Type {
				get {
					return this._type;
				}
				set {
					this._type = value;
				}
			}
			public int ReconnectionMethod {
				get {
					return this.reconnectionMethod;
				}
				set {
					this.reconnectionMethod = value;
				}
			}
			public int RefreshedVersion {
				get {
					return this.refreshedVersion;
				}
				set {
					this.refreshedVersion = value;
				}
			}
			public int MinRefreshableVersion {
				get {
					return this.minRefreshableVersion;
				}
				set {
					this.minRefreshableVersion = value;
				}
			}
			public bool SavePassword {
				get {
					return this.savePassword;
				}
				set {
					this.savePassword = value;
				}
			}
			public bool IsNew {
				get {
					return this._new;
				}
				set {
					this._new = value;
				}
			}
			public bool IsDeleted {
				get {
					return this.deleted;
				}
				set {
					this.deleted = value;
				}
			}
			public bool OnlyUseConnectionFile {
				get {
					return this.onlyUseConnectionFile;
				}
				set {
					this.onlyUseConnectionFile = value;
				}
			}
			public bool Background {
				get {
					return this._background;
				}
				set {
					this._background = value;
				}
			}
			public bool RefreshOnLoad {
				get {
					return this._refreshOnLoad;
				}
				set {
					this._refreshOnLoad = value;
				}
			}
			public bool SaveData {
				get {
					return this._saveData;
				}
				set {
					this._saveData = value;
				}
			}
			public CredentialsMethod Credentials {
				get {
					return this.credentials;
				}
				set {
					this.credentials = value;
				}
			}
			public string SingleSignOnId {
				get {
					return this.singleSignOnId;
				}
				set {
					this.singleSignOnId = value;
				}
			}
			/// <summary>
			/// Copies all twenty attributes. Parameters and extension are not part of this struct;
			/// ReadEnd supplies them afterwards.
			/// </summary>
			internal void CopyTo(DataConnection result) {
				result.Id = this.Id;
				result.SourceFile = this.SourceFile;
				result.OdcFile = this.OdcFile;
				result.KeepAlive = this.KeepAlive;
				result.Interval = this.Interval;
				result.Name = this.Name;
				result.Description = this.Description;
				result.Type = this.Type;
				result.ReconnectionMethod = this.ReconnectionMethod;
				result.RefreshedVersion = this.RefreshedVersion;
				result.MinRefreshableVersion = this.MinRefreshableVersion;
				result.SavePassword = this.SavePassword;
				result.IsNew = this.IsNew;
				result.IsDeleted = this.IsDeleted;
				result.OnlyUseConnectionFile = this.OnlyUseConnectionFile;
				result.Background = this.Background;
				result.RefreshOnLoad = this.RefreshOnLoad;
				result.SaveData = this.SaveData;
				result.Credentials = this.Credentials;
				result.SingleSignOnId = this.SingleSignOnId;
			}
		}
		/// <summary>
		/// The call new T() runs the constructor, so Initialize and the base defaults apply before
		/// the subclass element is read.
		/// </summary>
		private static T ReadProperties<T>(ReadContext c) where T : DataConnection, new () {
			T connection = new T();
			connection.ReadProperties(c);
			return connection;
		}
		/// <summary>
		/// When combining, the newly read connection goes first and the earlier result second. A
		/// null earlier result returns the new connection unwrapped.
		/// </summary>
		private static DataConnection readAndCombine<T>(ReadContext c, DataConnection other) where T : DataConnection, new () {
			T connection = ReadProperties<T>(c);
			if(other != null) {
				return new ComplexConnection(connection, other);
			}
			return connection;
		}
	}
}
