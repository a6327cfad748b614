/*
 * Gets an MP3 file's length by reading its header, returning -1 if reading or parsing throws any
 * exception.
 */
namespace DORDANOR.data.files.helpers
{
    public static class MP3Helper
    {
        public static float GetMp3FileDuration(string fullPath)
        {
            try
            {
                MP3Header myMp3Info = new MP3Header();
                myMp3Info.ReadMP3Information(fullPath);
                return myMp3Info.intLength;
            }
            catch
            {
                return -1;
            }
        }
    }
}
