using System;
using System.Collections.Generic;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Base of the DrawingML colour elements (srgbClr, scrgbClr, prstClr, sysClr, schemeClr).
	/// A colour is its raw value followed by the colour transforms of its child elements, which
	/// are applied in document order when the colour is resolved.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3</para>
	public abstract class ColorBase : IOfficeXmlSerializable
	{
		readonly List<ColorTransform> transforms = new List<ColorTransform>();

		/// <summary>
		/// The transforms in the order they are applied.
		/// </summary>
		public List<ColorTransform> Transforms
		{
			get { return transforms; }
		}

		/// <summary>
		/// The colour before any transform; scheme colours look themselves up in colorScheme.
		/// </summary>
		protected abstract Color ResolveRawColor(ColorScheme colorScheme);

		/// <summary>
		/// The colour to draw with: the raw colour with every transform applied in turn.
		/// </summary>
		public Color ResolveColor(ColorScheme colorScheme)
		{
			Color c = ResolveRawColor(colorScheme);
			foreach (ColorTransform transform in transforms)
			{
				c = transform.Apply(c);
			}
			return c;
		}

		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Each subclass reads and writes its whole element and calls ReadTransforms and
		/// WriteTransforms for the children.
		/// </summary>
		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		#endregion

		/// <summary>
		/// Reads the transform children of the colour element; the list replaces the old one.
		/// </summary>
		protected void ReadTransforms(ReadContext context)
		{
			transforms.Clear();
			ColorTransform transform;
			while ((transform = ColorTransform.ReadTransform(context)) != null)
			{
				transforms.Add(transform);
			}
		}

		protected void WriteTransforms(WriteContext context)
		{
			foreach (ColorTransform transform in transforms)
			{
				context.WriteElement(transform);
			}
		}

		/// <summary>
		/// Writes the colour inside a wrapper element such as buClr or extrusionClr.
		/// </summary>
		internal void WriteXmlAs(WriteContext context, string name)
		{
			using (WriteContext c = context.Write(name))
			{
				WriteXmlCore(c);
			}
		}

		/// <summary>
		/// Reads the colour element the reader is on; any other element throws.
		/// </summary>
		internal static ColorBase ReadColor(ReadContext context)
		{
			ColorBase color = ReadOptionalColor(context);
			if (color == null)
			{
				throw new NotSupportedException(context.ReaderLocalName);
			}
			return color;
		}

		/// <summary>
		/// Reads the colour element the reader is on, or returns null without reading when the
		/// current element is no colour.
		/// </summary>
		internal static ColorBase ReadOptionalColor(ReadContext context)
		{
			ColorBase color;
			switch (context.ReaderLocalName)
			{
				case "srgbClr":
					color = new SRgbColor();
					break;
				case "scrgbClr":
					color = new ScRgbColor();
					break;
				case "prstClr":
					color = new PresetColor();
					break;
				case "sysClr":
					color = new SystemColor();
					break;
				case "schemeClr":
					color = new ThemeColor();
					break;
				default:
					return null;
			}
			color.ReadXmlCore(context);
			return color;
		}

		/// <summary>
		/// Reads the colour inside the named wrapper element, or null when the wrapper is absent.
		/// </summary>
		internal static ColorBase ReadOptionalColorAs(string name, ReadContext context)
		{
			if (context.ReaderLocalName != name)
			{
				return null;
			}
			using (ReadContext c = context.Read(name))
			{
				return ReadColor(c);
			}
		}
	}
}
