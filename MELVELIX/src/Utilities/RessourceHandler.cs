/*
 * Converts a tab-separated text file of key and value pairs into a .resx resource file in the
 * working directory, collecting all pairs first and writing them in one pass.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;

namespace MELVELIX.Utilities
{
    public static class RessourceHandler
    {
        public static void LoadRessource()
        {
            string input = @"C:\Users\jdoe\Desktop\RichTextBox.txt";
            string output = @".\RadRichTextBoxResources2.resx";

            Dictionary<string, string> resourceList = new Dictionary<string, string>();

            using (TextReader reader = new StreamReader(input))
            {
                string line;

                // Reading stops at end of file or at the first empty line; anything after that
                // line is ignored.
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    string[] rec = line.Split('\t');

                    // Only lines with exactly one tab count, e.g. "Ok\tOK"; a line like
                    // "Ok\tOK\tx" is dropped.
                    if (rec.Count() == 2)
                    {
                        // On a repeated key the first value wins.
                        if (!resourceList.ContainsKey(rec[0]))
                            resourceList.Add(rec[0], rec[1]);
                    }
                }
            }

            using (ResXResourceWriter resx = new ResXResourceWriter(output))
            {
                foreach (string item in resourceList.Keys)
                {
                    string value;
                    if (resourceList.TryGetValue(item, out value))
                    {
                        if (value == null) value = "";
                        resx.AddResource(item, value);
                    }
                }
            }
        }
    }
}
