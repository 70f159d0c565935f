using System.Collections.Specialized;

namespace TortaliaSoftware.Common
{
    /// <summary>
    /// Turns "-name=value" arguments into Parameters, keyed by the name without its dash. A value
    /// in quotes loses its quotes; a bare "-name" gives the value "true".
    /// </summary>
    public sealed class CommandLineArguments
    {
        public CommandLineArguments(string[] args)
        {
            Parameters = new StringDictionary();
            foreach (string arg in args)
            {
                if (!arg.StartsWith("-")) continue;

                string name = arg.TrimStart('-');
                string value = "true";
                int equals = name.IndexOf('=');
                if (equals >= 0)
                {
                    value = name.Substring(equals + 1);
                    name = name.Substring(0, equals);
                    if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                }

                Parameters[name] = value;
            }
        }

        public StringDictionary Parameters { get; }
    }
}
