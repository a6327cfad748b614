/*
 * Builds the archive entry name of a related page: page 42 gives related/related00042.xml.
 */
namespace DORDANOR.data.course
{
    public static class Related
    {
        public const string PATH = "related/";

        public static string getRelatedName(int pageNum)
        {
            return string.Format("{0}related{1:00000}.xml", PATH, pageNum);
        }
    }
}
