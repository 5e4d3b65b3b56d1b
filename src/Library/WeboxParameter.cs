/*
 * Holds four paths: the program's own path, a source file, a destination file and a data folder.
 * CommandLine joins them into one quoted string, and ParseCommandLine splits such a string back
 * into the fields and sets IsValid.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace WeboxConverter
{
	/// <summary>
	/// WeboxParameter
	/// </summary>
	public class WeboxParameter
	{
		public string SelfPath;
		public string SourceFilePath;
		public string DistFilePath;
		public string DataFolder;
		private bool isValid;

		
		public WeboxParameter()
		{
			SelfPath = "";
			SourceFilePath = "";
			DistFilePath = "";
			// Only the data folder has a non-empty default.
			DataFolder = "./Data/";
		}

		public bool IsValid
		{
			get { return  isValid; }
		}

		public string CommandLine
		{
			get
			{ 
				StringBuilder builder = new StringBuilder();

				// Each path is wrapped in double quotes and followed by a space, except the last,
				// so the defaults give "" "" "" "./Data/".
				builder.Append("\"" + SelfPath + "\" ");

				builder.Append("\"" + SourceFilePath + "\" ");

				builder.Append("\"" + DistFilePath + "\" ");

				builder.Append("\"" + DataFolder + "\"");

				return builder.ToString();
			}
		}
		
		

		public void ParseCommandLine(string commandlineString)
		{
			// The flag is reset first, so a failed match reports invalid but leaves the fields as
			// they were.
			this.isValid = false;

			// The pattern needs four quoted fields joined by single spaces, and it is not
			// anchored, so it can match anywhere in the string.
			Regex regex = new Regex("\"(.*)\" \"(.*)\" \"(.*)\" \"(.*)\"");



			Match match = regex.Match(commandlineString);

			if (match.Success)
			{
				this.isValid = true;

				this.SelfPath = match.Groups[1].ToString();
				this.SourceFilePath = match.Groups[2].ToString();
				this.DistFilePath = match.Groups[3].ToString();
				this.DataFolder = match.Groups[4].ToString();

				// The input and each parsed field are echoed to the console.
				Console.WriteLine(commandlineString);
				Console.WriteLine("{0}", this.SelfPath);
				Console.WriteLine("{0}", this.SourceFilePath);
				Console.WriteLine("{0}", this.DistFilePath);
				Console.WriteLine("{0}", this.DataFolder);
			}
		}
	}
}
