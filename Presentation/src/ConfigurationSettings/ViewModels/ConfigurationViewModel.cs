/*
 * Base view model for one configuration page. The constructor runs Initialize, which clears
 * IsInitialized, sets IsValid, calls the overridable OnInit and Refresh hooks, then sets
 * IsInitialized. Any exception is shown through WorkspaceManager rather than thrown. Derived pages
 * override the page hooks, and the flag setters raise PropertyChanged.
 */
using System;
using System.ComponentModel;
using Presentation.Workspace;
using Common.Resources;

namespace Presentation.ConfigurationSettings.ViewModels
{
    public class ConfigurationViewModel : INotifyPropertyChanged
    {
        public string ViewName { get; set; }
        public string TypeName { get { return GetType().Name; } }
        public string ViewIcon { get; set; }

        private bool _restartRequired;
        public bool RestartRequired { get { return _restartRequired; } set { _restartRequired = value; OnPropertyChanged("RestartRequired"); } }

        private bool _isDirty;
        /// <summary>
        /// Writes are dropped while IsInitialized is false, so values set during OnInit or Refresh
        /// never mark the page dirty.
        /// </summary>
        public bool IsDirty { set { if (!IsInitialized) { return; }   _isDirty = value; OnPropertyChanged("IsDirty");} get { return _isDirty; } }

        private bool _isValid;
        public bool IsValid { set { _isValid = value; OnPropertyChanged("IsValid"); } get { return _isValid; } }

        private bool _closeTabsRequired;
        public bool CloseTabRequired { get { return _closeTabsRequired; } set { _closeTabsRequired = value; OnPropertyChanged("CloseTabRequired"); } }

        private bool _isInitialized;
        public bool IsInitialized { get { return _isInitialized; } set { _isInitialized = value; OnPropertyChanged("IsInitialized");} }

        public ConfigurationViewModel()
        {
            // The virtual hooks called from here run before a derived class's constructor body.
            Initialize();
        }

        public virtual void OnInit() { }

        void OnInitInner()
        {
            // This is cleared first so that IsDirty assignments made by the hooks below are
            // ignored.
            IsInitialized = false;
            IsValid = true;
            OnInit();
            Refresh();
            IsInitialized = true;
        }

        public virtual void ActivatePage() { }
        /// <summary>
        /// The defaults accept the page, so a page that does not override these passes validation
        /// and saving.
        /// </summary>
        public virtual bool CheckPage() { return true; }
        public virtual bool SavePage() { return true; }
        public virtual void OnPageSaved() { }

        public virtual void Cancel() { }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Refresh() { }

        internal void Initialize()
        {
            try
            {
                OnInitInner();
            }
            catch (Exception e)
            {
                // After an exception IsInitialized stays false, so later IsDirty assignments have
                // no effect.
                WorkspaceManager.ShowException(e, ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationPage"), false);
            }
        }

        public virtual void OnPropertyChanged(string propName)
        {
            // The event is null when there are no subscribers.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
