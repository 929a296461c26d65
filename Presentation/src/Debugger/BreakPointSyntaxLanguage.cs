using System;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;

namespace Presentation.Debugger
{
    /// <summary>
    /// A language in which the declaration path is very simple
    /// </summary>
    public class BreakPointSyntaxLanguage : SyntaxLanguage
    {
        /// <exception cref="ArgumentException">languageKey is a null reference (Nothing in Visual Basic) or Empty (LanguageKey.Empty in C#) or languageKey is Empty (String.Empty in Visual Basic) or an empty String or not unique across the set of registered syntax categories or has already been added to the collection.-or-
        ///            key contains a null characters.</exception>
        public BreakPointSyntaxLanguage()
            : base("CustomDecorator")
        {
            RegisterService(new AdornmentManagerProvider<BreakPointRowsAdornmentManager>(typeof(BreakPointRowsAdornmentManager)));
            
        }
    }
}
