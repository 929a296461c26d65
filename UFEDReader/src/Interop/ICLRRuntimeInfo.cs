using System;
using System.Runtime.InteropServices;
using System.Text;

namespace UFEDReader
{
	/// <summary>
	/// mscoree's ICLRRuntimeInfo (metahost.h), declared up to the members App calls: the methods
	/// stand in vtable order, so only BindAsLegacyV2Runtime and IsStarted are called.
	/// </summary>
	[ComImport]
	[Guid("BD39D1D2-BA2F-486A-89B0-B4B0CB466891")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface ICLRRuntimeInfo
	{
		void GetVersionString([MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzBuffer, [In, Out] ref uint pcchBuffer);

		void GetRuntimeDirectory([MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzBuffer, [In, Out] ref uint pcchBuffer);

		[return: MarshalAs(UnmanagedType.Bool)]
		bool IsLoaded([In] IntPtr hndProcess);

		void LoadErrorString([In] uint iResourceID, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzBuffer, [In, Out] ref uint pcchBuffer, [In] int iLocaleID);

		IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPWStr)] string pwzDllName);

		IntPtr GetProcAddress([MarshalAs(UnmanagedType.LPStr)] string pszProcName);

		[return: MarshalAs(UnmanagedType.Interface)]
		object GetInterface([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

		[return: MarshalAs(UnmanagedType.Bool)]
		bool IsLoadable();

		void SetDefaultStartupFlags([In] uint dwStartupFlags, [In, MarshalAs(UnmanagedType.LPWStr)] string pwzHostConfigFile);

		void GetDefaultStartupFlags([Out] out uint pdwStartupFlags, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwzHostConfigFile, [In, Out] ref uint pcchHostConfigFile);

		void BindAsLegacyV2Runtime();

		void IsStarted([Out, MarshalAs(UnmanagedType.Bool)] out bool pbStarted, [Out] out uint pdwStartupFlags);
	}
}
