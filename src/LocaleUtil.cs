using System.Globalization;

namespace Installer.NET
{
    static class LocaleUtil
    {
        /// <summary>
        /// The system's UI culture name, for example "en-US".
        /// </summary>
        public static string GetLangCode()
        {
            return CultureInfo.CurrentUICulture.Name;
        }
    }
}
