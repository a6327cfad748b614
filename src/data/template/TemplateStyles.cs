/*
 * Reads the CSS file styles.css from a template folder in storage, collects the selector names it
 * defines and renders a link tag to it. loadNames appends names to a list that nothing here
 * clears, so repeated calls only add names not yet present.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using DORDANOR;


namespace DORDANOR.data.template
{
	public class TemplateStyles
	{
		const string NAME = "styles.css";

		files.Storage storage;
		string fileName;
		List<string> list;

		public string path { get { return fileName; } }
		public bool exists { get { return storage.opened && storage.fileExists(fileName); } }

		public TemplateStyles(files.Storage stor, string path)
		{
			storage = stor;
			fileName = path + "/" + NAME;
			list = new List<string>();
		}

		public List<string> classList { get { return list; } }

		public void loadNames()
		{
			String tempName = storage.getTempFileAbsolute(fileName, false);
			if (tempName != null)
			{
				String x = File.ReadAllText(tempName, Encoding.UTF8);
				x = Regex.Replace(x, "(\\n|\\r|\\t)+", " ");
				// Each optional :word suffix and its rule block become one separator, so ".a, .b {
				// x } .c:hover{y}" turns into ".a, .b|.c|", which then splits into .a, .b and .c.
				x = Regex.Replace(x, "(:\\w+)?\\s*\\{[^}]*\\}\\s*", "|");

				String[] names = x.Split(new Char[] { '|' });
				foreach (String name0 in names)
				{	
					if (name0.IndexOf(',') > 0)
					{
						String[] names2 = name0.Split(new Char[] { ',' });
						foreach (String name in names2)
						{
							String n = name.Trim();
							if (!list.Contains(n) && n != "")
								list.Add(n);
						}
					}
					else
					if (!list.Contains(name0) && name0 != "")
						list.Add(name0);
				}
			}
		}

		public String renderLink()
		{
			if (!exists)
				return "";
			return String.Format("<link rel=`stylesheet` type=`text/css` href=`{0}`/>", storage.getTempFileRelative(fileName));
		}


		public static String getClassName(String className)
		{
			if (className == null || className.Length == 0)
				return "";
			// Takes the text after the first dot, up to the first later space: ".title big" gives
			// "title", and a string without a dot is kept whole up to its first space.
			String x = className.Substring(className.IndexOf('.') + 1);
			return x.Substring(0, (x.IndexOf(' ') > 0 ? x.IndexOf(' ') : x.Length));
		}
	}
}
