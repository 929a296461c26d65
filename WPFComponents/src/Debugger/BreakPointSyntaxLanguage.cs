/*
 * Defines a syntax language whose one added service supplies the breakpoint row adornment manager,
 * so editors using it get breakpoint row highlighting.
 */
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;

namespace WPFComponents.Debugger
{
    public class BreakPointSyntaxLanguage : SyntaxLanguage
    {
        public BreakPointSyntaxLanguage()
            : base("CustomDecorator")
        {
            RegisterService(new AdornmentManagerProvider<BreakPointRowsAdornmentManager>(typeof(BreakPointRowsAdornmentManager)));
        }
    }
}
