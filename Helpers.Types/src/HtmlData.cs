/*
 * Wraps HTML text, notifying listeners when it changes and comparing instances by that text.
 * BodyContent parses the text as XML again on every read, so it works only for well-formed markup.
 * It copies the BODY element's child elements into a new div.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;

using System.Runtime.CompilerServices;

namespace Helpers.Types
{
    [TypeConverter(typeof(HtmlDataTypeConverter))]
    public class HtmlData : INotifyPropertyChanged, IEquatable<HtmlData>
    {
        private string _html;
        public string Html
        {
            get
            {
                return _html;
            }
            set
            {
                if (_html == value)
                    return;
                _html = value;
                OnPropertyChanged("Html");
            }
        }

        #region IEquatable<HtmlData> Members

        public bool Equals(HtmlData other)
        {
            if (other == null)
                return false;
            // Compares the Html strings directly, so two instances whose Html is null count as
            // equal.
            return this.ToString() == other.ToString();
        }

        #endregion

        public override string ToString()
        {
            return Html;
        }

        /// <summary>
        /// 解析Html的Body中的内容.
        /// </summary>
        public XElement BodyContent
        {
            get
            {
                try
                {
                    XElement xele = XElement.Parse(Html);
                    // The lookup is case-sensitive and checks only direct children of the root, so
                    // a lowercase body or a nested BODY is not found.
                    XElement body = xele.Element("BODY");
                    if (body == null)
                    {
                        return new XElement("div");
                    }
                    else
                    {
                        // Only child elements are copied, so text sitting directly under BODY is
                        // dropped.
                        return new XElement("div", body.Elements());
                    }
                }
                catch (Exception)
                {

                    // Any parse failure, including a null Html, returns null here instead of
                    // throwing.
                    return null;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
