/*
 * Loads localized strings from an embedded XML resource into a static dictionary and serves
 * lookups that fall back from the requested language to the default user language and then to
 * language 0. init must succeed before any get call, or get throws. The same static class also
 * holds text helpers (truncation, file sizes, accent removal), salted PBKDF2 password hashing that
 * still accepts old MD5 hashes, a size-capped error log, and message-box wrappers. The wrappers
 * return a fixed answer instead of showing a dialog when called off the main form's thread. md5
 * and removeAccents share one static StringBuilder that each call clears before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml.XPath;

using DORDANOR.data;

using DORDANOR.forms;

namespace DORDANOR.data {
	public static class Txt {
		/// <summary>
		/// Keys are dotted element paths below the root "texts" element, whose last segment is
		/// Language.ToString of a language, matching how get builds its lookup key.
		/// </summary>
		private static Dictionary<string, string> list;
		/// <summary>
		/// Set by init; used by get(textId) and as get's first fallback language.
		/// </summary>
		private static int defaultUserLanguage;
		private static StringBuilder buf;
		private static bool initialized = false;

		public static bool isInitialized { get { return initialized; } }

		public static void init(int language) {
			string _xmlLocation = "." + Language.ToString(language);
			list = new Dictionary<string, string>(200);
			defaultUserLanguage = language;

			string key, item, fileContents;

			Assembly assembly = Assembly.GetExecutingAssembly();

			string[] texts = assembly.GetManifestResourceNames();

			Stream textsAsStream = null;
			// Takes the first manifest resource whose name ends with "Texts.xml"; the stream stays
			// null if none matches.
			for(int i = 0; i < texts.Length; i++) {
				if(texts[i].EndsWith("Texts.xml")) {
					textsAsStream = assembly.GetManifestResourceStream(texts[i]);
					break;
				}
			}

			try {
				XmlTextReader textReader = new XmlTextReader(textsAsStream);

				textReader.Namespaces = false;

				fileContents = "";

				// fileContents holds the current element path with a leading dot; for example,
				// <texts><a><b>Hi</b></a></texts> gives ".a", then ".a.b", so the text "Hi" is
				// stored under "a.b".
				while(textReader.Read()) {
					switch(textReader.NodeType) {
						case XmlNodeType.Element:
							key = textReader.Name;
							if(key.Equals("texts"))
								break;

							fileContents += "." + key;
							// An empty element gets no EndElement node, so its segment is removed
							// at once to keep the path in step.
							if(textReader.IsEmptyElement) {
								fileContents = fileContents.Substring(0, fileContents.LastIndexOf("." + textReader.Name));

							}
							break;
						case XmlNodeType.Text:
							item = textReader.Value;
							// Bracket tags in the resource become HTML bold tags in the stored
							// text.
							item = item.Replace("[b]", "<b>");
							item = item.Replace("[/b]", "</b>");
							// Dictionary.Add throws ArgumentException on a duplicate path, which
							// lands in the catch below.
							list.Add(fileContents.Substring(1), item);
							break;
						case XmlNodeType.EndElement:
							key = textReader.Name;
							if(key.Equals("texts"))
								break;

							// Cutting at the last ".key" removes the segment just closed, since
							// elements nest.
							fileContents = fileContents.Substring(0, fileContents.LastIndexOf("." + key));
							break;
						case XmlNodeType.Attribute:
							break;
					}
				}

				// Reached only when the whole resource was read; after the catch below the flag
				// stays false, so later get calls throw.
				Txt.initialized = true;
			} catch(ArgumentException e) {
				MessageBox.Show("Text resources file is damaged! Exiting...\n" + e.Message);
				Application.Exit();
			}
		}

		// ids: X.Y.Z, NOT ending with "."
		public static string get(string textId, int lang) {
			string returnValue;

			// "???" counts as a missing text, like an absent key.
			string fileContents = textId + "." + Language.ToString(lang);
			if(!Txt.initialized) {
				throw new Exception("Text resources are not initialized\n or are corrupted!");
			} else if(list.TryGetValue(fileContents, out returnValue) && (returnValue != "???")) {
			} else {
				// Each miss is written to the error log before falling back.
				Exception ex = new Exception("Text resource not found! Id: " + textId + ", language: " + Language.ToString(lang));
				logException(ex);

				fileContents = textId + "." + Language.ToString(defaultUserLanguage);
				if(list.TryGetValue(fileContents, out returnValue) && (returnValue != "???")) {
				} else { 
					// Recursing with language 0 ends the chain, because on a second miss that call
					// returns "(null)".
					if(lang != 0) {
						return get(textId, 0);
					} else
						returnValue = "(null)";
				}
			}
			// Turns the two characters backslash and n from the XML into a real newline.
			return returnValue.Replace("\\n", "\n");
		}

		public static string get(string textId) {
			return get(textId, defaultUserLanguage);
		}

		public static string getFirstNChars(string text, int len) {
			return getFirstNChars(text, len, true);
		}

		public static string getFirstNChars(string text, int len, bool addEllipsis) {
			// When len equals the length, the text is still cut at a word break below; null or
			// shorter text returns unchanged.
			if(text == null || len > text.Length) return text;
			if(addEllipsis && len < 4) return "";

			text = text.Substring(0, len);

			// Cuts at the last whitespace inside the first len characters; a lone one-letter word
			// before it is dropped too, so "go to a shop" with len 9 gives "go to a s", whitespace
			// at 7, single "a" at 6, result "go to...".
			for(int cnt = text.Length - 1; cnt >= 0; cnt--) {
				if(Char.IsWhiteSpace(text, cnt)) {
					if(cnt > 4 && Char.IsLetter(text, cnt - 1) && Char.IsWhiteSpace(text, cnt - 2))
						cnt -= 2;

					text = text.Substring(0, cnt);
					if(addEllipsis)
						text += "...";
					return text;
				}
			}
			// With no whitespace, the last three characters are swapped for the ellipsis, so the
			// result is exactly len long.
			if(addEllipsis)
				return text.Substring(0, text.Length - 3) + "...";
			else
				return text.Substring(0, text.Length);
		}

		public static string formatFileSize(long size) {
			double tmpVal = size;
			string tmpStr = Txt.get("global.misc.bytes");
			// Divides while above 1024, up to GB; 1536 gives "1.5 KB", while exactly 1024 stays in
			// the localized bytes unit.
			if(tmpVal > 1024) { tmpVal /= 1024; tmpStr = "KB"; }
			if(tmpVal > 1024) { tmpVal /= 1024; tmpStr = "MB"; }
			if(tmpVal > 1024) { tmpVal /= 1024; tmpStr = "GB"; }

			// "###0.##" prints at most two decimals and drops trailing zeros, using the current
			// culture's separator.
			return String.Format("{0:###0.##} {1}", tmpVal, tmpStr);
		}

		public static string md5(string password) {
			MD5CryptoServiceProvider crypto = new MD5CryptoServiceProvider();
			byte[] data = System.Text.Encoding.UTF8.GetBytes(password);
			data = crypto.ComputeHash(data);

			if(buf == null)
				buf = new StringBuilder();
			else
				buf.Length = 0;

			// Produces 32 lowercase hex characters, the form checkPassword compares old hashes
			// against.
			foreach(byte b in data)
				buf.Append(b.ToString("x2").ToLower());

			return buf.ToString();
		}

		// A user's password is kept as a random salt and its PBKDF2 hash, "salt$hash" in Base64.
		public static string passwordHash(string password) {
			// 16 random salt bytes per call, so hashing one password twice gives different
			// strings.
			byte[] salt = new byte[16];
			using(RandomNumberGenerator random = RandomNumberGenerator.Create())
				random.GetBytes(salt);
			return passwordHash(password, salt);
		}

		private static string passwordHash(string password, byte[] salt) {
			// 10000 iterations of PBKDF2 with SHA-256 giving 32 bytes; checkPassword depends on
			// these same values.
			using(Rfc2898DeriveBytes crypto = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
				return Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(crypto.GetBytes(32));
		}

		// True when the password gives the kept hash; a hash without a salt is the MD5 of an older users' file.
		public static bool checkPassword(string hash, string password) {
			// '$' is not in the Base64 alphabet, so the first '$' splits salt from hash; a null
			// hash gives -1 and compares unequal to the MD5 string.
			int salt = hash == null ? -1 : hash.IndexOf('$');
			if(salt < 0)
				return hash == md5(password);
			// Rehashes with the stored salt and compares the whole "salt$hash" string.
			return hash == passwordHash(password, Convert.FromBase64String(hash.Substring(0, salt)));
		}

		public static string removeAccents(string text) {
			if(buf == null)
				buf = new StringBuilder();
			else
				buf.Length = 0;

			// FormD splits letters like "é" into a base letter plus a combining mark, so removing
			// non-spacing marks turns "café" into "cafe".
			text = text.Normalize(NormalizationForm.FormD);
			buf.Append(text);

			for(int i = 0; i < buf.Length; i++) {
				if(CharUnicodeInfo.GetUnicodeCategory(buf[i]) == UnicodeCategory.NonSpacingMark) {
					buf.Remove(i, 1);
					// Steps back so the character that moved into position i is checked too.
					i--;
				}
			}

			return buf.ToString();
		}

		public static void log(string msg) {
		}
		public static void log(string src, string msg) {
		}

		/// <summary>
		/// The formatting overloads build the message with string.Format and pass it to log(src,
		/// msg).
		/// </summary>
		public static void log(string src, string msg, object arg) {
			log(src, string.Format(msg, arg));
		}

		public static void log(string src, string msg, object arg1, object arg2) {
			log(src, string.Format(msg, arg1, arg2));
		}

		public static void log(string src, string msg, object arg1, object arg2, object arg3) {
			log(src, string.Format(msg, arg1, arg2, arg3));
		}

		public static void logException(Exception e) {
			string str = "[" + DateTime.Now + ", v" + Application.ProductVersion + "] "
				+ e.ToString() + ": " + e.Message + Environment.NewLine + e.StackTrace + Environment.NewLine;

			try {
				int size = 0;
				// error.log sits in the parent folder of CommonAppDataPath.
				string fileName = Path.Combine(Path.GetDirectoryName(Application.CommonAppDataPath), "error.log");
				if(File.Exists(fileName)) {
					using(FileStream stream = File.OpenRead(fileName)) {
						size = (int)stream.Length;
					}
				}
				// Above 100 KB (102400 bytes) the log is deleted and restarted with a fresh
				// header.
				if(size > 1024 * 100) {
					File.Delete(fileName);
				}
				if(!File.Exists(fileName)) {
					// The header with runtime and OS version is written only when the file is new.
					string is64Bit = VistaSecurity.is64BitSystem() ? "(64bit)" : "";
					string head = string.Format("CLI: v.{0}{1}", Environment.Version, Environment.NewLine);
					head += string.Format("System: {0} {1}{2}", Environment.OSVersion.VersionString, is64Bit, Environment.NewLine);
					head += string.Format("{0}", Environment.NewLine);

					File.AppendAllText(fileName, head, System.Text.Encoding.UTF8);
				}
				// Any failure while logging is swallowed, so logException never throws to its
				// caller.
				File.AppendAllText(fileName, str, System.Text.Encoding.UTF8);
			} catch(Exception) { }
		}

		public static void catchException(Exception ex, bool terminate) {
			string msg = ex.ToString();
			// Exception.ToString puts stack frames on lines starting with a newline and two
			// spaces; cutting there keeps only the type and message for the dialog.
			int index = msg.IndexOf("\r\n  ");
			if(index > 0)
				msg = msg.Substring(0, index);

			// The log gets the full exception, including the stack trace.
			logException(ex);

			string text = "An error occurred:\n\n{0}";
			// terminate only changes the dialog text; this method does not close the application.
			if(terminate)
				text += "\n\nThe application will be closed down.";

			text = string.Format(text, msg);

			MessageBox.Show(text, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void catchException(Exception ex) {
			catchException(ex, false);
		}

		#region Info, Request, Error, Busy
		public static Form MainForm {
			get {
				try {
					// Prefers the form named "MainForm", else the first open form, else null; any
					// exception also gives null.
					Form fm = Application.OpenForms["MainForm"];

					if(fm == null && Application.OpenForms.Count > 0)
						fm = Application.OpenForms[0];

					return fm;
				} catch { }
				return null;
			}
		}

		private static bool InvokeRequired {
			get {
				if(MainForm == null) return false;
				// True when the caller is not on the thread that created that form.
				return MainForm.InvokeRequired;
			}
		}

		public static void MessageInfo(string msg) {
			// Off that thread no dialog is shown and nothing happens.
			if(InvokeRequired) return;

			try {
				if(MainForm == null)
					MessageBox.Show(msg, get("global.title.info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				else
					MessageBox.Show(MainForm, msg, get("global.title.info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			} catch(InvalidOperationException ex) {
				// The message is kept as the outer exception's text, with the original as inner
				// exception.
				throw new Exception(msg, ex);
			}
		}

		public static DialogResult MessageRequest_No(string msg) {
			// Off the UI thread each request method returns a fixed answer: No here, Yes, Cancel
			// and OK in the variants below.
			if(InvokeRequired)
				return DialogResult.No;

			try {
				if(MainForm == null)
					return MessageBox.Show(msg, get("global.title.request"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				else
					return MessageBox.Show(MainForm, msg, get("global.title.request"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
			} catch(InvalidOperationException ex) {
				throw new Exception(msg, ex);
			}
		}

		public static DialogResult MessageRequest_Yes(string msg) {
			if(InvokeRequired)
				return DialogResult.Yes;

			try {
				if(MainForm == null)
					return MessageBox.Show(msg, get("global.title.request"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				else
					return MessageBox.Show(MainForm, msg, get("global.title.request"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			} catch(InvalidOperationException ex) {
				throw new Exception(msg, ex);
			}
		}

		public static DialogResult MessageRequest_Cancel(string msg) {
			if(InvokeRequired)
				return DialogResult.Cancel;

			try {
				if(MainForm == null)
					return MessageBox.Show(msg, get("global.title.request"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				else
					return MessageBox.Show(MainForm, msg, get("global.title.request"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			} catch(InvalidOperationException ex) {
				throw new Exception(msg, ex);
			}
		}

		/// <summary>
		/// Shows the same OK/Cancel dialog with Cancel as default as MessageRequest_Cancel; only
		/// the answer given off the UI thread differs.
		/// </summary>
		public static DialogResult MessageRequest_OK(string msg) {
			if(InvokeRequired)
				return DialogResult.OK;

			try {
				if(MainForm == null)
					return MessageBox.Show(msg, get("global.title.request"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				else
					return MessageBox.Show(MainForm, msg, get("global.title.request"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			} catch(InvalidOperationException ex) {
				throw new Exception(msg, ex);
			}
		}

		public static DialogResult MessageRequestImportant_No(string msg) {
			if(InvokeRequired)
				return DialogResult.No;

			try {
				if(MainForm == null) {
					// The dialog's ShowDialog result is returned, and the form is disposed on
					// leaving the using block.
					using(RequestDelayedForm f = new RequestDelayedForm(get("global.title.request"), msg)) {
						return f.ShowDialog();
					}
				} else {
					using(RequestDelayedForm f = new RequestDelayedForm(get("global.title.request"), msg)) {
						return f.ShowDialog(MainForm);
					}
				}
			} catch(InvalidOperationException ex) {
				throw new Exception(msg, ex);
			}
		}

		public static void MessageError(string msg) {
			if(InvokeRequired) return;

			try {
				if(MainForm == null)
					MessageBox.Show(msg, get("global.title.error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					MessageBox.Show(MainForm, msg, get("global.title.error"), MessageBoxButtons.OK, MessageBoxIcon.Error);

			} catch(InvalidOperationException ex) {
				throw new Exception(msg, ex);
			}
		}

		public static void Busy(bool isBusy) {
			if(isBusy) {
				// Sets both the app-wide wait cursor and the current cursor; Busy(false) resets
				// both.
				Application.UseWaitCursor = true;
				Cursor.Current = Cursors.WaitCursor;
			} else {
				Application.UseWaitCursor = false;
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion
	}
}
