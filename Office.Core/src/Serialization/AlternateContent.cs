/*
 * Reads a markup-compatibility AlternateContent element. Each leading Choice child is read with
 * one callback and kept together with its Requires attribute, and then an optional Fallback child
 * is read with another callback. Item returns the first Choice that has no Requires attribute and
 * holds a T; otherwise it returns the Fallback's item, so a Fallback must have been read when no
 * Choice qualifies. ExtensionAttribute is a separate holder for an attribute's name, prefix, value
 * and namespace URI.
 */
using System;
using System.Collections.Generic;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Core.Serialization
{
	public class ExtensionAttribute
	{
		private string _name;

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Prefix { get; set; }

		public string Value { get; set; }

		public string NamespaceUri { get; set; }

		public XmlNamespace Namespace
		{
			// Builds a new XmlNamespace from Prefix and NamespaceUri on every read.
			get { return new XmlNamespace(Prefix, NamespaceUri, false); }
		}
	}

	internal class AlternateContent
	{
		internal const string xmlName = "AlternateContent";
	}

	internal class AlternateContent<T> : AlternateContent where T : IOfficeXmlSerializable, new()
	{
		/// <summary>
		/// Choices are typed to the interface rather than to T, so a Choice may hold an
		/// ExtensionElement or any other serializable item.
		/// </summary>
		private readonly List<Choice<IOfficeXmlSerializable>> _choices = new List<Choice<IOfficeXmlSerializable>>();
		private Fallback<T> _fallback;

		public T Item
		{
			get
			{
				foreach (Choice<IOfficeXmlSerializable> c in _choices)
				{
					if (c.Requires == null && c.Item is T)
					{
						return (T)c.Item;
					}
				}
				return _fallback.Item;
			}
		}

		public void Read(ReadContext context, Func<ReadContext, IOfficeXmlSerializable> action, Func<ReadContext,
		                                                                                    T> fallbackAction)
		{
			string localName = context.ReaderLocalName;
			string namespaceUri = context.NamespaceUri;
			using (ReadContext child = context.ReadFromAlternateContent(OfficeConstants.markupCompatibility + xmlName))
			{
				// The loop depends on each Choice read moving the reader past that element.
				while (child.ReaderLocalName == "Choice")
				{
					var choice = new Choice<IOfficeXmlSerializable>();
					choice.Read(child, action);
					_choices.Add(choice);
				}
				if (child.ReaderLocalName == "Fallback")
				{
					_fallback = new Fallback<T>();
					_fallback.Read(child, fallbackAction);
				}
			}
		}

		public void ReadOptional(string name, ReadContext context)
		{
			Read(context, c =>
			                            {
			                            	// Content with the expected namespace and name is read
			                            	// as an optional T; anything else is read as an
			                            	// ExtensionElement.
			                            	if (c._reader.NamespaceURI == c.NamespaceUri && c.ReaderLocalName == name)
			                            	{
			                            		return c.ReadOptionalElement<T>(name);
			                            	}
			                            	return c.ReadElement<ExtensionElement>();
			                            }, c => c.ReadOptionalElement<T>(name));
		}
	}

	internal class AlternateContentInner<T>
	{
		public T Item { get; protected set; }
	}

	internal class Fallback<T> : AlternateContentInner<T>
	{
		public void Read(ReadContext context, Func<ReadContext, T> action)
		{
			using (ReadContext child = context.Read("Fallback"))
			{
				child.PassAttributes();
				Item = action(child);
			}
		}
	}

	internal class Choice<T> : AlternateContentInner<T>
	{
		public void Read(ReadContext context, Func<ReadContext, T> action)
		{
			using (ReadContext child = context.Read("Choice"))
			{
				Requires = child.GetOptionalString("Requires");
				child.PassAttributes();
				Item = action(child);
			}
		}

		public string Requires { get; private set; }
	}
}
