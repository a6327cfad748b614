/*
 * Event data that carries a command code, two integer arguments and a text phrase to event
 * handlers.
 */
using System;

namespace DORDANOR.controllers.views
{
	public class SinsCommand : EventArgs
	{
		public COMMAND cmd;
		public int arg1;
		public int arg2;
		public string phrase;

		public SinsCommand(COMMAND cmd, int arg1, int arg2, string phrase)
		{
			this.cmd = cmd;
			this.arg1 = arg1;
			this.arg2 = arg2;
			this.phrase = phrase;
		}
	}
}
