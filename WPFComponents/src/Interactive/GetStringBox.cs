using System.Windows.Forms;
using Common.Resources;
using Control = System.Windows.Forms.Control;

namespace WPFComponents.Interactive
{
    public class GetStringBox : GetValueBox<string, TextBox>
    {
        ///<inheritdoc/>
        override protected string GetValue(TextBox control)
        {
            return control.Text;
        }

        protected override TextBox GetEditControl()
        {
            return new TextBox()
                       {
                           Text = DefaultValue,
                           WordWrap = true
                       };
        }
    }
}
