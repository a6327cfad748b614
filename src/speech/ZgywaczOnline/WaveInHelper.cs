/*
 * Throws an exception whose message is the code for any nonzero integer status; zero passes
 * silently.
 */
using System;

namespace DORDANOR.speech.ZgywaczOnline
{
	class WaveInHelper
	{
		public static void Try(int err)
		{
			if (err != 0)
				throw new Exception(err.ToString());
		}
	}
}
