/*
 * Tests that links carrying a LOCALFILE attribute are rewritten to point into a data folder and
 * the file is re-encoded. The conversion is run either by setting WeboxReaderWriter directly or
 * through a command line stored under the AutoStartOnConnect key and run with mono. Each test
 * builds its own temporary folder in the constructor. Dispose removes that folder and the shared
 * registry value, so a value written by one test does not reach the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace WeboxConverter.Tests
{
	// レジストリの同じ値を使うため、1 つのクラスにまとめて順に実行する
	public class WeboxConverterTests : IDisposable
	{
		/// <summary>
		/// The same key the ActiveSync program enumerates, launching each value with mono.
		/// </summary>
		const string KeyName = @"SOFTWARE\Microsoft\Windows CE Services\AutoStartOnConnect";
		const string ValueName = "WeboxConveter";
		readonly string folder;

		public WeboxConverterTests()
		{
			// The folder name contains a space, so the command lines built from these paths carry
			// spaces.
			folder = Path.Combine(Path.GetTempPath(), "Webox " + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			new WeboxRegistry("HKLM", KeyName, ValueName).deleteValue();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Two anchors have LOCALFILE plus LASTCHECK and sometimes SIZE; the last line has no link
		/// and must pass through unchanged.
		/// </summary>
		string WriteSource()
		{
			string path = Path.Combine(folder, "source.html");
			File.WriteAllText(path,
				"<LI>ニュース: <A HREF=\"http://example.com/news/\" LOCALFILE=\"news\\index.html\" LASTCHECK=1035000000 SIZE=1200>今日のニュース</A>\r\n" +
				"<A HREF=\"http://example.com/a.html\" LOCALFILE=\"site\\sub\\a.html\" LASTCHECK=1035000001>日記</A>\r\n" +
				"<P>普通の行</P>\r\n",
				Encoding.GetEncoding("Shift-JIS"));
			return path;
		}

		/// <summary>
		/// HREF becomes the base plus LOCALFILE with backslashes turned to slashes, so
		/// "news\index.html" under "./Data/" gives "./Data/news/index.html", and the other
		/// attributes are dropped.
		/// </summary>
		static void AssertConverted(string[] lines)
		{
			Assert.Equal(new string[] {
				"<LI>ニュース: <A HREF=\"./Data/news/index.html\">今日のニュース</A>",
				"<A HREF=\"./Data/site/sub/a.html\">日記</A>",
				"<P>普通の行</P>" }, lines);
		}

		[Fact]
		public void ManualConversionRewritesLinksIntoDataFolderAndEncoding()
		{
			WeboxReaderWriter rw = new WeboxReaderWriter();
			rw.BaseTag = "./Data/";
			rw.SourceFilePath = WriteSource();
			rw.DistFilePath = Path.Combine(folder, "dist.html");
			rw.SourceEncode = "Shift-JIS";
			rw.DistEncode = "EUC-JP";

			Assert.True(rw.Convert());
			AssertConverted(File.ReadAllLines(rw.DistFilePath, Encoding.GetEncoding("EUC-JP")));

			// A missing source file makes Convert return false instead of throwing.
			rw.SourceFilePath = Path.Combine(folder, "missing.html");
			Assert.False(rw.Convert());
		}

		[Fact]
		public void RegistrationStoresCommandLineAndDeletes()
		{
			WeboxParameter wp = new WeboxParameter();
			wp.SelfPath = Path.Combine(folder, "WeboxConverter.exe");
			wp.SourceFilePath = Path.Combine(folder, "source.html");
			wp.DistFilePath = Path.Combine(folder, "dist.html");
			wp.DataFolder = "./Webox Data/";
			WeboxRegistry wr = new WeboxRegistry("HKLM", KeyName, ValueName);
			wr.Value = wp.CommandLine;
			Assert.True(wr.Apply());

			// A fresh instance reads the value back, so the check covers what was stored, not what
			// was cached.
			WeboxRegistry read = new WeboxRegistry("HKLM", KeyName, ValueName);
			Assert.True(read.Enabled);
			WeboxParameter parsed = new WeboxParameter();
			parsed.ParseCommandLine(read.Value.ToString());
			Assert.True(parsed.IsValid);
			Assert.Equal(new string[] { wp.SelfPath, wp.SourceFilePath, wp.DistFilePath, wp.DataFolder },
				new string[] { parsed.SelfPath, parsed.SourceFilePath, parsed.DistFilePath, parsed.DataFolder });

			Assert.True(read.deleteValue());
			Assert.False(new WeboxRegistry("HKLM", KeyName, ValueName).Enabled);
			// キーがなければ作らずに、登録なしとする
			Assert.False(new WeboxRegistry("HKLM", KeyName + @"\Missing", ValueName).Enabled);
			Assert.Null(Registry.LocalMachine.OpenSubKey(KeyName + @"\Missing"));

			// Form1_Load が警告して登録を削除する場合
			parsed.ParseCommandLine("\"" + wp.SelfPath + "\" \"" + wp.SourceFilePath + "\"");
			// Only the executable and source are given, which is too few for a valid parse.
			Assert.False(parsed.IsValid);
		}

		[Fact]
		public void AutomaticConversionRunsFromRegisteredCommandLine()
		{
			WeboxParameter wp = new WeboxParameter();
			// The assembly holding Form1, so mono runs the converter itself.
			wp.SelfPath = typeof(Form1).Assembly.Location;
			wp.SourceFilePath = WriteSource();
			wp.DistFilePath = Path.Combine(folder, "dist.html");
			WeboxRegistry wr = new WeboxRegistry("HKLM", KeyName, ValueName);
			wr.Value = wp.CommandLine;
			Assert.True(wr.Apply());
			// 別プロセスが読めるように、レジストリをファイルへ書き出す
			Registry.LocalMachine.OpenSubKey(KeyName).Flush();

			// Neither a data folder nor encodings are set, yet the output must read as Shift-JIS
			// with "./Data/" links.
			ProcessStartInfo info = new ProcessStartInfo("mono", wp.CommandLine);
			info.UseShellExecute = false;
			Process process = Process.Start(info);
			// A hung child process fails the test after 60 seconds instead of blocking it.
			Assert.True(process.WaitForExit(60000));
			AssertConverted(File.ReadAllLines(wp.DistFilePath, Encoding.GetEncoding("Shift-JIS")));
		}
	}
}
