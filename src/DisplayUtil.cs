using System.Drawing;
using System.Windows.Forms;

namespace Installer.NET
{
    static class DisplayUtil
    {
        /// <summary>
        /// The primary screen's size in pixels, as "WIDTHxHEIGHT".
        /// </summary>
        public static string GetScreenResolution()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            return string.Format("{0}x{1}", bounds.Width, bounds.Height);
        }
    }
}
