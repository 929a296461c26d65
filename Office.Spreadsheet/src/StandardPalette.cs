/*
 * Maps numeric palette indexes to WPF colors and back. GetTextColor and GetColor read the fixed
 * StandardColors table, and GetColorIndex searches an inverse dictionary that is filled from the
 * same table on its first call. Because the table repeats colors, the inverse lookup returns only
 * one index per distinct color.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Office.Spreadsheet
{
	internal static class StandardPalette
	{
		public static Color GetTextColor( int index )
		{
			// Index 32767 is handled here, before the table lookup, and gives black; any other
			// index goes through GetColor.
			if( index == 32767 )
				return Colors.Black;

			return GetColor( index );
		}

		public static Color GetColor( int index )
		{
			// The table has 86 entries, indexes 0 to 85; any higher index, such as 86, gives white
			// instead of failing.
			if( index < StandardColors.Length )
				return StandardColors[index];

			return Colors.White;
		}

		public static bool GetColorIndex( Color color, out int index )
		{
			// Builds the inverse table on first use, so callers need no separate initialization
			// step.
			ensureBackTable();

			// Returns false with index 0 when the color is not in the palette.
			return backTable.TryGetValue( color, out index );
		}

		private static void ensureBackTable()
		{
			// A non-empty table means it was already built; the table is static and shared by all
			// callers.
			if( backTable.Count > 0 )
				return;

			for( int i = 0; i < StandardColors.Length; i++ )
			{
				// Assigning through the indexer lets later duplicates overwrite earlier ones, so
				// each color maps to its highest index: black to 81, white to 85, and the color at
				// both 27 and 41 to 41.
				backTable[StandardColors[i]] = i;
			}
		}

		// Cache inverse palette for faster lookups

		private static readonly Dictionary<Color, int> backTable = new Dictionary<Color, int>();

		/// <summary>
		/// Entries are looked up by position, so inserting or reordering entries changes the color
		/// of existing indexes and the index GetColorIndex returns for repeated colors.
		/// </summary>
		private static readonly Color[] StandardColors =
			new Color[]
			{
				Colors.Black,							//	0
				Colors.White,                           //  1
				Colors.Red,								//	2
				Colors.Lime,							//	3
				Colors.Blue,							//	4
				Colors.Yellow,							//	5
				Colors.Fuchsia,							//	6
				Colors.Aqua,							//	7
				Colors.Black,							//	8
				Colors.White,							//	9
				Colors.Red,								//	10
				Colors.Lime,							//	11
				Colors.Blue,							//	12
				Colors.Yellow,							//	13
				Colors.Fuchsia,							//	14
				Colors.Aqua,							//	15
				Colors.Maroon,							//	16
				Colors.Green,							//	17
				Colors.Navy,							//	18
				Colors.Olive,							//	19
				Colors.Purple,							//	20
				Colors.Teal,							//	21
				Colors.Silver,							//	22
				Colors.Gray,							//	23
				Color.FromArgb( 255, 153, 153, 255 ),	//	24
				Color.FromArgb( 255, 153, 51, 102 ),	//	25
				Color.FromArgb( 255, 255, 255, 204 ),	//	26
				Color.FromArgb( 255, 204, 255, 255 ),	//	27
				Color.FromArgb( 255, 102, 0, 102 ),		//	28
				Color.FromArgb( 255, 255, 128, 128 ),	//	29
				Color.FromArgb( 255, 0, 102, 204 ),		//	30
				Color.FromArgb( 255, 204, 204, 255 ),	//	31
				Colors.Navy,							//	32
				Colors.Fuchsia,							//	33
				Colors.Yellow,							//	34
				Colors.Aqua,							//	35
				Colors.Purple,							//	36
				Colors.Maroon,							//	37
				Colors.Teal,							//	38
				Colors.Blue,							//	39
				Color.FromArgb( 255, 0, 204, 255 ),		//	40
				Color.FromArgb( 255, 204, 255, 255 ),	//	41
				Color.FromArgb( 255, 204, 255, 204 ),	//	42
				Color.FromArgb( 255, 255, 255, 153 ),	//	43
				Color.FromArgb( 255, 153, 204, 255 ),	//	44
				Color.FromArgb( 255, 255, 153, 204 ),	//	45
				Color.FromArgb( 255, 204, 153, 255 ),	//	46
				Color.FromArgb( 255, 255, 204, 153 ),	//	47
				Color.FromArgb( 255, 51, 102, 255 ),	//	48
				Color.FromArgb( 255, 51, 204, 204 ),	//	49
				Color.FromArgb( 255, 153, 204, 0 ),		//	50
				Color.FromArgb( 255, 255, 204, 0 ),		//	51
				Color.FromArgb( 255, 255, 153, 0 ),		//	52
				Color.FromArgb( 255, 255, 102, 0 ),		//	53
				Color.FromArgb( 255, 102, 102, 153 ),	//	54
				Color.FromArgb( 255, 150, 150, 150 ),	//	55
				Color.FromArgb( 255, 0, 51, 102 ),		//	56
				Color.FromArgb( 255, 51, 153, 102 ),	//	57
				Color.FromArgb( 255, 0, 51, 0 ),		//	58
				Color.FromArgb( 255, 51, 51, 0 ),		//	59
				Color.FromArgb( 255, 153, 51, 0 ),		//	60
				Color.FromArgb( 255, 153, 51, 102 ),	//	61
				Color.FromArgb( 255, 51, 51, 153 ),		//	62
				Color.FromArgb( 255, 51, 51, 51 ),		//	63
				Colors.Black,							//	64
				Colors.White,							//	65
				Colors.Black,							//	66
				Color.FromArgb( 255, 236, 233, 216 ),	//	67
				Colors.Black,							//	68
				Colors.White,							//	69
				Color.FromArgb( 255, 172, 168, 153 ),	//	70
				Color.FromArgb( 255, 49, 106, 197 ),	//	71
				Colors.Black,							//	72
				Color.FromArgb( 255, 212, 208, 200 ),	//	73
				Color.FromArgb( 255, 43, 47, 55 ),		//	74
				Colors.White,                           //  75
				Colors.Black,							//	76
				Colors.Black,							//	77
				Colors.White,							//	78
				Colors.Black,                           //  79
				Color.FromArgb( 255, 255, 255, 225 ),   //  80
				Colors.Black,                           //  81
				Colors.White,                           //  82
				Colors.White,							//  83
				Colors.White,							//  84
				Colors.White							//  85
			};
	}
}
