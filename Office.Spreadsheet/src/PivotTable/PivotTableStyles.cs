/*
 * Exposes the built-in pivot table styles as named static properties, each looking up its own name
 * in the built-in style dictionary of TableStyles. GetStyle does the same lookup for a name known
 * only at run time. Nothing is cached or copied here: every access reads TableStyles.BuiltInStyles
 * again and returns the TableStyle object stored there. A name missing from that dictionary throws
 * KeyNotFoundException instead of returning null.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.PivotTable {
  /// <summary>
  /// Declared as an ordinary class, but every member is static, so an instance carries no state and
  /// all access goes through the type name.
  /// </summary>
  public class PivotTableStyles {
    /// <summary>
    /// Takes an arbitrary name and indexes the dictionary directly, so an unknown name throws
    /// KeyNotFoundException rather than falling back to a default; callers that must tolerate
    /// unknown names need to check the dictionary first.
    /// </summary>
    internal static TableStyle GetStyle(string name) {
      return builtInStyles[name];
    }

    /// <summary>
    /// Private alias for TableStyles.BuiltInStyles; its getter runs on each lookup, so any work
    /// that property does is repeated on every access.
    /// </summary>
    private static Dictionary<string, TableStyle> builtInStyles {
      get {
        return TableStyles.BuiltInStyles;
      }
    }

    #region PivotStyle

    /// <summary>
    /// The Medium block runs from 28 down to 1. Each key string repeats the property name exactly,
    /// so renaming a property without its key, or mistyping a key, still compiles and fails only
    /// when that property is read.
    /// </summary>
    public static TableStyle PivotStyleMedium28 {
      get {
        return builtInStyles["PivotStyleMedium28"];
      }
    }

    public static TableStyle PivotStyleMedium27 {
      get {
        return builtInStyles["PivotStyleMedium27"];
      }
    }

    public static TableStyle PivotStyleMedium26 {
      get {
        return builtInStyles["PivotStyleMedium26"];
      }
    }

    public static TableStyle PivotStyleMedium25 {
      get {
        return builtInStyles["PivotStyleMedium25"];
      }
    }

    /// <summary>
    /// Each getter performs a fresh dictionary lookup on every read; the same TableStyle object
    /// comes back each time as long as the dictionary entry is unchanged.
    /// </summary>
    public static TableStyle PivotStyleMedium24 {
      get {
        return builtInStyles["PivotStyleMedium24"];
      }
    }

    public static TableStyle PivotStyleMedium23 {
      get {
        return builtInStyles["PivotStyleMedium23"];
      }
    }

    public static TableStyle PivotStyleMedium22 {
      get {
        return builtInStyles["PivotStyleMedium22"];
      }
    }

    public static TableStyle PivotStyleMedium21 {
      get {
        return builtInStyles["PivotStyleMedium21"];
      }
    }

    /// <summary>
    /// The dictionary's own key comparer decides matches, so the spelling and case in these
    /// literals must agree with the keys stored in TableStyles.BuiltInStyles.
    /// </summary>
    public static TableStyle PivotStyleMedium20 {
      get {
        return builtInStyles["PivotStyleMedium20"];
      }
    }

    public static TableStyle PivotStyleMedium19 {
      get {
        return builtInStyles["PivotStyleMedium19"];
      }
    }

    public static TableStyle PivotStyleMedium18 {
      get {
        return builtInStyles["PivotStyleMedium18"];
      }
    }

    public static TableStyle PivotStyleMedium17 {
      get {
        return builtInStyles["PivotStyleMedium17"];
      }
    }

    /// <summary>
    /// The stored instance is returned rather than a copy, so any change a caller makes to a
    /// returned TableStyle, if TableStyle allows changes, is seen by later reads of that name too.
    /// </summary>
    public static TableStyle PivotStyleMedium16 {
      get {
        return builtInStyles["PivotStyleMedium16"];
      }
    }

    public static TableStyle PivotStyleMedium15 {
      get {
        return builtInStyles["PivotStyleMedium15"];
      }
    }

    /// <summary>
    /// Property and key are kept identical throughout, which lets GetStyle("PivotStyleMedium14")
    /// and this property return the same object.
    /// </summary>
    public static TableStyle PivotStyleMedium14 {
      get {
        return builtInStyles["PivotStyleMedium14"];
      }
    }

    public static TableStyle PivotStyleMedium13 {
      get {
        return builtInStyles["PivotStyleMedium13"];
      }
    }

    public static TableStyle PivotStyleMedium12 {
      get {
        return builtInStyles["PivotStyleMedium12"];
      }
    }

    public static TableStyle PivotStyleMedium11 {
      get {
        return builtInStyles["PivotStyleMedium11"];
      }
    }

    public static TableStyle PivotStyleMedium10 {
      get {
        return builtInStyles["PivotStyleMedium10"];
      }
    }

    /// <summary>
    /// Single-digit numbers are not padded, so the key is PivotStyleMedium9 rather than
    /// PivotStyleMedium09.
    /// </summary>
    public static TableStyle PivotStyleMedium9 {
      get {
        return builtInStyles["PivotStyleMedium9"];
      }
    }

    public static TableStyle PivotStyleMedium8 {
      get {
        return builtInStyles["PivotStyleMedium8"];
      }
    }

    public static TableStyle PivotStyleMedium7 {
      get {
        return builtInStyles["PivotStyleMedium7"];
      }
    }

    public static TableStyle PivotStyleMedium6 {
      get {
        return builtInStyles["PivotStyleMedium6"];
      }
    }

    public static TableStyle PivotStyleMedium5 {
      get {
        return builtInStyles["PivotStyleMedium5"];
      }
    }

    public static TableStyle PivotStyleMedium4 {
      get {
        return builtInStyles["PivotStyleMedium4"];
      }
    }

    public static TableStyle PivotStyleMedium3 {
      get {
        return builtInStyles["PivotStyleMedium3"];
      }
    }

    public static TableStyle PivotStyleMedium2 {
      get {
        return builtInStyles["PivotStyleMedium2"];
      }
    }

    /// <summary>
    /// Last of the Medium block, which counts down from 28; the Light block follows in the same
    /// descending order.
    /// </summary>
    public static TableStyle PivotStyleMedium1 {
      get {
        return builtInStyles["PivotStyleMedium1"];
      }
    }

    /// <summary>
    /// Light styles use the PivotStyleLight prefix and the same lookup pattern, again numbered 28
    /// down to 1.
    /// </summary>
    public static TableStyle PivotStyleLight28 {
      get {
        return builtInStyles["PivotStyleLight28"];
      }
    }

    public static TableStyle PivotStyleLight27 {
      get {
        return builtInStyles["PivotStyleLight27"];
      }
    }

    public static TableStyle PivotStyleLight26 {
      get {
        return builtInStyles["PivotStyleLight26"];
      }
    }

    public static TableStyle PivotStyleLight25 {
      get {
        return builtInStyles["PivotStyleLight25"];
      }
    }

    public static TableStyle PivotStyleLight24 {
      get {
        return builtInStyles["PivotStyleLight24"];
      }
    }

    public static TableStyle PivotStyleLight23 {
      get {
        return builtInStyles["PivotStyleLight23"];
      }
    }

    public static TableStyle PivotStyleLight22 {
      get {
        return builtInStyles["PivotStyleLight22"];
      }
    }

    public static TableStyle PivotStyleLight21 {
      get {
        return builtInStyles["PivotStyleLight21"];
      }
    }

    public static TableStyle PivotStyleLight20 {
      get {
        return builtInStyles["PivotStyleLight20"];
      }
    }

    public static TableStyle PivotStyleLight19 {
      get {
        return builtInStyles["PivotStyleLight19"];
      }
    }

    public static TableStyle PivotStyleLight18 {
      get {
        return builtInStyles["PivotStyleLight18"];
      }
    }

    /// <summary>
    /// As with every property here, nothing is returned for a missing key; the indexer throws
    /// KeyNotFoundException at the moment the property is read.
    /// </summary>
    public static TableStyle PivotStyleLight17 {
      get {
        return builtInStyles["PivotStyleLight17"];
      }
    }

    public static TableStyle PivotStyleLight16 {
      get {
        return builtInStyles["PivotStyleLight16"];
      }
    }

    public static TableStyle PivotStyleLight15 {
      get {
        return builtInStyles["PivotStyleLight15"];
      }
    }

    public static TableStyle PivotStyleLight14 {
      get {
        return builtInStyles["PivotStyleLight14"];
      }
    }

    public static TableStyle PivotStyleLight13 {
      get {
        return builtInStyles["PivotStyleLight13"];
      }
    }

    public static TableStyle PivotStyleLight12 {
      get {
        return builtInStyles["PivotStyleLight12"];
      }
    }

    public static TableStyle PivotStyleLight11 {
      get {
        return builtInStyles["PivotStyleLight11"];
      }
    }

    public static TableStyle PivotStyleLight10 {
      get {
        return builtInStyles["PivotStyleLight10"];
      }
    }

    /// <summary>
    /// Light9 through Light1 follow the unpadded single-digit naming used in the Medium block.
    /// </summary>
    public static TableStyle PivotStyleLight9 {
      get {
        return builtInStyles["PivotStyleLight9"];
      }
    }

    public static TableStyle PivotStyleLight8 {
      get {
        return builtInStyles["PivotStyleLight8"];
      }
    }

    public static TableStyle PivotStyleLight7 {
      get {
        return builtInStyles["PivotStyleLight7"];
      }
    }

    public static TableStyle PivotStyleLight6 {
      get {
        return builtInStyles["PivotStyleLight6"];
      }
    }

    public static TableStyle PivotStyleLight5 {
      get {
        return builtInStyles["PivotStyleLight5"];
      }
    }

    public static TableStyle PivotStyleLight4 {
      get {
        return builtInStyles["PivotStyleLight4"];
      }
    }

    public static TableStyle PivotStyleLight3 {
      get {
        return builtInStyles["PivotStyleLight3"];
      }
    }

    public static TableStyle PivotStyleLight2 {
      get {
        return builtInStyles["PivotStyleLight2"];
      }
    }

    /// <summary>
    /// Last Light style; the Dark block follows.
    /// </summary>
    public static TableStyle PivotStyleLight1 {
      get {
        return builtInStyles["PivotStyleLight1"];
      }
    }

    /// <summary>
    /// Dark styles complete the set: Medium, Light and Dark each provide properties numbered 28
    /// down to 1, 84 in total.
    /// </summary>
    public static TableStyle PivotStyleDark28 {
      get {
        return builtInStyles["PivotStyleDark28"];
      }
    }

    public static TableStyle PivotStyleDark27 {
      get {
        return builtInStyles["PivotStyleDark27"];
      }
    }

    public static TableStyle PivotStyleDark26 {
      get {
        return builtInStyles["PivotStyleDark26"];
      }
    }

    public static TableStyle PivotStyleDark25 {
      get {
        return builtInStyles["PivotStyleDark25"];
      }
    }

    public static TableStyle PivotStyleDark24 {
      get {
        return builtInStyles["PivotStyleDark24"];
      }
    }

    public static TableStyle PivotStyleDark23 {
      get {
        return builtInStyles["PivotStyleDark23"];
      }
    }

    public static TableStyle PivotStyleDark22 {
      get {
        return builtInStyles["PivotStyleDark22"];
      }
    }

    public static TableStyle PivotStyleDark21 {
      get {
        return builtInStyles["PivotStyleDark21"];
      }
    }

    public static TableStyle PivotStyleDark20 {
      get {
        return builtInStyles["PivotStyleDark20"];
      }
    }

    /// <summary>
    /// Changing how a style looks means changing its entry in TableStyles.BuiltInStyles, because
    /// these getters only return what is stored there.
    /// </summary>
    public static TableStyle PivotStyleDark19 {
      get {
        return builtInStyles["PivotStyleDark19"];
      }
    }

    public static TableStyle PivotStyleDark18 {
      get {
        return builtInStyles["PivotStyleDark18"];
      }
    }

    public static TableStyle PivotStyleDark17 {
      get {
        return builtInStyles["PivotStyleDark17"];
      }
    }

    public static TableStyle PivotStyleDark16 {
      get {
        return builtInStyles["PivotStyleDark16"];
      }
    }

    public static TableStyle PivotStyleDark15 {
      get {
        return builtInStyles["PivotStyleDark15"];
      }
    }

    public static TableStyle PivotStyleDark14 {
      get {
        return builtInStyles["PivotStyleDark14"];
      }
    }

    public static TableStyle PivotStyleDark13 {
      get {
        return builtInStyles["PivotStyleDark13"];
      }
    }

    public static TableStyle PivotStyleDark12 {
      get {
        return builtInStyles["PivotStyleDark12"];
      }
    }

    public static TableStyle PivotStyleDark11 {
      get {
        return builtInStyles["PivotStyleDark11"];
      }
    }

    public static TableStyle PivotStyleDark10 {
      get {
        return builtInStyles["PivotStyleDark10"];
      }
    }

    /// <summary>
    /// PivotStyleDark9 and the remaining Dark keys use unpadded single digits, like the other
    /// blocks.
    /// </summary>
    public static TableStyle PivotStyleDark9 {
      get {
        return builtInStyles["PivotStyleDark9"];
      }
    }

    public static TableStyle PivotStyleDark8 {
      get {
        return builtInStyles["PivotStyleDark8"];
      }
    }

    public static TableStyle PivotStyleDark7 {
      get {
        return builtInStyles["PivotStyleDark7"];
      }
    }

    public static TableStyle PivotStyleDark6 {
      get {
        return builtInStyles["PivotStyleDark6"];
      }
    }

    public static TableStyle PivotStyleDark5 {
      get {
        return builtInStyles["PivotStyleDark5"];
      }
    }

    public static TableStyle PivotStyleDark4 {
      get {
        return builtInStyles["PivotStyleDark4"];
      }
    }

    public static TableStyle PivotStyleDark3 {
      get {
        return builtInStyles["PivotStyleDark3"];
      }
    }

    public static TableStyle PivotStyleDark2 {
      get {
        return builtInStyles["PivotStyleDark2"];
      }
    }

    /// <summary>
    /// Final property of the class; like the rest, it is a read-only lookup with no setter, so the
    /// built-in set cannot be replaced through this class.
    /// </summary>
    public static TableStyle PivotStyleDark1 {
      get {
        return builtInStyles["PivotStyleDark1"];
      }
    }

    #endregion
  }
}
