/*
 * A WPF button that marks the entity behind its bound Target as bookmarked and keeps three records
 * of that in step: the project's EntityBookmarks list, the ExclusionManager's excluded flag for
 * the entity, and the item view model's Bookmark. A click adds a bookmark, and EditBookmarkCommand
 * and DeleteBookmarkCommand edit or remove it; all three run through HandleBookmark. IsBookmarked
 * is set from the manager whenever Target changes, and again whenever the manager reports a change
 * for this target through the weak event. The project is looked up from the target entity the
 * first time it is needed and then cached, and HandleBookmark does nothing until it is found.
 */
#region

using System;
using System.Linq;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Logic.Services.Media;
using Logic.Services.Project;
using Logic.Services.Reports;
using Microsoft.Expression.Interactivity.Core;
using Services;
using ViewModels;

#endregion

namespace WPFComponents.DataDisplay.ConversationView
{
	public class BookmarkStarButton : System.Windows.Controls.Button, System.Windows.IWeakEventListener
	{
		/// <summary>
		/// For this control, an entity that is excluded in this manager counts as bookmarked.
		/// IsExcluded reads that state and SetExcluded writes it.
		/// </summary>
		private readonly ExclusionManager _bookmarkManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;

		/// <summary>
		/// Stays null until TargetPropertyChangedCallback or OnIsBookmarked resolves it from an
		/// entity. It is only assigned while null, so once set it is kept for any later Target.
		/// </summary>
		private ProjectState _project;

		/// <summary>
		/// Registers the dependency properties once, before any instance exists. Target gets a
		/// change callback that recomputes IsBookmarked, and IsBookmarked gets OnIsBookmarked. The
		/// DefaultStyleKey override makes WPF look up a style keyed by this type.
		/// </summary>
		static BookmarkStarButton()
		{
			TargetProperty = System.Windows.DependencyProperty.Register("Target", typeof(object), typeof(BookmarkStarButton), new System.Windows.PropertyMetadata(default(object), new System.Windows.PropertyChangedCallback(TargetPropertyChangedCallback)));
			TargetParentProperty = System.Windows.DependencyProperty.Register("TargetParent", typeof(object), typeof(BookmarkStarButton), new System.Windows.PropertyMetadata());
			IsBookmarkedProperty = System.Windows.DependencyProperty.Register("IsBookmarked", typeof(bool), typeof(BookmarkStarButton), new System.Windows.FrameworkPropertyMetadata(OnIsBookmarked));
			EditBookmarkCommandProperty = System.Windows.DependencyProperty.Register("EditBookmarkCommand", typeof(System.Windows.Input.ICommand), typeof(BookmarkStarButton), new System.Windows.UIPropertyMetadata());
			DeleteBookmarkCommandProperty = System.Windows.DependencyProperty.Register("DeleteBookmarkCommand", typeof(System.Windows.Input.ICommand), typeof(BookmarkStarButton), new System.Windows.UIPropertyMetadata());

			DefaultStyleKeyProperty.OverrideMetadata(typeof(BookmarkStarButton), new System.Windows.FrameworkPropertyMetadata(typeof(BookmarkStarButton)));
		}

		/// <summary>
		/// Registering as a weak listener lets the manager notify this button without holding it
		/// alive. The commands are created per instance, so each button acts on its own Target.
		/// </summary>
		public BookmarkStarButton()
		{
			_bookmarkManager.RegisterWeakEvent(this);
			Click += AddBookmark;
			EditBookmarkCommand = new ActionCommand(EditBookmark);
			DeleteBookmarkCommand = new ActionCommand(DeleteBookmark);
		}

		private void AddBookmark(object sender, RoutedEventArgs e)
		{
			HandleBookmark(Utils.BookmarkCommandStatus.Add);
		}

		private void EditBookmark()
		{
			HandleBookmark(Utils.BookmarkCommandStatus.Edit);
		}

		private void DeleteBookmark()
		{
			HandleBookmark(Utils.BookmarkCommandStatus.Delete);
		}

		/// <summary>
		/// Any missing piece (Target, project, a PAItemVM, its Data) silently ends the call, so
		/// nothing changes.
		/// </summary>
		private void HandleBookmark(Utils.BookmarkCommandStatus status)
		{
			if (Target == null) return;

			if (_project == null) return;

			var itemVm = Target as PAItemVM;

			if (itemVm == null) return;

			if (itemVm.Data == null) return;

			string entityName;
			// Only ModelVM and DataFileItem targets can be bookmarked; any other PAItemVM returns
			// here. The name becomes the bookmark's EntityTypeName.
			switch (itemVm)
			{
				case ModelPresenter.ModelVM _:
					entityName = ViewModelService.GetPluralName(itemVm.Data.GetType());
					break;
				case DataFileItem _:
					// For a file node, the first tag picks a resource key: a tag "Audio" reads the
					// string "GlobalAudio". A node without tags gets an empty name.
					var tag = (itemVm.Data as Data.Files.Node).Tags.FirstOrDefault();
					entityName = string.IsNullOrEmpty(tag) ? "" : Common.Resources.ResourceService.GetString($"Global{tag}");
					break;
				default:
					return;
			}

			switch (status)
			{
				// Deleting clears all three records, and the list removal is skipped when either
				// side is missing. Setting IsBookmarked to false also clears the Bookmark through
				// OnIsBookmarked.
				case Utils.BookmarkCommandStatus.Delete:
					if (itemVm.Bookmark != null && _project.EntityBookmarks != null)
					{
						_project.EntityBookmarks.Remove(itemVm.Bookmark);
					}
					_bookmarkManager.SetExcluded(itemVm.Data, false);
					itemVm.Bookmark = null;
					IsBookmarked = false;
					break;

				case Utils.BookmarkCommandStatus.Add:
				case Utils.BookmarkCommandStatus.Edit:
					var entityBookmarkWindow = new EntityBookmarkWindow.EntityBookmarkWindow(itemVm.Data, true);

					// Gives the modal dialog the main form as its owner. ShowDialog returning null
					// is treated as a cancel.
					Workspace.WorkspaceManager.SetMainFormAsOwner(entityBookmarkWindow);
					var dialogResult = entityBookmarkWindow.ShowDialog() ?? false;

					// The dialog can ask for deletion while returning false, and that path does
					// the same work as Delete.
					if (!dialogResult && entityBookmarkWindow.DeleteBookmark)
					{
						if (itemVm.Bookmark != null && _project.EntityBookmarks != null)
						{
							_project.EntityBookmarks.Remove(itemVm.Bookmark);
						}
						_bookmarkManager.SetExcluded(itemVm.Data, false);
						itemVm.Bookmark = null;
						IsBookmarked = false;
					}
					else
					{
						// An edit copies the dialog values only when the item was already
						// bookmarked, the dialog returned true, and a Bookmark is attached.
						if (IsBookmarked)
						{
							//edit
							if (dialogResult && itemVm.Bookmark != null)
							{
								itemVm.Bookmark.Name = entityBookmarkWindow.Name;
								itemVm.Bookmark.Description = entityBookmarkWindow.Description;
								itemVm.Bookmark.LastModifiedDate = entityBookmarkWindow.LastModifiedDate;
							}
						}
					}

					//add
					if (!IsBookmarked)
					{
						// When the dialog is cancelled on an unbookmarked item, nothing changes.
						// After the delete branch above, IsBookmarked is false but dialogResult is
						// also false, so no bookmark is re-added. EntityParent is null unless
						// TargetParent is IIdentifiable.
						if (dialogResult)
						{
							var entityBookmark = new EntityBookmark
							{
								CreationDate = entityBookmarkWindow.CreationDate,
								LastModifiedDate = entityBookmarkWindow.LastModifiedDate,
								Description = entityBookmarkWindow.Description,
								Entity = itemVm.Data,
								EntityTypeName = entityName,
								BookmarkId = entityBookmarkWindow.Id,
								Name = entityBookmarkWindow.Name,
								ProjectGuid = _project.Guid,
								EntityParent = TargetParent as IIdentifiable
							};
							// The list is created on the first bookmark of a project that has
							// none.
							if (_project.EntityBookmarks == null)
							{
								_project.EntityBookmarks = new global::Utils.Collections.ObservableList<EntityBookmark>();
							}

							_project.EntityBookmarks.Add(entityBookmark);
							// Setting IsBookmarked to true runs OnIsBookmarked, which looks the
							// bookmark up again in the list that now holds it.
							_bookmarkManager.SetExcluded(itemVm.Data, true);
							itemVm.Bookmark = entityBookmark;
							IsBookmarked = true;
						}
					}
					break;
			}
		}


		/// <summary>
		/// Runs on every Target change. Extract maps the value to an entity, and IsBookmarked comes
		/// from the manager. A null or unmappable target clears IsBookmarked.
		/// </summary>
		private static void TargetPropertyChangedCallback(System.Windows.DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var button = (BookmarkStarButton)dependencyObject;
			var target = Extract(dependencyPropertyChangedEventArgs.NewValue);
			//always visible
			System.Windows.Controls.ContextMenuService.SetShowOnDisabled(button, true);
			if (target == null) { button.IsBookmarked = false; return; }
			button.IsBookmarked = button._bookmarkManager.IsExcluded(target);
			// The new Target yields an IIdentifiable here, so its Id can be read.
			var targetId = target.Id;
			if (button._project == null)
			{
				button._project = Logic.Services.Project.ProjectService.GetProjectByEntity(target);
			}
			// Only a PAItemVM target gets its Bookmark attached here, matched by entity Id in the
			// project's list.
			if (button.IsBookmarked && button._project != null)
			{
				if (dependencyPropertyChangedEventArgs.NewValue is PAItemVM itemVm && button._project.EntityBookmarks != null)
					itemVm.Bookmark = button._project.EntityBookmarks.FirstOrDefault(e => e.Entity.Id == targetId);
			}
		}

		public object Target
		{
			get => GetValue(TargetProperty);
			set => SetValue(TargetProperty, value);
		}
		public object TargetParent
		{
			get => GetValue(TargetParentProperty);
			set => SetValue(TargetParentProperty, value);
		}

		public static readonly System.Windows.DependencyProperty TargetProperty;
		public static readonly System.Windows.DependencyProperty TargetParentProperty;

		/// <summary>
		/// Runs whenever IsBookmarked actually changes, whether HandleBookmark, the Target callback
		/// or the weak event changed it. True attaches the matching bookmark from the project,
		/// resolving the project first if it is still null; false detaches it.
		/// </summary>
		private static void OnIsBookmarked(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var bs = (BookmarkStarButton)d;
			if (bs == null) return;
			var itemVm = bs.Target as PAItemVM;
			if (itemVm == null) return;
			if ((bool)e.NewValue)
			{
				if (bs._project == null)
				{
					bs._project = ProjectService.GetProjectByEntity(itemVm.Data);
					if (bs._project == null) return;
				}
				if (bs._project.EntityBookmarks != null && bs._project.EntityBookmarks.Count > 0)
				{
					itemVm.Bookmark = bs._project.EntityBookmarks.FirstOrDefault(b => b.Entity.Id == itemVm.Data.Id);
				}
			}
			else
			{
				itemVm.Bookmark = null;
			}
		}

		public bool IsBookmarked
		{
			get => (bool)GetValue(IsBookmarkedProperty);
			// Only this control sets the value, and callers read it. SetBookmarkedValue writes it
			// through SetValue.
			private set => SetValue(IsBookmarkedProperty, value);
		}

		public static readonly System.Windows.DependencyProperty IsBookmarkedProperty;

		public System.Windows.Input.ICommand EditBookmarkCommand
		{
			get => (System.Windows.Input.ICommand)GetValue(EditBookmarkCommandProperty);
			set => SetValue(EditBookmarkCommandProperty, value);
		}

		public System.Windows.Input.ICommand DeleteBookmarkCommand
		{
			get => (System.Windows.Input.ICommand)GetValue(DeleteBookmarkCommandProperty);
			set => SetValue(DeleteBookmarkCommandProperty, value);
		}

		public static readonly System.Windows.DependencyProperty EditBookmarkCommandProperty;
		public static readonly System.Windows.DependencyProperty DeleteBookmarkCommandProperty;

		/// <summary>
		/// Dispatches on the runtime type name, so a subclass with a different name falls to the
		/// IIdentifiable cast. A DataFileItem yields its Node, and a ModelVM yields its Data.
		/// </summary>
		private static IIdentifiable Extract(object item)
		{
			if (item == null) return null;
			var type = item.GetType();
			switch (type.Name)
			{
				case "DataFileItem":
					return ((DataFileItem)item).Node;
				case "ModelVM":
					return ((ModelPresenter.ModelVM)item).Data;
				default:
					return item as IIdentifiable;
			}
		}


		/// <summary>
		/// Returning true tells the weak event manager the event was handled. Events from other
		/// managers are refused.
		/// </summary>
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(ExclusionManager))
			{
				BookmarkExculsionChanged(e as ItemExclusionChangedEventArgs);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves to the UI thread through WorkspaceManager when needed. Only changes that contain
		/// this button's own target update it, and the update is queued with BeginInvoke rather
		/// than applied at once.
		/// </summary>
		private void BookmarkExculsionChanged(ItemExclusionChangedEventArgs itemExclusionChangedEventArgs)
		{
			if (Workspace.WorkspaceManager.InvokeRequired)
			{
				Workspace.WorkspaceManager.SafeThreadCall<ItemExclusionChangedEventArgs>(BookmarkExculsionChanged, itemExclusionChangedEventArgs);
				return;
			}

			var target = Extract(GetValue(TargetProperty));
			if (target != null && target.Id != Guid.Empty && itemExclusionChangedEventArgs.IsContained(target))
			{
				Dispatcher.BeginInvoke(
					new Action<ItemExclusionChangedEventArgs>(SetBookmarkedValue),
					itemExclusionChangedEventArgs);
			}
		}
		/// <summary>
		/// The manager's excluded flag becomes IsBookmarked, which in turn runs OnIsBookmarked.
		/// </summary>
		private void SetBookmarkedValue(ItemExclusionChangedEventArgs itemExclusionChangedEventArgs)
		{
			SetValue(IsBookmarkedProperty, itemExclusionChangedEventArgs.IsExcluded);
		}
	}
}
