/*
 * Dispatches a drawing element, by its local name, to the matching shape type and reads it as an
 * anchored object.
 */
using System;
using System.IO.Packaging;
using System.Windows;
using Office.Chart;
using Office.Core.Serialization;
using Office.Drawing;
using System.Windows.Media;

namespace Office.Spreadsheet
{
	class ShapeHelper : IShapeReader
	{
		public IAnchored ReadContent(ReadContext context)
		{
			switch (context.ReaderLocalName) {
				// A null name yields null rather than an error, and any other unlisted name throws
				// NotSupportedException.
				case null: return null;
				case "graphicFrame": return context.ReadElement<GraphicFrame>();
				case "pic": return context.ReadElement<Picture>();
				case "sp": return context.ReadElement<Shape>();
				case "grpSp": return context.ReadElement<GroupShape>();
				case "cxnSp": return context.ReadElement<Connector>();
				default:
					throw new NotSupportedException();
			}
		}
	}
}
