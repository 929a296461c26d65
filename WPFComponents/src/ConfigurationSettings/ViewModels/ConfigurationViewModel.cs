/*
 * Base view model for one configuration page. It tracks validity, dirty, restart and tab-closing
 * flags and raises PropertyChanged for each. Construction suspends dirty tracking, lets a subclass
 * load its state through OnInit and then Refresh, and only then enables tracking. Any exception in
 * that sequence is shown through the workspace instead of escaping the constructor.
 */
using System;
using System.ComponentModel;
using Common.Resources;
using WPFComponents.Workspace;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class ConfigurationViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isValid;
        private bool _isDirty;
        private bool _restartRequired;
        private bool _reopenRequired;

        private bool _closeTabsRequired;
        private bool _isInitialized;



        public string ViewName { get; set; }
        public string TypeName { get { return GetType().Name; } }
        public string ViewIcon { get; set; }

        public bool RestartRequired
        {
            get { return _restartRequired; }
            set
            {
                _restartRequired = value;
                OnPropertyChanged("RestartRequired");
                
            }
        }

        /// <summary>
        /// Always false in this class; a subclass must override it to report a reopen.
        /// </summary>
        public virtual bool ReopenRequired { get { return false; } }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // Assignments made while IsInitialized is false, such as during OnInit or Refresh,
                // are dropped, so loading values does not mark the page as changed.
                if (!IsInitialized)
                    return;
                _isDirty = value;
                OnPropertyChanged("IsDirty");
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                OnPropertyChanged("IsValid");
            }
        }        

        public bool CloseTabRequired
        {
            get { return _closeTabsRequired; }
            set
            {
                _closeTabsRequired = value;
                OnPropertyChanged("CloseTabRequired");
                
            }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                _isInitialized = value;
                OnPropertyChanged("IsInitialized");
            }
        }

        /// <summary>
        /// Overrides of OnInit and Refresh run here, before the subclass constructor body, so they
        /// see only state set by field initializers.
        /// </summary>
        public ConfigurationViewModel()
        {
            Initialize();
        }

        public virtual void OnInit()
        {
        }

        private void OnInitInner()
        {
            // IsValid is reset to true, so the page counts as valid unless OnInit or Refresh says
            // otherwise. If either throws, IsInitialized stays false and IsDirty keeps ignoring
            // changes.
            IsInitialized = false;
            IsValid = true;
            OnInit();
            Refresh();
            IsInitialized = true;            
        }
        
        public virtual void ActivatePage()
        {
        }

        /// <summary>
        /// The default returns true, so a page without an override never blocks checking or saving.
        /// </summary>
        public virtual bool CheckPage()
        {
            return true;
        }

        public virtual bool SavePage()
        {
            return true;
        }

        public virtual void OnPageSaved()
        {
        }

        public virtual void Cancel()
        {
        }

        public virtual void Refresh()
        {

        }

        internal void Initialize()
        {
            try
            {                
                OnInitInner();
            }
            catch (Exception ex)
            {
                WorkspaceManager.ShowException(ex, ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationPage"), false);
            }
        }
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propName)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null handler to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propName));
        }

        #endregion INotifyPropertyChanged Members
    }
}
