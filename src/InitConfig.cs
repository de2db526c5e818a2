using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Installer.NET
{
    /// <summary>
    /// Reads the settings file config.json beside the exe. A value that is not a string, such as
    /// globalGameNameMap, is kept as its JSON text.
    /// </summary>
    static class InitConfig
    {
        private static readonly string CONFIG_FILE_NAME = "config.json";

        public static void Init(Param param)
        {
            string configText = FileUtil.ReadTextFromFile(Path.Combine(FileUtil.GetCurrentDirectory(), CONFIG_FILE_NAME));
            foreach (var property in JObject.Parse(configText).Properties())
            {
                param[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Formatting.None);
            }
        }
    }
}
