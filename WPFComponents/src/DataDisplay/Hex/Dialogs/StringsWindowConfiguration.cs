/*
 * Defines three preset configurations for a strings search window. Each preset pairs a set of
 * boolean flags with a StringSearchParameters object that holds the search limits, and with a
 * default text type. The presets are public static fields, so every caller that reads one gets the
 * same shared instance, and a property changed on it is seen by every later reader. Flags that a
 * preset's initializer does not name keep the bool default of false.
 */
using WPFComponents.DataDisplay.Hex.Search.String;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    public class StringsWindowConfiguration
    {
        /// <summary>
        /// Internal, so only code in this assembly can read or replace the search values; each
        /// preset fills it in, but an instance built with new leaves it null.
        /// </summary>
        internal StringSearchParameters StringSearchParameters { get; set; }
            
        public bool TextOptionsUI { get; set; }
        public bool LetterOnly { get; set; }
        public bool NumbersOnly { get; set; }
        public bool TextBoth { get; set; }
        public bool AllowSymbols { get; set; }
        public bool UniqueResultsOnly { get; set; }

        public bool LowMatchResults { get; set; }
        public bool MinimalLength { get; set; }
        public bool MaximalLength { get; set; }

        public bool TypeOptionsUI { get; set; }
        public bool ASCII { get; set; }
        public bool Unicode { get; set; }
        public bool SevenBIT { get; set; }
        public bool SevenBITReversed { get; set; }

        public bool AdvancedUI { get; set; }
        public bool IsCollapsed { get; set; }
        public bool MaxNumberOfUpperLower { get; set; }
        public bool MaxNumberOfLetterDigitSymbol { get; set; }
        public bool MinimumWords { get; set; }
        public bool SpaceRequiered { get; set; }
        public bool MaxAppearence { get; set; }
        public bool ContainWords { get; set; }
        
        /// <summary>
        /// Internal as well; a preset that does not set it keeps the enum's default value, as
        /// PatternConfiguration does.
        /// </summary>
        internal TextTypes DefaultTextType { get; set; }

        /// <summary>
        /// Combines two TextTypes flags with a bitwise OR, so the default text type covers both
        /// seven-bit variants at once. Its search values are identical to PatternConfiguration's:
        /// lengths 11 to 9999 and at most 2 improbable characters. Its flags also match, except
        /// that ASCII, Unicode and MaximalLength are false here and SevenBITReversed is true.
        /// </summary>
        public static StringsWindowConfiguration SevenBitConfiguration = new StringsWindowConfiguration
            {
                DefaultTextType = TextTypes.SevenBit | TextTypes.SevenBitReversed,
                AdvancedUI = true,
                TextOptionsUI = true,
                TypeOptionsUI = true,
                AllowSymbols = true,
                ASCII = false,
                Unicode = false,
                ContainWords = true,
                IsCollapsed = true,
                LetterOnly = true,
                LowMatchResults = true,
                MaxAppearence = true,
                MaximalLength = false,
                MaxNumberOfLetterDigitSymbol = true,
                MinimalLength = true,
                MaxNumberOfUpperLower = true,
                MinimumWords = true,
                NumbersOnly = true,
                SevenBIT= true,
                SevenBITReversed = true,
                SpaceRequiered = true,
                TextBoth = true,
                UniqueResultsOnly = true,
                StringSearchParameters = new StringSearchParameters
					{
						AllowSymbols = true,
						MinLength = 11,
						MaxLength = 9999,
						MaxNumberLetterCharChange = 2,
						MaxUpperLowerChange = 2,
						MaxCharsPerSpace = 10,
						MinWords = 1,
						ShowLowMatchResults = false,
						ImpropableCharsList = "<>|\\/][{}+-=-*&^%$#@_()\':;",
						MaxImpropableChars = 2,
                        TextOptions = Search.String.TextOptions.Both,
                        BackgroundColor = System.Drawing.Color.Aqua,
                        TextColor = System.Drawing.Color.Black,
                        Unique = false
                    }
                    
            };

        /// <summary>
        /// Sets MinLength and MaxLength both to 4, so the allowed length is the single value 4.
        /// Symbols are off, up to 4 improbable characters are accepted, TextOptions is Numbers and
        /// Unique is true. AdvancedUI and TypeOptionsUI are false, and flags it never names, such
        /// as AllowSymbols, ContainWords and IsCollapsed, stay false.
        /// </summary>
        public static StringsWindowConfiguration CodeConfiguration = new StringsWindowConfiguration
            {
                DefaultTextType = TextTypes.Ascii,
                AdvancedUI = false,
                TextOptionsUI = true,
                TypeOptionsUI = false,
                ASCII = false,
                Unicode = false,
                LetterOnly = true,
                LowMatchResults = false,
                MaximalLength = true,
                MinimalLength = true,
                NumbersOnly = true,
                SevenBIT= false,
                TextBoth = true,
                UniqueResultsOnly = true,
                StringSearchParameters = new StringSearchParameters
                {
                    AllowSymbols = false,
                    MinLength = 4,
                    MaxLength =4,
                    MaxNumberLetterCharChange = 2,
                    MaxUpperLowerChange = 2,
                    MaxCharsPerSpace = 10,
                    MinWords = 1,
                    ShowLowMatchResults = false,
                    ImpropableCharsList = "<>|\\/][{}+-=-*&^%$#@_()\':;",
                    MaxImpropableChars = 4,
                    TextOptions = Search.String.TextOptions.Numbers,
                    BackgroundColor = System.Drawing.Color.Indigo,
                    TextColor = System.Drawing.Color.White,
                    Unique = true
                }
            };

        /// <summary>
        /// Leaves DefaultTextType at its default and SevenBITReversed at false, while ASCII and
        /// Unicode are both true.
        /// </summary>
        public static StringsWindowConfiguration PatternConfiguration =  new StringsWindowConfiguration
            {
                AdvancedUI = true,
                TextOptionsUI = true,
                TypeOptionsUI = true,
                AllowSymbols = true,
                ASCII = true,
                Unicode = true,
                ContainWords = true,
                IsCollapsed = true,
                LetterOnly = true,
                LowMatchResults = true,
                MaxAppearence = true,
                MaximalLength = true,
                MaxNumberOfLetterDigitSymbol = true,
                MinimalLength = true,
                MaxNumberOfUpperLower = true,
                MinimumWords = true,
                NumbersOnly = true,
                SevenBIT= true,
                SpaceRequiered = true,
                TextBoth = true,
                UniqueResultsOnly = true,
                StringSearchParameters = new StringSearchParameters
                {
                    AllowSymbols = true,
                    MinLength = 11,
                    MaxLength = 9999,
                    MaxNumberLetterCharChange = 2,
                    MaxUpperLowerChange = 2,
                    MaxCharsPerSpace = 10,
                    MinWords = 1,
                    ShowLowMatchResults = false,
                    ImpropableCharsList = "<>|\\/][{}+-=-*&^%$#@_()\':;",
                    MaxImpropableChars = 2,
                    TextOptions = Search.String.TextOptions.Both,
                    BackgroundColor = System.Drawing.Color.Aqua,
                    TextColor = System.Drawing.Color.Black,
                    Unique = false
                }
            };  
    }
}
