/*
 * Shows properties in the properties display and forwards selection changes to it. For ReplaceAll,
 * Display takes a PropertyStore as is or builds one from MetaData, then hands it to the view
 * content and marks ContentSet. For DisplayInternal it passes SelectionParams to the same view.
 * Any other display method, or data of another type, leaves the view untouched, and CanDisplay
 * accepts every request.
 */
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Components.PropertiesView.Model;
using Data.Core;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using Utils.Extensions;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.PropertiesView
{
    [Display(typeof(PropertiesDataDisplayViewContent), 5, "Properties", "PropertiesSelection")]
    internal class PropertiesDataDisplayController : AbstractController<PropertiesDataDisplayViewContent>, IDataDisplayer
    {
        /// <summary>
        /// ContentSet only turns true once a non-empty store has been shown; an empty or
        /// unrecognized payload keeps the previous state.
        /// </summary>
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == DisplayMethod.ReplaceAll)
            {
                var properties = dataContent.Data as PropertyStore;
                if (properties == null)
                {
                    var metaData = dataContent.Data as MetaData;
                    if (metaData != null)
                    {
                        properties = new PropertyStore();
                        // Builds one property per distinct field name, and the first field with a
                        // given name wins. For fields Author, Author, Size the store gets two
                        // properties, with Author holding the first value.
                        foreach (MetaDataField field in metaData)
                        {
                            if (!properties.Properties.Any(p => p.Name == field.Name))
                            {
                                var property = new Property(field.Name, field.LocalizedGroup, field.Value);
                                properties.Properties.Add(property);
                            }
                        }

                        // The metadata title is applied only on this conversion path; a ready
                        // PropertyStore does not change the view's title.
                        ViewContent.Title = ResourceService.GetString("GlobalMetaData");
                    }
                }


                if (properties != null && properties.Properties.Count > 0)
                {
                    ViewContent.SetProperties(properties);
                    ContentSet = true;
                }
            }
            else if (displayMethod == DisplayMethod.DisplayInternal)
            {
                var selectionParams = dataContent.Data as SelectionParams;
                if (selectionParams != null)
                {
                    ViewContent.SetSelection(selectionParams);
                }
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }
    }
}
