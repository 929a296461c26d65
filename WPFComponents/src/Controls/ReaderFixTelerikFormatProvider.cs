/*
 * Supplies an HtmlFormatProvider to this HTML data provider the first time its RichTextBox
 * property changes while no format provider is set, with import settings copied from that rich
 * text box, and then raises RichTextBoxChanged. The static descriptor is created only when
 * Workspace.WorkspaceManager.IsUFEDReader is true at type initialization. Otherwise no instance
 * subscribes and the handler never runs.
 */
using System;
using System.ComponentModel;
using Telerik.Windows.Documents.FormatProviders.Html;

namespace WPFComponents.Controls
{
    /// <summary>
    /// באג בספריית טלריק. לכן הגישה השתנתה בהטיילת. שים לב: משתנה סטטי. שדה פרטי. אירוע ושכבת-אב (מספיק שדה פרטי)
    /// </summary>
    public class ReaderFixTelerikFormatProvider : HtmlDataProvider
    {
        /// <summary>
        /// Shared by all instances and null unless the static constructor created it, so each use
        /// checks it for null first.
        /// </summary>
        static readonly DependencyPropertyDescriptor _richTextBoxPropertyDescriptor;

        public event Action RichTextBoxChanged;

        static ReaderFixTelerikFormatProvider()
        {
            if (Workspace.WorkspaceManager.IsUFEDReader)
            {
                _richTextBoxPropertyDescriptor =
                    DependencyPropertyDescriptor.FromProperty(RichTextBoxProperty,
                        typeof (HtmlDataProvider));
            }
        }

        public ReaderFixTelerikFormatProvider()
        {
            if (_richTextBoxPropertyDescriptor != null)
            {
                // Subscribes this instance to changes of RichTextBoxProperty; the handler removes
                // the subscription once it has set a format provider.
                _richTextBoxPropertyDescriptor.AddValueChanged(this, RichTextBoxPropertyChanged);
            }
        }

        private void RichTextBoxPropertyChanged(object sender, EventArgs e)
        {
            // Only a change that finds no format provider does the work; an existing provider is
            // left alone.
            if (FormatProvider == null)
            {
                if (_richTextBoxPropertyDescriptor != null)
                {
                    // Unsubscribing first makes the setup below run at most once per instance.
                    _richTextBoxPropertyDescriptor.RemoveValueChanged(this, RichTextBoxPropertyChanged);
                }

                var configurableHtmlFormatProvider = new HtmlFormatProvider();
                FormatProvider = configurableHtmlFormatProvider;

                // UseDefaultStylesheetForFontProperties takes the rich text box's
                // DocumentInheritsDefaultStyleSettings as it is at this moment; later changes to
                // it are not copied.
                configurableHtmlFormatProvider.ImportSettings = new HtmlImportSettings
                {
                    UseDefaultStylesheetForFontProperties = this.RichTextBox.DocumentInheritsDefaultStyleSettings
                };

                // Listeners are notified only after the provider and its settings are in place.
                if (RichTextBoxChanged != null)
                {
                    RichTextBoxChanged();
                }
            }
        }
    }
}
