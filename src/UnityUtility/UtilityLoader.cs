/*
 * Reads a config table shipped as a text asset (conf/...) and returns all of its cells as one flat
 * list. Rows are lines and cells are separated by tabs; blank lines and lines starting with '#'
 * are skipped, and empty cells are dropped, so readers walk the list with a shared index and a
 * fixed number of cells per record. A missing table gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityUtility
{
    public class UtilityLoader
    {
        static readonly char[] CELL_SEPARATOR = new char[] { '\t' };

        public static List<string> LoadConfText(string path)
        {
            List<string> cells = new List<string>();

            TextAsset asset = ResourceLoader.Load(path, typeof(TextAsset)) as TextAsset;
            if (asset == null)
            {
                Debug.LogWarning("UtilityLoader: no config table at " + path);
                return cells;
            }

            using (StringReader reader = new StringReader(asset.text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                        continue;

                    string[] values = trimmed.Split(CELL_SEPARATOR, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < values.Length; i++)
                    {
                        string value = values[i].Trim();
                        if (value.Length > 0)
                            cells.Add(value);
                    }
                }
            }

            return cells;
        }
    }
}
