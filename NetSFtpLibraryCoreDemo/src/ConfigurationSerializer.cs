/*
 * Saves a Configuration as JSON text in a file and reads it back.
 */
using System.IO;
using Newtonsoft.Json;

namespace TortaliaSoftware.NetSFtpLibraryCoreDemo
{
    internal sealed class ConfigurationSerializer
    {
        public void Serialize(Configuration configuration, string filePath)
        {
            var json = JsonConvert.SerializeObject(configuration);
            // WriteAllText replaces any existing file at this path.
            File.WriteAllText(filePath, json);
        }

        public Configuration Deserialize(string filePath)
        {
            var json = File.ReadAllText(filePath);
            // Properties missing from the JSON stay null.
            return JsonConvert.DeserializeObject<Configuration>(json);
        }
    }
}
