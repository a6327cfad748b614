/*
 * Supplies global options, creating a new GlobalOptionsFile on every call.
 */
using Microsoft.Win32;

namespace DORDANOR.data.registry
{
    class GlobalOptionsFactory
    {
        public static GlobalOptionsReg GetGlobalOptions() //on demand
        {
            return new GlobalOptionsFile();
        }
    }
}
