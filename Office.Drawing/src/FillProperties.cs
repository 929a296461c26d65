using System;
using System.Windows.Media;
using System.ComponentModel;

using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Base class for the different fill properties classes. Implements the INotifyPropertyChanged
	/// interface so that listeners can be told when a fill property has changed.
	/// </summary>
	public abstract class FillProperties : IOfficeXmlSerializable, INotifyPropertyChanged
	{
		internal abstract void ReadXmlCore(ReadContext context);
		internal abstract void WriteXmlCore(WriteContext context);
		internal abstract Brush ToBrush(ColorScheme colorScheme);

		/// <summary>
		/// Explicit implementations keep ReadXml and WriteXml off the public surface and route the
		/// serializer to the subclass overrides.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			this.ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			this.WriteXmlCore(context);
		}
		

		/// <summary>
		/// Reads shape or parent shape fill properties from an OpenXML (DrawingML) document. 
		/// </summary>
		/// <param name="c">The ReadContext which manages access to the XmlReader. The reader must be positioned at a fill properties element.</param>
		/// <returns>An instance of a FillProperties subclass or null if an unknown element is read.</returns>
		public static FillProperties ReadFillProperties(ReadContext c)
		{
			switch (c.ReaderLocalName)
			{
				// Solid fill effect
				case "solidFill":
					// Each case builds the matching subclass and lets it read its own content from
					// the current element.
					SolidColorFillProperties solidFillProps = new SolidColorFillProperties();
					solidFillProps.ReadXmlCore(c);
					return solidFillProps;
				// Gradient fill effect
				case "gradFill":
					GradientFillProperties gradientFillProps = new GradientFillProperties();
					gradientFillProps.ReadXmlCore(c);
					return gradientFillProps;
				case "noFill":
					NoFillProperties noFillProperties = new NoFillProperties();
					noFillProperties.ReadXmlCore(c);
					return noFillProperties;
				case "blipFill":
					BlipFillProperties blipFillProperties = new BlipFillProperties();
					blipFillProperties.ReadXmlCore(c);
					return blipFillProperties;
				case "pattFill":
					PatternFillProperties patternFillProperties = new PatternFillProperties();
					patternFillProperties.ReadXmlCore(c);
					return patternFillProperties;
				case "grpFill":
					GroupFillProperties groupFillProperties = new GroupFillProperties();
					groupFillProperties.ReadXmlCore(c);
					return groupFillProperties;
                // Any other element name yields null, so callers must check the result.
                default:
                    return null;
			}
		}

		#region INotifyPropertyChanged Members

		private PropertyChangedEventHandler _propertyChangedHandler;

		/// <summary>
		/// Occurs when the value of the whole or specific fill properties changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				var oldHandler = _propertyChangedHandler;
				PropertyChangedEventHandler comparandHandler;
				do
				{
					comparandHandler = oldHandler;
					var newHandler = (PropertyChangedEventHandler)Delegate.Combine(comparandHandler, value);
					// Swaps in the combined delegate only if no other thread changed the field
					// since it was read; otherwise the loop retries with the newer value, so
					// concurrent subscriptions are never lost.
					oldHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChangedHandler,
					                                                          newHandler,
					                                                          comparandHandler);
				}
				while (oldHandler != comparandHandler);
			}
			remove
			{
				var oldHandler = _propertyChangedHandler;
				PropertyChangedEventHandler comparandHandler;
				do
				{
					comparandHandler = oldHandler;
					// Same lock-free retry as in add; removing a handler that was never subscribed
					// leaves the list unchanged.
					var newHandler = (PropertyChangedEventHandler)Delegate.Remove(comparandHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChangedHandler,
					                                                          newHandler,
					                                                          comparandHandler);
				}
				while (oldHandler != comparandHandler);
			}
		}

		internal void NotifyPropertyChanged(string propertyName)
		{
			// Copy to a local so that a handler removed on another thread between the null check
			// and the call cannot leave a null delegate to invoke.
			var eh = _propertyChangedHandler;
			if (eh != null)
			{
				eh(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
