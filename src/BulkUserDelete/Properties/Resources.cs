/*
 * Gives typed access to the image resources embedded in the assembly.
 */
namespace BulkUserDelete.Properties
{
    // The program's images, from Resources.resx
    internal static class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Created on first use. The base name must match the name of the embedded resource, or
        /// lookups find nothing.
        /// </summary>
        internal static System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new System.Resources.ResourceManager("BulkUserDelete.Properties.Resources", typeof(Resources).Assembly));

        internal static System.Drawing.Bitmap binoculares_24 => (System.Drawing.Bitmap)ResourceManager.GetObject("binoculares_24");
    }
}
