using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml {
	/// <summary>
	/// The Office attributes of a shape (AG_OfficeShapeAttributes): the preset shape number,
	/// connector type, black and white modes, OLE and clipping flags. Like OfficeCoreAttributes
	/// they are kept as written.
	/// </summary>
	class OfficeShapeAttributes {
		public string Spt { get { return _spt; } set { _spt = value; } }
		public string ConnectorType { get { return _connectortype; } set { _connectortype = value; } }
		public string BwMode { get { return _bwmode; } set { _bwmode = value; } }
		public string BwPure { get { return _bwpure; } set { _bwpure = value; } }
		public string BwNormal { get { return _bwnormal; } set { _bwnormal = value; } }
		public string ForceDash { get { return _forcedash; } set { _forcedash = value; } }
		public string OleIcon { get { return _oleicon; } set { _oleicon = value; } }
		public string Ole { get { return _ole; } set { _ole = value; } }
		public string PreferRelative { get { return _preferrelative; } set { _preferrelative = value; } }
		public string ClipToWrap { get { return _cliptowrap; } set { _cliptowrap = value; } }
		public string Clip { get { return _clip; } set { _clip = value; } }

		public void ReadXml( ReadContext c ) {
			this.Spt = c.GetOptionalString( VmlConstants.OfficeNamespace + "spt" );
			this.ConnectorType = c.GetOptionalString( VmlConstants.OfficeNamespace + "connectortype" );
			this.BwMode = c.GetOptionalString( VmlConstants.OfficeNamespace + "bwmode" );
			this.BwPure = c.GetOptionalString( VmlConstants.OfficeNamespace + "bwpure" );
			this.BwNormal = c.GetOptionalString( VmlConstants.OfficeNamespace + "bwnormal" );
			this.ForceDash = c.GetOptionalString( VmlConstants.OfficeNamespace + "forcedash" );
			this.OleIcon = c.GetOptionalString( VmlConstants.OfficeNamespace + "oleicon" );
			this.Ole = c.GetOptionalString( VmlConstants.OfficeNamespace + "ole" );
			this.PreferRelative = c.GetOptionalString( VmlConstants.OfficeNamespace + "preferrelative" );
			this.ClipToWrap = c.GetOptionalString( VmlConstants.OfficeNamespace + "cliptowrap" );
			this.Clip = c.GetOptionalString( VmlConstants.OfficeNamespace + "clip" );
		}

		public void WriteXml( WriteContext c ) {
			c.SetOptionalString( VmlConstants.OfficeNamespace + "spt", Spt );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "connectortype", ConnectorType );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "bwmode", BwMode );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "bwpure", BwPure );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "bwnormal", BwNormal );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "forcedash", ForceDash );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "oleicon", OleIcon );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "ole", Ole );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "preferrelative", PreferRelative );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "cliptowrap", ClipToWrap );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "clip", Clip );
		}

		string _spt;
		string _connectortype;
		string _bwmode;
		string _bwpure;
		string _bwnormal;
		string _forcedash;
		string _oleicon;
		string _ole;
		string _preferrelative;
		string _cliptowrap;
		string _clip;
	}
}
