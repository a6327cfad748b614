/*
 * Reads a comma-separated word list from storage into a lookup from each line's first field to its
 * second. Accents can be removed from both fields before they are stored. The lookup is kept in a
 * protected field, and since the constructor is protected, only subclasses can build and read it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DORDANOR.data.files;
using DORDANOR.data;
using System.IO;

namespace DORDANOR.controllers.stemming
{
	// Stems texts using a dictionary
	public class Irregulars
	{
		// Format: drew,draw
		protected Dictionary<string, string> irregulars;

		protected Irregulars(Storage storage, string fileName, bool stripAccents)
		{
			string[] sep = new string[] { "," };
			irregulars = new Dictionary<string, string>();

			Stream stream = storage.getInputStream(fileName, true);

			using (stream)
			{
				string line;
				using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
				{
					while ((line = sr.ReadLine()) != null)
					{
						string[] vals = line.Split(sep, StringSplitOptions.None);
						// Lines with fewer than two fields, such as blank lines, are skipped, and
						// fields after the second are ignored, so "drew,draw,x" maps drew to draw.
						if (vals.Length >= 2)
						{
							if (stripAccents)
							{
								vals[0] = Txt.removeAccents(vals[0]);
								vals[1] = Txt.removeAccents(vals[1]);
							}
							// For a repeated key the first line wins. Accents are stripped before
							// this check, so spellings that differ only by accents share one
							// entry.
							if (!irregulars.ContainsKey(vals[0]))
							{
								irregulars.Add(vals[0], vals[1]);
							}
						}
					}
					sr.Close();
				}
			}
		}
	}
}
