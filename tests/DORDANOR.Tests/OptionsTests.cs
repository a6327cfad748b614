/*
 * Round-trips the per-user options file and the global options file through save and load, reading
 * each back through a fresh instance. Each test gets a User with a random login, so no two runs
 * share a per-user options file, and Dispose deletes that user's data folder. The global options
 * have no per-user folder; a new GlobalOptionsFile is expected to load on construction whatever
 * the previous save wrote.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using Xunit;

namespace DORDANOR.Tests
{
    public class OptionsTests : IDisposable
    {
        private User user;

        public OptionsTests()
        {
            Txt.init(Language.English);
            user = new User() { login = "options-" + Guid.NewGuid().ToString("N") };
        }

        public void Dispose()
        {
            Directory.Delete(user.dataPath, true);
        }

        [Fact]
        public void UserOptionsAreSavedAndReadBackPerUser()
        {
            UserOptionsFile options = new UserOptionsFile();
            options.load(user);
            Assert.True(options.customWinBorders);
            options.uiLang = Language.German;
            options.windowBounds = new Rectangle(10, 20, 300, 400);
            options.keyGrade5 = Keys.Control | Keys.F5;
            options.save();

            UserOptionsFile read = new UserOptionsFile();
            read.load(user);
            Assert.Equal(Language.German, read.uiLang);
            Assert.Equal(new Rectangle(10, 20, 300, 400), read.windowBounds);
            Assert.Equal(Keys.Control | Keys.F5, read.keyGrade5);

            // A second login that has never saved anything must load empty window bounds, which
            // shows the values saved above belong only to the first user's file.
            User other = new User() { login = "options-" + Guid.NewGuid().ToString("N") };
            UserOptionsFile otherOptions = new UserOptionsFile();
            otherOptions.load(other);
            Directory.Delete(other.dataPath, true);
            Assert.True(otherOptions.windowBounds.IsEmpty);
        }

        [Fact]
        public void ADamagedOptionsFileLeavesTheDefaults()
        {
            // The XML stops inside an unclosed showTOC element, so it can't be parsed; load is
            // expected to absorb the failure and leave showTOC at its default of true.
            File.WriteAllText(Path.Combine(user.dataPath, "Options.xml"), "<options><uiLang>2</uiLang><showTOC>");
            UserOptionsFile options = new UserOptionsFile();
            options.load(user);
            Assert.True(options.showTOC);
        }

        [Fact]
        public void GlobalOptionsAreSavedAndReadBack()
        {
            GlobalOptionsReg options = new GlobalOptionsFile();
            options.updateDate = new DateTime(2030, 1, 2, 3, 4, 5);
            options.updateAvailable = true;
            options.save();

            GlobalOptionsReg read = new GlobalOptionsFile();
            Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), read.updateDate);
            Assert.True(read.updateAvailable);

            // The cleared flag is checked through yet another new instance, so clearUpdateValues
            // has to write the change back, not only reset the fields in memory.
            read.clearUpdateValues();
            Assert.False(new GlobalOptionsFile().updateAvailable);
        }
    }
}
