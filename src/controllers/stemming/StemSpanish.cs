/*
 * Produces candidate base forms for a Spanish word. process lowercases the word, passes it through
 * Txt.removeAccents and tries an exact lookup in the inherited irregulars table. It then tries
 * prefix-swapped lookups, then regular conjugation endings, then the same endings on a respelled
 * copy. Next it builds consonant and vowel alternations of every candidate found so far, and last
 * it tries plural, feminine and superlative endings. All helpers share the instance fields w, w2
 * and list, so the steps must run in the order process calls them, and one instance must not run
 * two calls at once.
 */
using DORDANOR.data;
using DORDANOR.data.files;
using System.Collections.Generic;

namespace DORDANOR.controllers.stemming
{
    /// <summary>
    /// From the Irregulars base, which receives the storage, the file name irregular_es.txt and
    /// true, only the irregulars dictionary is used here, and only by the two checkIrregulars
    /// overloads.
    /// </summary>
    public class StemSpanish : Irregulars, IStemming
    {
        /// <summary>
        /// Every block in process first sets w back to the normalized word, because the
        /// special-case step and CheckAlternations1 overwrite it while replaceSufix reads it.
        /// </summary>
        private string w;   //  original word
        /// <summary>
        /// Holds only the latest candidate built by replaceSufix; no other method here reads it.
        /// </summary>
        private string w2;  //  new word
        /// <summary>
        /// Replaced by a new list at the start of each process call; every helper appends to it,
        /// and its order is the order of the returned array.
        /// </summary>
        private List<string> list;  //  list of variants

        /// <summary>
        /// Sets up nothing beyond the base; list is created per call, so the instance holds no word
        /// data between calls.
        /// </summary>
        public StemSpanish(Storage storage)
            : base(storage, "irregular_es.txt", true)
        {
        }

        /// <summary>
        /// Returns an array copy of list, so the caller's array is unaffected by later calls on the
        /// same instance.
        /// </summary>
        public string[] process(string word)
        {
            try
            {
                // Created before any check so the early returns and the catch path always have a
                // list to copy; for a null word, word.Length throws, the catch logs it and an
                // empty array comes back.
                list = new List<string>();
                // Words longer than 20 characters get no candidates at all: a 21-letter input
                // returns an empty array.
                if (word.Length > 20) return list.ToArray();
                // Every later table key, prefix and suffix is matched against this lowercased
                // form, which is why all endings below are written in lowercase without accents.
                word = Txt.removeAccents(word.ToLower());
                bool found = false;
                //================================================================
                //  irregular
                //================================================================
                w = word;
                // An exact key ends the whole search: the mapped value becomes the only candidate
                // and no prefix or suffix rule runs.
                if (checkIrregulars(w))
                    return list.ToArray();

                // The first prefix that both starts the word and leads to a table hit adds one
                // candidate and stops the chain; longer prefixes sharing a start come first, as
                // with subs, sub, su and desa, des, de. Unlike the exact lookup, a hit here does
                // not return, so the later steps still add their own candidates.
                if (!found) found = checkIrregulars(w, "yuxta", "");
                if (!found) found = checkIrregulars(w, "trans", "");
                if (!found) found = checkIrregulars(w, "super", "");
                if (!found) found = checkIrregulars(w, "sus", "");
                if (!found) found = checkIrregulars(w, "subs", "");
                if (!found) found = checkIrregulars(w, "sub", "");
                if (!found) found = checkIrregulars(w, "su", "");
                if (!found) found = checkIrregulars(w, "sos", "");
                if (!found) found = checkIrregulars(w, "sobre", "");
                // satisf is swapped for h before the lookup, and the h must lead the table value
                // to be swapped back, as traced at checkIrregulars.
                if (!found) found = checkIrregulars(w, "satisf", "h");
                if (!found) found = checkIrregulars(w, "retro", "");
                if (!found) found = checkIrregulars(w, "reel", "el");
                if (!found) found = checkIrregulars(w, "recon", "");
                if (!found) found = checkIrregulars(w, "recom", "");
                if (!found) found = checkIrregulars(w, "re", "");
                if (!found) found = checkIrregulars(w, "r", "el");
                if (!found) found = checkIrregulars(w, "pro", "");
                if (!found) found = checkIrregulars(w, "presu", "");
                if (!found) found = checkIrregulars(w, "predis", "");
                if (!found) found = checkIrregulars(w, "pre", "");
                if (!found) found = checkIrregulars(w, "pos", "");
                if (!found) found = checkIrregulars(w, "per", "");
                if (!found) found = checkIrregulars(w, "ob", "");
                if (!found) found = checkIrregulars(w, "o", "");
                if (!found) found = checkIrregulars(w, "man", "");
                if (!found) found = checkIrregulars(w, "mal", "");
                if (!found) found = checkIrregulars(w, "inter", "");
                if (!found) found = checkIrregulars(w, "indis", "");
                if (!found) found = checkIrregulars(w, "im", "");
                if (!found) found = checkIrregulars(w, "ex", "");
                if (!found) found = checkIrregulars(w, "equi", "");
                if (!found) found = checkIrregulars(w, "entre", "");
                if (!found) found = checkIrregulars(w, "ent", "p");
                if (!found) found = checkIrregulars(w, "dis", "");
                if (!found) found = checkIrregulars(w, "descom", "");
                if (!found) found = checkIrregulars(w, "desa", "");
                if (!found) found = checkIrregulars(w, "des", "");
                if (!found) found = checkIrregulars(w, "de", "");
                if (!found) found = checkIrregulars(w, "corr", "el");
                if (!found) found = checkIrregulars(w, "cor", "");
                if (!found) found = checkIrregulars(w, "contra", "");
                if (!found) found = checkIrregulars(w, "con", "");
                if (!found) found = checkIrregulars(w, "com", "");
                if (!found) found = checkIrregulars(w, "col", "el");
                if (!found) found = checkIrregulars(w, "bien", "");
                if (!found) found = checkIrregulars(w, "ben", "");
                if (!found) found = checkIrregulars(w, "ante", "");
                if (!found) found = checkIrregulars(w, "ad", "");
                if (!found) found = checkIrregulars(w, "abs", "");
                if (!found) found = checkIrregulars(w, "a", "");

                //================================================================
                //  conjugations
                //================================================================
                w = word;
                // First pass over the conjugation endings, on the unchanged word.
                RegularConjugations();


                //================================================================
                //  special cases
                //================================================================
                w = word;
                // Second pass on a respelled copy, so endings hidden by a y or a missing i can
                // still match: for huyendo, uy becomes ui giving huiendo, and the _ER block then
                // strips iendo and adds hu_r. Each Replace acts on every occurrence in the word,
                // not only at its end.
                w = w.Replace("uy", "ui");
                w = w.Replace("nese", "niese");
                w = w.Replace("jese", "jiese");
                w = w.Replace("nendo", "niendo");
                w = w.Replace("yendo", "yiendo");
                RegularConjugations();

                //================================================================
                //  vowel alternations
                //================================================================
                string[] list_temp = list.ToArray();
                // The loop walks a snapshot because CheckAlternations1 adds to list, and changing
                // a List while enumerating it throws. Only candidates found up to here get
                // alternations; the plural, feminine and superlative candidates added below do
                // not.
                foreach (string ss in list_temp)
                {
                    // A candidate holding er_r loses that er, so comer_r becomes com_r. Each swap
                    // below then replaces every occurrence, so cuent_r yields cont_r from ue to o
                    // and cunt_r from ue to u.
                    string ss2 = ss.Replace("er_r", "_r");
                    CheckAlternations1(ss2.Replace("ue", "o"));
                    CheckAlternations1(ss2.Replace("ue", "u"));
                    // A candidate without ie passes through this swap unchanged and is added again
                    // only if it is missing from the list.
                    CheckAlternations1(ss2.Replace("ie", "e"));
                }


                //================================================================
                //  sufix es
                //================================================================
                w = word;
                // Only the first matching ending in this block applies: luces hits ces before es
                // and adds luz, and partes passes every consonant-plus-es rule and reaches es,
                // giving parte.
                found = false;
                if (!found) found = replaceSufix("aes", "a");
                if (!found) found = replaceSufix("ces", "z");
                if (!found) found = replaceSufix("des", "d");
                if (!found) found = replaceSufix("ies", "i");
                if (!found) found = replaceSufix("les", "l");
                if (!found) found = replaceSufix("mes", "m");
                if (!found) found = replaceSufix("nes", "n");
                if (!found) found = replaceSufix("res", "r");
                if (!found) found = replaceSufix("ses", "s");
                if (!found) found = replaceSufix("yes", "y");
                if (!found) found = replaceSufix("zes", "z");
                if (!found) found = replaceSufix("as", "a");
                if (!found) found = replaceSufix("es", "e");
                if (!found) found = replaceSufix("os", "o");


                //================================================================
                //  sufix *a
                //================================================================
                found = false;
                // Each suffix block clears found first, so this block can add its own candidate
                // even though the plural block already matched.
                w = word;
                if (!found) found = replaceSufix("tatriz", "tor");
                // The three-argument overload always runs both replacements, so actriz adds both
                // actor and acdor.
                if (!found) found = replaceSufix("triz", "tor", "dor");
                if (!found) found = replaceSufix("tisa", "t");
                if (!found) found = replaceSufix("esa", "");
                if (!found) found = replaceSufix("ina", "");
                // The bare a rule drops the last letter of any word still ending in a, so casa
                // gives cas; the single letter a is not stripped because no stem letter would
                // remain.
                if (!found) found = replaceSufix("a", "");

                //================================================================
                //  sufix *o
                //================================================================
                found = false;
                // Superlative and gender endings; the 1 passed to the first two rules is the same
                // minimum stem length the two-argument overload uses.
                w = word;
                if (!found) found = replaceSufix("entisimo", "iente", 1);
                // fortisimo keeps f and appends uerte, giving fuerte.
                if (!found) found = replaceSufix("ortisimo", "uerte", 1);
                if (!found) found = replaceSufix("bilisimo", "ble");
                if (!found) found = replaceSufix("quisimo", "co");
                if (!found) found = replaceSufix("guisimo", "go");
                if (!found) found = replaceSufix("cisimo", "z");
                // pauperrimo keeps paupe and appends r, giving pauper.
                if (!found) found = replaceSufix("rrimo", "r");
                if (!found) found = replaceSufix("isimo", "");
                if (!found) found = replaceSufix("ana", "an");
                if (!found) found = replaceSufix("esa", "es");
                if (!found) found = replaceSufix("ina", "in");
                if (!found) found = replaceSufix("ola", "ol");
                if (!found) found = replaceSufix("ona", "on");
                if (!found) found = replaceSufix("ora", "or");
                if (!found) found = replaceSufix("uza", "uz");
                // Here as and a map to o, so a feminine form also gets a masculine candidate:
                // blancas gives blanco.
                if (!found) found = replaceSufix("as", "o");
                if (!found) found = replaceSufix("a", "o");
                if (!found) found = replaceSufix("es", "");
                if (!found) found = replaceSufix("s", "");
            }
            catch (System.Exception ex)
            {
                // The candidates gathered before the exception are still returned by the line
                // below.
                Txt.logException(ex);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Exact lookup; the hit is added without a duplicate check, and process calls this
        /// overload only while list is still empty.
        /// </summary>
        private bool checkIrregulars(string text)
        {
            if (irregulars.ContainsKey(text))
            {
                this.list.Add(irregulars[text]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps origPrefix for newPrefix, looks the result up, and if the mapped value starts with
        /// newPrefix swaps it back. With satisf and h, satisfago becomes hago; if the table mapped
        /// hago to hacer, the h would be dropped and satisf prepended, adding satisfacer. A value
        /// not starting with newPrefix is rejected and process moves on to the next prefix.
        /// </summary>
        private bool checkIrregulars(string text, string origPrefix, string newPrefix)
        {
            if (text.StartsWith(origPrefix))
            {
                text = newPrefix + text.Substring(origPrefix.Length);
                if (irregulars.ContainsKey(text))
                {
                    text = irregulars[text];
                    // The explicit empty check lets prefixes that are simply removed accept any
                    // mapped value.
                    if (newPrefix == "" || text.StartsWith(newPrefix))
                    {
                        text = origPrefix + text.Substring(newPrefix.Length);
                        this.list.Add(text);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs three independent blocks of endings against w, each stopping at its first match, so
        /// one call adds at most one new candidate per block. Longer endings are tried before
        /// shorter ones they end with, such as ariamos before amos before a. For hablamos the _AR
        /// block stops at amos and adds habl_r; the _ER and _IR blocks also match amos, build the
        /// same habl_r and add nothing new.
        /// </summary>
        private void RegularConjugations()
        {
            bool found = false;

            //================================================================
            //  _AR
            //================================================================
            if (!found) found = replaceAr("ariamos");
            if (!found) found = replaceAr("aremos");
            if (!found) found = replaceAr("ariais");
            if (!found) found = replaceAr("asteis");
            if (!found) found = replaceAr("abamos");
            if (!found) found = replaceAr("aramos");
            if (!found) found = replaceAr("aremos");
            if (!found) found = replaceAr("asemos");
            if (!found) found = replaceAr("abais");
            if (!found) found = replaceAr("arais");
            if (!found) found = replaceAr("areis");
            if (!found) found = replaceAr("arian");
            if (!found) found = replaceAr("arias");
            if (!found) found = replaceAr("aseis");
            if (!found) found = replaceAr("aban");
            if (!found) found = replaceAr("abas");
            if (!found) found = replaceAr("amos");
            if (!found) found = replaceAr("ando");
            if (!found) found = replaceAr("aran");
            if (!found) found = replaceAr("aras");
            if (!found) found = replaceAr("aren");
            if (!found) found = replaceAr("ares");
            if (!found) found = replaceAr("aria");
            if (!found) found = replaceAr("aron");
            if (!found) found = replaceAr("asen");
            if (!found) found = replaceAr("ases");
            if (!found) found = replaceAr("aste");
            if (!found) found = replaceAr("emos");
            if (!found) found = replaceAr("aba");
            if (!found) found = replaceAr("ado");
            if (!found) found = replaceAr("ais");
            if (!found) found = replaceAr("ara");
            if (!found) found = replaceAr("are");
            if (!found) found = replaceAr("ase");
            if (!found) found = replaceAr("eis");
            if (!found) found = replaceAr("ad");
            if (!found) found = replaceAr("an");
            if (!found) found = replaceAr("as");
            if (!found) found = replaceAr("en");
            if (!found) found = replaceAr("es");
            if (!found) found = replaceAr("a");
            if (!found) found = replaceAr("e");
            if (!found) found = replaceAr("o");


            //================================================================
            //  _ER
            //================================================================
            found = false;
            if (!found) found = replaceEr("eriamos");
            if (!found) found = replaceEr("ieramos");
            if (!found) found = replaceEr("ieremos");
            if (!found) found = replaceEr("iesemos");
            if (!found) found = replaceEr("eremos");
            if (!found) found = replaceEr("eriais");
            if (!found) found = replaceEr("ierais");
            if (!found) found = replaceEr("iereis");
            if (!found) found = replaceEr("ieseis");
            if (!found) found = replaceEr("isteis");
            if (!found) found = replaceEr("ereis");
            if (!found) found = replaceEr("erian");
            if (!found) found = replaceEr("erias");
            if (!found) found = replaceEr("iendo");
            if (!found) found = replaceEr("ieran");
            if (!found) found = replaceEr("ieras");
            if (!found) found = replaceEr("ieren");
            if (!found) found = replaceEr("ieres");
            if (!found) found = replaceEr("ieron");
            if (!found) found = replaceEr("iesen");
            if (!found) found = replaceEr("ieses");
            if (!found) found = replaceEr("iamos");
            if (!found) found = replaceEr("amos");
            if (!found) found = replaceEr("emos");
            if (!found) found = replaceEr("eran");
            if (!found) found = replaceEr("eras");
            if (!found) found = replaceEr("eria");
            if (!found) found = replaceEr("iera");
            if (!found) found = replaceEr("iere");
            if (!found) found = replaceEr("iese");
            if (!found) found = replaceEr("imos");
            if (!found) found = replaceEr("iste");
            if (!found) found = replaceEr("iais");
            if (!found) found = replaceEr("era");
            if (!found) found = replaceEr("ere");
            if (!found) found = replaceEr("ido");
            if (!found) found = replaceEr("ais");
            if (!found) found = replaceEr("eis");
            if (!found) found = replaceEr("ian");
            if (!found) found = replaceEr("ias");
            if (!found) found = replaceEr("an");
            if (!found) found = replaceEr("as");
            if (!found) found = replaceEr("ed");
            if (!found) found = replaceEr("en");
            if (!found) found = replaceEr("es");
            if (!found) found = replaceEr("io");
            if (!found) found = replaceEr("ia");
            if (!found) found = replaceEr("a");
            if (!found) found = replaceEr("e");
            if (!found) found = replaceEr("o");
            if (!found) found = replaceEr("i");


            //================================================================
            //  _IR
            //================================================================
            found = false;
            if (!found) found = replaceIr("iriamos");
            if (!found) found = replaceIr("ieramos");
            if (!found) found = replaceIr("ieremos");
            if (!found) found = replaceIr("iesemos");
            if (!found) found = replaceIr("ierais");
            if (!found) found = replaceIr("iereis");
            if (!found) found = replaceIr("ieseis");
            if (!found) found = replaceIr("iremos");
            if (!found) found = replaceIr("iriais");
            if (!found) found = replaceIr("isteis");
            if (!found) found = replaceIr("iendo");
            if (!found) found = replaceIr("ieran");
            if (!found) found = replaceIr("ieras");
            if (!found) found = replaceIr("ieren");
            if (!found) found = replaceIr("ieres");
            if (!found) found = replaceIr("ieron");
            if (!found) found = replaceIr("iesen");
            if (!found) found = replaceIr("ieses");
            if (!found) found = replaceIr("ireis");
            if (!found) found = replaceIr("irian");
            if (!found) found = replaceIr("irias");
            if (!found) found = replaceIr("iamos");
            if (!found) found = replaceIr("amos");
            if (!found) found = replaceIr("iais");
            if (!found) found = replaceIr("iera");
            if (!found) found = replaceIr("iere");
            if (!found) found = replaceIr("iese");
            if (!found) found = replaceIr("imos");
            if (!found) found = replaceIr("iran");
            if (!found) found = replaceIr("iras");
            if (!found) found = replaceIr("iria");
            if (!found) found = replaceIr("iste");
            if (!found) found = replaceIr("ais");
            if (!found) found = replaceIr("ian");
            if (!found) found = replaceIr("ias");
            if (!found) found = replaceIr("ido");
            if (!found) found = replaceIr("ira");
            if (!found) found = replaceIr("ire");
            if (!found) found = replaceIr("an");
            if (!found) found = replaceIr("as");
            if (!found) found = replaceIr("en");
            if (!found) found = replaceIr("es");
            if (!found) found = replaceIr("ia");
            if (!found) found = replaceIr("id");
            if (!found) found = replaceIr("io");
            if (!found) found = replaceIr("is");
            if (!found) found = replaceIr("a");
            if (!found) found = replaceIr("e");
            if (!found) found = replaceIr("o");
            if (!found) found = replaceIr("i");
        }

        /// <summary>
        /// All three helpers append the same _r placeholder with a one-letter minimum stem, so a
        /// candidate does not show which block produced it; the er_r step in process later trims
        /// candidates that kept an er.
        /// </summary>
        private bool replaceAr(string suf)
        {
            return replaceSufix(suf, "_r", 1);
        }
        private bool replaceEr(string suf)
        {
            return replaceSufix(suf, "_r", 1);
        }
        private bool replaceIr(string suf)
        {
            return replaceSufix(suf, "_r", 1);
        }

        /// <summary>
        /// Uses a minimum stem of one letter.
        /// </summary>
        private bool replaceSufix(string suf, string rep)
        {
            return replaceSufix(suf, rep, 1);
        }
        /// <summary>
        /// Both replacements run even when the first one matches, and each adds its own candidate;
        /// the result is true if either matched.
        /// </summary>
        private bool replaceSufix(string suf, string rep1, string rep2)
        {
            bool a = replaceSufix(suf, rep1, 1);
            bool b = replaceSufix(suf, rep2, 1);
            if (a)
                return true;
            else
                return b;
        }

        /// <summary>
        /// Returns true even when the built candidate was already listed, so a duplicate still
        /// stops the caller's chain of rules.
        /// </summary>
        private bool replaceSufix(string suf, string rep, int minLen)
        {
            // The remaining stem must keep at least minLen letters: in the plural block, mes fails
            // the mes rule because no letter would remain, then matches es and yields me.
            if (w.EndsWith(suf) && w.Length - suf.Length >= minLen)
            {
                w2 = w.Substring(0, w.Length - suf.Length);
                w2 = w2 + rep;
                if (!this.list.Contains(w2))
                    this.list.Add(w2);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Adds text itself, then a series of respellings, each built from a fresh copy of text in
        /// w and kept only if it differs from text and is not yet listed. Within a respelling the
        /// Replace calls run in order and a later one can undo part of an earlier one: c to z
        /// followed by sz to sc turns cresc_r into zresc_r rather than zresz_r. It leaves w holding
        /// its last variant, which is why process resets w afterwards.
        /// </summary>
        private void CheckAlternations1(string text)
        {
            // text
            AddDiffrent(text, "");

            // C->Z
            w = text;
            w = w.Replace("cac", "caz");
            AddDiffrent(w, text); //zacar

            w = text;
            w = w.Replace("c", "z");
            w = w.Replace("sz", "sc");
            w = w.Replace("zz", "cz");
            AddDiffrent(w, text); //cozer

            w = text;
            w = w.Replace("nc", "nqu");
            AddDiffrent(w, text); //vencer

            // Z->C
            w = text;
            // Every z becomes c, then cc goes back to zc, so an existing zc cluster is left as it
            // was while cruz_r becomes cruc_r.
            w = w.Replace("z", "c");
            w = w.Replace("cc", "zc");
            AddDiffrent(w, text); //cocer

            w = text;
            // Collapses zc to c, so conozc_r gives conoc_r.
            w = w.Replace("zc", "c");
            AddDiffrent(w, text); //zacar

            //J->C
            w = text;
            w = w.Replace("j", "c");
            AddDiffrent(w, text); //cegar

            // C->Q
            w = text;
            // Every c becomes q except after n: sac_r gives saq_r, while venc_r comes out
            // unchanged and is not added.
            w = w.Replace("c", "q");
            w = w.Replace("nq", "nc");
            AddDiffrent(w, text); //conseguir

            //J->G
            w = text;
            w = w.Replace("j", "g");
            AddDiffrent(w, text); //jemir

            //QU->C
            w = text;
            w = w.Replace("qu", "c");
            AddDiffrent(w, text); //acertar

            //GU->G
            w = text;
            w = w.Replace("gu", "g");
            AddDiffrent(w, text); //inaugurar

            //I-E
            w = text;
            w = w.Replace("ei", "i");
            AddDiffrent(w, text); //leer
            w = text;
            w = w.Replace("ie", "i");
            AddDiffrent(w, text); //tener
            w = text;
            // Every i becomes e, and an ee produced that way collapses to i: pid_r gives ped_r,
            // while lei_r gives li_r.
            w = w.Replace("i", "e");
            w = w.Replace("ee", "i");
            AddDiffrent(w, text); // teir
            w = text;
            // Inserts e before every i, then the following Replace calls undo the insertion where
            // it meets an e or a, or is followed by e or a; pid_r gives peid_r.
            w = w.Replace("i", "ei");
            w = w.Replace("eei", "ei");
            w = w.Replace("aei", "ai");
            w = w.Replace("eie", "ie");
            w = w.Replace("eia", "ia");
            AddDiffrent(w, text); //tener

            //U-O
            w = text;
            // Every hu becomes o, then any eo, whether produced that way or already present,
            // becomes ehu.
            w = w.Replace("hu", "o");
            w = w.Replace("eo", "ehu");
            AddDiffrent(w, text); //oler

            w = text;
            w = w.Replace("uy", "u");
            AddDiffrent(w, text);

            w = text;
            // Adds u after every g; the uu and uo collapses mean an existing gu is kept as it was,
            // while seg_r gives segu_r.
            w = w.Replace("g", "gu");
            w = w.Replace("uu", "u");
            w = w.Replace("uo", "o");
            AddDiffrent(w, text); //argullir

            //w g
            w = text;
            w = w.Replace("sg", "s");
            AddDiffrent(w, text); //argullir

            //o u
            w = text;
            w = w.Replace("o", "u");
            AddDiffrent(w, text); //argullir

            //u o
            w = text;
            w = w.Replace("u", "o");
            AddDiffrent(w, text); //oler

            w = text;
            // Removes every er anywhere in the text, not only at its end, so perd_r yields pd_r.
            w = w.Replace("er", "");
            AddDiffrent(w, text); //oler
        }

        /// <summary>
        /// orig is the text a variant was built from, so a respelling that changed nothing is
        /// dropped along with any candidate already in the list.
        /// </summary>
        private void AddDiffrent(string text, string orig)
        {
            if (text != orig && !this.list.Contains(text))
                this.list.Add(text);
        }
    }
}
