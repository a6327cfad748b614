using System;
using System.Windows.Forms;

namespace DORDANOR
{
    /// <summary>
    /// Command-line switches are compared without regard to case.
    /// </summary>
    public static class CmdArguments
    {
        /// <summary>
        /// Sprawdza czy podany argument znajduje się w linii poleceń
        /// </summary>
        /// <param name="arg">sprawdzany argument</param>
        /// <returns>czy identyfikator znajduje się w linii poleceń</returns>
        public static Boolean Contains(String arg)
        {
            // GetCommandLineArgs includes the program path as its first element, so that element
            // is also compared.
            foreach (String param in System.Environment.GetCommandLineArgs())
                if (param.ToLower().Equals(arg.ToLower()))
                    return true;
            return false;
        }

        /// <summary>
        /// Pobiera wartość argumentu o podanej nazwie
        /// </summary>
        /// <param name="argName">nazwa argumentu</param>
        /// <returns>wartość argumentu o podanej nazwie</returns>
        public static String GetValue(String argName)
        {
            // Collects the tokens after the named switch, up to the next token starting with "/",
            // joined with single spaces.
            Boolean foundArgument = false;
            String result = String.Empty;

            foreach (String param in System.Environment.GetCommandLineArgs())
            {
                // Only the first occurrence of the switch counts; a repeat of it ends the value
                // because it starts with "/".
                if (foundArgument == false && param.ToLower() == argName.ToLower())
                    foundArgument = true;
                else if (foundArgument)
                {
                    if (param.StartsWith("/"))
                        break;

                    result = result + " " + param;
                }
            }

            // Returns an empty string when the switch is absent or has no value.
            return result.Trim();
        }

        public static string RESTART = "/restart";
        public static string UPDATE = "/update";
        public static string MINIMIZED = "/minimized";
        public static string NO_MIGRATION = "/nomigration";
        public static string URL_RESERVATION = "/urlReservation";
        public static string USER = "/user";

    }
}
