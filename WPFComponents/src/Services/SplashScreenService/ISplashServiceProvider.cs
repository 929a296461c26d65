namespace WPFComponents.Services.SplashScreenService
{
	/// <summary>
	/// The splash screen shown while the program starts: shown once, told what start-up is doing,
	/// closed when the main window is up.
	/// </summary>
	public interface ISplashServiceProvider
	{
		void ShowSplash();

		void SetStatus(string status);

		void CloseSplash();
	}
}
