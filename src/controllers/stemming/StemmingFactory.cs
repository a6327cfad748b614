/*
 * Returns one cached stemmer per language code, built on first request; later calls reuse it and
 * ignore their storage argument.
 */
using System.Collections.Generic;
using DORDANOR.data.files;

namespace DORDANOR.controllers.stemming
{
	public static class StemmingFactory
	{
		static Dictionary<int, IStemming> pool = new Dictionary<int, IStemming>();

		public static IStemming create(Storage storage, int language)
		{
			if (!pool.ContainsKey(language))
			{
				pool.Add(language, produce(storage, language));
			}

			return pool[language];
		}

		private static IStemming produce(Storage storage, int language)
		{
			switch (language)
			{
				case 2:
					return new StemGerman(storage);

				case 7:
					return new StemSpanish(storage);

				case 4:
					return new StemFrench(storage);

				// Codes without a case, unknown ones included, get the English stemmer.
				default:
					return new StemEnglish(storage);
			}
		}
	}
}
