using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml {
	/// <summary>
	/// Holds the Office-namespace attributes shared by shapes. Every value is kept as the raw
	/// attribute string, not parsed, so it is written back exactly as read. Null means the
	/// attribute was absent, and an absent attribute is not written. Booleans, percentages and
	/// colours therefore reach callers unvalidated, and callers must parse them themselves.
	/// </summary>
	class OfficeCoreAttributes {
		/// <summary>
		/// Gets or sets a string that specifies the special shape identifier for the shape instance. [Example:  This could be 
		///either of the following values: "_x0000_s1027", "ole_rId9"
		///end example]
		///Note:  This identifier has incomplete usage within the Microsoft Office Word 2007 application.
		///If this attribute is omitted, then the identifier for use by spscrdtbl (§ 14.2.3.33) is 0.
		/// </summary>
		public string Spid { get { return _spid; } set { _spid = value; } }
    	
		 /// <summary>
		 /// Gets or sets a value indicating whether the shape is one-dimensional.
		 /// </summary>
		public string Oned { get { return _oned; } set { _oned = value; } }

		/// <summary>
		/// Sets or gets if the shape is a subshape in a group.The subshapes will be flaged as sub shapes in a group
		/// and order as the group.
		/// </summary>
		public string RegroupId { get { return _regroupid; } set { _regroupid = value; } }

		/// <summary>
		/// Gets or sets if a shape has the window event DoubleClickNotify.
		/// </summary>
		public string DoubleClickNotify { get { return _doubleclicknotify; } set { _doubleclicknotify = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether this shape is of style "Button".
		/// </summary>
		public string Button { get { return _button; } set { _button = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether this shape is visible according to user settings.
		/// </summary>
		public string UserHidden { get { return _userhidden; } set { _userhidden = value; } }


		/// <summary>
		/// Gets or sets a value indicating whether this shape is a bullet point of a list.
		/// </summary>
		public string Bullet { get { return _bullet; } set { _bullet = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether this shape is a horizontal rule.
		/// </summary>
		public string Hr { get { return _hr; } set { _hr = value; } }

		/// <summary>
		/// Gets or sets a value that defines more horizontal rule properties.
		/// </summary>
		public string HrStd { get { return _hrstd; } set { _hrstd = value; } }

		/// <summary>
		/// Gets or sets a value that defines more horizontal rule properties.
		/// </summary>
		public string HrNoShade { get { return _hrnoshade; } set { _hrnoshade = value; } }

		/// <summary>
		/// Gets or sets a value that defines more horizontal rule properties.
		/// </summary>
		public string HrPct { get { return _hrpct; } set { _hrpct = value; } }

		/// <summary>
		/// Gets or sets a value that defines more horizontal rule properties.
		/// </summary>
		public string HrAlign { get { return _hralign; } set { _hralign = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether a shape is allowed to be inside a table cell.
		/// </summary>
		public string AllowIncell { get { return _allowincell; } set { _allowincell = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether a shape may overlay another shape.
		/// </summary>
		public string AllowOverlap { get { return _allowoverlap; } set { _allowoverlap = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether the shape was drawn by the user.
		/// </summary>
		public string UserDrawn { get { return _userdrawn; } set { _userdrawn = value; } }

		/// <summary>
		/// Gets or sets the color of the top border.
		/// </summary>
		public string BorderTopColor { get { return _bordertopcolor; } set { _bordertopcolor = value; } }

		/// <summary>
		/// Gets or sets the color of the left border.
		/// </summary>
		public string BorderLeftColor { get { return _borderleftcolor; } set { _borderleftcolor = value; } }

		/// <summary>
		/// Gets or sets the color of the bottom border.
		/// </summary>
		public string BorderBottomColor { get { return _borderbottomcolor; } set { _borderbottomcolor = value; } }

		/// <summary>
		/// Gets or sets the color of the right border.
		/// </summary>
		public string BorderRightColor { get { return _borderrightcolor; } set { _borderrightcolor = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether this shape belongs to a diagram in Microsoft Office Word.
		/// </summary>
		public string DiagramLayout { get { return _dgmlayout; } set { _dgmlayout = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether this shape belongs to a diagram in Microsoft Office Word.
		/// </summary>
		public string DiagramNodeKind { get { return _dgmnodekind; } set { _dgmnodekind = value; } }

		/// <summary>
		/// Gets or sets a value indicating whether this shape belongs to a diagram in Microsoft Office Word.
		/// </summary>
		public string DiagramlayoutMru { get { return _dgmlayoutmru; } set { _dgmlayoutmru = value; } }

		/// <summary>
		/// Raw string like the others. It is read and written in the Office namespace under
		/// "insetmode".
		/// </summary>
		public string InsetMode { get { return _insetmode; } set { _insetmode = value; } }

		/// <summary>
		/// Reads each attribute from the context already placed on the owning element. Every
		/// attribute is optional, so a missing one leaves its property null. Each read assigns, so
		/// calling this again overwrites earlier values, including with null. Reading does not open
		/// or close any element.
		/// </summary>
		public void ReadXml( ReadContext c ) {
			this.Spid = c.GetOptionalString( VmlConstants.OfficeNamespace + "spid" );
			this.Oned = c.GetOptionalString( VmlConstants.OfficeNamespace + "oned" );
			this.RegroupId = c.GetOptionalString( VmlConstants.OfficeNamespace + "regroupid" );
			this.DoubleClickNotify = c.GetOptionalString( VmlConstants.OfficeNamespace + "doubleclicknotify" );
			this.Button = c.GetOptionalString( VmlConstants.OfficeNamespace + "button" );
			this.UserHidden = c.GetOptionalString( VmlConstants.OfficeNamespace + "userhidden" );
			this.Bullet = c.GetOptionalString( VmlConstants.OfficeNamespace + "bullet" );
			this.Hr = c.GetOptionalString( VmlConstants.OfficeNamespace + "hr" );
			this.HrStd = c.GetOptionalString( VmlConstants.OfficeNamespace + "hrstd" );
			this.HrNoShade = c.GetOptionalString( VmlConstants.OfficeNamespace + "hrnoshade" );
			this.HrPct = c.GetOptionalString( VmlConstants.OfficeNamespace + "hrpct" );
			this.HrAlign = c.GetOptionalString( VmlConstants.OfficeNamespace + "hralign" );
			this.AllowIncell = c.GetOptionalString( VmlConstants.OfficeNamespace + "allowincell" );
			this.AllowOverlap = c.GetOptionalString( VmlConstants.OfficeNamespace + "allowoverlap" );
			this.UserDrawn = c.GetOptionalString( VmlConstants.OfficeNamespace + "userdrawn" );
			this.BorderTopColor = c.GetOptionalString( VmlConstants.OfficeNamespace + "bordertopcolor" );
			this.BorderLeftColor = c.GetOptionalString( VmlConstants.OfficeNamespace + "borderleftcolor" );
			this.BorderBottomColor = c.GetOptionalString( VmlConstants.OfficeNamespace + "borderbottomcolor" );
			this.BorderRightColor = c.GetOptionalString( VmlConstants.OfficeNamespace + "borderrightcolor" );
			this.DiagramLayout = c.GetOptionalString( VmlConstants.OfficeNamespace + "dgmlayout" );
			this.DiagramNodeKind = c.GetOptionalString( VmlConstants.OfficeNamespace + "dgmnodekind" );
			this.DiagramlayoutMru = c.GetOptionalString( VmlConstants.OfficeNamespace + "dgmlayoutmru" );
			this.InsetMode = c.GetOptionalString( VmlConstants.OfficeNamespace + "insetmode" );
		}

		/// <summary>
		/// Writes onto the element the caller has already opened, so it must run before any child
		/// element is written. The attribute names here must match the ones in ReadXml for values
		/// to round-trip. A null property writes nothing.
		/// </summary>
		public void WriteXml( WriteContext c ) {
			c.SetOptionalString( VmlConstants.OfficeNamespace + "spid", Spid );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "oned", Oned );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "regroupid", RegroupId );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "doubleclicknotify", DoubleClickNotify );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "button", Button );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "userhidden", UserHidden );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "bullet", Bullet );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "hr", Hr );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "hrstd", HrStd );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "hrnoshade", HrNoShade );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "hrpct", HrPct );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "hralign", HrAlign );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "allowincell", AllowIncell );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "allowoverlap", AllowOverlap );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "userdrawn", UserDrawn );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "bordertopcolor", BorderTopColor );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "borderleftcolor", BorderLeftColor );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "borderbottomcolor", BorderBottomColor );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "borderrightcolor", BorderRightColor );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "dgmlayout", DiagramLayout );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "dgmnodekind", DiagramNodeKind );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "dgmlayoutmru", DiagramlayoutMru );
			c.SetOptionalString( VmlConstants.OfficeNamespace + "insetmode", InsetMode );
		}
		/// <summary>
		/// Backing fields, one per Office attribute. Each has its own name on read and on write, so
		/// a new attribute needs a field, a property, a read line and a write line.
		/// </summary>
		string _spid;
		string _oned;
		string _regroupid;
		string _doubleclicknotify;
		string _button;
		string _userhidden;
		string _bullet;
		string _hr;
		string _hrstd;
		string _hrnoshade;
		string _hrpct;
		string _hralign;
		string _allowincell;
		string _allowoverlap;
		string _userdrawn;
		string _bordertopcolor;
		string _borderleftcolor;
		string _borderbottomcolor;
		string _borderrightcolor;
		string _dgmlayout;
		string _dgmnodekind;
		string _dgmlayoutmru;
		string _insetmode;
	}
}
