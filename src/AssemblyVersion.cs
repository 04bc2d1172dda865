/*
 * Stamps the assembly and file versions; the ProductVersion constant feeds the file version
 * attribute.
 */
using System.Reflection;

[assembly: AssemblyVersion("3.0.27.21")]
[assembly: AssemblyFileVersion(AssemblyVersion.ProductVersion)]

class AssemblyVersion
{
    public const string ProductVersion = "3.0.27.21";
}
