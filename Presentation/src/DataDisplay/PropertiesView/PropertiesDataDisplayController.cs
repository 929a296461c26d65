/*
 * Shows a property grid for a data content. On DisplayAsNew it takes the data either as a ready
 * PropertyStore or as MetaData turned into one property per field. On DisplaySelection it passes
 * SelectionParams to the view. Data of another type, or another display method, leaves the view
 * unchanged. ContentSet turns true once a non-empty set is shown and is never reset here.
 */
using Data.Core;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent.Model;
using Logic.DataContent.Display;
using Presentation.Core;

namespace Presentation.DataDisplay.PropertiesView
{
    [DataDisplayer(typeof(PropertiesDataDisplayViewContent), 5, "Properties", "PropertiesSelection")]
    internal class PropertiesDataDisplayController : AbstractController<PropertiesDataDisplayViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.DisplayAsNew)
            {
                var properties = dataContent.Data as Components.PropertiesView.Model.PropertyStore;

                if (properties == null)
                {
                    // Used only when the data is not already a PropertyStore; each field keeps its
                    // name, group and value, and the title becomes the localized metadata label.
                    var modelMetaData = dataContent.Data as MetaData;
                    if (modelMetaData != null)
                    {
                        properties = new Components.PropertiesView.Model.PropertyStore();
                        foreach (MetaDataField metaDataField in modelMetaData)
                        {
                            Components.PropertiesView.Model.Property property = new Components.PropertiesView.Model.Property(metaDataField.Name, metaDataField.Group, metaDataField.Value);
                            properties.Properties.Add(property);
                        }
                        ViewContent.Title = Common.Resources.ResourceService.GetString("GlobalMetaData");
                    }
                }

                // An empty store, or data of neither type, is not shown and leaves ContentSet as
                // it was.
                if (properties != null && properties.Properties.Count > 0)
                {
                    ViewContent.SetProperties(properties);
                    ContentSet = true;
                }
            }

            else if (displayMethod == DisplayMethod.DisplaySelection)
            {
                var propertyInfo = dataContent.Data as Components.PropertiesView.Model.SelectionParams;
                if (propertyInfo != null)
                {
                    ViewContent.SetSelection(propertyInfo);
                }
            }
        }

        public bool ContentSet { get; private set; }
    }
}
