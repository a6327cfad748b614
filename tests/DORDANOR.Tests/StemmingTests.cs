using DORDANOR.controllers.stemming;
using DORDANOR.data.files;
using Xunit;

namespace DORDANOR.Tests
{
    public class StemmingTests
    {
        // The vocabulary search stems by the course's language: German 2, French 4, Spanish 7,
        // English for any other; each stemmer reads its own list of irregular forms.
        [Fact]
        public void EachLanguageStemsWithItsOwnRulesAndIrregularForms()
        {
            using (Storage storage = new Storage())
            {
                Assert.Equal("arise", StemmingFactory.create(storage, 0).process("arose")[0]);
                Assert.Contains("sein", StemmingFactory.create(storage, 2).process("bist"));
                Assert.Contains("ser", StemmingFactory.create(storage, 7).process("eres"));
                Assert.Contains("être", StemmingFactory.create(storage, 4).process("suis"));
                Assert.Equal("jump", StemmingFactory.create(storage, 1).process("jumping")[0]);
            }
        }

        // Only a real "n't" is cut from a word with an apostrophe; a possessive keeps its word.
        [Fact]
        public void APossessiveKeepsItsWord()
        {
            using (Storage storage = new Storage())
                Assert.Equal("dog", StemmingFactory.create(storage, 1).process("dog's")[0]);
        }

        // After "-ing" or "-ed" a doubled consonant is cut to one; a doubled vowel stays.
        [Fact]
        public void OnlyADoubledConsonantIsCutAfterTheEnding()
        {
            using (Storage storage = new Storage())
            {
                IStemming english = StemmingFactory.create(storage, 1);
                Assert.Equal("stop", english.process("stopped")[0]);
                Assert.Equal("see", english.process("seeing")[0]);
                Assert.Equal("boo", english.process("booed")[0]);
            }
        }
    }
}
