namespace DORDANOR.data.registry
{
    /// <summary>
    /// The options of the running program: the global ones, read at the start, and those of the
    /// user who is logged in (null until a user logs in).
    /// </summary>
    public static class Reg
    {
        public static GlobalOptionsReg options { get; set; }

        public static UserOptionsFile personal { get; set; }
    }
}
