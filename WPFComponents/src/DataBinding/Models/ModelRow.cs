/*
 * Builds a table row for a single Model and keeps it in step with the model and with the report
 * services. Cells are laid out as a bookmark cell, a deleted-state cell and a blank cell, then one
 * cell per given property, then the bookmark note. The row's check box mirrors the exclusion
 * manager in reverse: checked means not excluded. The row listens to the model's PropertyChanged
 * from construction until Dispose.
 */
using System;
using System.Linq;
using Common.Resources;
using Logic.Services.Reports;
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Data.Models;
using Infrastructure;
using Logic.Services.Project;
using WPFComponents.DataControllers;
using WPFComponents.Services.Document;
using Components.TableView.Model;

namespace WPFComponents.DataBinding.Models
{
    /// <summary>
    /// Simple WPF Table Row for a basic Model
    /// </summary>
    internal class ModelRow : Row 
    {
        /// <summary>
        /// Both managers are fetched once, when the type is first used, so ReportService must
        /// already be registered with ServiceManager by then. Bookmark state is read through the
        /// favorites manager's IsExcluded method.
        /// </summary>
        private static readonly ExclusionManager _exculsionManager = ServiceManager.Get<ReportService>().ExclusionManager;
        private static readonly ExclusionManager _bookmarkManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;

        /// <summary>
        /// Compared with PropertyChangedEventArgs.PropertyName to detect changes to Deleted.
        /// </summary>
        private const string DELETED = "Deleted";

        public ModelRow(Model model, System.Collections.Generic.IEnumerable<System.Reflection.PropertyInfo> properties)
	    {
            Model = model;
            Model.PropertyChanged += OnModelPropertyChanged;

            // An excluded model starts unchecked.
            _checked = !_exculsionManager.IsExcluded(model.Id);
            
            // Cell order matters: OnModelPropertyChanged updates Cells[1] directly, so inserting
            // cells before the property cells would break that update.
            Cells.Add(new Cell(GetBookmarkImageText(model), GetBookmarkImageKey(model)));
            Cells.Add(new Cell(GetDeletedImageText(model.Deleted), GetDeletedImageKey(model.Deleted)));
            Cells.Add(new Cell(" ", null));

            foreach (System.Reflection.PropertyInfo prop in properties)
            {
                // Each property is expected to hold a Data.Fields.IField. Any other type makes the
                // cast throw.
                var field = (Data.Fields.IField)prop.GetValue(model, null);
                Cells.Add(new ModelCell(model, field));
            }

            // The note is computed once here and does not refresh if the bookmark changes later.
            Cells.Add(new Cell(GetBookmarkNote(model), null));
	    }

        /// <summary>
        /// The Model represented by this ModelRow
        /// </summary>
        internal Model Model { get; private set ;}

        /// <summary>
        /// Do on Select
        /// </summary>
        protected override void OnSelect()
        {
            // Models that are not in a collection backed by a data store are not appended to the
            // document, but the base select still runs.
            if (Model.ModelCollection != null && Model.ModelCollection.DataStore != null)
                DocumentService.AppendData(ModelsController.GetDataContents(Model, DisplayMethod.Append), Model.ModelCollection.DataStore.ProjectState.Guid);
            base.OnSelect();
        }

        /// <summary>
        /// Do on CheckState Change
        /// </summary>
        protected override void OnCheckStateChange()
        {
            // Unchecking excludes the model; checking includes it again.
            _exculsionManager.SetExcluded(Model.Id, !_checked);
        }

        public override void Dispose()
        {
            // Unsubscribing stops the model from holding a reference to a row that has been
            // disposed.
            Model.PropertyChanged -= OnModelPropertyChanged;
            base.Dispose();
        }

        /// <summary>Handle the PropertyChanged Event from the Model</summary>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a Deleted change rewrites the deleted cell. Every change, of any property,
            // triggers Update.
            if (e.PropertyName == DELETED)
            {
                Cells[1].ImageKey = GetDeletedImageKey(Model.Deleted);
                Cells[1].Value = GetDeletedImageText(Model.Deleted);
            }
            Update();
        }

        #region Helpers

        /// <summary>Get the Image Key from a Deleted Enum</summary>
        private static string GetDeletedImageKey(DeletedState deletedState)
        {
            // For example, Deleted gives "FS_Deleted". A value outside the three known states
            // gives a null key.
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

        /// <summary>Get the Text for the Cell</summary>
        private static string GetDeletedImageText(DeletedState deletedState)
        {
            // Only Deleted shows text. Intact and Unknown show an empty string, and unknown enum
            // values give null.
            switch (deletedState)
            {
                case DeletedState.Intact:
                    return string.Empty;
                case DeletedState.Deleted:
                    return ResourceService.GetString("GlobalDeleted");
                case DeletedState.Unknown:
                    return string.Empty;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns "*" for a bookmarked entity and an empty string otherwise.
        /// </summary>
        private static string GetBookmarkImageText(object entity)
        {
            bool isBookMarked = _bookmarkManager.IsExcluded(entity);

            if (!isBookMarked)
                return string.Empty;
            return "*";
        }

        private static string GetBookmarkImageKey(object entity)
        {
            bool isBookMarked = _bookmarkManager.IsExcluded(entity);

            if (!isBookMarked)
                return string.Empty;
            return "star_16";
        }

        /// <summary>
        /// Finds the first active-project bookmark whose entity Id matches and returns its
        /// description. An entity that is not bookmarked, or has no matching bookmark, gives an
        /// empty string.
        /// </summary>
        public static string GetBookmarkNote(object entity)
        {
            if(_bookmarkManager.IsExcluded(entity))
            {

                // Casts the entity to IIdentifiable, so any other object throws once the bookmark
                // check passes.
                var bookMark = ProjectService.ActiveProject.EntityBookmarks
                    .Where(b => ((global::Services.IIdentifiable) entity).Id == b.Entity.Id).FirstOrDefault();

                if(bookMark != null)
                    return bookMark.Description;
            }
            return string.Empty; 
        }

        /// <summary>
        /// Builds a two-line "Name: ... / Description: ..." text from the matching bookmark. Unlike
        /// GetBookmarkNote, it casts the entity to Model.
        /// </summary>
        public static string GetBookmarkToolTip(object entity)
        {
            if (_bookmarkManager.IsExcluded(entity))
            {
                var bookMark = ProjectService.ActiveProject.EntityBookmarks
               .Where(b => b.Entity.Id == ((Model) entity).Id).FirstOrDefault();
                // Marked as bookmarked but no matching entry in the active project gives an empty
                // tooltip.
                if (bookMark == null)
                {
                    return "";
                }
                string toolTip = string.Format("{0}: {1} \n{2}: {3}",
                      ResourceService.GetString("GlobalName"),
                      bookMark.Name,
                      ResourceService.GetString("GlobalDescription"),
                      bookMark.Description);
                return toolTip;
            }
            return "";
        }

        #endregion
    }
}
