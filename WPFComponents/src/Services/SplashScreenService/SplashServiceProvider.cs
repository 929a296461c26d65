using System;
using System.Threading;
using System.Windows.Threading;
using Data.Core;

namespace WPFComponents.Services.SplashScreenService
{
	/// <summary>
	/// Shows the splash window on a thread of its own, so that it keeps painting while the start-up
	/// thread is busy creating services. SetStatus and CloseSplash may be called from any thread;
	/// before ShowSplash and after CloseSplash they do nothing.
	/// </summary>
	public class SplashServiceProvider : ISplashServiceProvider
	{
		private readonly ApplicationType _applicationType;
		private readonly object _sync = new object();
		private SplashWindow _window;

		public SplashServiceProvider(ApplicationType applicationType)
		{
			_applicationType = applicationType;
		}

		public void ShowSplash()
		{
			lock (_sync)
			{
				if (_window != null)
					return;

				using (var shown = new ManualResetEvent(false))
				{
					var thread = new Thread(() =>
						{
							try
							{
								_window = new SplashWindow(_applicationType.ToString());
								_window.Show();
							}
							finally
							{
								shown.Set();
							}
							Dispatcher.Run();
						});
					thread.SetApartmentState(ApartmentState.STA);
					thread.IsBackground = true;
					thread.Name = "Splash screen";
					thread.Start();
					shown.WaitOne();
				}
			}
		}

		public void SetStatus(string status)
		{
			lock (_sync)
			{
				var window = _window;
				if (window != null)
					window.Dispatcher.BeginInvoke(new Action(() => window.Status = status));
			}
		}

		public void CloseSplash()
		{
			lock (_sync)
			{
				if (_window == null)
					return;

				var window = _window;
				_window = null;
				window.Dispatcher.Invoke(new Action(window.Close));
				window.Dispatcher.InvokeShutdown();
			}
		}
	}
}
