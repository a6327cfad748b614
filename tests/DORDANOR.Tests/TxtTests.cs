/*
 * Checks the English text table. Every literal key given to Txt.get in the program's sources must
 * resolve, as must the tip and vocabulary search keys built at run time. An unknown key must
 * answer "(null)" and be written to error.log, and Polish must give the same text as English for a
 * key.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORDANOR.data;
using Xunit;

namespace DORDANOR.Tests
{
    public class TxtTests
    {
        public TxtTests()
        {
            Txt.init(Language.English);
        }

        [Fact]
        public void EveryKeyTheCodeReadsHasAText()
        {
            // Climbs from the test assembly's folder to the one holding src/DORDANOR.csproj.
            string src = Path.GetDirectoryName(typeof(TxtTests).Assembly.Location);
            while (!File.Exists(Path.Combine(src, "src", "DORDANOR.csproj")))
                src = Path.GetDirectoryName(src);
            src = Path.Combine(src, "src");

            // Only a quoted literal followed by a comma or a closing parenthesis matches, so keys
            // passed through variables are covered only by the loops below.
            foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
                foreach (Match m in Regex.Matches(File.ReadAllText(file), "Txt\\.get\\(\\s*\"([^\"]+)\"\\s*[,)]"))
                    Assert.True(Txt.get(m.Groups[1].Value) != "(null)", m.Groups[1].Value + " in " + file);
            // Keys built at run time: the tips of the day and the vocabulary search of each language.
            for (int tip = 0; tip <= 9; tip++)
                Assert.NotEqual("(null)", Txt.get("learn.tip-of-day.tip" + tip));
            // Walks the language constants as consecutive integers from English to Lithuanian.
            for (int lang = Language.English; lang <= Language.Lithuanian; lang++)
                Assert.NotEqual("(null)", Txt.get("glossary.info.search-sins-" + Language.ToString(lang)));
        }

        [Fact]
        public void AnUnknownKeyIsLoggedAndAnsweredWithNull()
        {
            // error.log is looked for in the parent of Application.CommonAppDataPath.
            string log = Path.Combine(Path.GetDirectoryName(Application.CommonAppDataPath), "error.log");
            string key = "no.such-key." + Guid.NewGuid().ToString("N");

            Assert.Equal("(null)", Txt.get(key));
            Assert.Contains(key, File.ReadAllText(log));
        }

        [Fact]
        public void AnotherLanguageFallsBackToEnglish()
        {
            Assert.Equal(Txt.get("learn.misc.start"), Txt.get("learn.misc.start", Language.Polish));
        }
    }
}
