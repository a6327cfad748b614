using System;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using DORDANOR.forms;
using Xunit;

namespace DORDANOR.Tests
{
    public class MainFormTests : IDisposable
    {
        readonly User user = new User() { login = "main-" + Guid.NewGuid().ToString("N"), fullName = "Main Form" };
        readonly UserOptionsFile personal = Reg.personal;

        // The session that Program.Main starts for a user who logged in.
        public MainFormTests()
        {
            Txt.init(Language.English);
            Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            Reg.personal = new UserOptionsFile();
            Reg.personal.load(user);
            SQLite.Close();
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            DbSchema.checkAndUpdateTables(true);
        }

        public void Dispose()
        {
            SQLite.Close();
            Reg.personal = personal;
            Directory.Delete(user.dataPath, true);
        }

        [Fact]
        public void MainWindowOpensOnTheStartPageAndKeepsItsPlaceWhenClosed()
        {
            using (MainForm mf = new MainForm(user))
            {
                mf.Show();
                Application.DoEvents();
                Assert.Contains(user.login, mf.Text);
                Assert.Null(mf.switchUser);

                mf.Bounds = new System.Drawing.Rectangle(30, 40, 900, 650);
                mf.Close();
            }

            UserOptionsFile saved = new UserOptionsFile();
            saved.load(user);
            Assert.Equal(new System.Drawing.Rectangle(30, 40, 900, 650), saved.windowBounds);
        }
    }
}
