using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace garvoVo.BaseLogic.Helpers
{
    public static class EmbeddedRessourceReader
    {
        /// <summary>
        /// Reads the lines of a resource embedded in the assembly under the given name, as
        /// File.ReadAllLines reads a file.
        /// </summary>
        public static List<string> ReadAllLinesFromEmbeddedRessource(string name, Assembly assembly)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines;
        }
    }
}
