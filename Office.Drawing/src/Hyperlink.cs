using System;
using System.IO.Packaging;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A hyperlink on a drawing object or a text run (hlinkClick, hlinkHover, hlinkMouseOver).
	/// The r:id attribute names a hyperlink relationship of the part; its target is kept, and
	/// writing makes a new relationship to it. An empty id stands for an action without a
	/// target, such as a jump inside the document.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.3.5</para>
	public class Hyperlink : IOfficeXmlSerializableAs
	{
		/// <summary>
		/// The target of the link, or null for none.
		/// </summary>
		public string Target { get; set; }

		public bool IsExternal { get; set; }

		/// <summary>
		/// True for an r:id that is present but empty.
		/// </summary>
		bool emptyId;

		public string InvalidUrl { get; set; }

		public string Action { get; set; }

		public string TargetFrame { get; set; }

		public string Tooltip { get; set; }

		bool history = true;

		public bool History
		{
			get { return history; }
			set { history = value; }
		}

		public bool HighlightClick { get; set; }

		public bool EndSound { get; set; }

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext c = context.Read(name))
			{
				string id = c.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
				emptyId = id == string.Empty;
				if (!string.IsNullOrEmpty(id))
				{
					PackageRelationship relationship = c.Part.GetRelationship(id);
					Target = relationship.TargetUri.OriginalString;
					IsExternal = relationship.TargetMode == TargetMode.External;
				}
				InvalidUrl = c.GetOptionalString("invalidUrl");
				Action = c.GetOptionalString("action");
				TargetFrame = c.GetOptionalString("tgtFrame");
				Tooltip = c.GetOptionalString("tooltip");
				History = c.GetOptionalBoolean("history", true);
				HighlightClick = c.GetOptionalBoolean("highlightClick", false);
				EndSound = c.GetOptionalBoolean("endSnd", false);
				c.WarnIf("snd", "extLst");
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				if (Target != null)
				{
					PackageRelationship relationship = IsExternal
						? c.CreateExternalRelationship(Target, OfficeConstants.HyperlinkRelationshipType)
						: c.Part.CreateRelationship(new Uri(Target, UriKind.Relative), TargetMode.Internal, OfficeConstants.HyperlinkRelationshipType);
					c.SetString(OfficeConstants.RelationshipNamespace + "id", relationship.Id);
				}
				else if (emptyId)
				{
					c.SetString(OfficeConstants.RelationshipNamespace + "id", string.Empty);
				}
				c.SetOptionalString("invalidUrl", InvalidUrl);
				c.SetOptionalString("action", Action);
				c.SetOptionalString("tgtFrame", TargetFrame);
				c.SetOptionalString("tooltip", Tooltip);
				c.SetOptionalBoolean("history", History, true);
				c.SetOptionalBoolean("highlightClick", HighlightClick, false);
				c.SetOptionalBoolean("endSnd", EndSound, false);
			}
		}
	}
}
