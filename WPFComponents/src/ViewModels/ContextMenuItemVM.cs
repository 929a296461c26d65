/*
 * View models for context menu entries. Each item carries a title, an optional image, a command
 * and a list of child items for submenus, and every public constructor chains to the private one
 * that creates the empty Items list. SeparatorMenuItemVM adds no members and differs only by its
 * type.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

namespace WPFComponents.ViewModels
{
    public class ContextMenuItemVM : BaseViewModel
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private ContextMenuItemVM(string title, System.Uri image)
        {
            this.Title = title;
            this.Image = image;
            this.Items = new ObservableCollection<ContextMenuItemVM>();
        }

        /// <summary>
        /// Wraps the action in a DelegateCommand; a null action throws ArgumentNullException.
        /// </summary>
        public ContextMenuItemVM(string title, System.Action action, System.Uri image = null)
            : this(title, image)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            this.Command = new DelegateCommand(action);
        }

        /// <summary>
        /// Unlike the action overload, this one accepts a null command.
        /// </summary>
        public ContextMenuItemVM(string title, ICommand command, System.Uri image = null)
            : this(title, image)
        {
            this.Command = command;
        }

        public ContextMenuItemVM()
            : this(string.Empty, null)
        { }

        public ObservableCollection<ContextMenuItemVM> Items { get; private set; }

        public string Title { get; set; }

        public ICommand Command { get; private set; }

        public System.Uri Image { get; set; }

        public string AutomationId { get; set; }
    }

    public class SeparatorMenuItemVM : ContextMenuItemVM
    {
    }
}
