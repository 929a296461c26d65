/*
 * Represents a shape made of non-visual properties, shape properties, an optional style and an
 * optional text body, plus the macro, textlink, fLocksText and fPublished attributes. Every setter
 * stores the value and raises a change notification named after the property. The "sp" element is
 * read and written in one fixed order: the four attributes, then ShapeNonVisual, ShapeProperties,
 * style and txBody. Unlike Picture, nothing is created on first access, so parts stay null until
 * they are read or assigned.
 */
using System;
using Office.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    public class Shape : ShapeBase, IShape
    {
        #region Public Interface
        /// <summary>
        /// Geometry of the shape properties
        /// </summary>
        [Obsolete]
        public Geometry Geometry
        {
            // Forwards to ShapeProperties.Geometry, so it throws NullReferenceException on a shape
            // whose ShapeProperties is still null.
            get
            {
                return this.ShapeProperties.Geometry;
            }
        }
        internal ShapeNonVisual ShapeNonVisual
        {
            get { return nvSpPr; }
            set {
                nvSpPr = value;
                this.NotifyPropertyChanged( "ShapeNonVisual" );
            }
        }
        /// <summary>
        /// Shape Properties describing the basic shape attributes
        /// </summary>

        public override ShapeProperties ShapeProperties
        {
            get { return spPr; }
            set {
                spPr = value;
                this.NotifyPropertyChanged( "ShapeProperties" );
            }
        }
        public ShapeStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                this.NotifyPropertyChanged("Style");
            }
        }
        public TextBody TextProperties
        {
            get { return txBody; }
            set
            {
                txBody = value;
                this.NotifyPropertyChanged("TextProperties");
            }
        }
        public string Macro
        {
            get { return macro; }
            set
            {
                macro = value;
                this.NotifyPropertyChanged("Macro");
            }
        }
        public string TextLink
        {
            get { return textlink; }
            set
            {
                textlink = value;
                this.NotifyPropertyChanged("TextLink");
            }
        }
        public bool LocksText
        {
            get { return fLocksText; }
            set
            {
                fLocksText = value;
                this.NotifyPropertyChanged("LocksText");
            }
        }
        public bool Published
        {
            get { return fPublished; }
            set
            {
                fPublished = value;
                this.NotifyPropertyChanged("Published");
            }
        }
        #endregion


        #region Overrides
        protected override void ReadXmlCore(ReadContext context)
        {
            using (var op = context.Read("sp"))
            {                
                this.macro = op.GetOptionalString( "macro");
                this.textlink = op.GetOptionalString( "textlink");
                // Missing boolean attributes read as false, the same default the writer passes, so
                // a false flag and an absent attribute are equivalent.
                this.fLocksText = op.GetOptionalBoolean("fLocksText", false);
                this.fPublished = op.GetOptionalBoolean("fPublished", false);


                this.ShapeNonVisual = op.ReadElement<ShapeNonVisual>();
                // Assigned straight to the field, so no ShapeProperties notification is raised
                // while reading; the other parts go through their setters and do notify.
                this.spPr = op.ReadElement<ShapeProperties>();

                this.Style = op.ReadOptionalElement<ShapeStyle>("style");

                // TextBody takes its element name from the caller, so "txBody" is passed here and
                // again when writing.
                this.TextProperties = op.ReadOptionalElementAs<TextBody>("txBody");
            }
        }

        protected override void WriteXmlCore(WriteContext context)
        {
            using (var op = context.Write("sp"))
            {
                op.SetOptionalString("macro", this.macro);
                op.SetOptionalString("textlink", this.textlink);
                op.SetOptionalBoolean("fLocksText", this.fLocksText, false);
                op.SetOptionalBoolean("fPublished", this.fPublished, false);

                op.WriteElement( this.ShapeNonVisual);
                op.WriteElement( this.ShapeProperties);

                // Style and text body are written only when present, mirroring the optional reads.
                op.WriteOptionalElement(this.Style);
                op.WriteOptionalElementAs(this.TextProperties, "txBody");
            }
        }
        #endregion
        #region Internals
        ShapeNonVisual nvSpPr;
        ShapeProperties spPr;
        TextBody txBody;
        bool fLocksText;
        bool fPublished;
        ShapeStyle style;
        string macro, textlink;
    
        #endregion
  }
}
