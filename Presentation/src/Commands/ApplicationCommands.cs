/*
 * Builds the application's menu and toolbar commands as lazily created static singletons. Each
 * public property checks its private backing field. On the first read it builds a trigger, either
 * a dedicated trigger class or a base trigger given a lambda, and wraps it in a TriggerCommand or
 * an ActionTriggerCommand. It then sets the localized Header, an optional pack URI icon and an
 * optional KeyGesture, and caches the result. Later reads return that same instance, so every menu
 * item or button bound to a property shares one command object. Some triggers also get a
 * FeatureName or CanReaderRun value before they are wrapped.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Presentation.Workspace;
using Presentation.Workspace.Command;
using System.Windows.Forms;
using Zalvetor.Common.UI.Utils;
using Common.Resources;
using Zalvetor.Common.UI.WPF;
using Presentation.Commands.Triggers;
using Logic.Services.Activation;
using Common.Services;
using Presentation.Logging;
using System.Text;
using Presentation.Services.Localization;
using Presentation.Services.ZipTool;
using Presentation.Services.Project.Data.Reader;
using Helper.Services;
using Data.KeywordsSearch;
using Presentation.Commands.Triggers.Base;
using Zalvetor.Common.Threading;
using Logic;
using Logic.Services.Compression;
using Presentation.Services.Compression;
using System.Windows;
using Data;
using Data.FeatureActivation;

namespace Presentation.Commands
{
    /// <summary>
    /// Holds no instance state. Each command lives in one static field below, which stays null
    /// until its property is first read and then keeps the same object for as long as the class is
    /// loaded.
    /// </summary>
    public static class ApplicationCommands
    {
        /// <summary>
        /// Backing fields for the file and session commands. Each one is written once by its
        /// property and never reset in this class, so the command's header text, icon and gesture
        /// stay as they were when the property was first read.
        /// </summary>
        static private ICommand _openFileCommand;
        static private ICommand _openAdvanceCommand;
        static private ICommand _closeProjectCommand;
        static private ICommand _saveSessionCommand;
        static private ICommand _loadSessionCommand;
        static private ICommand _exitCommand;

        /// <summary>
        /// Backing fields for the tool, help and utility commands. Some names differ from their
        /// properties: _pythonShellCommand backs PhytonSellCommand and _updateMalewateDBCommand
        /// backs UpdateMalewareDBCommand. Trace a property by the field its getter reads, not by
        /// matching names.
        /// </summary>
        static private ICommand _showWelcomeScreenCommand;
        static private ICommand _usbDumpCommand;
        static private ICommand _aboutCommand;
        static private ICommand _traceCommand;
        static private ICommand _tomtomImportCommand;
        static private ICommand _tomtomExportCommand;
        static private ICommand _dumpFileSystemCommand;
        static private ICommand _openUFEDDOwnloaderCommand;
        static private ICommand _imageCarvingCommand;
        static private ICommand _stringCarvingCommand;
        static private ICommand _watchListEditorCommand;
        static private ICommand _applicationSettingsCommand;
        static private ICommand _malwareScanCommand;
        static private ICommand _updateMalewateDBCommand;
        static private ICommand _projectSettingsCommand;
        static private ICommand _appleDeviceDumpUtilityCommand;
        static private ICommand _pythonShellCommand;
        static private ICommand _phytonRunScriptCommand;
        static private ICommand _phytonRunScriptDebugCommand;
        static private ICommand _addRemovePluginCommand;
        static private ICommand _runPluginCommand;
        static private ICommand _chainManagerCommand;
        static private ICommand _createReportCommand;
        static private ICommand _applicationManualCommand;
        static private ICommand _phytonManualCommand;
        static private ICommand _iosManualCommand;
        static private ICommand _showLicenseDetailsCommand;
        static private ICommand _zipLogFilesCommand;
        static private ICommand _zipLogFilesWithInfoCommand;
        /// <summary>
        /// Uses the other modifier order but works like the fields above. It backs
        /// ActivateMapCommand.
        /// </summary>
        private static ICommand _activateMapCommand;

        /// <summary>
        /// Ctrl+O command. Unlike most commands here, it gets its trigger from
        /// BaseFileLoadCommandTrigger wrapped around a lambda instead of a dedicated trigger class.
        /// </summary>
        static public ICommand OpenFileCommand
        {
            get
            {
                // Creation happens only here. The trigger, the resource string lookup and the icon
                // URI are built on the first read of the property, and every later read skips this
                // block.
                if (_openFileCommand == null)
                {

                    // The lambda ignores its parameter o and creates a new OpenCommand on every
                    // invocation, so no OpenCommand state carries over from one run to the next.
                    BaseFileLoadCommandTrigger trigger =
                        new BaseFileLoadCommandTrigger(
                        o =>
                        new OpenCommand().Run());

                    // ImageSource is an absolute pack URI into the Resources folder of the
                    // Presentation assembly. The path is only resolved when the image is loaded,
                    // so a misspelled file name fails at run time, not at build.
                    _openFileCommand = new TriggerCommand(trigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripOpen"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Open.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.O, ModifierKeys.Control)
                    };
                }
                // Every read after the first comes straight here and returns the cached instance.
                return _openFileCommand;
            }
        }

        /// <summary>
        /// Shares the O key with OpenFileCommand and differs only by the added Shift modifier,
        /// which keeps Ctrl+O and Ctrl+Shift+O as separate gestures.
        /// </summary>
        static public ICommand OpenAdvanceCommand
        {
            get
            {
                if (_openAdvanceCommand == null)
                {
                    // OpenAdvanceCommandTrigger takes no constructor arguments. Everything it
                    // needs is left to the trigger class itself.
                    _openAdvanceCommand = new TriggerCommand(new OpenAdvanceCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripOpenAdvanced"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/OpenAdvanced.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift)
                    };
                }
                return _openAdvanceCommand;
            }
        }

        /// <summary>
        /// Has a header and the Ctrl+W gesture but sets no ImageSource, so the icon stays at
        /// whatever default TriggerCommand has.
        /// </summary>
        static public ICommand CloseProjectCommand
        {
            get
            {
                if (_closeProjectCommand == null)
                {
                    // The header comes from the shared GlobalClose key, not from the
                    // ClientWorkspaceDefaultMenuStrip keys most headers here use.
                    _closeProjectCommand = new TriggerCommand(new CloseProjectCommandTrigger())
                    {
                        Header = ResourceService.GetString("GlobalClose"),
                        KeyGesture = new KeyGesture(Key.W, ModifierKeys.Control)
                    };
                }
                return _closeProjectCommand;
            }
        }

        /// <summary>
        /// Session save and load each use their own trigger class. Both set an icon but no key
        /// gesture.
        /// </summary>
        static public ICommand SaveSessionCommand
        {
            get
            {
                if (_saveSessionCommand == null)
                {
                    _saveSessionCommand = new TriggerCommand(new SaveSessionCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripSaveSession"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Save.png", UriKind.Absolute)
                    };
                }
                return _saveSessionCommand;
            }
        }

        static public ICommand LoadSessionCommand
        {
            get
            {
                if (_loadSessionCommand == null)
                {
                    // Mirrors SaveSessionCommand: a dedicated trigger with no arguments, a header
                    // and an icon.
                    _loadSessionCommand = new TriggerCommand(new LoadSessionCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripLoadSession"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/loadSession.png", UriKind.Absolute)
                    };
                }
                return _loadSessionCommand;
            }
        }

        static public ICommand ExitCommand
        {
            get
            {
                if (_exitCommand == null)
                {
                    // Exit closes the main window rather than ending the process directly, so the
                    // window's Closing and Closed events run and a Closing handler can still
                    // cancel the exit.
                    BaseCommandTrigger baseCommandTrigger = new BaseCommandTrigger(
                        o =>
                        System.Windows.Application.Current.MainWindow.Close());

                    _exitCommand = new TriggerCommand(baseCommandTrigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripExit"),
                    };
                }
                return _exitCommand;
            }
        }


        static public ICommand ShowWelcomeScreenCommand
        {
            get
            {
                if (_showWelcomeScreenCommand == null)
                {
                    // The lambda reads WorkspaceManager.DefaultWorkItem each time it runs, so a
                    // default work item with a WelcomeScreen and a DocumentTabGroupPane must exist
                    // when the command fires.
                    BaseCommandTrigger baseCommandTrigger = new BaseCommandTrigger(
                        o =>
                        {
                            // Visibility is set first, then DockService selects the screen in the
                            // default work item's document tab group, so one click both shows and
                            // focuses it.
                            WorkspaceManager.DefaultWorkItem.WelcomeScreen.IsVisible = true;
                            Services.Layout.DockService.Select(WorkspaceManager.DefaultWorkItem.DocumentTabGroupPane, WorkspaceManager.DefaultWorkItem.WelcomeScreen);
                        });

                    _showWelcomeScreenCommand = new TriggerCommand(baseCommandTrigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripShowWelcomeScreen"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/house.png", UriKind.Absolute)
                    };
                }
                return _showWelcomeScreenCommand;
            }
        }

        static public ICommand TraceCommand
        {
            get
            {
                if (_traceCommand == null)
                {
                    // Trace, malware database update and report creation use ActionTriggerCommand
                    // instead of TriggerCommand. These are separate wrapper classes, so keep the
                    // existing type when editing any of these three.
                    _traceCommand = new ActionTriggerCommand(new TraceCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTraceWindow"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/TraceView.png", UriKind.Absolute)
                    };
                }
                return _traceCommand;
            }
        }

        static public ICommand TomtomImportCommand
        {
            get
            {
                if (_tomtomImportCommand == null)
                {
                    // The TomTom import and export commands set only a header, with no icon and no
                    // key gesture.
                    _tomtomImportCommand = new TriggerCommand(new TomtomImportCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTomTomImport")
                    };
                }
                return _tomtomImportCommand;
            }
        }

        static public ICommand TomtomExportCommand
        {
            get
            {
                if (_tomtomExportCommand == null)
                {
                    _tomtomExportCommand = new TriggerCommand(new TomtomExportCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripTomTomExport")
                    };
                }
                return _tomtomExportCommand;
            }
        }

        static public ICommand DumpFileSystemCommand
        {
            get
            {
                if (_dumpFileSystemCommand == null)
                {
                    // Dumping uses BaseActiveLoadedProjectCommandTrigger with a lambda that
                    // ignores o and calls FileSystemDumpService.DumpActiveProject. FeatureName and
                    // CanReaderRun are set in the initializer before the trigger is wrapped.
                    // CanReaderRun = false recurs on the chain manager, Python manual, iOS manual,
                    // license and map triggers.
                    BaseActiveLoadedProjectCommandTrigger triger =
                        new BaseActiveLoadedProjectCommandTrigger(
                        o =>
                            Services.FileSystemDump.FileSystemDumpService.DumpActiveProject())
                    {
                        FeatureName = "DumpFileSystemMenu",
                        CanReaderRun = false
                    };
                    // Ctrl+D is bound here. The gestures set in this class do not repeat: Ctrl+O,
                    // Ctrl+Shift+O, Ctrl+W, Ctrl+D, Ctrl+U, Ctrl+T, Ctrl+P, Ctrl+I, Ctrl+J, Ctrl+R
                    // and F1. Check a new gesture against this list.
                    _dumpFileSystemCommand = new TriggerCommand(triger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripDumpFileSystem"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/DumpFS.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.D, ModifierKeys.Control)
                    };
                }
                return _dumpFileSystemCommand;
            }
        }

        public static ICommand OpenUFEDDOwnloaderCommand
        {
            get
            {
                if (_openUFEDDOwnloaderCommand == null)
                {
                    // Ctrl+U command, built from OpenUFEDDOwnloaderCommandTrigger with no
                    // constructor arguments. It also sets a Download.png icon.
                    _openUFEDDOwnloaderCommand = new TriggerCommand(new OpenUFEDDOwnloaderCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripReadDataFromUFED"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Download.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.U, ModifierKeys.Control)
                    };
                }
                return _openUFEDDOwnloaderCommand;
            }
        }

        public static ICommand ImageCarvingCommand
        {
            get
            {
                if (_imageCarvingCommand == null)
                {
                    // Image carving sets an icon. String carving, below, sets only a header.
                    _imageCarvingCommand = new TriggerCommand(new ImageCarvingCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripImageCarving"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/CarvedImage.png", UriKind.Absolute),
                    };
                }
                return _imageCarvingCommand;
            }
        }

        public static ICommand StringCarvingCommand
        {
            get
            {
                if (_stringCarvingCommand == null)
                {
                    // The header is the only setting, and the trailing comma in the initializer
                    // leaves nothing else set.
                    _stringCarvingCommand = new TriggerCommand(new StringCarvingCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripStringCarving"),
                    };
                }
                return _stringCarvingCommand;
            }
        }

        public static ICommand WatchListEditorCommand
        {
            get
            {
                if (_watchListEditorCommand == null)
                {
                    // The header uses the WatchListEditorTitle resource key rather than one from
                    // the ClientWorkspaceDefaultMenuStrip family most headers here use. The
                    // trigger class name WatchlistEditorCommandTriger is used as it stands.
                    _watchListEditorCommand = new TriggerCommand(new WatchlistEditorCommandTriger())
                    {
                        Header = ResourceService.GetString("WatchListEditorTitle"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/eye_16.png", UriKind.Absolute)
                    };
                }
                return _watchListEditorCommand;
            }
        }

        public static ICommand ApplicationSettingsCommand
        {
            get
            {
                if (_applicationSettingsCommand == null)
                {
                    // Ctrl+T opens application settings. The icon and gesture are set together
                    // with the header in one initializer.
                    _applicationSettingsCommand = new TriggerCommand(new ApplicationSettingsCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripSettings"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Settings.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.T, ModifierKeys.Control)
                    };
                }
                return _applicationSettingsCommand;
            }
        }

        public static ICommand MalwareScanCommand
        {
            get
            {
                if (_malwareScanCommand == null)
                {
                    // Malware scanning uses a dedicated trigger and sets an icon but no gesture.
                    // Updating the signature database, below, is a separate command.
                    _malwareScanCommand = new TriggerCommand(new MalwareScanCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripScanMalware"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/virus.png", UriKind.Absolute)
                    };
                }
                return _malwareScanCommand;
            }
        }

        public static ICommand UpdateMalewareDBCommand
        {
            get
            {
                if (_updateMalewateDBCommand == null)
                {
                    // Unlike MalwareScanCommand, this command uses the ActionTriggerCommand
                    // wrapper, even though both deal with malware.
                    _updateMalewateDBCommand = new ActionTriggerCommand(
                        new UpdateMalwareDBCommandTrigger())
                              {
                                  Header =ResourceService.GetString("ClientWorkspaceDefaultMenuStripUpdateSignatureDatabase"),
                                  ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/malwareupdate.png", UriKind.Absolute),
                              };
                }
                return _updateMalewateDBCommand;
            }
        }

        public static ICommand ProjectSettingsCommand
        {
            get
            {
                if (_projectSettingsCommand == null)
                {
                    // Ctrl+P command. Its header key comes from the WPFComponentsExtraction family
                    // rather than the menu strip keys used by its neighbours.
                    _projectSettingsCommand = new TriggerCommand(new ProjectSettingsCommandTrigger())
                    {
                        Header = ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlProjectSettings"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/projectsettings.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.P, ModifierKeys.Control)
                    };
                }

                return _projectSettingsCommand;
            }

        }


        public static ICommand AppleDeviceDumpUtilityCommand
        {
            get
            {
                if (_appleDeviceDumpUtilityCommand == null)
                {
                    _appleDeviceDumpUtilityCommand = new TriggerCommand(new AppleDeviceDumpUtilityCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAppleDeviceDumpUtility"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/iphone_app.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.I, ModifierKeys.Control)
                    };
                }
                return _appleDeviceDumpUtilityCommand;
            }
        }

        static public ICommand USBDumpCommand
        {
            get
            {
                if (_usbDumpCommand == null)
                {
                    // Ctrl+J command. Its backing field _usbDumpCommand is declared among the tool
                    // fields near the top.
                    _usbDumpCommand = new TriggerCommand(new USBDumpCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripUSBDump"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/USBDumper.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.J, ModifierKeys.Control)
                    };
                }
                return _usbDumpCommand;
            }

        }

        #region Python

        static public ICommand PhytonSellCommand
        {
            get
            {
                if (_pythonShellCommand == null)
                {
                    // Backed by _pythonShellCommand even though the property is named
                    // PhytonSellCommand. Its trigger is IronPhytonShellCommandTrigger.
                    _pythonShellCommand = new TriggerCommand(
                        new IronPhytonShellCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonShell"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Shell.png", UriKind.Absolute),
                    };
                }
                return _pythonShellCommand;
            }
        }

        static public ICommand PhytonRunScriptCommand
        {
            get
            {
                if (_phytonRunScriptCommand == null)
                {


                    // The trigger is built with false as its argument.
                    _phytonRunScriptCommand =
                            new TriggerCommand(
                                new IronPhytonRunScriptCommandTrigger(false))
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonRunScript"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Python.png", UriKind.Absolute),
                    };
                }
                return _phytonRunScriptCommand;
            }
        }

        static public ICommand PhytonRunScriptDebugCommand
        {
            get
            {
                if (_phytonRunScriptDebugCommand == null)
                {
                    // This debug command passes true to IronPhytonRunScriptCommandTrigger, while
                    // the run command above passes false.
                    _phytonRunScriptDebugCommand = new TriggerCommand(
                        new IronPhytonRunScriptCommandTrigger(true))
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonRunScriptDebug"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Python.png", UriKind.Absolute),
                    };
                }
                return _phytonRunScriptDebugCommand;
            }
        }

        #endregion

        static public ICommand AddRemovePluginCommand
        {
            get
            {
                if (_addRemovePluginCommand == null)
                {
                    // Adding or removing plugins is separate from running one. The two commands
                    // have different triggers and different icons.
                    _addRemovePluginCommand = new TriggerCommand(new AddRemovePluginCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAddRemovePlugins"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/plugin_add.png", UriKind.Absolute)
                    };
                }
                return _addRemovePluginCommand;
            }
        }

        static public ICommand RunPluginCommand
        {
            get
            {
                if (_runPluginCommand == null)
                {
                    
                    // RunPluginCommandTrigger receives null here. The instance is created once and
                    // cached, so every binding to RunPluginCommand shares the trigger built with
                    // that null argument.
                    _runPluginCommand = new TriggerCommand(new RunPluginCommandTrigger(null))
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripRunPlugin"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/plugin_go.png", UriKind.Absolute)
                    };
                }
                return _runPluginCommand;
            }
        }

        static public ICommand ChainManagerCommand
        {
            get
            {
                if (_chainManagerCommand == null)
                {
                    // The lambda creates the chain manager window through
                    // WorkspaceManager.CreateWindow on each invocation and shows it with
                    // ShowDialog. ShowDialog blocks until the window closes, and its nullable bool
                    // result is discarded. The trigger reuses the feature name PluginsMenu.
                    BaseCommandTrigger managerTrigger = 
                        new BaseCommandTrigger(
                        o => Workspace.WorkspaceManager.CreateWindow<ChainManager.Windows.ChainManagerWindow>().ShowDialog())
                    {
                        FeatureName = "PluginsMenu",
                        CanReaderRun = false
                    };

                    _chainManagerCommand = new TriggerCommand(managerTrigger)
                    {
                        Header = ResourceService.GetString("ChainManagerChainManager"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/link.png", UriKind.Absolute)
                    };
                }
                return _chainManagerCommand;
            }
        }
        
        static public ICommand CreateReportCommand
        {
            get
            {
                if (_createReportCommand == null)
                {
                    // Ctrl+R command, wrapped in ActionTriggerCommand like TraceCommand and
                    // UpdateMalewareDBCommand.
                    _createReportCommand = new ActionTriggerCommand(new CreateReportCommandTrigger())
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripGenerateReport"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Report.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.R, ModifierKeys.Control)
                    };
                }
                return _createReportCommand;
            }
        }

        static public ICommand ApplicationManualCommand
        {
            get
            {
                if (_applicationManualCommand == null)
                {
                    // F1 has no modifier, so it fires on the plain key. The manual opened is
                    // HelpCommandTrigger.HelpManuals.Analyzer.
                    _applicationManualCommand = new TriggerCommand(new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.Analyzer))
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripManual"),
                        ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Help.png", UriKind.Absolute),
                        KeyGesture = new KeyGesture(Key.F1)
                    };
                }
                return _applicationManualCommand;
            }
        }

        static public ICommand PhytonManualCommand
        {
            get
            {
                if (_phytonManualCommand == null)
                {
                    // The help trigger is stored in a local first so FeatureName and CanReaderRun
                    // can be set in its initializer before wrapping. The manual value is
                    // HelpManuals.Phytom. The command gets a header only.
                    HelpCommandTrigger helpCommandTrigger = new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.Phytom)
                    {
                        FeatureName = "PythonMenu",
                        CanReaderRun = false
                    };
                    _phytonManualCommand = new TriggerCommand(helpCommandTrigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripPythonManual")
                    };
                }
                return _phytonManualCommand;
            }
        }

        static public ICommand iOSManualCommand
        {
            get
            {
                if (_iosManualCommand == null)
                {
                    // Same pattern as the Python manual, but with HelpManuals.iOS and the feature
                    // name iOSPhysicalExtractionApp. The command has no icon or gesture.
                    HelpCommandTrigger helpCommandTrigger = new HelpCommandTrigger(HelpCommandTrigger.HelpManuals.iOS)
                    {
                        FeatureName = "iOSPhysicalExtractionApp",
                        CanReaderRun = false
                    };
                    _iosManualCommand = new TriggerCommand(helpCommandTrigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripiosManual"),
                    };
                }
                return _iosManualCommand;
            }
        }

        static public ICommand ShowLicenseDetailsCommand
        {
            get
            {
                if (_showLicenseDetailsCommand == null)
                {
                    // Only CanReaderRun is set. No FeatureName is given, so that trigger property
                    // keeps its default. The lambda ignores o and calls
                    // ActivationService.ShowLicenseWindowAction.
                    BaseCommandTrigger commandTrigger = new BaseCommandTrigger(
                        o => ActivationService.ShowLicenseWindowAction())
                    {
                        CanReaderRun = false
                    };
                    _showLicenseDetailsCommand = new TriggerCommand(commandTrigger)
                    {
                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripShowLicenseDetails"),
                    };
                }
                return _showLicenseDetailsCommand;
            }
        }

        static public ICommand ZipLogFilesCommand
        {
            get
            {
                if (_zipLogFilesCommand == null)
                {
                    // The empty object initializer sets nothing, so this trigger carries only its
                    // action. SaveLogFiles is called with no argument here, while
                    // ZipLogFilesWithInfoCommand passes true.
                    BaseCommandTrigger commandTrigger = new BaseCommandTrigger(
                        o => LogCompressManager.SaveLogFiles())
                    {
                    };
                    _zipLogFilesCommand = new TriggerCommand(commandTrigger)
                    {
                        Header = ResourceService.GetString("ZipLogFiles"),
                    };
                }
                return _zipLogFilesCommand;
            }
        }

        static public ICommand ZipLogFilesWithInfoCommand
        {
            get
            {
                if (_zipLogFilesWithInfoCommand == null)
                {
                    // The action is built as a named Action<object> so the confirmation prompt
                    // runs before any log files are collected.
                    Action<object> zipLogWithInfoAction = new Action<object>(
                        o => 
                    {
                        // System.Windows.MessageBox is written in full because
                        // System.Windows.Forms, also imported, has a MessageBox class too. With
                        // OKCancel buttons, pressing Esc or closing the box returns Cancel.
                        MessageBoxResult result = System.Windows.MessageBox.Show(ResourceService.GetString("ZipLogFilesWIthSystemInfoUserPrompt"), 
                            ResourceService.GetString("ZipLogFilesWIthSystemInfoUserPromptTitle"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        // Only an explicit OK continues to SaveLogFiles(true). Any other result
                        // leaves the method without writing anything.
                        if (result == MessageBoxResult.OK)
                        {
                            LogCompressManager.SaveLogFiles(true);
                        }
                    });

                    // Unlike most triggers here, this one is built from a prepared delegate
                    // variable rather than an inline lambda. It sets no FeatureName or
                    // CanReaderRun.
                    BaseCommandTrigger commandTrigger = new BaseCommandTrigger(zipLogWithInfoAction);
                    _zipLogFilesWithInfoCommand = new TriggerCommand(commandTrigger)
                    {
                        Header = ResourceService.GetString("ZipLogFilesWIthSystemInfo"),
                    };
                }
                return _zipLogFilesWithInfoCommand;
            }
        }

        static public ICommand AboutCommand
        {
            get
            {
                if (_aboutCommand == null)
                {
                    BaseCommandTrigger baseCommandTrigger = new BaseCommandTrigger(
                        o =>
                        {
                            // A new AboutBox is created on every invocation and shown modally, so
                            // the click handler does not return until the box is closed. The class
                            // is named in full as Presentation.About.AboutBox on the right-hand
                            // side.
                            About.AboutBox ab = new Presentation.About.AboutBox();
                            ab.ShowDialog();
                        });

                    _aboutCommand = new TriggerCommand(baseCommandTrigger)
                    {

                        Header = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAbout"),
                    };
                }

                return _aboutCommand;
            }

        }

        public static ICommand ActivateMapCommand
        {
            get
            {
                if (_activateMapCommand == null)
                {
                    // CanReaderRun = false is set inline in the trigger's initializer. The icon
                    // path points into the Images/Tree subfolder rather than the Resources root
                    // used by the other icons here.
                    _activateMapCommand =
                        new TriggerCommand(new ActiveMapCommandTrigger(){CanReaderRun = false})
                        {
                            Header = ResourceService.GetString("ActivateMap"),
                            ImageSource = new Uri(@"pack://application:,,,/Presentation;component/Resources/Images/Tree/DeviceLocations.png", UriKind.Absolute)
                        };
                }

                return _activateMapCommand;
            }
        }
    }
}
