/*
 * Lets XAML bind an HTML string to a WebBrowser through the attached Html property, and renders
 * XML to HTML with an XSLT stylesheet given as text. Whenever the property changes, its callback
 * navigates the browser to the new string. Render compiles the stylesheet and transforms the XML,
 * also passing it as the string parameter xmlinput. It returns the written output, or the
 * exception message if any step fails.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Xml.Xsl;

namespace WPFComponents.TextViewer
{
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached
            ("Html", typeof(String), typeof(BrowserBehavior),
             new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static String GetHtml(WebBrowser d)
        {
            return (String)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, String value)
        {
            d.SetValue(HtmlProperty, value);
        }

        /// <summary>
        /// Runs on each change of the attached value; objects that are not a WebBrowser are
        /// ignored.
        /// </summary>
        static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = dependencyObject as WebBrowser;

            if (webBrowser != null)
            {
                // A null or non-string value is replaced by a single non-breaking space, so the
                // browser still navigates to an almost empty page.
                webBrowser.NavigateToString(e.NewValue as String ?? "&nbsp;");
            }
        }
    }

    static class RenderXmlToHtml
    {
        /// <summary>
        /// Takes the Xml and the XSLT and render HTML.
        /// </summary>
        /// <param name="xmlToRender">Xmls the report to render.</param>
        /// <param name="xsltDocument">The XSLT document.</param>
        /// <returns>Rendered HTML</returns>
        internal static String Render(XmlDocument xmlToRender, String xsltDocument)
        {
            XslCompiledTransform xslCompiledTransform = null;
            XmlReader xmlReader = null;
            StringReader stringReader = null;
            StringBuilder stringBuilder = null;
            XmlWriter xmlWriter = null;
            XsltSettings xsltSettings = null;

            try
            {
                xslCompiledTransform = new XslCompiledTransform(true);
                stringReader = new StringReader(xsltDocument);
                xmlReader = XmlReader.Create(stringReader);
                // Enables the XSLT document() function and embedded script blocks; the
                // XmlUrlResolver resolves the URIs they use.
                xsltSettings = new XsltSettings(true, true);
                xslCompiledTransform.Load(xmlReader, xsltSettings, new XmlUrlResolver());

                stringBuilder = new StringBuilder();
                xmlWriter = XmlWriter.Create(stringBuilder);

                XsltArgumentList xsltArgumentList = new XsltArgumentList();
                xsltArgumentList.AddParam("xmlinput", String.Empty, xmlToRender.OuterXml);
                xslCompiledTransform.Transform(xmlToRender, xsltArgumentList, xmlWriter);

                return stringBuilder.ToString();
            }
            catch (Exception exc)
            {
                // Errors are not thrown: the message text is returned in place of HTML, so callers
                // get a string either way.
                return exc.Message;
            }
            finally
            {
                xslCompiledTransform = null;
                xmlReader = null;
                stringReader = null;
                stringBuilder = null;
                xmlWriter = null;
                xsltSettings = null;
            }
        }
    }
}
