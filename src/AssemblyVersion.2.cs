using System;
using System.Reflection;
[assembly: AssemblyProduct("Virtual Firewall")]
[assembly: AssemblyDescription("Host based firewall for Virtualized Environment")]
[assembly: AssemblyTitle("Virtual Firewall")]
[assembly: AssemblyCopyright("Copyright (c) 2011 galtavex Software")]

/// <summary>
/// Holds the product version as a compile-time constant string.
/// </summary>
class AssemblyVersion
{
	public const string ProductVersion = "1.0.15.29";
}
