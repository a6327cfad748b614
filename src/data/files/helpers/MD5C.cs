using System.Security.Cryptography;
using System.Text;

namespace DORDANOR.data.files.helpers
{
	/// <summary>
	/// The MD5 digest of a text, by which the name hash table of an archive is sorted and searched.
	/// </summary>
	public class MD5C
	{
		public byte[] computeBytes(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				return md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			}
		}
	}
}
