/*
 * Holds one shared, writable static directory path that ends in a backslash.
 */
namespace DORDANOR.speech.Ztablicowane
{
	public static class ScierzkaBmp
	{
		public static string sciezka_doBmp = @"d:\bmp\";
	}
}
