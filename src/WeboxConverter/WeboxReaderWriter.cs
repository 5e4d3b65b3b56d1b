/*
 * Rewrites an HTML file line by line, replacing saved link tags with links into a local data
 * folder, and reads and writes in configurable encodings. Callers set the paths, BaseTag and
 * encodings, then call Convert.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WeboxConverter
{
	/// <summary>
	/// ファイル読み書き用クラス
	/// </summary>
	public class WeboxReaderWriter
	{
		StreamReader sr;
		StreamWriter sw;
		string sourceFilePath;
		string distFilePath;
		string baseTag;
		string sourceEncode;
		string distEncode;

		public WeboxReaderWriter()
		{
			sourceFilePath = "";
			distFilePath = "";
			baseTag = "./Data/";
			sourceEncode = "shift-jis";
			distEncode = "shift-jis";
		}

		public string SourceFilePath {
			get {
				return sourceFilePath;
			}
			set {
				sourceFilePath = value;
			}
		}

		public string DistFilePath {
			get {
				return distFilePath;
			}
			set	{
				distFilePath = value;
			}
		}


		public string BaseTag{
			get	{
				return baseTag;
			}
			set	{
				baseTag = value;
			}

		}

		public string SourceEncode {
			get {
				return sourceEncode;
			}
			set {
				sourceEncode = value;
			}
		}

		public string DistEncode {
			get {
				return distEncode;
			}
			set	{
				distEncode = value;
			}
		}

		public bool Convert(){

			try {
				// An unknown encoding name, a missing file or any other exception makes Convert
				// return false; the destination file is overwritten, not appended.
				sr = new StreamReader(SourceFilePath, Encoding.GetEncoding(SourceEncode));
				sw = new StreamWriter(DistFilePath, false, Encoding.GetEncoding(DistEncode));

				// 1行ずつ読み込んでタグを置換して書き出す
				while(sr.Peek() > -1) {
					sw.WriteLine(replaceTag(sr.ReadLine(), BaseTag));
				}

				sr.Close();
				sw.Close();
				return true;
			}catch{
				return false;
			}
		}

		public string replaceTag(string sourceString, string baseHref) {
			// Example: <A HREF="p" LOCALFILE="a\b.htm" LASTCHECK="1">T</A> with base ./Data/
			// becomes <A HREF="./Data/a/b.htm">T</A>. The HREF is dropped, backslashes become
			// slashes, text after the last </A> is not kept, and lines that do not match pass
			// through unchanged.
			Regex regex = new Regex(@"(.*)<A HREF=""(.*)"" LOCALFILE=""(.*)"" LASTCHECK.*>(.*)</A>");
			Match m = regex.Match(sourceString);
			string leadingText = "";
			string localFile = "";
			string linkText = "";
			if(m.Success) {
				leadingText = m.Groups[1].Value;
				localFile = m.Groups[3].Value;
				linkText = m.Groups[4].Value;
				localFile = Regex.Replace(localFile, @"\\", "/");
				return leadingText + "<A HREF=\"" + baseHref + localFile + "\">" + linkText + "</A>";
			}
			return sourceString;
		}
	}
}
