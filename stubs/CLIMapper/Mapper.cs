// Stand-in for the CLIMapper command-line mapping package, which no registry here serves.
// Only the member that HidFileExtract calls.
using System.Collections.Generic;

namespace CLIMapper
{
    public static class Mapper
    {
        /// <summary>
        /// Maps each argument that starts with prefix to a key without the prefix. The argument
        /// after it is its value; a key with no value after it maps to true.
        /// </summary>
        public static Dictionary<string, object> Map(string[] args, string prefix)
        {
            var result = new Dictionary<string, object>();
            for (int i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith(prefix))
                    continue;
                if (i + 1 < args.Length && !args[i + 1].StartsWith(prefix))
                    result[args[i].Substring(prefix.Length)] = args[++i];
                else
                    result[args[i].Substring(prefix.Length)] = true;
            }
            return result;
        }
    }
}
