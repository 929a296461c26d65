/*
 * Exposes the application's menu and toolbar commands as static ICommand instances, each built
 * lazily on first read. Each property getter checks its private backing field. If the field is
 * empty, the getter wraps a trigger in a TriggerCommand or ActionTriggerCommand, stores it and
 * returns it. The trigger is either a dedicated trigger class or a BaseCommandTrigger around a
 * lambda. The getter also sets display data: a Header string from ResourceService, often a pack
 * URI icon, and sometimes a KeyGesture. Every later read returns that same stored instance. The
 * lambdas read workspace state, services and windows only when a command runs, not when it is
 * built, so the properties can be read in any order and hold no other shared state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.Commands.Triggers;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Services.FileSystemDump;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;
using Common.Resources;

namespace WPFComponents.Commands
{
    /// <summary>
    /// Application command
    /// Entrance to commands of the application
    /// </summary>
    public static class ApplicationCommands
    {
        #region Private Members

        /// <summary>
        /// Backing fields for the properties below. Each stays null until its property is first
        /// read, then holds that one command for the rest of the process, because nothing in this
        /// class ever sets a field back to null.
        /// </summary>
        private static ICommand _appleDeviceDumpUtilityCommand;
        private static ICommand _openFileCommand;
        private static ICommand _openAdvanceCommand;
        private static ICommand _closeProjectCommand;
        private static ICommand _saveSessionCommand;
        private static ICommand _loadSessionCommand;
        private static ICommand _exitCommand;
        private static ICommand _showWelcomeScreenCommand;
        private static ICommand _usbDumpCommand;
        private static ICommand _traceCommand;
        private static ICommand _tomtomImportCommand;
        private static ICommand _tomtomExportCommand;
        private static ICommand _dumpFileSystemCommand;
        private static ICommand _exportTokensCommand;
        private static ICommand _openBBBackupKeyRetriever;
        private static ICommand _openUFEDDOwnloaderCommand;
        private static ICommand _imageCarvingCommand;
        /// <summary>
        /// Backs OpenLinkAnalysisCommand; the field and property names differ, so search by the
        /// property name when tracing uses.
        /// </summary>
        private static ICommand _openLACommand;
        private static ICommand _stringCarvingCommand;
        private static ICommand _watchListEditorCommand;
        private static ICommand _applicationSettingsCommand;
        private static ICommand _malwareScanCommand;
        /// <summary>
        /// Backs the UpdateMalewareDBCommand property; the field and property are spelled
        /// differently.
        /// </summary>
        private static ICommand _updateMalewateDBCommand;
        private static ICommand _downloadTranslationPackCommand;
        private static ICommand _installTranslationPackFromFileCommand;
        private static ICommand _updateOfflineMapsPackageFromFileCommand;
        private static ICommand _projectSettingsCommand;
        /// <summary>
        /// Backs the PhytonSellCommand property, despite the different spelling of the field name.
        /// </summary>
        private static ICommand _pythonShellCommand;
        private static ICommand _phytonRunScriptCommand;
        private static ICommand _phytonRunScriptDebugCommand;
        private static ICommand _addRemovePluginCommand;
        private static ICommand _runPluginCommand;
        private static ICommand _chainManagerCommand;
        private static ICommand _updatePluginVersionCommand;
        private static ICommand _createReportCommand;
        private static ICommand _applicationManualCommand;
        private static ICommand _phytonManualCommand;
        private static ICommand _iosManualCommand;
        private static ICommand _showLicenseDetailsCommand;
        private static ICommand _zipLogFilesCommand;
        private static ICommand _zipLogFilesWithInfoCommand;
        private static ICommand _aboutCommand;
        /// <summary>
        /// Backs StartLKADemoCommand.
        /// </summary>
        private static ICommand _lkaIntroductionCommand;
        /// <summary>
        /// This field and the three after it back the Open...DevicesManualCommand properties at the
        /// end of the class, one per HelpManuals value.
        /// </summary>
        private static ICommand _androidDevicesManualCommand;
        private static ICommand _iOSDevicesManualCommand;
        private static ICommand _blackBerryDevicesManualCommand;
        private static ICommand _windowsPhoneDevicesManualCommand;
        /// <summary>
        /// Backs ShowCloudAnalyzerPromotionWindowCommand.
        /// </summary>
        private static ICommand _showCloudPromotionCommand;
        private static ICommand _licenseAgreementCommand;
        #endregion
        #region Commands
        /// <summary>
        /// Gets the open file command.
        /// </summary>
        public static ICommand OpenFileCommand
        {
            // This getter is the only place _openFileCommand is assigned. The null check makes
            // construction happen once, on the first read.
            get
            {
                if (_openFileCommand == null)
                {
                    // The lambda ignores its parameter and creates a new OpenCommand on every
                    // execution, so nothing from one open run carries into the next.
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o => new OpenCommand().Run());
                    // Declares Ctrl+O. OpenAdvanceCommand declares Ctrl+Shift+O, so the two
                    // gestures differ only by Shift; keep them distinct if either is changed.
                    _openFileCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripOpen"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Open.png"),
                        KeyGesture = new KeyGesture(Key.O, ModifierKeys.Control)
                    };
                }
                // Later reads return this cached instance, so Header keeps whatever text
                // ResourceService returned on the first read, even if resources change afterwards.
                return _openFileCommand;
            }
        }

        /// <summary>
        /// Gets the open advance command.
        /// </summary>
        public static ICommand OpenAdvanceCommand
        {
            get
            {
                if (_openAdvanceCommand == null)
                {
                    // Unlike OpenFileCommand, the work lives in a dedicated
                    // OpenAdvanceCommandTrigger rather than a lambda; this object supplies only
                    // the header, icon and Ctrl+Shift+O.
                    _openAdvanceCommand = new TriggerCommand(new OpenAdvanceCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripOpenAdvanced"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/OpenAdvanced.png"),
                        KeyGesture = new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift)
                    };
                }
                // Same instance on every read after the first.
                return _openAdvanceCommand;
            }
        }

        /// <summary>
        /// Gets the close project command.
        /// </summary>
        public static ICommand CloseProjectCommand
        {
            get
            {
                if (_closeProjectCommand == null)
                {
                    // Sets a header and Ctrl+W but no ImageSource, so this command carries no
                    // icon.
                    _closeProjectCommand = new TriggerCommand(new CloseProjectCommandTrigger())
                    {
                        Header = ResourceService.GetString("GlobalClose"),
                        KeyGesture = new KeyGesture(Key.W, ModifierKeys.Control)
                    };
                }
                // Returns the cached close command.
                return _closeProjectCommand;
            }
        }

        /// <summary>
        /// Gets the save session command.
        /// </summary>
        public static ICommand SaveSessionCommand
        {
            get
            {
                if (_saveSessionCommand == null)
                {
                    // Save and load session form a pair built the same way: a dedicated trigger
                    // plus header and icon, with no key gesture on either.
                    _saveSessionCommand = new TriggerCommand(new SaveSessionCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripSaveSession"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Save.png")
                    };
                }
                return _saveSessionCommand;
            }
        }

        /// <summary>
        /// Gets the load session command.
        /// </summary>
        public static ICommand LoadSessionCommand
        {
            get
            {
                if (_loadSessionCommand == null)
                {
                    // Counterpart of SaveSessionCommand, with its own trigger class and icon.
                    _loadSessionCommand = new TriggerCommand(new LoadSessionCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripLoadSession"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/loadSession.png")
                    };
                }
                return _loadSessionCommand;
            }
        }

        /// <summary>
        /// Gets the exit command.
        /// </summary>
        public static ICommand ExitCommand
        {
            get
            {
                if (_exitCommand == null)
                {
                    // Application.Current.MainWindow is read when the command runs, not when it is
                    // built, so it closes whichever window is the main window at that moment. Exit
                    // goes through that window's Close call rather than any direct shutdown here.
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o => Application.Current.MainWindow.Close());
                    _exitCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripExit")
                    };
                }
                // Returns the cached exit command.
                return _exitCommand;
            }
        }

        /// <summary>
        /// Gets the show welcome screen command.
        /// </summary>
        public static ICommand ShowWelcomeScreenCommand
        {
            get
            {
                if (_showWelcomeScreenCommand == null)
                {
                    // When run, this first marks the welcome screen visible and then selects it in
                    // the document tab group pane. Both objects come from
                    // WorkspaceManager.DefaultWorkItem at execution time, so the command does not
                    // need a work item to exist when it is first read.
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o =>
                                                                             {
                                                                                 WorkspaceManager.DefaultWorkItem.WelcomeScreen.IsVisible = true;
                                                                                 // The pane and the screen passed to Select both come
                                                                                 // from the same DefaultWorkItem, so the screen is
                                                                                 // selected in that work item's own tab group.
                                                                                 Services.Layout.DockService.Select(WorkspaceManager.DefaultWorkItem.DocumentTabGroupPane, WorkspaceManager.DefaultWorkItem.WelcomeScreen);
                                                                             });
                    _showWelcomeScreenCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripShowWelcomeScreen"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/house.png")
                    };
                }
                // Returns the cached welcome-screen command.
                return _showWelcomeScreenCommand;
            }
        }
     

        /// <summary>
        /// Gets the trace command.
        /// </summary>
        public static ICommand TraceCommand
        {
            get
            {
                if (_traceCommand == null)
                {
                    // Trace is wrapped in ActionTriggerCommand rather than TriggerCommand. Both
                    // wrapper types appear throughout this class, so keep the existing wrapper
                    // when editing a command.
                    _traceCommand = new ActionTriggerCommand(new TraceCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTraceWindow"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/TraceView.png")
                    };
                }
                // Returns the cached trace command.
                return _traceCommand;
            }
        }

        /// <summary>
        /// Gets the tomtom import command.
        /// </summary>
        public static ICommand TomtomImportCommand
        {
            get
            {
                if (_tomtomImportCommand == null)
                {
                    // Import and export are a matching pair of dedicated triggers. Each gets only
                    // a resource-based header, with no icon or key gesture.
                    _tomtomImportCommand = new TriggerCommand(new TomtomImportCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTomTomImport")
                    };
                }
                // Returns the cached import command.
                return _tomtomImportCommand;
            }
        }

        /// <summary>
        /// Gets the tomtom export command.
        /// </summary>
        public static ICommand TomtomExportCommand
        {
            get
            {
                if (_tomtomExportCommand == null)
                {
                    // Same shape as TomtomImportCommand, using the export trigger and its own
                    // resource key.
                    _tomtomExportCommand = new TriggerCommand(new TomtomExportCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTomTomExport")
                    };
                }
                // Returns the cached export command.
                return _tomtomExportCommand;
            }
        }

        /// <summary>
        /// Gets the dump file system command.
        /// </summary>
        public static ICommand DumpFileSystemCommand
        {
            get
            {
                if (_dumpFileSystemCommand == null)
                {
                    // BaseActiveLoadedProjectCommandTrigger wraps the dump call. The lambda passes
                    // no project, because DumpActiveProject takes no arguments. CanReaderRun is
                    // set to false and FeatureName to "DumpFileSystemMenu" on the trigger before
                    // it is wrapped.
                    IMenuCommandTrigger trigger = new BaseActiveLoadedProjectCommandTrigger(o => FileSystemDumpService.DumpActiveProject())
                                                  {
                                                      CanReaderRun = false,
                                                      FeatureName = "DumpFileSystemMenu"
                                                  };
                    // Declares Ctrl+D for the file-system dump.
                    _dumpFileSystemCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripDumpFileSystem"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/DumpFS.png"),
                        KeyGesture = new KeyGesture(Key.D, ModifierKeys.Control)
                    };
                }
                // Returns the cached dump command.
                return _dumpFileSystemCommand;
            }
        }

        /// <summary>
        /// Gets the export tokens command.
        /// </summary>
        public static ICommand ExportTokensCommand
        {
            get
            {
                if (_exportTokensCommand == null)
                {
                    // The trigger is given CanReaderRun = false in its own initializer before
                    // TriggerCommand wraps it.
                    ExportTokensCommandTrigger trigger = new ExportTokensCommandTrigger { CanReaderRun = false };
                    // Declares Ctrl+E.
                    _exportTokensCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripExportTokens"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/export_tokens.png"),
                        KeyGesture = new KeyGesture(Key.E, ModifierKeys.Control)
                    };
                }
                // Returns the cached export-tokens command.
                return _exportTokensCommand;
            }
        }

        /// <summary>
        /// Gets the open BB backup key retriever.
        /// </summary>
        public static ICommand OpenBBBackupKeyRetriever
        {
            get
            {
                if (_openBBBackupKeyRetriever == null)
                {
                    // Only Header is set; there is no icon or gesture, and the trailing comma in
                    // the initializer is legal C#.
                    _openBBBackupKeyRetriever = new TriggerCommand(new OpenBBBackupKeyRetrieverTrigger())
                    {
                        Header = ResourceService.GetString("OpenBBBackupKeyRetrieverCommandTitle"),
                    };
                }
                // Returns the cached command; this property's name has no Command suffix, unlike
                // most others here.
                return _openBBBackupKeyRetriever;
            }
        }

        /// <summary>
        /// Gets the open UFEDD ownloader command.
        /// </summary>
        public static ICommand OpenUFEDDOwnloaderCommand
        {
            get
            {
                if (_openUFEDDOwnloaderCommand == null)
                {
                    // Declares Ctrl+U, with a download icon.
                    _openUFEDDOwnloaderCommand = new TriggerCommand(new OpenUFEDDOwnloaderCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripReadDataFromUFED"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Download.png"),
                        KeyGesture = new KeyGesture(Key.U, ModifierKeys.Control)
                    };
                }
                // Returns the cached downloader command.
                return _openUFEDDOwnloaderCommand;
            }
        }

        /// <summary>
        /// Gets the image carving command.
        /// </summary>
        public static ICommand ImageCarvingCommand
        {
            get
            {
                if (_imageCarvingCommand == null)
                {
                    // Uses ActionTriggerCommand, as StringCarvingCommand below does.
                    _imageCarvingCommand = new ActionTriggerCommand(new ImageCarvingCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripImageCarving"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/CarvedImage.png")
                    };
                }
                // Returns the cached image-carving command.
                return _imageCarvingCommand;
            }
        }

        /// <summary>
        /// Gets the open link analysis command.
        /// </summary>
        public static ICommand OpenLinkAnalysisCommand
        {
            get
            {
                if (_openLACommand == null)
                {
                    // The trigger is created before the command because its NotInstalled and
                    // OldVersion flags decide the tooltip text.
                    var openLACommandTrigger = new OpenLACommandTrigger();

                    // NotInstalled takes precedence. If both flags are true, the tooltip shows the
                    // not-installed text. If only OldVersion is true, it shows the old-version
                    // text. If both are false, the tooltip is string.Empty.
                    var messageText = openLACommandTrigger.NotInstalled
                                          ? ResourceService.GetString("OpenLinkAnalysisCommandNotInstalled")
                                          : (openLACommandTrigger.OldVersion
                                                 ? ResourceService.GetString("OpenLinkAnalysisCommandOldVersion")
                                                 : string.Empty);
                    // The tooltip is computed once, here. Any later change in the trigger's flags
                    // does not update the ToolTip of this cached command.
                    _openLACommand = new TriggerCommand(openLACommandTrigger)
                                         {
                                             Header = ResourceService.GetString("OpenLAWindowTitle"),
                                             ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/openLA.png"),
                                             ToolTip = messageText
                                         };

                }
                // Returns the cached link-analysis command.
                return _openLACommand;
            }
        }

        /// <summary>
        /// Gets the string carving command.
        /// </summary>
        public static ICommand StringCarvingCommand
        {
            get
            {
                if (_stringCarvingCommand == null)
                {
                    // Header only: no icon and no gesture.
                    _stringCarvingCommand = new ActionTriggerCommand(new StringCarvingCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripStringCarving")
                    };
                }
                // Returns the cached string-carving command.
                return _stringCarvingCommand;
            }
        }

        /// <summary>
        /// Wraps WatchlistEditorCommandTriger in a TriggerCommand with a header and an eye icon,
        /// and no key gesture.
        /// </summary>
        public static ICommand WatchListEditorCommand
        {
            get
            {
                if (_watchListEditorCommand == null)
                {
                    _watchListEditorCommand = new TriggerCommand(new WatchlistEditorCommandTriger())
                    {
                        Header = ResourceService.GetString("WatchListEditorTitle"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/eye_16.png")
                    };
                }
                // Returns the cached watch-list command.
                return _watchListEditorCommand;
            }

        }

        /// <summary>
        /// Gets the application settings command.
        /// </summary>
        public static ICommand ApplicationSettingsCommand
        {
            get
            {
                if (_applicationSettingsCommand == null)
                {
                    // Declares Ctrl+T for application settings.
                    _applicationSettingsCommand = new TriggerCommand(new ApplicationSettingsCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripSettings"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Settings.png"),
                        KeyGesture = new KeyGesture(Key.T, ModifierKeys.Control)
                    };
                }
                // Returns the cached settings command.
                return _applicationSettingsCommand;
            }
        }

        /// <summary>
        /// Gets the malware scan command.
        /// </summary>
        public static ICommand MalwareScanCommand
        {
            get
            {
                if (_malwareScanCommand == null)
                {
                    // The scan uses TriggerCommand, while the database update below uses
                    // ActionTriggerCommand.
                    _malwareScanCommand = new TriggerCommand(new MalwareScanCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripScanMalware"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/virus.png")
                    };
                }
                // Returns the cached scan command.
                return _malwareScanCommand;
            }
        }

        /// <summary>
        /// Gets the update malewate DB command.
        /// </summary>
        public static ICommand UpdateMalewareDBCommand
        {
            get
            {
                if (_updateMalewateDBCommand == null)
                {
                    // Signature database update, wrapped in ActionTriggerCommand with its own
                    // header and icon.
                    _updateMalewateDBCommand = new ActionTriggerCommand(new UpdateMalwareDBCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripUpdateSignatureDatabase"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/malwareupdate.png")
                    };
                }
                // Returns the cached update command.
                return _updateMalewateDBCommand;
            }
        }

        /// <summary>
        /// Gets the install translation pack from file command.
        /// </summary>
        public static ICommand InstallTranslationPackFromFileCommand
        {
            get
            {
                if (_installTranslationPackFromFileCommand == null)
                {
                    // No Header, ImageSource or KeyGesture is set here, unlike most commands in
                    // this class. The trigger gets CanReaderRun = false inline.
                    _installTranslationPackFromFileCommand = new ActionTriggerCommand(new InstallTranslationPackFromFileCommandTrigger { CanReaderRun = false });
                }
                // Returns the cached install command.
                return _installTranslationPackFromFileCommand;
            }
        }

        /// <summary>
        /// Same bare pattern as InstallTranslationPackFromFileCommand: an ActionTriggerCommand
        /// around a trigger with CanReaderRun = false and no display properties.
        /// </summary>
        public static ICommand DownloadTranslationPackCommand
        {
            get
            {
                if (_downloadTranslationPackCommand == null)
                {
                    _downloadTranslationPackCommand = new ActionTriggerCommand(new DownloadTranslationPackCommandTrigger { CanReaderRun = false });
                }

                // Returns the cached download command.
                return _downloadTranslationPackCommand;
            }
        }

        /// <summary>
        /// Gets the update offline maps package from file command.
        /// </summary>
        public static ICommand UpdateOfflineMapsPackageFromFileCommand
        {
            get
            {
                if (_updateOfflineMapsPackageFromFileCommand == null)
                {
                    // Third command in the bare ActionTriggerCommand pattern: only CanReaderRun =
                    // false is set, on the trigger.
                    _updateOfflineMapsPackageFromFileCommand = new ActionTriggerCommand(new UpdateOfflineMapsPackageFromFileCommandTrigger { CanReaderRun = false });
                }
                // Returns the cached maps-package command.
                return _updateOfflineMapsPackageFromFileCommand;
            }
        }

        /// <summary>
        /// Gets the project settings command.
        /// </summary>
        public static ICommand ProjectSettingsCommand
        {
            get
            {
                if (_projectSettingsCommand == null)
                {
                    // Declares Ctrl+P. The header key comes from a different key family than the
                    // menu-strip keys used elsewhere.
                    _projectSettingsCommand = new TriggerCommand(new ProjectSettingsCommandTrigger())
                    {
                        Header = ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlProjectSettings"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/projectsettings.png"),
                        KeyGesture = new KeyGesture(Key.P, ModifierKeys.Control)
                    };
                }
                // Returns the cached project-settings command.
                return _projectSettingsCommand;
            }
        }
        /// <summary>
        /// Gets the apple device dump utility command.
        /// </summary>
        public static ICommand AppleDeviceDumpUtilityCommand
        {
            get
            {
                if (_appleDeviceDumpUtilityCommand == null)
                {
                    // Declares Ctrl+I.
                    _appleDeviceDumpUtilityCommand = new TriggerCommand(new AppleDeviceDumpUtilityCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAppleDeviceDumpUtility"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/iphone_app.png"),
                        KeyGesture = new KeyGesture(Key.I, ModifierKeys.Control)
                    };
                }
                // Returns the cached device-dump command.
                return _appleDeviceDumpUtilityCommand;
            }
        }

        /// <summary>
        /// Gets usb dump command.
        /// </summary>
        public static ICommand USBDumpCommand
        {
            get
            {
                if (_usbDumpCommand == null)
                {
                    // Declares Ctrl+J. Gestures already taken in this class are Ctrl+O,
                    // Ctrl+Shift+O, Ctrl+W, Ctrl+D, Ctrl+E, Ctrl+U, Ctrl+T, Ctrl+P, Ctrl+I,
                    // Ctrl+J, Ctrl+R and F1.
                    _usbDumpCommand = new TriggerCommand(new USBDumpCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripUSBDump"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/USBDumper.png"),
                        KeyGesture = new KeyGesture(Key.J, ModifierKeys.Control)
                    };
                }
                // Returns the cached USB dump command.
                return _usbDumpCommand;
            }
        }
        /// <summary>
        /// Gets phyton shell command
        /// </summary>
        public static ICommand PhytonSellCommand
        {
            get
            {
                if (_pythonShellCommand == null)
                {
                    // Shell command with a header and icon, and no gesture.
                    _pythonShellCommand = new TriggerCommand(new IronPhytonShellCommandTrigger())
                                              {
                                                  Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonShell"),
                                                  ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Shell.png")
                                              };
                }
                // Returns the cached shell command; the property is named PhytonSellCommand.
                return _pythonShellCommand;
            }
        }

        /// <summary>
        /// Gets phyton run script command
        /// </summary>
        public static ICommand PhytonRunScriptCommand
        {
            get
            {
                if (_phytonRunScriptCommand == null)
                {
                    // The trigger is constructed with the argument false.
                    _phytonRunScriptCommand = new TriggerCommand(new IronPhytonRunScriptCommandTrigger(false))
                                                  {
                                                      Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonRunScript"),
                                                      ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Python.png"),
                                                  };
                }
                // Returns the cached run-script command.
                return _phytonRunScriptCommand;
            }
        }

        /// <summary>
        /// Gets phyton run script command
        /// </summary>
        public static ICommand PhytonRunScriptDebugCommand
        {
            get
            {
                if (_phytonRunScriptDebugCommand == null)
                {
                    // This trigger is constructed with true, while PhytonRunScriptCommand passes
                    // false.
                    _phytonRunScriptDebugCommand = new TriggerCommand(new IronPhytonRunScriptCommandTrigger(true))
                                                  {
                                                      Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonRunScriptDebug"),
                                                      ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Python.png"),
                                                  };
                }
                // Returns the cached debug run-script command; it shares Python.png with the
                // non-debug command, so only the header tells them apart.
                return _phytonRunScriptDebugCommand;
            }
        }

        /// <summary>
        /// Gets the add remove plugin command.
        /// </summary>
        public static ICommand AddRemovePluginCommand
        {
            get
            {
                if (_addRemovePluginCommand == null)
                {
                    // Dedicated trigger for adding and removing plugins, with a header and icon.
                    _addRemovePluginCommand = new TriggerCommand(new AddRemovePluginCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAddRemovePlugins"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/plugin_add.png")
                    };
                }
                // Returns the cached plugin management command.
                return _addRemovePluginCommand;
            }
        }

        /// <summary>
        /// Gets the run plugin command.
        /// </summary>
        public static ICommand RunPluginCommand
        {
            get
            {
                if (_runPluginCommand == null)
                {
                    // RunPluginCommandTrigger is constructed with null as its only argument.
                    _runPluginCommand = new TriggerCommand(new RunPluginCommandTrigger(null))
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripRunPlugin"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/plugin_go.png")
                    };
                }
                // Returns the cached run-plugin command.
                return _runPluginCommand;
            }
        }

        /// <summary>
        /// Gets the chain manager command.
        /// </summary>
        public static ICommand ChainManagerCommand
        {
            get
            {
                if (_chainManagerCommand == null)
                {
                    // IChainManagerService is resolved through ServiceManager each time the
                    // command runs. The service therefore has to be registered by the time the
                    // command executes, not when this property is first read. The trigger also
                    // gets FeatureName "PluginsMenu" and CanReaderRun = false.
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o => ServiceManager.Get<Interfaces.Services.IChainManagerService>().ShowChainManagerWindow())
                                                  {
                                                      FeatureName = "PluginsMenu",
                                                      CanReaderRun = false
                                                  };
                    _chainManagerCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ChainManagerChainManager"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/link.png")
                    };
                }
                // Returns the cached chain manager command.
                return _chainManagerCommand;
            }
        }

        /// <summary>
        /// Gets the update plugin version command.
        /// </summary>
        public static ICommand UpdatePluginVersionCommand
        {
            get
            {
                if (_updatePluginVersionCommand == null)
                {
                    // ActionTriggerCommand with a header only.
                    _updatePluginVersionCommand = new ActionTriggerCommand(new RunPluginUpdateVersionCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripRunPluginUpdateVersion")
                    };
                }
                // Returns the cached update-version command.
                return _updatePluginVersionCommand;
            }
        }

        /// <summary>
        /// Gets the create report command.
        /// </summary>
        public static ICommand CreateReportCommand
        {
            get
            {
                if (_createReportCommand == null)
                {
                    // Declares Ctrl+R, and wraps the trigger in ActionTriggerCommand.
                    _createReportCommand = new ActionTriggerCommand(new CreateReportCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripGenerateReport"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Report.png"),
                        KeyGesture = new KeyGesture(Key.R, ModifierKeys.Control)
                    };
                }
                // Returns the cached report command.
                return _createReportCommand;
            }
        }

        /// <summary>
        /// Gets the application manual command.
        /// </summary>
        public static ICommand ApplicationManualCommand
        {
            get
            {
                if (_applicationManualCommand == null)
                {
                    // Binds F1 with no modifier to the HelpManuals.Analyzer manual.
                    _applicationManualCommand = new TriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.Analyzer))
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripManual"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/Help.png"),
                        KeyGesture = new KeyGesture(Key.F1)
                    };
                }
                // Returns the cached manual command.
                return _applicationManualCommand;
            }
        }

        /// <summary>
        /// Gets the phyton manual command.
        /// </summary>
        public static ICommand PhytonManualCommand
        {
            get
            {
                if (_phytonManualCommand == null)
                {
                    // The nested braces belong to two objects. The inner initializer sets
                    // FeatureName and CanReaderRun on the HelpCommandTrigger. The outer one then
                    // sets Header on the TriggerCommand that wraps it.
                    _phytonManualCommand = new TriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.Python)
                    {
                        FeatureName = "PythonMenu",
                        CanReaderRun = false
                    })
                    {
                        // Header only, with no icon or gesture.
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonManual"),
                    };
                }
                // Returns the cached manual command.
                return _phytonManualCommand;
            }
        }

        /// <summary>
        /// Gets the ios manual command.
        /// </summary>
        public static ICommand iOSManualCommand
        {
            get
            {
                if (_iosManualCommand == null)
                {
                    // Same two-level initializer as PhytonManualCommand, with FeatureName
                    // "iOSPhysicalExtractionApp" and the HelpManuals.iOS value.
                    _iosManualCommand = new TriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.iOS)
                    {
                        FeatureName = "iOSPhysicalExtractionApp",
                        CanReaderRun = false
                    })
                    {
                        // Header only.
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripiosManual")
                    };
                }
                // Returns the cached manual command.
                return _iosManualCommand;
            }
        }

        /// <summary>
        /// Gets the show license details command.
        /// </summary>
        public static ICommand ShowLicenseDetailsCommand
        {
            get
            {
                if (_showLicenseDetailsCommand == null)
                {
                    // ShowLicenseWindowAction is called on each execution. The trigger is marked
                    // CanReaderRun = false.
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o => Logic.Services.Activation.ActivationService.ShowLicenseWindowAction()) { CanReaderRun = false };
                    _showLicenseDetailsCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripShowLicenseDetails")
                    };
                }
                // Returns the cached license-details command.
                return _showLicenseDetailsCommand;
            }
        }
        /// <summary>
        /// ZipLogsCommandTrigger gets false here and true in ZipLogFilesWithInfoCommand. The two
        /// commands differ only in that flag and their resource keys.
        /// </summary>
        public static ICommand ZipLogFilesCommand
        {
            get
            {
                if (_zipLogFilesCommand == null)
                {
                    _zipLogFilesCommand = new TriggerCommand(new ZipLogsCommandTrigger(false))
                    {
                        Header = ResourceService.GetString("ZipLogFiles")
                    };
                }
                // Returns the cached zip command.
                return _zipLogFilesCommand;
            }
        }

        /// <summary>
        /// Counterpart of ZipLogFilesCommand, passing true to the same trigger class and using its
        /// own header key.
        /// </summary>
        public static ICommand ZipLogFilesWithInfoCommand
        {
            get
            {
                if (_zipLogFilesWithInfoCommand == null)
                {
                    _zipLogFilesWithInfoCommand = new TriggerCommand(new ZipLogsCommandTrigger(true))
                    {
                        Header = ResourceService.GetString("ZipLogFilesWIthSystemInfo")
                    };
                }
                // Returns the cached zip-with-info command.
                return _zipLogFilesWithInfoCommand;
            }
        }

        /// <summary>
        /// Opens the license agreement as a modal dialog.
        /// </summary>
        public static ICommand LicenseAgreementCommand
        {
            get
            {
                if (_licenseAgreementCommand == null)
                {
                    // Each execution builds a new GenericWindow with a new
                    // LicenseAgreementViewModel as its content, so no dialog state survives
                    // between openings.
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o =>
                    {
                        var window = new global::Common.MapLibrary.Windows.GenericWindow()
                        {
                            // Width is fixed at 600. Height follows the content up to MaxHeight
                            // 500, and NoResize stops the user from changing either.
                            Width = 600,
                            MaxHeight = 500,
                            SizeToContent = SizeToContent.Height,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStyle = WindowStyle.ToolWindow,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WPFComponents;component/Resources/Images/AppIcon.png ")),
                            Content = new ViewModels.LicenseAgreementViewModel(),
                            Title = ResourceService.GetString("MenuLicenseAgreement")
                        };

                        // The owner is set before ShowDialog so that CenterOwner has a window to
                        // center on. ShowDialog then blocks the lambda until the dialog closes.
                        Workspace.WorkspaceManager.SetMainFormAsOwner(window);
                        window.ShowDialog();
                    }
                        );
                    // Reuses the "MenuLicenseAgreement" key for the menu header, so the menu text
                    // and window title match.
                    _licenseAgreementCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("MenuLicenseAgreement")
                    };
                }
                // Returns the cached license-agreement command.
                return _licenseAgreementCommand;
            }
        }

        /// <summary>
        /// Gets the about command.
        /// </summary>
        public static ICommand AboutCommand
        {
            get
            {
                if (_aboutCommand == null)
                {
                    IMenuCommandTrigger trigger = new BaseCommandTrigger(o =>
                    {
                        // Owner is assigned in the initializer from WorkspaceManager.MainWindow,
                        // before ShowDialog, and a new AboutWindow is created on every execution.
                        About.AboutWindow window = new About.AboutWindow { Owner = WorkspaceManager.MainWindow };
                        window.ShowDialog();
                    });
                    _aboutCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAbout")
                    };
                }
                // Returns the cached about command.
                return _aboutCommand;
            }
        }
        /// <summary>
        /// Gets the show Link Analysis Demo command
        /// </summary>
        public static ICommand StartLKADemoCommand
        {
            get
            {
                if (_lkaIntroductionCommand == null)
                {
                    // Reuses openLA.png, the same icon as OpenLinkAnalysisCommand, so the two are
                    // told apart by header.
                    _lkaIntroductionCommand = new ActionTriggerCommand(new ShowLKAIntroductionCommandTrigger())
                    {
                        Header = ResourceService.GetString("StartLKADemo"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/openLA.png")
                    };
                }
                // Returns the cached demo command.
                return _lkaIntroductionCommand;
            }
        }

        /// <summary>
        /// Gets the show Cloud Analyzer Promotion Window command
        /// </summary>
        public static ICommand ShowCloudAnalyzerPromotionWindowCommand
        {
            get
            {
                if (_showCloudPromotionCommand == null)
                {
                    // ActionTriggerCommand with a header and its own icon.
                    _showCloudPromotionCommand = new ActionTriggerCommand(new ShowCloudPromotionWindowCommandTrigger())
                    {
                        Header = ResourceService.GetString("CloudAnalyzerIntroductionCaption"),
                        ImageSource = new Uri("pack://application:,,,/WPFComponents;component/Resources/UCIcon.png"),
                    };
                }

                // Returns the cached promotion command.
                return _showCloudPromotionCommand;
            }
        }

        /// <summary>
        /// Wraps HelpCommandTrigger in ActionTriggerCommand, whereas ApplicationManualCommand,
        /// PhytonManualCommand and iOSManualCommand wrap it in TriggerCommand.
        /// </summary>
        public static ICommand OpenAndroidDevicesManualCommand
        {
            get
            {
                if (_androidDevicesManualCommand == null)
                {
                    _androidDevicesManualCommand = new ActionTriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.AndroidDevices))
                    {
                        Header = ResourceService.GetString("AndroidDevices_D")
                    };
                }
                // Returns the cached manual command.
                return _androidDevicesManualCommand;
            }
        }

        /// <summary>
        /// Same shape as OpenAndroidDevicesManualCommand, selecting HelpManuals.BlackberryDevices.
        /// </summary>
        public static ICommand OpenBlackBerryDevicesManualCommand
        {
            get
            {
                if (_blackBerryDevicesManualCommand == null)
                {
                    _blackBerryDevicesManualCommand = new ActionTriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.BlackberryDevices))
                    {
                        Header = ResourceService.GetString("BlackBerryDevices_D")
                    };
                }
                // Returns the cached manual command.
                return _blackBerryDevicesManualCommand;
            }
        }

        /// <summary>
        /// Same shape, selecting HelpManuals.iOSDevices; this is a separate manual from
        /// iOSManualCommand, which uses HelpManuals.iOS.
        /// </summary>
        public static ICommand OpeniOSDevicesManualCommand
        {
            get
            {
                if (_iOSDevicesManualCommand == null)
                {
                    _iOSDevicesManualCommand = new ActionTriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.iOSDevices))
                    {
                        Header = ResourceService.GetString("iOSDevices_D")
                    };
                }
                // Returns the cached manual command.
                return _iOSDevicesManualCommand;
            }
        }

        /// <summary>
        /// Last of the device manual commands, selecting HelpManuals.WindowsPhoneDevices with a
        /// header only.
        /// </summary>
        public static ICommand OpenWindowsPhoneDevicesManualCommand
        {
            get
            {
                if (_windowsPhoneDevicesManualCommand == null)
                {
                    _windowsPhoneDevicesManualCommand = new ActionTriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.WindowsPhoneDevices))
                    {
                        Header = ResourceService.GetString("WindowsPhoneDevices_D")
                    };
                }
                // Returns the cached manual command.
                return _windowsPhoneDevicesManualCommand;
            }
        }   
        #endregion
    }
}
