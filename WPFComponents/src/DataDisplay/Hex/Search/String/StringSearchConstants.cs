using System;

namespace WPFComponents.DataDisplay.Hex.Search.String
{
	/// <summary>
	/// Options which type of text can be searched.
	/// </summary>
	[Flags]
	internal enum TextOptions
	{
		Letters = 0x01,
		Numbers = 0x02,
		/// <summary>
		/// Equals Letters | Numbers, so it tests true for either flag.
		/// </summary>
		Both = 3
	}

	/// <summary>
	/// Type of text - encoding.
	/// </summary>
	[Flags]
	internal enum TextTypes
	{
		None = 0x0,
		Ascii = 0x01,
		Unicode = 0x02,
		SevenBit = 0x04,
		SevenBitReversed = 0x08,
		/// <summary>
		/// All encoding flags set; None (0) means no encoding is chosen.
		/// </summary>
		TextEither = Ascii | Unicode | SevenBit | SevenBitReversed
	}

	/// <summary>
	/// Possible types of character
	/// </summary>
	internal enum CharTypes
	{
		None,
		Letter,
		Digit,
		Punctuation
	}

	/// <summary>
	/// Likelihood that text is decoded in right way.
	/// </summary>
	internal enum StringLikelihood
	{
		/// <summary>
		/// Ordered from least to most likely, so values can be compared for ranking.
		/// </summary>
		None,
		VeryLow,
		Low,
		Medium,
		High,
		VeryHigh,
		Absolute
	}
}
