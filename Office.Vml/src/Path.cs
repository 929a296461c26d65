using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml {
	/// <summary>
	/// http://msdn2.microsoft.com/en-us/library/bb264948.aspx
	/// </summary>
	public class Path : ShapeElement {
		#region Members
		internal const string xmlName = "path";
		#endregion

		#region Parsing
		/// <summary>
		/// The element is opened by its bare local name, with no namespace prefix, unlike the Word
		/// and PowerPoint elements.
		/// </summary>
		internal override void ReadXmlCore(ReadContext context) {
			using ( ReadContext c = context.Read( xmlName ) ) {
				this.Definition = c.GetOptionalString( "v" );
				this.Limo = c.GetOptionalString( "limo" );
				this.TextBoxRect = c.GetOptionalString( "textboxrect" );
				// A missing flag reads as false. The writer uses the same default, so both places
				// must keep the same value for a round trip to hold.
				var defaultBoolean = false;
				this.FillOk = c.GetOptionalBoolean( "fillok", defaultBoolean );
				this.StrokeOk = c.GetOptionalBoolean( "strokeok", defaultBoolean );
				this.ShadowOk = c.GetOptionalBoolean( "shadowok", defaultBoolean );
				this.ArrowOk = c.GetOptionalBoolean( "arrowok", defaultBoolean );
				this.GradientShapeOk = c.GetOptionalBoolean( "gradientshapeok", defaultBoolean );
				this.TextPathOk = c.GetOptionalBoolean( "textpathok", defaultBoolean );
				this.InsetPenOk = c.GetOptionalBoolean( "insetpenok", defaultBoolean );
				// Nullable, so an absent connecttype is told apart from any actual value and is
				// left out again on write.
				this.ConnectType = c.GetOptionalEnum<ConnectType>( VmlConstants.OfficeNamespace + "connecttype" );
				this.ConnectLocs = c.GetOptionalString( VmlConstants.OfficeNamespace +"connectlocs" );
				this.ConnectAngles = c.GetOptionalString( VmlConstants.OfficeNamespace +"connectangles" );
				// Kept as the raw attribute string, unlike the other *ok flags, so whatever text
				// was read is written back unchanged.
				this.ExtrusionOk = c.GetOptionalString( VmlConstants.OfficeNamespace + "extrusionok" );
			}
		}
		#endregion

		#region Writing
		internal override void WriteXmlCore( WriteContext context ) {
			using ( WriteContext c = context.Write( xmlName ) ) {
				c.SetOptionalString( "v", this.Definition );
				c.SetOptionalString( "limo", Limo );
				c.SetOptionalString( "textboxrect", TextBoxRect );
				// Must match the default used when reading.
				const bool def = false;
				c.SetOptionalBoolean( "fillok", FillOk, def );
				c.SetOptionalBoolean( "strokeok", StrokeOk, def );
				c.SetOptionalBoolean( "shadowok", ShadowOk, def );
				c.SetOptionalBoolean( "arrowok", ArrowOk, def );
				c.SetOptionalBoolean( "gradientshapeok", GradientShapeOk, def );
				c.SetOptionalBoolean( "textpathok", TextPathOk, def );
				c.SetOptionalBoolean( "insetpenok", InsetPenOk, def );
				c.SetOptionalEnum( VmlConstants.OfficeNamespace + "connecttype", ConnectType );
				c.SetOptionalString( VmlConstants.OfficeNamespace + "connectlocs", ConnectLocs );
				c.SetOptionalString( VmlConstants.OfficeNamespace + "connectangles", ConnectAngles );
				c.SetOptionalString( VmlConstants.OfficeNamespace + "extrusionok", ExtrusionOk );
			}
		}
		#endregion
		
		#region Properties

		///<summary>
		///Expanded VML/DrawingML shape path.
		///</summary>	
		public string Definition { get { return _v; } set { _v = value; } }
		
		///<summary>
		///String that is a set of points that are sampled as part of the rendering of an arc.
		///</summary>
		public string Limo { get { return _limo; } set { _limo = value; } }

		///<summary>
		///Transformed rectangle for insetting text.
		///</summary>
		public string TextBoxRect { get { return _textboxrect; } set { _textboxrect = value; } }
		
		///<summary>
		///Indicates whether the shape fill information can be used if the shape path has fill applied to it.
		///</summary>	
		public Boolean FillOk { get { return _fillok; } set { _fillok = value; } }
		
		///<summary>
		///Indicates whether the shape stroke information can be used if the shape path has stroke applied to it.
		///</summary>
		public Boolean StrokeOk { get { return _strokeok; } set { _strokeok = value; } }
		
		///<summary>
		///Indicates whether the shape shadow information can be used if the shape path has shadow applied to it.
		///</summary>
		public Boolean ShadowOk { get { return _shadowok; } set { _shadowok = value; } }
		
		///<summary>
		///Indicates whether the shape stroke arrowhead information can be used if the shape path has arrow applied to it.
		///</summary>		
		public Boolean ArrowOk { get { return _arrowok; } set { _arrowok = value; } }
		
		///<summary>
		///Indicates whether the shape gradientshape information (gradientshapeok) can be used if the shape path has a 
		///gradient applied to it.
		///</summary>		
		public Boolean GradientShapeOk { get { return _gradientshapeok; } set { _gradientshapeok = value; } }

		///<summary>
		///Indicates whether the shape textpath information can be used if the shape path has a textpath applied to it.
		///</summary>
		public Boolean TextPathOk { get { return _textpathok; } set { _textpathok = value; } }
		
		///<summary>
		///Indicates whether the shape inset pen information can be used if the shape path has inset pen applied to it.
		///</summary>
		public Boolean InsetPenOk { get { return _insetpenok; } set { _insetpenok = value; } }
		
		///<summary>
		///Specifies the way in which connector shapes can be attached. [Example:  If this value is 
		///"gluetorectangle", then a connector attaching to the shape with a guide value of 1/2 could be at a point located at 
		///the center of the shape.  Furthermore, a connector attaching with a guide value of 3/4 could be at the middle of 
		///the right edge of the shape. end example]
		///This value is ignored if the connection information is being specified by a combination of the following two 
		///attributes that are supported only in Microsoft Office:
		///connectlocs (§14.2.3.10, “connectlocs”)
		///connectangles (§14.2.3.11, “connectangles”)
		///Possible values for this attribute are defined by the ST_ConnectType simple type (§14.2.2.5).
		///	</summary>
		public ConnectType? ConnectType { get { return _connecttype; } set { _connecttype = value; } }
		
		///<summary>
		///Fixed path connection-site locations for attaching connectors to a shape. [Example:  The connection locations for 
		///a triangle are declared with three points: (0 14400 10800). end example]
		///This attribute is only used if connecttype is not null.
		///See the following example. Note that the connect-site locations are relative to the parent shape's coordinate space, 
		///not in the child's group space: 
		///<w:pict>
		///<v:group id="_x0000_s1027" style="position:absolute;left:0;text-align:left; margin-left:250.5pt;margin-top:90pt;width:108pt;height:108pt; rotation:45;z-index:1" coordsize="21600,21600">
		///<v:rect id="_x0000_s1028" style="position:absolute;width:10800;height:10800"/> 
		///<v:rect id="_x0000_s1029" style="position:absolute;left:10800;width:10800; height:10800" o:connecttype="segments"/> 
		///<v:rect id="_x0000_s1030" style="position:absolute;top:10800;width:10800; height:10800"/> 
		///<v:rect id="_x0000_s1031" style="position:absolute;left:10800;top:10800; width:10800;height:10800" o:connecttype="segments"/> 
		///</v:group>
		///</w:pict>
		///In this example, the connect-site locations for the rectangle with id="_x0000_s1031" are (0,0), (21600,0), (21600, 
		///21600) and (0, 21600). 
		///Possible values for this attribute are defined by the ST_Coordinates simple type (§14.2.2.13).
		///	</summary>
		public String ConnectLocs { get { return _connectlocs; } set { _connectlocs = value; } }
		
		///<summary>
		///This attribute specifies a comma-separated list of angles, each in degrees. These angles represent the allowed 
		///directions of connectors when they attach to the specified points.
		///For example, a triangle could have connect angles of 20,90,270.
		///This attribute is only used if connecttype is not "none".
		///This attribute is ignored if the connection information is being specified by the connectlocs attribute (§14.2.3.10).
		///Possible values for this attribute are defined by the ST_Angles simple type (§14.2.2.14).
		///</summary>
		public string ConnectAngles { get { return _connectangles; } set { _connectangles = value; } }
		
		/// <summary>
		/// Indicates whether the shape extrusion information can be transferred to shapes in the page if the shape has
		/// extrusion applied to it.
		/// </summary>
		public string ExtrusionOk { get { return _extrusionok; } set { _extrusionok = value; } }
		#endregion

		#region private members
		
		string _v;
		string _limo;
		string _textboxrect;
		/// <summary>
		/// Plain booleans, not nullable, so an absent flag and an explicit false are the same value
		/// once read.
		/// </summary>
		Boolean _fillok;
		Boolean _strokeok;
		Boolean _shadowok;
		Boolean _arrowok;
		Boolean _gradientshapeok;
		Boolean _textpathok;
		Boolean _insetpenok;
		/// <summary>
		/// Only the connect type is nullable among the enum-like values here.
		/// </summary>
		Nullable<ConnectType> _connecttype;
		String _connectlocs;
		String _connectangles;
		string _extrusionok;
		#endregion
	}
}
