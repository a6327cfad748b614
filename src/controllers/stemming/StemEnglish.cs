/*
 * Reduces an English word to a stem and returns it as a one-element array. process tries a series
 * of steps in order: the irregulars lookup inherited from Irregulars, a short list of words kept
 * as they are, a length limit, apostrophe forms and all-digit words. It then runs a long if/else
 * chain of suffix tests, where the first ending that matches decides the rewrite. Cuts go through
 * remove, which shortens the word by a length without checking the text, and replaceFirst, which
 * rewrites the leftmost regex match. The general -ing and -ed rules also trim a doubled final
 * letter, and any exception is logged and the input word returned unchanged.
 */
using System;
using System.Text.RegularExpressions;
using DORDANOR.data.files;
using DORDANOR.data;
namespace DORDANOR.controllers.stemming
{
	/// <summary>
	/// Combines the irregular-form dictionary of the Irregulars base with the IStemming contract,
	/// and carries two length limits that callers can set.
	/// </summary>
	public class StemEnglish : Irregulars, IStemming
	{
		/// <summary>
		/// Words longer than this are returned unstemmed; the default is the literal's length, 20
		/// characters.
		/// </summary>
		public int maxWordLength = "deoxyribonucleicacid".Length;
		/// <summary>
		/// Defaults to the literal's length, 8 characters; the second constructor can override it.
		/// </summary>
		public int maxAcronymLength = "CAVASSOO".Length;

		/// <summary>
		/// Hands the storage and the English irregulars file name to the Irregulars base, which
		/// supplies the irregulars lookup that process checks first.
		/// </summary>
		public StemEnglish(Storage storage):base(storage, "irregular_en.txt", false)
		{
		}

		/// <summary>
		/// Runs the one-argument constructor first, so the base setup happens before the two limits
		/// replace their defaults.
		/// </summary>
		public StemEnglish(Storage storage, int wordLength, int acronymLength)
		: this(storage)
		{
			maxWordLength = wordLength;
			maxAcronymLength = acronymLength;
		}



		#region stemming
		/// <summary>
		/// Each early return skips everything after it, so an irregular form wins over every suffix
		/// rule, and the short-word and length guards keep those words away from the chain. The
		/// lookup uses the word exactly as given, with no lowercasing, unlike StemFrench.
		/// </summary>
		public string[] process(string word)
		{
			// Every step sits inside the try, so a failing Substring or lookup ends in the catch
			// below instead of leaving process.
			try
			{
				// result starts as the word, so a branch that assigns nothing, such as the -thing,
				// -ous, -ums and -us cases, returns the word unchanged.
				string result = word;
				if (irregulars.ContainsKey(word))
				{
					return formatResult(irregulars[word]);
				}
				// Without this guard the chain would mangle these words: "this" would hit the -is
				// rule and become "the", "was" would lose its s, and "during" would reach the
				// -uring rule and become "dure".
				if (isProblemWord(word))
				{
					return formatResult( word);
				}

				// Longer tokens skip the suffix rules and come back as given.
				if (word.Length > maxWordLength)
				{
					return formatResult(word);
				}



				// A word containing an apostrophe is finished inside this block and never reaches
				// the suffix chain.
				if (word.IndexOf("'") != -1)
				{
					// A possessive "'s" or "'S" drops its last two characters, so "John's" becomes
					// "John".
					if (Regex.IsMatch(word, "^.*'[sS]$"))
					{
						result = remove(word, "'s");
					}
					// This tests the original word, not result, so it applies only to a trailing
					// bare apostrophe: "students'" becomes "students", with no plural rule run on
					// it afterwards.
					if (Regex.IsMatch(word, "^.*'$"))
					{
						result = remove(word, "'");
					}
					// remove only shortens by the suffix length and does not check what it
					// removes, so it is applied only when the word ends in "n't".
					if (result.EndsWith("n't"))
					{
						// "don't" becomes "do" and "isn't" becomes "is".
						result = remove(result,"n't");
					}
					result = result.Replace("'ve", " have");
					result = result.Replace("'re", " are");
					result = result.Replace("'m", " am");
					return formatResult(result);
				}

				// Strings made only of digits, such as "42", are kept as they are.
				if (Regex.IsMatch(word, @"^\d+$"))
				{
					return formatResult(word);
				}

				// From here on the first matching ending wins, so a longer ending must come before
				// any shorter ending it contains. For example, "settled" matches -tled and keeps
				// its e as "settle", while -led alone would give "settl".
				if (word.EndsWith("aceous"))
				{
					// "herbaceous" becomes "herb".
					result = remove(word, "aceous");
				}
				else if (word.EndsWith("ces"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("cs"))
				{
					// Endings such as -cs, -sis, -tis, -ss and -eed are kept whole, so "physics",
					// "analysis" and "class" do not lose their s.
					return formatResult( word);
				}
				else if (word.EndsWith("sis"))
				{
					return formatResult(word);
				}
				else if (word.EndsWith("tis"))
				{
					return formatResult(word);
				}
				else if (word.EndsWith("ss"))
				{
					return formatResult(word);
				}
				else if (word.EndsWith("eed"))
				{
					return formatResult(word);
				}
				else if (word.EndsWith("eeds"))
				{
					// "seeds" reaches this branch because it does not end in -eed, and becomes
					// "seed".
					result = remove(word, "s");
				}
				else if (word.EndsWith("ued"))
				{
					// "continued" becomes "continue".
					result = remove(word, "d");
				}
				else if (word.EndsWith("ues"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("ees"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("oes"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("iases"))
				{
					// "biases" becomes "bias"; this runs before the -uses, -sses and -ses
					// branches.
					result = remove(word, "es");
				}
				else if (word.EndsWith("uses"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("sses"))
				{
					// "classes" becomes "class", whereas the -ses branch below would give
					// "classe".
					result = remove(word, "es");
				}
				else if (word.EndsWith("eses"))
				{
					// The plural is rebuilt: "theses" drops -es to give "thes", and the appended
					// -is gives "thesis".
					result = remove(word, "es");
					result+="is";
				}
				else if (word.EndsWith("ses"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("tled"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("pled"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("bled"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("eled"))
				{
					// "labeled" becomes "label".
					result = remove(word, "ed");
				}
				else if (word.EndsWith("lled"))
				{
					// "called" becomes "call".
					result = remove(word, "ed");
				}
				else if (word.EndsWith("led"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("ened"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("ained"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("erned"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("rned"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("nned"))
				{
					// The doubled n goes with the suffix, so "planned" becomes "plan".
					result = remove(word, "ned");
				}
				else if (word.EndsWith("oned"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("gned"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("ned"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ifted"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("ected"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("vided"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ved"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ced"))
				{
					result = remove(word, "d");
				}

				else if (word.EndsWith("erred"))
				{
					// "preferred" becomes "prefer", and the -urred branch below turns "occurred"
					// into "occur".
					result = remove(word, "red");
				}
				else if (word.EndsWith("urred"))
				{
					result = remove(word, "red");
				}
				else if (word.EndsWith("lored"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("eared"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("tored"))
				{
					// replaceFirst swaps the leftmost "ed", which for "stored" is the ending,
					// giving "store".
					result = replaceFirst(word, "ed", "e");
				}
				else if (word.EndsWith("ered"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("red"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("reds"))
				{
					result = remove(word, "ds");
				}
				else if (word.EndsWith("tted"))
				{
					// "submitted" becomes "submit".
					result = remove(word, "ted");
				}
				else if (word.EndsWith("noted"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("leted"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("uted"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ated"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ted"))
				{
					// Remaining -ted words drop -ed, so "started" becomes "start", while -ated
					// above keeps the e and turns "created" into "create".
					result = remove(word, "ed");
				}
				else if (word.EndsWith("anges"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("aining"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("acting"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("tting"))
				{
					// "getting" becomes "get".
					result = remove(word, "ting");
				}
				else if (word.EndsWith("ttings"))
				{
					result = remove(word, "tings");
				}
				else if (word.EndsWith("viding"))
				{
					// "providing" becomes "provide".
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("ssed"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("sed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("titudes"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("umed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ulted"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("uming"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("fulness"))
				{
					// "carefulness" becomes "careful".
					result = remove(word, "ness");
				}
				else if (word.EndsWith("ousness"))
				{
					result = remove(word, "ness");
				}
				else if (word.EndsWith("rabed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("rebed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ribed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("robed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("rubed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("bed"))
				{
					// Other -bed words drop -ed, so "climbed" becomes "climb", while the -ribed
					// group above keeps the e and turns "described" into "describe".
					result = remove(word, "ed");
				}
				else if (word.EndsWith("beds"))
				{
					result = remove(word, "eds");
				}
				else if (word.EndsWith("ssing"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ssings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("ulting"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ving"))
				{
					// "giving" becomes "give".
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("vings"))
				{
					result = replaceFirst(word, "ings", "e");
				}
				else if (word.EndsWith("eading"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("eadings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("oading"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("oadings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("eding"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("edings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("dding"))
				{
					// "padding" becomes "pad".
					result = remove(word, "ding");
				}
				else if (word.EndsWith("ddings"))
				{
					result = remove(word, "dings");
				}
				else if (word.EndsWith("lding"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ldings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("rding"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("rdings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("nding"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ndings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("ding"))
				{
					// "coding" becomes "code".
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("dings"))
				{
					result = replaceFirst(word, "ings", "e");
				}
				else if (word.EndsWith("lling"))
				{
					// "controlling" becomes "control".
					result = remove(word, "ling");
				}
				else if (word.EndsWith("llings"))
				{
					result = remove(word, "lings");
				}
				else if (word.EndsWith("ealing"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ealings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("oling"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("olings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("ailing"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ailings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("eling"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("elings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("ling"))
				{
					// "handling" drops -ing to give "handl", and the added e makes "handle".
					result = remove(word, "ing");
					result += "e";
				}
				else if (word.EndsWith("lings"))
				{
					result = remove(word, "ings");
					result += "e";
				}
				else if (word.EndsWith("nged"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("gged"))
				{
					// "logged" becomes "log".
					result = remove(word, "ged");
				}
				else if (word.EndsWith("ged"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("mming"))
				{
					// "swimming" becomes "swim".
					result = remove(word, "ming");
				}
				else if (word.EndsWith("mmings"))
				{
					result = remove(word, "mings");
				}
				else if (word.EndsWith("rming"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("lming"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ming"))
				{
					// "coming" becomes "come".
					result = remove(word, "ing");
					result += "e";
				}
				else if (word.EndsWith("mings"))
				{
					result = remove(word, "ings");
					result += "e";
				}
				else if (word.EndsWith("nging"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ngings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("gging"))
				{
					result = remove(word, "ging");
				}
				else if (word.EndsWith("ggings"))
				{
					result = remove(word, "gings");
				}
				else if (word.EndsWith("ging"))
				{
					// "raging" becomes "rage".
					result = remove(word, "ing");
					result += "e";
				}
				else if (word.EndsWith("gings"))
				{
					result = remove(word, "ings");
					result += "e";
				}
				else if (word.EndsWith("aning"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ening"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("gning"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("nning"))
				{
					// "running" becomes "run".
					result = remove(word, "ning");
				}
				else if (word.EndsWith("oning"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("rning"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ning"))
				{
					// "dining" becomes "dine".
					result = remove(word, "ing");
					result += "e";
				}
				else if (word.EndsWith("sting"))
				{
					// "testing" becomes "test".
					result = remove(word, "ing");
				}
				else if (word.EndsWith("stings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("eting"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("etings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("pting"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("nting"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ntings"))
				{
					result = remove(word, "ings");
				}
				else if (word.EndsWith("cting"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ting"))
				{
					// "writing" becomes "write".
					result = remove(word, "ing");
					result += "e";
				}
				else if (word.EndsWith("tings"))
				{
					result = remove(word, "ings");
					result += "e";
				}
				else if (word.EndsWith("ssed"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("les"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("tes"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("zed"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("lled"))
				{
					result = remove(word, "ed");
				}
				else if (word.EndsWith("iring"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("irings"))
				{
					result = replaceFirst(word, "ings", "e");
				}
				else if (word.EndsWith("uring"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("urings"))
				{
					result = replaceFirst(word, "ings", "e");
				}
				else if (word.EndsWith("ncing"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("ncings"))
				{
					result = replaceFirst(word, "ings", "e");
				}
				else if (word.EndsWith("zing"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("sing"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("sings"))
				{
					result = replaceFirst(word, "ings", "e");
				}
				else if (word.EndsWith("lling"))
				{
					result = remove(word, "ing");
				}
				else if (word.EndsWith("ied"))
				{
					// "studied" becomes "study".
					result = replaceFirst(word, "ied", "y");
				}
				else if (word.EndsWith("ating"))
				{
					result = replaceFirst(word, "ing", "e");
				}
				else if (word.EndsWith("thing"))
				{
				}
				else if (word.EndsWith("things"))
				{
					// "things" becomes "thing". The empty -thing branch above keeps "nothing"
					// whole, so the general -ing rule never cuts it.
					result = remove(word, "s");
				}
				else if (Regex.IsMatch(word, @".*\w\wings?$"))
				{
					// The general -ing rule needs at least two word characters before the ending.
					// rule58 cuts the ending and then a doubled final consonant, so "hopping"
					// becomes "hopp" and then "hop".
					result = rule58(word);
				}
				else if (word.EndsWith("ies"))
				{
					// "cities" becomes "city".
					result = replaceFirst(word, "ies", "y");
				}
				else if (word.EndsWith("knives") || word.EndsWith("wives"))
				{
					// Only "-knives" and "-wives" words are matched here, so "penknives" becomes
					// "penknife".
					result = replaceFirst(word, "ves", "fe");
				}
				else if (word.EndsWith("ves"))
				{
					// Other -ves words simply drop the s.
					result = remove(word, "s");
				}
				else if (word.EndsWith("aped"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("uded"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("oded"))
				{
					result = remove(word, "d");
				}
				else if (word.EndsWith("ated"))
				{
					result = remove(word, "d");
				}
				else if (Regex.IsMatch(word, @".*\w\weds?$"))
				{
					// "stopped" becomes "stopp" and then "stop", while "jumped" becomes "jump".
					result = rule62(word);
				}
				else if (word.EndsWith("pes"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("mes"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("ones"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("izes"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("ures"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("ines"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("ides"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("ges"))
				{
					result = remove(word, "s");
				}
				else if (word.EndsWith("es"))
				{
					// "boxes" becomes "box", while the specific -es endings above keep their e, as
					// in "pipes" to "pipe".
					result = remove(word, "es");
				}
				else if (word.EndsWith("is"))
				{
					// This replaces the leftmost "is" in the word, which is the ending only when
					// no earlier "is" occurs.
					result = replaceFirst(word, "is", "e");
				}
				else if (word.EndsWith("ous"))
				{
				}
				else if (word.EndsWith("ums"))
				{
				}
				else if (word.EndsWith("us"))
				{
				}
				else if (word.EndsWith("s"))
				{
					// Only words not claimed above lose a final s, so "cats" becomes "cat", while
					// "famous", "museums" and "status" stop at their empty branches.
					result = remove(word, "s");
				}
				return formatResult(result);
			}
			catch (Exception e)
			{
				// Any exception ends up here; it is logged and the input word comes back as the
				// single result.
				DORDANOR.data.Txt.logException(e);
				return formatResult(word); ;
			}
		}

		/// <summary>
		/// This is the suffix for the general -ing rule; stemWithDuplicateCharacterCheck adds the
		/// trailing-s case.
		/// </summary>
		private string rule58(string word)
		{
			string suffix = "ing";
			return stemWithDuplicateCharacterCheck(word, suffix);
		}

		/// <summary>
		/// This is the suffix for the general -ed rule, handled the same way as rule58.
		/// </summary>
		private string rule62(string word)
		{
			string suffix = "ed";
			return stemWithDuplicateCharacterCheck(word, suffix);
		}

		/// <summary>
		/// A trailing "s" is stripped together with the suffix, and a doubled final consonant is
		/// then cut to one: "running" becomes "runn", then "run", while "seeing" keeps "see".
		/// </summary>
		private string stemWithDuplicateCharacterCheck(string word, string remove)
		{
			// The pattern that selected this path allows an optional s, so for "jumpings" the cut
			// is "ings" and the result is "jump".
			if (word.EndsWith("s"))
			{
				remove = remove + "s";
			}
			string result = this.remove(word, remove);
			// This matches when the last two characters are the same word character and the first
			// of them is not a lowercase vowel. Case matters, and digits and underscores count as
			// word characters. The "." passed to remove only supplies a length of one.
			if (Regex.IsMatch(result, @".*(?![aeiou])(\w)\1$"))
			{
				result = this.remove(result, ".");
			}
			return result;
		}

		/// <summary>
		/// Cuts suffix.Length characters off the end without comparing them, so callers test the
		/// ending first. A suffix longer than the word makes Substring throw, and process catches
		/// that.
		/// </summary>
		private string remove(string word, string suffix)
		{
			return word.Substring(0, word.Length - suffix.Length);
		}

		/// <summary>
		/// The match is exact and case-sensitive, so "Is" or "This" are not caught.
		/// </summary>
		private bool isProblemWord(string word)
		{
			if (word.Equals("is") || word.Equals("as") || word.Equals("this") || word.Equals("has") || word.Equals("was") || word.Equals("during"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// oldValue is treated as a regex pattern and only its leftmost match is replaced; the
		/// patterns process passes contain no metacharacters, so they match literally.
		/// </summary>
		public string replaceFirst(string input, string oldValue, string newValue)
		{
			Regex reg = new Regex(oldValue);
			return reg.Replace(input,newValue, 1);
		}

		/// <summary>
		/// Wraps one stem in an array, the shape that process returns.
		/// </summary>
		public string[] formatResult(string txt)
		{
			return new string[] { txt };
		}

		#endregion  
	}
}
