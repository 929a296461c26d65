using System.Reflection;

// The program's identity, which ApplicationService reads off the entry assembly: the window title,
// the isolated temp folder (%TEMP%\UFED Reader), the registry keys and the version written into
// reports, which 041 compares with the version of the report that it reads.
[assembly: AssemblyTitle("UFED Reader")]
[assembly: AssemblyProduct("UFED Reader")]
[assembly: AssemblyCompany("Zalvetor Mobile Synchronization")]
[assembly: AssemblyCopyright("Copyright © Zalvetor Mobile Synchronization")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
