namespace DORDANOR.forms.player
{
    /// <summary>
    /// The media players that the program can play sounds and videos with.
    /// </summary>
    public enum PLAYER_TYPE
    {
        Undefined,
        WMP,
        DirectShow,
        DSLib,
        Flash
    }
}
