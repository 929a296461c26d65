/*
 * Represents a fld text field with optional id and type attributes, optional rPr and pPr property
 * children, and an optional t text child. Reading and writing handle these in the same order:
 * attributes first, then rPr, pPr and t.
 */
using System;
using System.Windows.Documents;
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class TextField : RunBase
	{
		#region Fields
		string id;
		TextParagraphProperties pPr;
		TextCharacterProperties rPr;
		string t;
		string type;
		#endregion

		#region Properties
		/// <summary>
		/// This stores the text contents of the text field.
		/// </summary>
		public string Text
		{
			get { return this.t; }
			set { this.t = value; }
		}

		public TextParagraphProperties TextParagraphProperties
		{
			get { return this.pPr; }
			set { this.pPr = value; }
		}

		public TextCharacterProperties TextCharacterProperties
		{
			get { return this.rPr; }
			set { this.rPr = value; }
		}

		public string Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public string Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		internal override Inline Inline
		{
			get { throw new NotImplementedException(); }
		}

		#endregion

		#region RunBase methods
		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("fld"))
			{
				// Assigning the fields directly gives the same result as assigning the Id and Type
				// properties, which only store the value.
				id = r.GetOptionalString("id");
				type = r.GetOptionalString("type");
				// rPr is requested before pPr, in the same order the writer below emits them.
				this.TextCharacterProperties = r.ReadOptionalElementAs<TextCharacterProperties>("rPr");
				this.TextParagraphProperties = r.ReadOptionalElementAs<TextParagraphProperties>("pPr");
				Text = r.ReadOptionalElementString("t");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("fld"))
			{
				w.SetOptionalString("id", id);
				w.SetOptionalString("type", type);
				w.WriteOptionalElementAs(this.TextCharacterProperties, "rPr");
				w.WriteOptionalElementAs(this.TextParagraphProperties, "pPr");
				w.WriteOptionalElementString("t", Text);
			}
		}
		#endregion
		#region Public methods
		#endregion
		#region Protected methods
		#endregion
	}
}
