/*
 * Renders StringFormat as text with UI elements placed where its numbered placeholders appear,
 * taking those elements from the Arguments content collection. The inlines are built by
 * SetInlines, which runs once at EndInit and again whenever StringFormat changes after
 * initialization. Each rebuild detaches the elements from their previous containers and clears the
 * inlines. It then splits the formatted text at the placeholder positions and interleaves Runs
 * with new InlineUIContainers, whose IsEnabled is bound to this control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;

namespace LorroTix.UI.Controls
{
	[ContentProperty(nameof(Arguments))]
	public class StringFormatTextBlockWithUIElements : TextBlock
	{
		private FreezableCollection<UIElement> _arguments;

		public static readonly DependencyProperty StringFormatProperty;

		static StringFormatTextBlockWithUIElements()
		{
			StringFormatProperty = DependencyProperty.Register(
				nameof(StringFormat),
				typeof(string),
				typeof(StringFormatTextBlockWithUIElements),
				new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnStringFormatChanged));

			// Wrapping is on by default for this type only.
			TextWrappingProperty.OverrideMetadata(
				typeof(StringFormatTextBlockWithUIElements),
				new FrameworkPropertyMetadata(TextWrapping.Wrap));

			IsEnabledProperty.AddOwner(typeof(StringFormatTextBlockWithUIElements));
		}

		public StringFormatTextBlockWithUIElements()
		{
		}

		public string StringFormat
		{
			get => (string)GetValue(StringFormatProperty);
			set => SetValue(StringFormatProperty, value);
		}

		public IList Arguments
		{
			get
			{
				if (_arguments == null)
					_arguments = new FreezableCollection<UIElement>();

				// During initialization, XAML content is added to the live collection. Afterwards
				// a read-only wrapper is returned, so the element set is fixed once the inlines
				// exist.
				return IsInitialized ? new System.Collections.ObjectModel.ReadOnlyCollection<UIElement>(_arguments) : _arguments;
			}
		}

		private static void OnStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = (StringFormatTextBlockWithUIElements)d;

			// Changes made during initialization are left to EndInit, which builds the inlines
			// once.
			if (!c.IsInitialized)
				return;

			c.SetInlines();
		}

		public override void EndInit()
		{
			base.EndInit();
			SetInlines();
		}

		private void SetInlines()
		{
			try
			{
				var inlines = Inlines;

				foreach (var argument in Arguments)
				{
					// An element can have only one parent, so it is removed from its old container
					// before it goes into a new one below.
					if (argument is FrameworkElement f
						&& f.Parent is InlineUIContainer c)
						c.Child = null;
				}

				inlines.Clear();

				for (var i = VisualChildrenCount - 1; i >= 0; i--)
					RemoveLogicalChild(GetVisualChild(i));

				if (string.IsNullOrEmpty(StringFormat))
					return;

				// Each argument is formatted as its own placeholder text, so "Click {1} or {0}"
				// stays unchanged while escaped braces collapse. A placeholder index of
				// Arguments.Count or more throws FormatException.
				var stringFormat = string.Format(StringFormat, CreateStringFormatArgumentPresentations(Arguments.Count).ToArray());

				// Keyed by text position, so Values come out in order of appearance; IndexOf finds
				// only the first occurrence of each placeholder.
				var tokensFound = new SortedList<int, int>(Arguments.Count);

				for (var i = 0; i < Arguments.Count; i++)
				{
					var indexOf = stringFormat.IndexOf("{" + i + "}");

					if (indexOf > -1)
						tokensFound.Add(indexOf, i); // sortedlist is now automatically sorting the added items
				}

				// Maps the n-th gap between text pieces to an argument index; for "Click {1} or
				// {0}", gap 0 maps to argument 1 and gap 1 maps to argument 0.
				var arguments = new Dictionary<int, int>(tokensFound.Count);

				var position = 0;

				foreach (var value in tokensFound.Values)
				{
					arguments.Add(position, value);
					position++;
				}

				// Every placeholder becomes char.MaxValue, which serves as the split marker;
				// "Click {1} or {0}" splits into "Click ", " or " and "".
				stringFormat = string.Format(stringFormat, Enumerable.Repeat(char.MaxValue.ToString(), Arguments.Count).ToArray());

				var tokens = stringFormat.Split(char.MaxValue);

				// For n tokens this makes 2n-1 steps. Even steps emit token i/2 as a Run, and odd
				// steps emit the element for gap i/2.
				for (var i = 0; i < tokens.Length * 2 - 1; i++)
				{
					if (i % 2 == 0) // even
					{
						inlines.Add(new Run(tokens[i / 2])
						{
							BaselineAlignment = BaselineAlignment.Center,
						});
					}
					else // uneven
					{
						// Gaps beyond the number of distinct placeholders found have no mapped
						// argument and are left empty.
						if (!arguments.ContainsKey(i / 2))
							continue;

						var argument = _arguments[arguments[i / 2]];

						{
							var inlineElement = new InlineUIContainer(argument)
							{
								BaselineAlignment = BaselineAlignment.Center,
								IsEnabled = true
							};

							inlines.Add(inlineElement);
						}
					}
				}

				foreach (var inline in inlines)
				{
					if (inline is InlineUIContainer element)
					{
						// Binding each container's IsEnabled to this control makes the embedded
						// elements follow its enabled state.
						var binding = new Binding
						{
							Source = this,
							Path = new PropertyPath(IsEnabledProperty)
						};

						BindingOperations.SetBinding(element, IsEnabledProperty, binding);
					}
				}
			}
			catch
			{
				// exceptions are ignored in design mode and before the application is running
				if (!DesignerProperties.GetIsInDesignMode(this) && Application.Current != null)
					throw;
			}
		}

		/// <summary>
		/// Yields "{0}", "{1}" and so on, up to count-1.
		/// </summary>
		private static IEnumerable<string> CreateStringFormatArgumentPresentations(int count)
		{
			for (var i = 0; i < count; i++)
				yield return "{" + i + "}";
		}
	}
}
