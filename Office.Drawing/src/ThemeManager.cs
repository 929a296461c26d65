using System.Collections.Generic;
using System.IO.Packaging;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The main part of a theme package (themeManager). The element itself is empty; each theme
	/// is a part of its own that this part relates to.
	/// </summary>
	public class ThemeManager : IOfficeXmlSerializable
	{
		List<Theme> themes = new List<Theme>();

		public List<Theme> Themes
		{
			get { return themes; }
			set { themes = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (context.Read("themeManager"))
			{
			}
			themes = new List<Theme>();
			foreach (PackageRelationship relationship in context.Part.GetRelationshipsByType(DrawingConstants.ThemeRelationshipType))
			{
				using (RelatedReadContext themeContext = context.OpenRelatedContext(relationship, DrawingConstants.DrawingNamespaceUri))
				{
					themes.Add(themeContext.ReadElement<Theme>());
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (context.Write("themeManager"))
			{
			}
			foreach (Theme theme in themes)
			{
				using (RelatedWriteContext themeContext = context.CreateRelatedContext(DrawingConstants.DrawingNamespace,
				                                                                     context.GetAvailableUri("theme/theme{0}.xml"),
				                                                                     DrawingConstants.ThemeRelationshipType,
				                                                                     DrawingConstants.ThemeContentType))
				{
					themeContext.WriteElement(theme);
				}
			}
		}
	}
}
