/*
 * Table cell that holds one field of a model. When the cell is selected, it sends that field's
 * data contents to the document service for background display in the model's project.
 */
using System;

using Components.TableView.Model;
using Data.Fields;
using Data.Models;
using Infrastructure;
using Presentation.DataControllers;
using Presentation.Services.Document;

namespace Presentation.DataBinding.Models
{
    internal class ModelCell : Cell
    {
        #region C'tor

        /// <summary>
        /// The field itself is passed to the base as the cell value, and it is also kept here for
        /// selection.
        /// </summary>
        public ModelCell(Model model, IField field)
            : base(value: field)
        {
            Model = model;
            Field = field;
        }

        #endregion

        #region Model data filling

        #region Overrides of Cell

        protected override void OnSelect(int multiValueIndex)
        {
            // Data is forwarded only when the model belongs to a collection that has a data store,
            // because the project GUID comes from that store. The base selection runs in every
            // case.
            if (Model.ModelCollection != null && Model.ModelCollection.DataStore != null)
                DocumentService.AppendData(ModelsController.GetDataContents(Field, multiValueIndex, DisplayMethod.Background), Model.ModelCollection.DataStore.ProjectState.Guid);


            base.OnSelect(multiValueIndex);
        }

        #endregion

        #endregion

        #region Accessors
        private Model Model { get; set; }

        private IField Field { get; set; }

        #endregion
    }
}
