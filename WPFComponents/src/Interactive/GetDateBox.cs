using System;
using System.Windows.Forms;

namespace WPFComponents.Interactive
{
    /// <summary>
    /// Intercator box that lets you select an DateTime
    /// </summary>
    public class GetDateBox : GetValueBox<DateTime, System.Windows.Forms.DateTimePicker>
    {
        /// <inheritdoc />
        override protected DateTime GetValue(System.Windows.Forms.DateTimePicker control)
        {
            return control.Value;
        }

        protected override System.Windows.Forms.DateTimePicker GetEditControl()
        {
            return new DateTimePicker() { Value = DefaultValue };
        }
    }
}
