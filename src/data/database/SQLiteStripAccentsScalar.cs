/*
 * Defines a scalar SQLite function, StripAccents, that lower-cases its first argument and returns
 * the result of Txt.removeAccents on it; no argument, or one that is not a string (including
 * NULL), gives an empty string.
 */
using System;
using System.Data.SQLite;

namespace DORDANOR.data.database
{
    // ---------------------------------------------------
    // scalar

    [SQLiteFunction(Name = "StripAccents", FuncType = FunctionType.Scalar)]
    public class SQLiteStripAccentsScalar : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length < 1)
                return "";

            string src = args[0] as string;
            if (src == null)
                return "";

            return Txt.removeAccents(src.ToLower());
        }
    }
}
