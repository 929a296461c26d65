/*
 * Dialog for adding, editing or deleting the bookmark of one entity. The constructor finds the
 * entity's project and looks for a bookmark whose entity Id matches. It fills the fields from that
 * bookmark (edit mode) or with a new id, type name and creation time (add mode). The handlers copy
 * edited fields into the public properties, signal saving through DialogResult or deletion through
 * DeleteBookmark, and close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using Common.Resources;
using Data;
using Data.Files;
using Logic.Services.Project;
using Services;
using WPFComponents.Utils;
using ViewModels;
using Utils.Collections;
using Utils.Types;

namespace WPFComponents.EntityBookmarkWindow
{
    /// <summary>
    /// Interaction logic for EntityBookmarkWindow.xaml
    /// </summary>
    public partial class EntityBookmarkWindow : Window
    {
        /// <summary>
        /// Add or Edit, fixed in the constructor; it decides which fields the save handler copies.
        /// </summary>
        private BookmarkCommandStatus _status;
        private bool _displayDeleteButton;

        public EntityBookmarkWindow(object entity, bool displayDeleteButton = false)
        {
            InitializeComponent();
            _displayDeleteButton = displayDeleteButton;

            var brush = new SolidColorBrush(Color.FromArgb(0xFF, 240, 240, 240));
            grid.SetResourceReference(BackgroundProperty, brush);

            var project = ProjectService.GetProjectByEntity(entity);

            // The entity must implement IIdentifiable, or the cast throws.
            var existingBookmarks = from b in project.EntityBookmarks
                    where ((IIdentifiable) entity).Id == b.Entity.Id
                    select b;

            if (existingBookmarks.Any())
            {
                _status = BookmarkCommandStatus.Edit;

                // If several bookmarks match, the first one is edited.
                var existingBookmark = existingBookmarks.First();

                b_id.Text = existingBookmark.BookmarkId.ToString();
                b_name.Text = existingBookmark.Name;                
                b_desc.Text = existingBookmark.Description;
                b_type.Text = existingBookmark.EntityTypeName;
                b_creation.Text = existingBookmark.CreationDate.ToString();
                // A DateTime.MinValue modification date is the value written in add mode, and it
                // is shown here as a blank field.
                b_modified.Text = existingBookmark.LastModifiedDate.Value.DateTime == DateTime.MinValue ? "" : existingBookmark.LastModifiedDate.ToString();

                CreationDate = existingBookmark.CreationDate;

                deleteButton.Visibility = _displayDeleteButton ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                _status = BookmarkCommandStatus.Add;

                // The new id is one above the highest existing id, so ids 3 and 7 give 8. An empty
                // list falls back to the element type's default value before one is added.
                var bookmarkId = project.EntityBookmarks.Select(e => e.BookmarkId).DefaultIfEmpty().Max() + 1;

                b_id.Text = bookmarkId + "";
                b_type.Text = GetEntityTypeName(entity);
                b_creation.Text = new TimeStamp(DateTime.Now) + "";

                CreationDate = new TimeStamp(DateTime.Now);

                deleteButton.Visibility = Visibility.Collapsed;
            }
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public TimeStamp CreationDate { get; set; }
        public TimeStamp LastModifiedDate { get; set; }
        public string EntityTypeName { get; set; }
        public bool DeleteBookmark { get; set; }

        /// <summary>
        /// Setting DialogResult to true makes ShowDialog return true. Add mode takes the id from
        /// the text box and stores the MinValue date; edit mode stamps the current time and copies
        /// the type text.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (_status == BookmarkCommandStatus.Add)
            {
                Id = int.Parse(b_id.Text);
                Description = b_desc.Text;
                Name = b_name.Text;
                LastModifiedDate = new TimeStamp(new DateTimeOffset(DateTime.MinValue, TimeSpan.Zero));
            }
            else
            {
                Name = b_name.Text;
                Description = b_desc.Text;
                LastModifiedDate = new TimeStamp(DateTime.Now);
                EntityTypeName = b_type.Text;
            }

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false and nothing is flagged.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // Returns the display name of an entity type
        private string GetEntityTypeName(object entity)
        {
            // Need to hack this for nodes
            var type = entity.GetType();
            if (type == typeof(Node))
            {
                // A node tagged "Person" looks up the resource key "GlobalPerson".
                return ResourceService.GetString(String.Format("Global{0}", (entity as Node).Tags.FirstOrDefault()));
            }

            return ViewModelService.GetPluralName(type);
        }


        /// <summary>
        /// Leaves DialogResult unset, so deletion shows only through DeleteBookmark.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DeleteBookmark = true;
            this.Close();
        }
    }
}
