/*
 * Command that opens a PDF manual chosen at construction. The constructor maps the enum value to a
 * file name. For Analyzer, the choice depends on a license feature and the application mode, and
 * in reader mode the manual is extracted from the entry assembly's resources into the temp folder.
 * Execute switches to the assembly directory so relative names resolve, shows an error if the file
 * is absent, and otherwise opens it through the shell. Launch failures surface as a Win32Exception
 * and are reported in a message box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.Resources;
using WPFComponents.Commands.Triggers.Base;
using Services.Application;
using Services.Messages;
using Utils.IO;

namespace WPFComponents.Commands.Triggers
{
	class HelpCommandTrigger : BaseCommandTrigger
	{
		public enum HelpManuals
		{
			Python,
			iOS,
			Analyzer,
			AndroidDevices,
			BlackberryDevices,
			iOSDevices,
			WindowsPhoneDevices,
			Translation
		}

		private readonly string _manualFileName;
		/// <summary>
		/// These are bare file names that Execute resolves against the assembly directory; the
		/// reader manual instead becomes an absolute temp path.
		/// </summary>
		private const string PA_MANUAL_FILENAME = "UFEDPhysicalAnalyzer_Manual.pdf";
		private const string LA_MANUAL_FILENAME = "UFEDLogicalAnalyzer_Manual.pdf";
		private const string READER_MANUAL_FILENAME = "UFEDReader_Manual.pdf";
		private const string PYTHON_MANUAL_FILENAME = "Using the Python Shell.pdf";
		private const string IOS_MANUAL_FILENAME = "iOS_User_Manual.pdf";
		private const string ANDROID_DEVICES_MANUAL_FILENAME = "Android_Devices_Manual.pdf";
		private const string BLACKBERRY_DEVICES_MANUAL_FILENAME = "BlackBerry_Devices_Manual.pdf";
		private const string IOS_DEVICES_MANUAL_FILENAME = "iOS_Devices_Manual.pdf";
		private const string WINDOWS_PHONE_DEVICES_MANUAL_FILENAME = "Windows_Phone_Devices_Manual.pdf";
		private const string TRANSLATION_MANUAL_FILENAME = "Translation_Manual.pdf";

		public HelpCommandTrigger(HelpManuals manual)
		{
			switch (manual)
			{
				case HelpManuals.iOS:
					_manualFileName = IOS_MANUAL_FILENAME;
					break;
				case HelpManuals.Python:
					_manualFileName = PYTHON_MANUAL_FILENAME;
					break;
				case HelpManuals.AndroidDevices:
					_manualFileName = ANDROID_DEVICES_MANUAL_FILENAME;
					break;
				case HelpManuals.BlackberryDevices:
					_manualFileName = BLACKBERRY_DEVICES_MANUAL_FILENAME;
					break;
				case HelpManuals.iOSDevices:
					_manualFileName = IOS_DEVICES_MANUAL_FILENAME;
					break;
				case HelpManuals.WindowsPhoneDevices:
					_manualFileName = WINDOWS_PHONE_DEVICES_MANUAL_FILENAME;
					break;
				case HelpManuals.Translation:
					_manualFileName = TRANSLATION_MANUAL_FILENAME;
					break;
				case HelpManuals.Analyzer:
					// The physical license feature takes precedence over reader mode; without that
					// feature, non-reader mode gets the logical manual.
					if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("IsPhysical"))
						_manualFileName = PA_MANUAL_FILENAME;
					else
					{
						if (!ServiceManager.Get<ApplicationService>().IsUFEDReader)
						{
							_manualFileName = LA_MANUAL_FILENAME;
						}
						else
						{
							var rm = new ResourceManager("UFEDReader.Properties.Resources", Assembly.GetEntryAssembly());

							// The resource name is the manual's file name without ".pdf", with any
							// dots turned into underscores.
							string fileVarName = Path.GetFileNameWithoutExtension(READER_MANUAL_FILENAME).Replace(".", "_");
							byte[] resAsBytes = (byte[])rm.GetObject(fileVarName);

							// The manual is written to the temp folder because it exists here only
							// as an embedded byte resource.
							_manualFileName = Path.Combine(Path.GetTempPath(), READER_MANUAL_FILENAME);
							// Extracted to the temp folder on every construction, which overwrites
							// any earlier copy.
							File.WriteAllBytes(_manualFileName, resAsBytes);

						}
					}
					break;
			}
		
		}

	

		#region Public Methods

		/// <summary>
		/// Executes this command.
		/// </summary>
		/// <param name="parameter">An object parameter to the function, if needed.</param>
		public override void Execute(object parameter)
		{

			// Only Win32Exception is caught; Process.Start raises it when the file cannot be
			// opened, for example when no viewer is associated with PDFs.
			try
			{
				// Relative manual names resolve only once the current directory is the assembly's
				// directory.
				DirectoryUtil.SetCurrentDirectoryToAssemblyPath();
				if (!File.Exists(_manualFileName))
				{
					MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorHelp", _manualFileName),
                                        ResourceService.GetString("ClientWorkspaceCommandErrorHelpTitle"),
										MessageInput.Ok, MessageType.Error);
					return;
				}
				else
					Process.Start(_manualFileName);

			}
			catch(Win32Exception ex)
			{
				// The inner Format joins the resource text and the exception message; the outer
				// Format then fills any {0} in that text with the manual path.
				MessageService.Show(String.Format(String.Format("{0}\r\n\r\nFull error details:{1}",
                    ResourceService.GetString("ClientWorkspaceCommandErrorHelp2"), ex.Message), _manualFileName),
                                    ResourceService.GetString("ClientWorkspaceCommandErrorHelpTitle2"),
									MessageInput.Ok, MessageType.Error);
			}
		}

		#endregion
	}
}
