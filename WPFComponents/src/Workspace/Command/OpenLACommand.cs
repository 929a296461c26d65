/*
 * Lets the user pick extractions in a modal dialog and opens their files in the link-analysis
 * program. Run shows the window, and the view model's CloseWindow event drives the rest through
 * OnClosingWindow. In reader mode the project file paths are used directly. Otherwise each
 * extraction either reuses an existing ufdr file or has a ufdr report generated into a fresh
 * timestamped folder, and the static OnFinished callback merges the created and reused paths once
 * ReportProgressService reports completion. OpenLinkAnalysisWithPaths then starts a new process
 * with the paths, or sends them over a named pipe if an instance already runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Common.WCF.Interfaces;
using Common.WCF.Services;
using Data;
using Logic.Services.Project;
using Logic.Services.Reports;
using Microsoft.Windows.Controls;
using ReportBase;
using Services.Configuration;
using Logger = Services.Logger;
using LFile = Utils.LongPaths.LongFile;

using System.IO;
using System.ServiceModel;
using Services.ReportsFolder;
using System.Runtime.CompilerServices;
using WPFComponents.Core;
using WPFComponents.OpenLA;
using WPFComponents.ProjectTree.Reports;

namespace WPFComponents.Workspace.Command
{
	class OpenLACommand : ICommand
	{
		OpenLAViewModel _viewModel;
		/// <summary>
		/// Paths last handed to the program. It is static so the static OnFinished and
		/// OpenLinkAnalysisWithPaths can read it; CommandResult exposes the same list.
		/// </summary>
		static List<string> _results;
		/// <summary>
		/// Existing ufdr files that were reused rather than regenerated; filled by CreateUfdrFiles
		/// and appended to the generated paths in OnFinished.
		/// </summary>
		static List<string> _ufdrPaths;
		OpenLAWindow _window;
		/// <summary>
		/// Timestamped root computed on the first GetFolderPath call and kept for this instance, so
		/// every extraction of one run lands under the same root.
		/// </summary>
		private string _defaultFolder;

		#region ICommand Members

		public void Run()
		{
			_viewModel = new OpenLAViewModel();
			_viewModel.CloseWindow += OnClosingWindow;
			_window = WorkspaceManager.CreateWindow<OpenLAWindow>();
			_window.DataContext = _viewModel;
			_window.ShowDialog();
		}

		#endregion

		public IEnumerable<string> CommandResult
		{
			get { return _results; }
		}

		/// <summary>
		/// When null or empty, OpenLinkAnalysisWithPaths does nothing, so paths are gathered but
		/// never opened.
		/// </summary>
		public static string InstallationPath { get; set; }

		private void OnClosingWindow(object sender, EventArgs e)
		{
			_window.Close();
			_viewModel.CloseWindow -= OnClosingWindow;
			// ToGenerate false means the dialog was closed without asking for output, so nothing
			// is built or opened.
			if (_viewModel != null && _viewModel.ToGenerate)
			{
				if (WorkspaceManager.IsUFEDReader)
				{
					// Only active extractions count; each maps to its project's FilePath, and an
					// empty result opens nothing.
					_results = new List<string>(_viewModel.Extractions.Where(i => i.Active).Select(p => ProjectService.GetProject(p.ProjectId).FilePath));
					if (_results.Any())
					{
						OpenLinkAnalysisWithPaths();
					}
				}
				else
				{
					CreateUfdrFiles();
				}
			}
		}

		private string GetFolderPath(ExtractionInfo extraction)
		{
			if (extraction == null)
				return string.Empty;

			// Starts at 2 so the first clash on "Case" becomes "Case(2)", then "Case(3)".
			int folderSuffix = 2;
			//get  desktop link-analysis reports defaults and create a unique path for the report run
			if (string.IsNullOrEmpty(_defaultFolder))
			{

				var reportConfiguration = ConfigurationService.GetSection<ReportConfiguration>();
				object output = reportConfiguration.GetDefaultReportValue(typeof(MultipleReport).Name, "DefaultFolder");

				string folderName = output == null ? string.Empty : output.ToString();

				// Hyphen-separated year-month-day.hour-minute-second, so root names differ per
				// second and sort in time order.
				string autoName = String.Format("{0}", DateTime.Now.ToString("yyyy'-'MM'-'dd.HH-mm-ss"));
				_defaultFolder = Path.Combine(string.IsNullOrEmpty(folderName) ? new ReportsFolderConfiguration().DefaultReportFolder : folderName, autoName);
			}

			var project = ProjectService.GetProject(extraction.ProjectId);
			// Truncated to 40 characters before invalid file and path characters are stripped, so
			// the final name may be shorter than 40.
			string folder = project.Name.Length > 40 ? project.Name.Substring(0, 40) : project.Name;
			var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
			var reg = new System.Text.RegularExpressions.Regex(string.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(invalidChars)));
			folder = reg.Replace(folder, "");
			var fullFolderPath = Path.Combine(_defaultFolder, folder);

			while (Directory.Exists(fullFolderPath))
			{
				fullFolderPath = Path.Combine(_defaultFolder, string.Format("{0}({1})", folder, folderSuffix++));
			}
			return fullFolderPath;
		}

		/// <summary>
		/// Builds one ufdr report per active extraction that has no usable ufdr file, then runs
		/// them all in one batch.
		/// </summary>
		private void CreateUfdrFiles()
		{
			var reportService = ServiceManager.Get<ReportService>();
			ReportInfoAttribute ufdrAtt = reportService.Items.FirstOrDefault(i => i.DirectoryName == "ufdr");
			List<Report> ufdrReports = new List<Report>();
			_ufdrPaths = new List<string>();
            
            foreach (var ei in _viewModel.Extractions.Where(e => e.Active))
			{
			    if (!string.IsNullOrEmpty(ei.UfdrPath) && File.Exists(ei.UfdrPath))
			    {
			        _ufdrPaths.Add(ei.UfdrPath);
			        continue;
			    }
                var ufdr = reportService.GetReport(ufdrAtt);
			    // Passes the inverse of WithDataFiles when building the report set for the
			    // extraction's project.
			    ufdr.Set = reportService.GetReportSetForUfdr(ProjectService.GetProject(ei.ProjectId),
			        !_viewModel.WithDataFiles);
				ufdr.IsSingleReport = true;
				ufdr.FileName = "Report";
				ufdr.TargetPath = GetFolderPath(ei);
				// If an existing target cannot be deleted, a suffixed sibling from
				// GetSafeFolderName is used instead; an empty name skips the extraction.
				try
				{
					if (Directory.Exists(ufdr.TargetPath))
					{
						//clean up
						Directory.Delete(ufdr.TargetPath, true);
					}
				}
				catch (Exception)
				{
					ufdr.TargetPath = GetSafeFolderName(ufdr.TargetPath);
					if (string.IsNullOrEmpty(ufdr.TargetPath))
					{
						continue;
					}
				}
				Directory.CreateDirectory(ufdr.TargetPath);
				ufdrReports.Add(ufdr);
			}
			// Subscribed before the run starts, so a completion raised during RunUfdrReports is
			// still handled; OnFinished removes the handler.
			ReportProgressService.FinishUfdrs += OnFinished;
			ReportProgressService.RunUfdrReports(ufdrReports);
		}

		/// <summary>
		/// Returns the first free sibling with a numeric suffix, e.g. "Out\Case" gives
		/// "Out\Case_1", then "Out\Case_2" if that exists. If DirectoryInfo throws, the error is
		/// logged and an empty string is returned.
		/// </summary>
		private static string GetSafeFolderName(string path)
		{
			string folderPath = "";
			try
			{
				var di = new DirectoryInfo(path);
				string dirName = di.Name;
				string parentDir = (di.Parent != null) ? di.Parent.FullName : "";
				int suffix = 1;
				folderPath = Path.Combine(parentDir, string.Format("{0}_{1}", dirName, suffix++));
				while (Directory.Exists(folderPath))
				{
					folderPath = Path.Combine(parentDir, string.Format("{0}_{1}", dirName, suffix++));
				}
			}
			catch (Exception ex)
			{
				Logger.ServiceLog.Error(ex);
			}
			return folderPath;
		}

		private static void OnFinished(object sender, EventArgs e)
		{
            try
            {
                _results = new List<string>(ReportProgressService.CreatedPaths);
                _results.AddRange(_ufdrPaths);
                if (_results.Any())
                {
                    OpenLinkAnalysisWithPaths();
                }
            }
            catch (Exception exception)
            {
                Logger.ServiceLog.Error(exception);
            }
            finally
            {
                // Unsubscribed in finally so a later run does not call this handler again, even if
                // opening failed.
                ReportProgressService.FinishUfdrs -= OnFinished;
            }
		}

		/// <summary>
		/// Opens a file in Link Analysis using WCF abilities.
		/// In order to work, Link Analysis must already be running.
		/// </summary>
		private static void OpenFilesOnLinkAnalysis()
		{
			var cs = ServiceManager.Get<ChannelService>();

			if (null == cs)
			{
				throw new ArgumentException("Missing IChannelService");
			}

			try
			{
				// The proxy is disposed after the call. Failures while creating the channel are
				// caught by the outer handler and only logged.
				using (IChannelProxy<IOpenFileContract> proxy =
					cs.GetChannel<IOpenFileContract>("net.pipe://localhost/linkanalysispipe"))
				{
					try
					{
						proxy.Channel.OpenFiles(_results, "UFED physical Analyzer");
					}
					catch (EndpointNotFoundException ex)
					{
						var message = ResourceService.GetString("OpenLACommandOldVersionMessage");
						MessageBox.Show(message, ResourceService.GetString("OpenLAWindowTitle"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
						Logger.ServiceLog.Error(ex);
					}
					catch (Exception ex)
					{
						Logger.ServiceLog.Error(String.Format("OpenFilesOnLinkAnalysis failed: {0}", ex.Message));
					}
				}
			}
			catch (Exception ex)
			{
				Logger.ServiceLog.Error(String.Format("OpenFilesOnLinkAnalysis failed: {0}", ex.Message));
			}
		}

		/// <summary>
		/// Creates the named mutex with initial ownership. created is false when the mutex already
		/// exists, which is taken to mean an instance is running. A failure returns false, which
		/// leads to starting a new process.
		/// </summary>
		private static bool IsAlreadyRunning()
		{
			try
			{
				bool created;
				using (new System.Threading.Mutex(true, Mutexes.LinkAnalysis20Mutext, out created))
				{
					return !created;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static void OpenLinkAnalysisWithPaths()
		{
			if (!string.IsNullOrEmpty(InstallationPath))
			{
				bool alreadyRunning = IsAlreadyRunning();
				if (!alreadyRunning)
				{
					try
					{
						ProcessStartInfo psi = new ProcessStartInfo(InstallationPath);
						// Each path is wrapped in double quotes and joined with spaces, e.g. a and
						// b become "a" "b".
						psi.Arguments = string.Join(" ", _results.Select((r) => '\"' + r + '\"'));
						Process process = new Process();
						process.StartInfo = psi;
						process.Start();
					}
					catch (Exception ex)
					{
						Logger.ServiceLog.Error(string.Format(" Failed to open Link Analysis: {0}", ex.Message));
					}
				}
				else
				{
					OpenFilesOnLinkAnalysis();
				}
			}
		}
	}
}
