/*
 * Bold text: both constructors set the bold font style after the base constructor runs. Color is
 * kept in a field of this class and stays black unless it is assigned.
 */
using System;
using Data.Fields;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Content;

namespace Reports.NewDocumentReport.Elements.Strings
{
    public class Strong : StringElement {
        private Color _color = Color.Black;

        public Strong(String content) 
            : base(content){
                Style = FontStyle.Bold;
        }

        public Strong(ISingleField field)
            : base(field){
                Style = FontStyle.Bold;
        }

        public Color Color {
            get { return this._color; }
            set { this._color = value; }
        }
    }
}
