using System.IO;
using System.Windows.Forms;

namespace DORDANOR.data.registry
{
    /// <summary>
    /// The global options kept in Options.xml beside the program's common data (the folder of
    /// error.log).
    /// </summary>
    public class GlobalOptionsFile : GlobalOptionsReg
    {
        private string path;

        public GlobalOptionsFile()
        {
            path = Path.Combine(Path.GetDirectoryName(Application.CommonAppDataPath), "Options.xml");
            OptionsXml.load(this, path);
        }

        public override void save()
        {
            OptionsXml.save(this, path);
        }
    }
}
