/*
 * Loads a DataSet from the relative path xml\TlumaczoneOpisy.xml, resolved against the process
 * working directory. It stores the given language name, which ZwrocJezyk returns and which is null
 * until loading runs.
 */
using System.Windows.Forms;
using System.Data;
using DORDANOR;

namespace DORDANOR.speech.Ztablicowane
{
    public static class Jezyk
    {
        private static DataSet m_data;
        private static string m_Jezyk;

        public static void ZczytajDaneInterfejsuJezyka(string NazwaJezyka)
        {
            m_data = new DataSet();
            m_data.ReadXml(@"xml\TlumaczoneOpisy.xml");
            m_Jezyk = NazwaJezyka;
        }

        public static string opis(string NazwaPola)
        {
            return "NIC";
        }

        public static string ZwrocJezyk()
        {
            return m_Jezyk;
        }
    }

}
