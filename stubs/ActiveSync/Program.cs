// ActiveSync (Windows CE Services) の代役です。デバイス接続時の自動起動 (AutoStartOnConnect) だけを行います。
// 1 回の起動が 1 回のデバイス接続にあたり、登録された各コマンドラインを mono で実行して終了を待ちます。
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace ActiveSync
{
	class Program
	{
		static void Main()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows CE Services\AutoStartOnConnect");
			if(key == null || key.GetValueNames().Length == 0) {
				Console.WriteLine("自動起動の登録がないため、何も起動しません。");
				return;
			}
			foreach(string name in key.GetValueNames()) {
				// 最初の引用部分が実行ファイル (.exe) なので、コマンドライン全体を mono に渡す
				string commandLine = key.GetValue(name).ToString();
				Console.WriteLine("起動: " + commandLine);
				ProcessStartInfo info = new ProcessStartInfo("mono", commandLine);
				info.UseShellExecute = false;
				Process.Start(info).WaitForExit();
			}
		}
	}
}
