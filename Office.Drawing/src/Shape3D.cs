using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Represents the shape in 3D space.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.5.12</para>
	public class Shape3D : IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		Bevel bevelB;
		Bevel bevelT;
		ColorBase contourColor;
		int contourW;
		ColorBase extrusionClr;
		int extrusionH;
		PresetMaterialType prstMaterial;
		int z;

		OfficeArtExtensionList extLst;

		/// <summary>
		/// Gets or sets the BevelB
		/// </summary>
		/// <value>The Bevel B.</value>
		public Bevel BevelB
		{
			get { return bevelB; }
			set { bevelB = value; }
		}

		/// <summary>
		/// Gets or sets the bevel T.
		/// </summary>
		/// <value>The bevel T.</value>
		public Bevel BevelT
		{
			get { return bevelT; }
			set { bevelT = value; }
		}

		/// <summary>
		/// Gets or sets the contour color.
		/// </summary>
		/// <value>The contour color.</value>
		public ColorBase ContourColor
		{
			get { return contourColor; }
			set { contourColor = value; }
		}

		/// <summary>
		/// Gets or sets the extrusion color.
		/// </summary>
		/// <value>The extrusion color.</value>
		public ColorBase ExtrusionColor
		{
			get { return extrusionClr; }
			set { extrusionClr = value; }
		}

		/// <summary>
		/// Gets or sets the preset material type.
		/// </summary>
		/// <value>The preset material.</value>
		public PresetMaterialType PresetMaterial
		{
			get { return prstMaterial; }
			set { prstMaterial = value; }
		}

		/// <summary>
		/// Gets or sets the contour W.
		/// </summary>
		/// <value>The contour W.</value>
		public int ContourW
		{
			get { return contourW; }
			set { contourW = value; }
		}

		/// <summary>
		/// Gets or sets the extrusion H.
		/// </summary>
		/// <value>The extrusion H.</value>
		public int ExtrusionH
		{
			get { return extrusionH; }
			set { extrusionH = value; }
		}

		/// <summary>
		/// Gets or sets the z.
		/// </summary>
		/// <value>The z.</value>
		public int Z
		{
			get { return z; }
			set { z = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.ReadAndSwitch("sp3d", DrawingConstants.DrawingNamespace, false))
			{
				// These read defaults (0 and WarmMatte) match the defaults passed on write.
				// Default values are therefore omitted when written and return unchanged when
				// read.
				this.Z = c.GetOptionalInteger("z", 0);
				this.extrusionH = c.GetOptionalInteger("extrusionH", 0);
				this.contourW = c.GetOptionalInteger("contourW", 0);
				this.prstMaterial = c.GetOptionalEnum<PresetMaterialType>("prstMaterial", PresetMaterialType.WarmMatte);
				// The child elements are read in schema order: bevelT, bevelB, extrusionClr,
				// contourClr, extLst. WriteXml must keep the same order.
				this.BevelT = c.ReadOptionalElementAs<Bevel>("bevelT");
				this.BevelB = c.ReadOptionalElementAs<Bevel>("bevelB");
				// Each colour is null when its wrapper element is absent, and WriteXml then skips
				// it.
				this.ExtrusionColor = ColorBase.ReadOptionalColorAs("extrusionClr", c);
				this.ContourColor = ColorBase.ReadOptionalColorAs("contourClr", c);
				this.extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.WriteAndSwitch("sp3d", DrawingConstants.DrawingNamespace))
			{
				c.SetOptionalInteger("z", this.Z, 0);
				c.SetOptionalInteger("extrusionH", this.extrusionH, 0);
				c.SetOptionalInteger("contourW", this.contourW, 0);
				c.SetOptionalEnum<PresetMaterialType>("prstMaterial", this.prstMaterial, PresetMaterialType.WarmMatte);
				c.WriteOptionalElementAs<Bevel>(this.BevelT, "bevelT");
				c.WriteOptionalElementAs<Bevel>(this.BevelB, "bevelB");
				// The extrusion colour is written through WriteXmlAs with its wrapper name. The
				// contour colour below wraps the colour element itself, and both must stay
				// readable by ReadOptionalColorAs.
				if (this.ExtrusionColor != null) this.ExtrusionColor.WriteXmlAs(c, "extrusionClr");
				if (this.ContourColor != null)
				{
					using (WriteContext c2 = c.Write("contourClr"))
					{
						c2.WriteElement(this.ContourColor);
					}
				}
				c.WriteOptionalElement(this.extLst);
			}
		}

		#endregion
	}
}
