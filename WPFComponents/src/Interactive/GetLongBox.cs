using System;
using System.Windows.Forms;
using Common.Resources;

namespace WPFComponents.Interactive
{
    /// <summary>
    /// Intercator box that lets you select an integer
    /// </summary>
    public class GetLongBox : GetValueBox<long, MaskedTextBox>
    {
        /// <inheritdoc />
        override protected long GetValue(MaskedTextBox control)
        {
            try
            {
                return long.Parse(control.Text);
            }
            catch (FormatException)
            {
                throw new Exception(ResourceService.GetString("PresentationInteractiveMustBeInteger"));
            }
        }

        protected override MaskedTextBox GetEditControl()
        {
            return new MaskedTextBox { Text = DefaultValue.ToString() };
        }
    }
}
