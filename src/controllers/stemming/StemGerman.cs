/*
 * Produces candidate base forms of a German word, mostly verbs, and returns them as a string
 * array. process looks the lowercased word up in the irregular-form dictionary loaded by the base
 * class from irregular_de.txt, at several stages. It tries the word as given, after one leading
 * prefix is cut, after ge-/zu- is removed and a conjugation ending is rewritten into an -en
 * infinitive, with ge- prepended, and with -en swapped for -t. If none of these hits, RemoveEnding
 * trims an adjective or noun ending and a key-prefix scan follows. All helpers share the fields w,
 * w2, prefix and list, which process resets at the start of each call.
 */
using System;
using System.Collections.Generic;
using DORDANOR.data;
using DORDANOR.data.files;

namespace DORDANOR.controllers.stemming
{
    public class StemGerman : Irregulars, IStemming
    {

        /// <summary>
        /// Working form of the word; the helpers trim or rebuild it in place, and formatResult adds
        /// it to the candidates.
        /// </summary>
        private string w;
        private string w2;
        /// <summary>
        /// Prefix cut off by RemovePrefix, or empty; it is put back in front of every dictionary
        /// result and of the fallback, so for "verkauft" the lookups use "kauft" and results start
        /// with "ver".
        /// </summary>
        private string prefix;
        /// <summary>
        /// Candidates in the order they were found; every Add is guarded by Contains, so the array
        /// never holds duplicates.
        /// </summary>
        private List<String> list;

        public StemGerman(Storage storage) : base(storage, "irregular_de.txt", false)
        {
        }

        public string[] process(string word)
        {
            try
            {
                list = new List<String>();
                w = word.ToLower();
                this.prefix = "";
                this.w2 = Txt.removeAccents(w);
                // The ss-to-ß replacement only affects this first candidate; the dictionary
                // lookups below keep using w.
                w2 = w2.Replace("ss", "ß");
                if (!list.Contains(w2)) list.Add(w2);
                if (irregulars.ContainsKey(w))
                {
                    w = irregulars[w];
                    return formatResult(false);
                }
                bool found = false;
                // At most one prefix is cut, the first match in this order, so longer prefixes
                // that begin with a shorter one come first: zusammen before zu, hinter and hinein
                // before hin, hervor and heraus before her, bei before be.
                found = RemovePrefix("zusammen");
                if (!found) found = RemovePrefix("zu");
                if (!found) found = RemovePrefix("zer");
                if (!found) found = RemovePrefix("wider");
                if (!found) found = RemovePrefix("weg");
                if (!found) found = RemovePrefix("vor");
                if (!found) found = RemovePrefix("ver");
                if (!found) found = RemovePrefix("über");
                if (!found) found = RemovePrefix("unter");
                if (!found) found = RemovePrefix("um");
                if (!found) found = RemovePrefix("tot");
                if (!found) found = RemovePrefix("teil");
                if (!found) found = RemovePrefix("nieder");
                if (!found) found = RemovePrefix("mit");
                if (!found) found = RemovePrefix("miss");
                if (!found) found = RemovePrefix("krank");
                if (!found) found = RemovePrefix("hinter");
                if (!found) found = RemovePrefix("hinein");
                if (!found) found = RemovePrefix("hin");
                if (!found) found = RemovePrefix("hervor");
                if (!found) found = RemovePrefix("heraus");
                if (!found) found = RemovePrefix("her");
                if (!found) found = RemovePrefix("heim");
                if (!found) found = RemovePrefix("fest");
                if (!found) found = RemovePrefix("er");
                if (!found) found = RemovePrefix("ent");
                if (!found) found = RemovePrefix("ein");
                if (!found) found = RemovePrefix("durch");
                if (!found) found = RemovePrefix("dar");
                if (!found) found = RemovePrefix("bei");
                if (!found) found = RemovePrefix("be");
                if (!found) found = RemovePrefix("aus");
                if (!found) found = RemovePrefix("auf");
                if (!found) found = RemovePrefix("an");
                if (!found) found = RemovePrefix("ab");
                    // The stem left after the prefix is looked up before any ending is touched.
                    if (irregulars.ContainsKey(w))
                    {
                        w = prefix+irregulars[w];
                        return formatResult(false);
                    }

                RemoveGeZu();
                // ReplaceEn stops at the first suffix that applies, longest first: "machst"
                // becomes "machen", while the sst guard keeps words like "musst" for the plain t
                // rule.
                found = ReplaceEn("est");
                if (!found && !w.EndsWith("sst")) found = ReplaceEn("st");
                if (!found) found = ReplaceEn("et");
                // The iten/eten guard leaves "arbeiten" intact: no rule in this chain applies,
                // found stays false and RemoveEnding runs below.
                if (!found && !w.EndsWith("iten") && !w.EndsWith("eten")) found = ReplaceEn("ten");
                if (!found) found = ReplaceEn("ete");
                if (!found) found = ReplaceEn("te");
                if (!found) found = ReplaceEn("t");

                if (irregulars.ContainsKey(w))
                {
                    w = prefix + irregulars[w];
                    return formatResult(false);
                }

                // Retries with ge- in front, since RemoveGeZu may have cut it from a participle.
                w2 = "ge" + w;
                if (irregulars.ContainsKey(w2))
                {
                    w = prefix + irregulars[w2];
                    return formatResult(false);
                }

                // An -en form is also tried as its -t form, e.g. "kommen" is looked up as "kommt".
                if (w.EndsWith("en"))
                {
                    w2 = w.Substring(0, w.Length - 2) + "t";
                    if (irregulars.ContainsKey(w2))
                    {
                        w = prefix + irregulars[w2];
                        return formatResult(false);
                    }
                }

                // found reflects only the ReplaceEn chain, so endings are stripped just when no
                // conjugation ending was rewritten.
                if (!found)
                {
                    RemoveEnding();
                }

                // For stems longer than three letters, the first key in enumeration order that
                // begins with the stem supplies the result.
                if (w.Length>3)
                {
                    foreach (KeyValuePair<string, string> pair in this.irregulars)
                    {
                        if (pair.Key.StartsWith(w))
                        {
                            w = prefix + pair.Value;
                            return formatResult(false);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception is logged and control falls through to the fallback, built from
                // whatever w and prefix hold at that point.
                Txt.logException(e);
            }
            w = prefix + w;
            return formatResult(true);
        }

        /// <summary>
        /// Adds w and returns the list. With remove set, it also adds a variant with ä, ü and ö
        /// flattened and ss turned into ß. If that variant is longer than three characters, it is
        /// replaced by the value of the first key containing w; for example, w "länger" gives
        /// "langer" unless some key contains "länger".
        /// </summary>
        public string[] formatResult(bool remove) {
            if (!list.Contains(w)) list.Add(w); 
            if (remove){
                this.w2 = w.Replace('ä', 'a').Replace('ü', 'u').Replace('ö', 'o').Replace("ss", "ß");
                if (w2.Length > 3)
                {
                    foreach (KeyValuePair<string, string> pair in this.irregulars)
                    {
                        if (pair.Key.Contains(w))
                        {
                            this.w2 = pair.Value;
                            break;
                        }
                    }
                }
                if (!list.Contains(w2)) list.Add(w2);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Strips one ending, longest first, and each tier needs a longer word: "schönsten" (9
        /// letters) loses "sten", "schnellste" loses "ste", and "gute" loses only its "e".
        /// </summary>
        private void RemoveEnding()
        {
            if (w.Length > 9)
            {
                if (w.EndsWith("testen") || w.EndsWith("tester") || w.EndsWith("testem") || w.EndsWith("testes"))
                {
                    w = w.Substring(0, w.Length - 6);
                    return;
                }
            }
            if (w.Length > 8 && w.EndsWith("teste"))
            {
                w = w.Substring(0, w.Length - 5);
                return;
            }
            if (w.Length > 7)
            {
                if (w.EndsWith("sten") || w.EndsWith("ster") || w.EndsWith("stem") || w.EndsWith("ndes") || w.EndsWith("nden") || w.EndsWith("ndem") || w.EndsWith("nder") || w.EndsWith("stes") || w.EndsWith("test"))
                {
                    w = w.Substring(0, w.Length - 4);
                    return;
                }
            }
            if (w.Length > 6)
            {
                if (w.EndsWith("ern") || w.EndsWith("ste") || w.EndsWith("nde") || w.EndsWith("ten"))
                {
                    w = w.Substring(0, w.Length - 3);
                    return;
                }
            }
            if (w.Length > 5)
            {
                if (w.EndsWith("te") || w.EndsWith("es") || w.EndsWith("en") || w.EndsWith("em") || w.EndsWith("er"))
                {
                    w = w.Substring(0, w.Length - 2);
                    return;
                }
            }
            if (w.Length > 3)
            {
                if (w.EndsWith("e") || w.EndsWith("s"))
                {
                    w = w.Substring(0, w.Length - 1);
                }
            }
        }

        /// <summary>
        /// Removes a participle ge- when the word ends in t or en and is longer than four letters,
        /// then separately an infinitive zu- before -en. For example, "gemacht" becomes "macht".
        /// Forms of gehen are exempt because their ge belongs to the stem.
        /// </summary>
        private void RemoveGeZu()
        {
            if (w=="gehen"||w=="geht"||w=="gehst") return;
            if (w.StartsWith("ge"))
            {
                if (w.EndsWith("t") || w.EndsWith("en"))
                {
                    if (w.Length > 4)
                    {
                        w = w.Substring(2);
                    }
                }
            }
            if (w.StartsWith("zu")&&w.EndsWith("en")&&w.Length>4)
                    {
                        w = w.Substring(2);
                    }
        }

        /// <summary>
        /// Cuts pre only when the word ends like a verb form and more than two letters remain, then
        /// records it in prefix: "vorkommt" gives "kommt" with prefix "vor", while "abt" is left
        /// alone.
        /// </summary>
        private bool RemovePrefix(String pre){
            if (w.StartsWith(pre))
            {
                if (w.EndsWith("t") || w.EndsWith("en")||w.EndsWith("te")||w.EndsWith("test"))
                {
                    if (w.Length > pre.Length+2)
                    {
                        w = w.Substring(pre.Length);
                        this.prefix = pre;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes suf and rebuilds an infinitive: stems in ier or iel get "en", other stems in el
        /// or er get "n", and all others get "en". So "spielt" becomes "spielen" and "sammelt"
        /// becomes "sammeln".
        /// </summary>
        private bool ReplaceEn(String suf)
        {
            if (w.EndsWith(suf))
            {
                w = w.Substring(0, w.Length-suf.Length);
                if (w.EndsWith("ier") || w.EndsWith("iel"))
                    w = w + "en";
                else if(w.EndsWith("el")||w.EndsWith("er"))
                    w = w + "n";
                else
                    w = w + "en";
                return true;
            }
            return false;
        }

    }
}
