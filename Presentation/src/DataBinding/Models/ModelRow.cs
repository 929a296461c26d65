/*
 * Table row built from a model. It holds three leading cells (bookmark star, deleted state, blank
 * spacer), then one ModelCell per given property, then a trailing bookmark-note cell. The check
 * box reflects a report-service exclusion manager shared by every row, and changing the check
 * writes back to it. Selecting the row sends the whole model's data to the document service. The
 * row listens to the model's PropertyChanged until it is disposed, and it refreshes the deleted
 * cell when Deleted changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Common.Resources;
using Components.TableView.Model;
using Data;
using Data.Fields;
using Data.Files;
using Data.Models;
using Infrastructure;
using Logic.Services.Project;
using Logic.Services.Reports;
using Presentation.DataControllers;
using Presentation.Services.Document;

namespace Presentation.DataBinding.Models
{
    internal class ModelRow : Row
    {
        #region Constants

        /// <summary>
        /// Compared against PropertyChangedEventArgs.PropertyName, so it must match the name the
        /// model raises for its deleted state.
        /// </summary>
        private const string DELETED = "Deleted";

        #endregion

        #region Static members

        /// <summary>
        /// Both managers are read once for the type and shared by all rows. For _bookmarkManager,
        /// an entity counted as excluded is treated as bookmarked: it gets a star, a note and a
        /// tooltip.
        /// </summary>
        private static readonly ExclusionManager _exculsionManager = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ReportService>().ExclusionManager;
        private static readonly ExclusionManager _bookmarkManager = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ReportService>().EntityFavoritesManager;
        internal Model Model { get; private set; }

        #endregion


        #region C'tor

        /// <summary>
        /// Cell order matters: OnModelPropertyChanged updates index 1 as the deleted cell, so the
        /// three fixed cells must stay ahead of the property cells.
        /// </summary>
        public ModelRow(Model model, IEnumerable<PropertyInfo> properties)
        {
            Model = model;
            // This subscription is removed in Dispose. Until then, the model holds a reference to
            // the row.
            Model.PropertyChanged += OnModelPropertyChanged;

            // A row starts checked unless its model id is already excluded.
            _checked = !_exculsionManager.IsExcluded(model.Id);
            Cells.Add(new Cell(value: GetBookmarkImageText(model), imageKey: GetBookmarkImageKey(model)));
            Cells.Add(new Cell(value: GetDeletedImageText(model.Deleted), imageKey: GetDeletedImageKey(model.Deleted)));
            Cells.Add(new Cell(value: " ", imageKey: null));

            foreach (var property in properties)
            {
                // Each property must return an IField from the model; a value of any other type
                // makes the cast throw.
                var field = (IField)property.GetValue(model, null);
                Cells.Add(new ModelCell(model, field));
            }
            Cells.Add(new Cell(value: GetBookmarkNote(model), imageKey: null));
        }

        #endregion

        #region Model data filling

        #region Overrides of Row

        protected override void OnSelect()
        {
            // Same guard as in ModelCell. Here the whole model is sent, not a single field.
            if (Model.ModelCollection != null && Model.ModelCollection.DataStore != null)
                DocumentService.AppendData(ModelsController.GetDataContents(Model, DisplayMethod.Background), Model.ModelCollection.DataStore.ProjectState.Guid);

            base.OnSelect();
        }

        protected override void OnCheckStateChange()
        {
            // Checked means included, so unchecking a row marks its id as excluded.
            _exculsionManager.SetExcluded(Model.Id, !_checked);
        }

        public override void Dispose()
        {
            Model.PropertyChanged -= OnModelPropertyChanged;

            base.Dispose();
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Deleted change rewrites cell 1. Any other property change still reaches
            // Update so the row redraws.
            if(e.PropertyName == DELETED)
            {
                Cells[1].ImageKey = GetDeletedImageKey(Model.Deleted);
                Cells[1].Value = GetDeletedImageText(Model.Deleted);
            }

            base.Update();
        }

        #endregion

        #endregion

        #region Deleted info

        /// <summary>
        /// Maps each state to its image key; a value outside the three listed states gives null.
        /// </summary>
        private static string GetDeletedImageKey(DeletedState deletedState)
        {
            switch (deletedState)
            {
                case DeletedState.Intact:
                    return "FS_Intact";
                case DeletedState.Deleted:
                    return "FS_Deleted";
                case DeletedState.Unknown:
                    return "FS_Unknown";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only Deleted shows text (localized). Intact and Unknown show an empty string, and any
        /// other value gives null.
        /// </summary>
        private static string GetDeletedImageText(DeletedState deletedState)
        {
            switch (deletedState)
            {
                case DeletedState.Intact:
                    return "";
                case DeletedState.Deleted:
                    return ResourceService.GetString("GlobalDeleted");
                case DeletedState.Unknown:
                    return "";
                default:
                    return null;
            }
        }

        #endregion

        #region Entity bookmarks

        /// <summary>
        /// Returns "*" for a bookmarked entity and an empty string otherwise, matching the
        /// "star_16" key from GetBookmarkImageKey.
        /// </summary>
        private static string GetBookmarkImageText(object entity)
        {
            var isBookmarkExcluded = _bookmarkManager.IsExcluded(entity);

            if (!isBookmarkExcluded)
            {
                return "";
            }

            return "*";
        }

        private static string GetBookmarkImageKey(object entity)
        {
            var isBookmarkExcluded = _bookmarkManager.IsExcluded(entity);

            if (!isBookmarkExcluded)
            {
                return "";
            }

            return "star_16";
        }

        /// <summary>
        /// For a bookmarked entity, returns the description of the first active-project bookmark
        /// whose entity id equals this entity's id. Both the entity and each bookmark's entity must
        /// be IIdentifiable. Returns empty if the entity is not bookmarked or no bookmark matches.
        /// </summary>
        public static string GetBookmarkNote(object entity)
        {
            var isBookmarkExcluded = _bookmarkManager.IsExcluded(entity);

            if (isBookmarkExcluded)
            {
                var entityBookmark = ProjectService.ActiveProject.EntityBookmarks.Where(b => ((IIdentifiable)entity).Id == ((IIdentifiable)b.Entity).Id).FirstOrDefault();
                if (entityBookmark != null)
                {
                    return entityBookmark.Description;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetBookmarkNote, except the argument is cast to Model, so callers must
        /// pass a Model.
        /// </summary>
        public static string GetBookmarkToolTip(object entity)
        {
            var isBookmarkExcluded = _bookmarkManager.IsExcluded(entity);

            if (isBookmarkExcluded)
            {
                var entityBookmark = ProjectService.ActiveProject.EntityBookmarks.Where(b => ((IIdentifiable)b.Entity).Id == ((Model)entity).Id).FirstOrDefault();

                if (entityBookmark == null)
                {
                    return "";
                }
                else
                {
                    // For a bookmark named "A" with description "B", this yields "Name: A
                    // \nDescription: B", using the localized labels.
                    var tip = string.Format("{0}: {1} \n{2}: {3}", ResourceService.GetString("GlobalName"), entityBookmark.Name, ResourceService.GetString("GlobalDescription"), entityBookmark.Description);
                    return tip;
                }                  
            }

            return "";
        }

        #endregion
    }
}
