using System;
using System.Threading;
using System.Threading.Tasks;
using Common.MapLibrary.Exceptions;
using Common.MapLibrary.Models;
using Zalvetor.Common.Services.Interfaces;

namespace UFEDReader
{
	/// <summary>
	/// The reader edition's offline map package service: it works with no offline maps, has none
	/// installed and refuses to install a package.
	/// Kept in the UFEDReader namespace: a UFEDReader.Services namespace would hide the Services
	/// namespace that App names (Services.Application, Services.JumpService...).
	/// </summary>
	public class DummyOfflineMapPackageService : IOfflineMapPackageService
	{
		public bool UseOfflineMaps
		{
			get { return false; }
		}

		public bool IsDBInstalled
		{
			get { return false; }
		}

		public string HostName
		{
			get { return string.Empty; }
		}

		public int Port
		{
			get { return 0; }
		}

		public string Path
		{
			get { return string.Empty; }
		}

		public Task InstallAsync(string file, string destination, CancellationToken cancellationToken, IProgress<double> progress)
		{
			var completion = new TaskCompletionSource<object>();
			completion.SetException(new OfflineServiceException(OfflineServiceErrors.ServiceIsMissing));
			return completion.Task;
		}
	}
}
