using System;
using System.Collections.Generic;
using System.ComponentModel;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A group of shapes (grpSp): its non-visual properties, its group shape properties and the
	/// shapes in it. The shapes are read by the IShapeReader of the read context, which knows the
	/// graphic frames of its host; without one only shapes, groups, connectors and pictures can
	/// be read.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.5.2.17</para>
	public class GroupShape : IAnchored, IOfficeXmlSerializable, INotifyPropertyChanged
	{
		readonly List<IAnchored> _shapes = new List<IAnchored>();
		NonVisualDrawingProperties _cNvPr;
		NonVisualGroupDrawingShapeProps _cNvGrpSpPr;
		GroupShapeProperties _grpSpPr;

		public NonVisualDrawingProperties NonVisualDrawingProperties
		{
			get { return _cNvPr; }
			set { _cNvPr = value; NotifyPropertyChanged("NonVisualDrawingProperties"); }
		}

		public NonVisualGroupDrawingShapeProps NonVisualGroupDrawingShapeProps
		{
			get { return _cNvGrpSpPr; }
			set { _cNvGrpSpPr = value; NotifyPropertyChanged("NonVisualGroupDrawingShapeProps"); }
		}

		public GroupShapeProperties GroupShapeProperties
		{
			get { return _grpSpPr; }
			set { _grpSpPr = value; NotifyPropertyChanged("GroupShapeProperties"); }
		}

		public List<IAnchored> Shapes
		{
			get { return _shapes; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("grpSp"))
			{
				using (ReadContext nv = c.Read("nvGrpSpPr"))
				{
					_cNvPr = nv.ReadElement<NonVisualDrawingProperties>();
					_cNvGrpSpPr = nv.ReadElement<NonVisualGroupDrawingShapeProps>();
				}
				_grpSpPr = c.ReadElement<GroupShapeProperties>();
				IShapeReader reader = c.GetData<IShapeReader>();
				_shapes.Clear();
				while (c.ReaderLocalName != null)
				{
					_shapes.Add(reader != null ? reader.ReadContent(c) : ReadShape(c));
				}
			}
		}

		static IAnchored ReadShape(ReadContext context)
		{
			switch (context.ReaderLocalName)
			{
				case "sp":
					return context.ReadElement<Shape>();
				case "grpSp":
					return context.ReadElement<GroupShape>();
				case "cxnSp":
					return context.ReadElement<Connector>();
				case "pic":
					return context.ReadElement<Picture>();
				default:
					throw new NotSupportedException(context.ReaderLocalName);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("grpSp"))
			{
				using (WriteContext nv = c.Write("nvGrpSpPr"))
				{
					nv.WriteElement(_cNvPr);
					nv.WriteElement(_cNvGrpSpPr);
				}
				c.WriteElement(_grpSpPr);
				c.WriteElements(_shapes);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler ph = this.PropertyChanged;
			if (ph != null)
			{
				ph(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
