using System.Reflection;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// Values read from this assembly's attributes (src/AssemblyVersion.cs).
    /// </summary>
    public static class AssemblyProperties
    {
        /// <summary>
        /// The AssemblyProduct attribute, used in every service message.
        /// </summary>
        public static string AssemblyProduct
        {
            get { return typeof(AssemblyProperties).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product; }
        }
    }
}
