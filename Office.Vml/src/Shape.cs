/*
 * Models a VML shape element. Reading fills the core and shape attribute groups, several optional
 * string attributes, a deferred type reference and an ordered list of child shape elements, and
 * writing emits them in the same order. Type is set only when the ShapeTypeResolver taken from the
 * read context runs the registered action, so it stays null until then.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml {
	public class Shape : IOfficeXmlSerializable {
		public string gfxdata {
			get { return _gfxdata; }
			set { _gfxdata = value; }
		}
		public string EquationXml {
			get { return _equationxml; }
			set { _equationxml = value; }
		}

		public string Path {
			get { return _path; }
			set { _path = value; }
		}

		public string Adj {
			get { return _adj; }
			set { _adj = value; }
		}

		public ShapeType Type {
			get { return _type; }
			set { _type = value; }
		}

		public List<ShapeElement> Elements {
			get { return _elements; }
		}
		/// <summary>
		/// Created lazily on first access, so reading, writing or touching Style finds a non-null
		/// attribute group.
		/// </summary>
		internal AllCoreAttributes AllCoreAttributes { get { if ( _core == null ) { _core = new AllCoreAttributes(); } return _core; } }

		internal AllShapeAttributes AllShapeAttributes { get { if ( _shape == null ) { _shape = new AllShapeAttributes(); } return _shape; } }

		public string FillColor { get { return AllShapeAttributes.ShapeAttributes.FillColor; } set { AllShapeAttributes.FillColor = value; } }

		public Style Style { get { return this.AllCoreAttributes.CoreAttributes.Style; } set { this.AllCoreAttributes.CoreAttributes.Style = value; } }

		internal const string xmlName = "shape";
		void IOfficeXmlSerializable.ReadXml( ReadContext context ) {
			using ( ReadContext c = context.Read( VmlConstants.VmlNamespace + xmlName ) ) {
				this.AllCoreAttributes.ReadXml( c );
				this.AllShapeAttributes.ReadXml( c );
				string typeName = c.GetOptionalString( "type" );
				if ( typeName != null ) {
					// Removes every '#', so a reference such as '#abc' becomes the bare id 'abc'.
					typeName = typeName.Replace( "#", "" );
					var resolver = c.GetData<ShapeTypeResolver>();
					// The lookup is deferred: the resolver calls this action with the ShapeType
					// matching the id.
					resolver.AddAction( typeName, st => this._type = st );
				}
				this.Adj = c.GetOptionalString( "adj" );
				this.Path = c.GetOptionalString( "path" );
				this.EquationXml = c.GetOptionalString( "equationxml" );
				this.gfxdata = c.GetOptionalString( VmlConstants.OfficeNamespace+"gfxdata" );
				c.WarnIf( "ink" );
				c.WarnIf( "iscomment" );
				// Children are read one at a time until ReadShapeElement returns null, which
				// happens when the reader has no current local name; an unrecognised child throws
				// instead.
				ShapeElement el = ShapeElement.ReadShapeElement( c );
				while ( el != null ) {
					this.Elements.Add( el );
					el = ShapeElement.ReadShapeElement( c );
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context ) {
			using( WriteContext c = context.Write( VmlConstants.VmlNamespace + xmlName ) ) {
				this.AllCoreAttributes.WriteXml( c );
				this.AllShapeAttributes.WriteXml( c );
				// Restores the leading '#' that reading strips.
				if ( Type != null ) c.SetOptionalString( "type", "#" + Type.Id );
				c.SetOptionalString( "adj", Adj );
				c.SetOptionalString( "path", Path );
				c.SetOptionalString( "equationxml", EquationXml );
				c.SetOptionalString( VmlConstants.OfficeNamespace+"gfxdata", gfxdata );
				c.WarnIf( "ink" );
				c.WarnIf( "iscomment" );
				foreach ( var el in Elements ) c.WriteElement( el );
			}
		}

		/// <summary>
		/// Returns the first element of type T in list order, or null when none matches.
		/// </summary>
		public T GetElement<T>() where T: ShapeElement {
			foreach ( var e in this.Elements ) {
				if ( e is T ) {
					return (T)e;
				}
			}
			return null;
		}

		readonly List<ShapeElement> _elements = new List<ShapeElement>();

		AllCoreAttributes _core;
		AllShapeAttributes _shape;
		string _gfxdata;
		string _equationxml;
		string _path;
		string _adj;
		ShapeType _type;
	}
}
