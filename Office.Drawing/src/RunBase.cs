/*
 * Abstract base for text runs: the explicit serializer methods forward to internal abstract core
 * methods, and subclasses expose a WPF Inline. FromInline converts a WPF Run or LineBreak into a
 * run object of this hierarchy.
 */
using System;
using System.Windows.Documents;
using System.Windows;
using Office.Core.Serialization;

namespace Office.Drawing
{
	public abstract class RunBase : IOfficeXmlSerializable
	{
		#region Fields
		#endregion

		#region Properties
		internal abstract Inline Inline { get; }
		#endregion

		#region Methods
		#endregion

		#region operators
		#endregion operators

		#region IOfficeXmlSerializable Members
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		#region Abstract methods
		internal abstract void ReadXmlCore(ReadContext context);
		internal abstract void WriteXmlCore(WriteContext context);
		#endregion
		#endregion

		#region Protected methods
		internal static RunBase FromInline(Inline inline)
		{
			if (inline is Run)
			{
				Run run = (Run)inline;
				// Only properties set locally on the Run are enumerated, so values that come from
				// parents or styles are not copied.
				LocalValueEnumerator lve = run.GetLocalValueEnumerator();

				RegularTextRun text = new RegularTextRun(run.Text);
				while (lve.MoveNext())
				{
					LocalValueEntry lv = lve.Current;
					if (lv.Property == Run.FontWeightProperty)
					{
						// Only an exact Bold weight counts, so SemiBold or Black sets Bold to
						// false.
						text.EnsureTextCharacterProperties().Bold = run.FontWeight == FontWeights.Bold;
					}
					if (lv.Property == Run.FontStyleProperty)
					{
						text.EnsureTextCharacterProperties().Italic = run.FontStyle == FontStyles.Italic;
					}
					if (lv.Property == Run.FontSizeProperty)
					{
						text.EnsureTextCharacterProperties().FontSize = run.FontSize;
					}
					if (lv.Property == Run.FontFamilyProperty)
					{
						text.EnsureTextCharacterProperties().Latin = run.FontFamily;
					}
					if (lv.Property == Run.TextDecorationsProperty)
					{
						TextDecorationCollection textDecorations = run.TextDecorations;
						// Each decoration in the collection sets a Single underline, whatever its
						// kind. An empty collection leaves Underline untouched.
						foreach (TextDecoration a in textDecorations)
						{
							text.EnsureTextCharacterProperties().Underline = TextUnderlineType.Single;
						}
					}
				}

				return text;
			}
			else if (inline is LineBreak)
			{
				return new TextLineBreak();
			}

			// Any other inline type returns null.
			return null;
		}
		#endregion
	}
}
