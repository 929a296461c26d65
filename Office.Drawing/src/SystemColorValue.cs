using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The system colours a sysClr element can name.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.10.58</para>
	public enum SystemColorValue
	{
		[XmlEnum("scrollBar")]
		ScrollBar,
		[XmlEnum("background")]
		Background,
		[XmlEnum("activeCaption")]
		ActiveCaption,
		[XmlEnum("inactiveCaption")]
		InactiveCaption,
		[XmlEnum("menu")]
		Menu,
		[XmlEnum("window")]
		Window,
		[XmlEnum("windowFrame")]
		WindowFrame,
		[XmlEnum("menuText")]
		MenuText,
		[XmlEnum("windowText")]
		WindowText,
		[XmlEnum("captionText")]
		CaptionText,
		[XmlEnum("activeBorder")]
		ActiveBorder,
		[XmlEnum("inactiveBorder")]
		InactiveBorder,
		[XmlEnum("appWorkspace")]
		AppWorkspace,
		[XmlEnum("highlight")]
		Highlight,
		[XmlEnum("highlightText")]
		HighlightText,
		[XmlEnum("btnFace")]
		ButtonFace,
		[XmlEnum("btnShadow")]
		ButtonShadow,
		[XmlEnum("grayText")]
		GrayText,
		[XmlEnum("btnText")]
		ButtonText,
		[XmlEnum("inactiveCaptionText")]
		InactiveCaptionText,
		[XmlEnum("btnHighlight")]
		ButtonHighlight,
		[XmlEnum("3dDkShadow")]
		DarkShadow3D,
		[XmlEnum("3dLight")]
		Light3D,
		[XmlEnum("infoText")]
		InfoText,
		[XmlEnum("infoBk")]
		InfoBk,
		[XmlEnum("hotLight")]
		HotLight,
		[XmlEnum("gradientActiveCaption")]
		GradientActiveCaption,
		[XmlEnum("gradientInactiveCaption")]
		GradientInactiveCaption,
		[XmlEnum("menuHighlight")]
		MenuHighlight,
		[XmlEnum("menuBar")]
		MenuBar
	}
}
