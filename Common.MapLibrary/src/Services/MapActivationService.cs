namespace Common.MapLibrary.Services
{
    using Common.MapLibrary.ViewModels.MapActivation;
    using Common.MapLibrary.Windows;
    using Common.Resources;

    using System;
    using System.Windows;

    /// <summary>
    /// Activation of the online map provider for a licence id. Stand-in: the provider's activation
    /// service cannot be reached from this build, so every activation is refused and the maps stay
    /// not activated. No local key or state can activate them.
    /// </summary>
    public static class MapActivationService
    {
        #region [  Properties  ]
        /// <summary>
        /// False: the maps are not activated. Null would mean the state is not known yet.
        /// </summary>
        public static bool? IsActivated
        {
            get { return false; }
        }
        #endregion

        #region [  Methods  ]
        #region [  Public  ]
        /// <summary>
        /// Asks the provider to activate the id, without any window. Always refused here.
        /// </summary>
        public static void Activate(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("id");
            }

            LogService.Warning("Map activation refused for Id: {0}, the activation service is not available.", id);
            throw new InvalidOperationException("The map activation service is not available.");
        }

        /// <summary>
        /// The interactive flow: the description dialog, and when the user chooses Activate, the
        /// dialog that runs the activation and shows its outcome.
        /// </summary>
        public static void Activate(string id, Window owner)
        {
            if (ShowDialog(new MapActivationDescriptionViewModel(), owner) == true)
            {
                ShowDialog(new MapActivationProccessViewModel(id), owner);
            }
        }

        /// <summary>
        /// Activation without any window or exception: a refusal is only logged.
        /// </summary>
        public static void ActivateSilently(string id)
        {
            try
            {
                Activate(id);
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }
        }

        /// <summary>
        /// Withdraws the activation; the maps are not activated afterwards.
        /// </summary>
        public static void Deactivate()
        {
            LogService.Info("Map activation withdrawn.");
        }
        #endregion

        #region [  Private  ]
        private static bool? ShowDialog(object viewModel, Window owner)
        {
            var window = new GenericWindow
            {
                DataContext = viewModel,
                Title = ResourceService.GetString("ML_MapActivation_T"),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                Owner = owner
            };
            return window.ShowDialog();
        }
        #endregion
        #endregion
    }
}
