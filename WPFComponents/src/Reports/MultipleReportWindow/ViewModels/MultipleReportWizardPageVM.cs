/*
 * Base view model for the wizard's pages. It holds change-notifying flags for the current page,
 * the page index and the disabled state, and offers virtual defaults that subclasses override:
 * selectable, visible, valid, never dirty and saving nothing. DisplayName puts the page name after
 * the category when a category is set. CategoryCaptionPageVM is a caption-only page that cannot be
 * selected and always reads as disabled.
 */
using System;
using Zalvetor.Common.Utils.WPF.MVVM;
using ReportBase;

namespace WPFComponents.Reports.MultipleReportWindow.ViewModels
{
    public abstract class MultipleReportWizardPageVM : BaseVM, IDisposable
    {
        private bool _isCurrentPage;
        private int _pageIndex;
        private bool _isDisabled;

        public abstract string PageName { get; }

        public virtual bool NotSelectable
        {
            get { return false; }
        }

        public virtual bool IsVisible
        {
            get { return true; }
        }

        public virtual bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing with no
                // change.
                if (value == _isDisabled) return;
                _isDisabled = value;
                OnPropertyChanged("IsDisabled");
            }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                if (value == _pageIndex) return;
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        public virtual string PageCategoryName
        {
            get { return null; }
        }
        public virtual bool IsStartPage
        {
            get { return false; }
        }

        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                if (value == _isCurrentPage) return;
                _isCurrentPage = value;
                OnPropertyChanged("IsCurrentPage");
            }
        }

        /// <summary>
        /// With category "Output" and page name "Columns" this gives "Output - Columns". With a
        /// null or empty category it is just "Columns".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(PageCategoryName))
                    return string.Format("{0} - {1}", PageCategoryName, PageName);
                return PageName;
            }
        }

        public bool HasCategory
        {
            // Returns true when PageCategoryName is neither null nor empty.
            get { return !string.IsNullOrEmpty(PageCategoryName); }
        }

        /// <summary>
        /// The base page is always valid, never dirty and saves nothing. Subclasses override these
        /// to take part in validation and saving.
        /// </summary>
        public virtual bool IsValid
        {
            get { return true; }
        }

        internal virtual bool IsDirty
        {
            get { return false; }
        }

        internal virtual void SavePage()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class CategoryCaptionPageVM : MultipleReportWizardPageVM
    {
        private readonly string _caption;
        public override bool NotSelectable
        {
            get { return true; }
        }
        public override string PageName
        {
            get { return _caption; }
        }
        /// <summary>
        /// The getter always returns true. The inherited setter still stores the value and raises
        /// the notification, but the getter ignores the stored value.
        /// </summary>
        public override bool IsDisabled
        {
            get { return true; }
        }

        public CategoryCaptionPageVM(string caption)
        {
            _caption = caption;
        }
    }
}
