/*
 * Lowercases a French word, strips its accents through Txt.removeAccents and looks it up in the
 * irregulars inherited from Irregulars. It returns the listed form, or an empty array when there
 * is none or when an exception was logged.
 */
using System;
using DORDANOR.data.files;
namespace DORDANOR.controllers.stemming
{
	class StemFrench : Irregulars, IStemming
	{
		private System.Collections.Generic.List<string> list;

		public StemFrench(Storage storage)
		: base(storage, "irregular_fr.txt", false)
		{
		}

		#region IStemming Members
		public string[] process(string word)
		{
			String baseWord = string.Empty;
			// The list is recreated on each call and filled by checkIrregulars.
			list = new System.Collections.Generic.List<string>();
			try
			{
				word = DORDANOR.data.Txt.removeAccents(word.ToLower());
				baseWord = word;

				if (checkIrregulars(baseWord))
				{
					return list.ToArray();
				}
			}
			catch (Exception e)
			{
				DORDANOR.data.Txt.logException(e);
			}
			return list.ToArray();
		}

		private bool checkIrregulars(string text)
		{
			if (irregulars.ContainsKey(text))
			{
				list.Add(irregulars[text]);
				return true;
			}
			return false;
		}
		#endregion


	}
}
