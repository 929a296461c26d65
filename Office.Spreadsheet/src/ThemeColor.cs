using System;
using Office.Core.Serialization;
using Office.Drawing;
using System.Windows.Media;


namespace Office.Spreadsheet
{

    /// <summary>
    /// Color that is taken from the Theme.
    /// </summary>
    public class ThemeColor : SpreadsheetColor
    {
        /// <summary>
        /// The index of the color this color refers to.
        /// </summary>
        readonly ColorSchemeIndex colorIndex;

        /// <summary>
        /// The tint.
        /// </summary>
        Double? Tint;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeColor"/> class.
        /// </summary>
        /// <param name="colorIndex">Index of the color.</param>
        public ThemeColor(ColorSchemeIndex colorIndex) : this(colorIndex, null)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeColor"/> class.
        /// </summary>
        /// <param name="colorIndex">Index of the color.</param>
        /// <param name="tint">The tint.</param>
        public ThemeColor(ColorSchemeIndex colorIndex, double? tint)
        {
            this.colorIndex = colorIndex;
            Tint = tint;
        }

        /// <summary>
        /// Gets the color that this color reference refers to.
        /// </summary>
        /// <param name="colorScheme">The color scheme to resolve the color from.</param>
        /// <returns>The color</returns>
        public override Color GetColor(ColorScheme colorScheme)
        {
            var index = colorIndex;

            // With no scheme the index cannot be resolved, so Colors.Pink is returned instead of
            // throwing.
            if (colorScheme == null)
                return Colors.Pink;

            var cody = colorScheme[index];
            // The scheme entry is resolved against the same scheme before any tint is applied.
            var c = cody.ResolveColor(colorScheme);

            // A null tint leaves the resolved colour as it is. A tint of 0 still goes through
            // CalculateTint.
            if (Tint.HasValue)
            {
                c = TintTransform.CalculateTint(c, Tint.Value);
            }

            return c;
        }

        #region Equals

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // An absent tint hashes as 0, so two colours without a tint and the same index hash
            // alike, matching Equals.
            return (int) colorIndex + Tint.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as ThemeColor;
            if (other == null)
                return false;

            // Nullable Equals treats two absent tints as equal, and an absent tint as different
            // from any value.
            return other.colorIndex == colorIndex
                && Tint.Equals(other.Tint);
        }

        #endregion

        internal override void WriteXmlAs(string name, WriteContext context)
        {
            using (var c = context.Write(name))
            {
                c.SetInteger("theme", (int) colorIndex);
                // The tint attribute is written only when it is set, so a colour without a tint
                // round-trips without one.
                if (Tint != null)
                    c.SetDouble("tint", Tint.Value);
            }
        }

    }
}
