/*
 * Stamps the assembly and file versions; the ProductVersion constant feeds both version
 * attributes.
 */
using System.Reflection;

[assembly: AssemblyVersion(AssemblyVersion.ProductVersion)]
[assembly: AssemblyFileVersion(AssemblyVersion.ProductVersion)]
[assembly: AssemblyProduct("Virtual Firewall")]
[assembly: AssemblyDescription("Host based firewall for Virtualized Environment")]
[assembly: AssemblyTitle("Virtual Firewall")]
[assembly: AssemblyCopyright("Copyright (c) 2011 galtavex Software")]

class AssemblyVersion
{
    public const string ProductVersion = "3.0.27.21";
}
