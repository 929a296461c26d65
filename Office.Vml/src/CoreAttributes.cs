/*
 * Holds the VML attributes that every shape element shares. All of them are kept as raw strings
 * except style, which is parsed into a Style object when read and turned back into text with
 * ToString when written. ReadXml takes each value from an optional attribute of the element the
 * caller has already opened. WriteXml writes the values back in the same order, so a read followed
 * by a write keeps the attribute layout.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
	class CoreAttributes
	{
		string _print;
		string _wrapcoords;
		string _coordorigin;
		string _coordsize;
		string _alt;
		string _title;
		string _class;
		string _id;
		Style _style;
		string _href;

		public string Print
		{
			get { return _print; }
			set { _print = value; }
		}

		public string WrapCoords
		{
			get { return _wrapcoords; }
			set { _wrapcoords = value; }
		}

		public string CoordOrigin
		{
			get { return _coordorigin; }
			set { _coordorigin = value; }
		}

		public string CoordSize
		{
			get { return _coordsize; }
			set { _coordsize = value; }
		}

		public string Alt
		{
			get { return _alt; }
			set { _alt = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public string Class
		{
			get { return _class; }
			set { _class = value; }
		}

		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public Style Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public string HRef
		{
			get { return _href; }
			set { _href = value; }
		}

		public void ReadXml(ReadContext c)
		{
			this.Id = c.GetOptionalString("id");
			// Style.Parse receives the raw attribute even when it is missing, so Parse decides
			// what an absent style becomes, and any Style set earlier is replaced.
			this.Style = Style.Parse(c.GetOptionalString("style"));
			this.HRef = c.GetOptionalString("href");
			this.Class = c.GetOptionalString("class");
			this.Title = c.GetOptionalString("title");
			this.Alt = c.GetOptionalString("alt");
			this.CoordSize = c.GetOptionalString("coordsize");
			this.CoordOrigin = c.GetOptionalString("coordorigin");
			this.WrapCoords = c.GetOptionalString("wrapcoords");
			this.Print = c.GetOptionalString("print");
		}

		public void WriteXml(WriteContext c)
		{
			c.SetOptionalString("id", this.Id);
			// A null Style is skipped so that ToString is never called on it. The other properties
			// go straight to SetOptionalString.
			if( this.Style != null )
			{
				c.SetOptionalString("style", this.Style.ToString());
			}
			c.SetOptionalString("href", this.HRef);
			c.SetOptionalString("class", this.Class);
			c.SetOptionalString("title", this.Title);
			c.SetOptionalString("alt", this.Alt);
			c.SetOptionalString("coordsize", this.CoordSize);
			c.SetOptionalString("coordorigin", this.CoordOrigin);
			c.SetOptionalString("wrapcoords", this.WrapCoords);
			c.SetOptionalString("print", this.Print);
		}
	}
}
