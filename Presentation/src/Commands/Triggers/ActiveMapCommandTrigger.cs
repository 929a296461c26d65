using System;
using System.Threading;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.MapLibrary.Services;
using Common.Resources;
using Presentation.Commands.Triggers.Base;

namespace Presentation.Commands.Triggers
{
    class ActiveMapCommandTrigger : BaseCommandTrigger
    {
        private int _windowIsShown;
        private bool WindowIsShown { get { return _windowIsShown == 1; } set { int val = value ? 1 : 0; Interlocked.Exchange(ref _windowIsShown, val); } }
        public ActiveMapCommandTrigger()
        {
            IsCheckable = true;
        }

        public override bool IsChecked
        {
            get
            {
                if (MapActivationService.IsActivated == null)
                    return false;

                return MapActivationService.IsActivated.Value;
            }
        }

        public override bool CanExecute(object parameter)
        {
                return !WindowIsShown && base.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            if (WindowIsShown || IsChecked)
                return;

            try
            {
                var license = ServiceManager.Get<ILicenseService>();
                if (license.IsFeatureExpired("Maps"))
                {
                    MessageBox.Show(ResourceService.GetString("NoValidLicenseFound"));
                    return;
                }

                WindowIsShown = true;
                MapActivationService.Activate(license.GetLicenseID(), Application.Current.MainWindow);
                Refresh(null);
                WindowIsShown = false;
            }
            catch (Exception ex)
            {
                WindowIsShown = false;
                MessageBox.Show(string.Format("Failed to activate bing maps:{0}{1}", Environment.NewLine, ex.Message));
            }
        }
    }
}
