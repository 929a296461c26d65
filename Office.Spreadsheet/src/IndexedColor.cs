/*
 * A spreadsheet color identified by a palette index, paired with the concrete Color it resolves
 * to.
 */
using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Spreadsheet {
  public sealed class IndexedColor : SpreadsheetColor {
    private readonly Color _color;
    private readonly int _indexed;

    public IndexedColor(Color color, int index) {
      _color = color;
      _indexed = index;
    }

    /// <summary>
    /// Equality and hashing use only the index, so two instances with index 5 but different Colors
    /// are equal.
    /// </summary>
    public override int GetHashCode() {
      return _indexed;
    }

    public override bool Equals(object obj) {
      IndexedColor ic = obj as IndexedColor;
      if (ic == null) return false;
      return ic._indexed == _indexed;
    }

    /// <summary>
    /// The scheme is ignored; the stored Color is returned.
    /// </summary>
    public override Color GetColor(ColorScheme colorScheme) {
      return _color;
    }

    /// <summary>
    /// Only the index is written, so the Color value is not serialized.
    /// </summary>
    internal override void WriteXmlAs(string p, WriteContext context) {
      using (WriteContext xc = context.Write(p)) {
        xc.SetInteger("indexed", _indexed);
      }
    }
  }
}
