/*
 * Holds a graphic frame's macro, name, id, published flag, non-visual properties, position
 * transform and graphic, and reads or writes the macro, published flag, properties, transform and
 * graphic as a graphicFrame XML element. The Graphic, non-visual properties and Xfrm getters
 * create empty objects on first access, so they never return null. Writing passes the non-visual
 * properties and transform through their getters but the graphic through its field. Reading fills
 * the fields in element order and reads the graphic in the DrawingML namespace.
 */
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// represents a GraphicFrame
    /// </summary>
	public class GraphicFrame : IAnchored, IOfficeXmlSerializable
	{
		private string macro = "";
		Transform2D _xfrm;
		bool fPublished;
		Graphic graphic;

		/// <summary>
		/// Gets or sets the frame graphic
		/// </summary>
		public Graphic Graphic
		{
			get
			{
				// A null set is replaced by a new empty Graphic on the next get.
				if(graphic == null)
				{
					graphic = new Graphic();
				}
				return graphic;
			}
			set
			{
				graphic = value;
			}
		}

		/// <summary>
		/// Gets or sets the macro enclosed in the frame
		/// </summary>
		public string Macro
		{
			get { return macro; }
			set { macro = value; }
		}

		string name;

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		int id;

        /// <summary>
        /// Gets or sets the id
        /// </summary>
		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		GraphicalObjectData graphicData;

		internal GraphicalObjectData GraphicData
		{
			get { return graphicData; }
			set { graphicData = value; }
		}

		GraphicalObjectFrameNonVisual nvGraphicFramePr;
		
		internal GraphicalObjectFrameNonVisual NonVisualGraphicFrameProperties
		{
			get
			{
				// Writing uses this getter, so the element is emitted even when nothing was read.
				if(nvGraphicFramePr == null)
				{
					nvGraphicFramePr = new GraphicalObjectFrameNonVisual(); 
				}

				return nvGraphicFramePr;
			}
			set
			{
				nvGraphicFramePr = value; 
			}
		}
		/// <summary>
		/// Gets of sets the frame position
		/// </summary>
		public Transform2D Xfrm
		{
			get
			{
				if(_xfrm == null)
				{
					_xfrm = new Transform2D();
				}
				return _xfrm;
			}
			set
			{
				_xfrm = value;
			}
		}

		/// <summary>
		/// Returns if the frame is published
		/// </summary>
		public bool Published
		{
			get
			{
				return fPublished;
			}
			set
			{
				fPublished = value; 
			}
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using(ReadContext localContext = context.Read("graphicFrame" ))
			{
				Macro = localContext.GetOptionalString("macro");
				// Absent attribute reads as false, the same default used on write, so the flag
				// round-trips.
				fPublished = localContext.GetOptionalBoolean("fPublished", false);
				nvGraphicFramePr = localContext.ReadElement<GraphicalObjectFrameNonVisual>();
				Xfrm = localContext.ReadElement<Transform2D>();
				ReadContext drawingNamespaceContext = localContext.SwitchNamespace("http://schemas.openxmlformats.org/drawingml/2006/main", true);
				// Adds a ShapeHelper only when the context has no shape reader, keeping any reader
				// already registered.
				if(drawingNamespaceContext.GetData<IShapeReader>() == null)
				{
					drawingNamespaceContext.AddData<IShapeReader>(new ShapeHelper());
				}

				this.graphic = drawingNamespaceContext.ReadElement<Graphic>();  
				
			}


		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using(WriteContext localContext = context.Write("graphicFrame"))
			{
				localContext.SetOptionalString("macro", Macro);

				localContext.SetOptionalBoolean("fPublished", this.fPublished, false);

				localContext.WriteElement(NonVisualGraphicFrameProperties);
				localContext.WriteElement(Xfrm);
				// The graphic is written in a context switched to the chart namespace.
				WriteContext contextAbout = localContext.Switch(Office.Chart.Serialization.ChartConstants.ChartNamespace);
				contextAbout.WriteOptionalElement(graphic);
			}
		}

	}
}
