/*
 * Provides a dialog for converting one HTML file into another and for registering that conversion
 * to run automatically, and holds the program's entry point. Main either shows the form or, when
 * started with an argument and a registry value exists, converts unattended using the parameters
 * stored in that value. The form keeps the chosen paths in the static WeboxParameter wp. It writes
 * wp.CommandLine to the registry through the static WeboxRegistry wr and converts through the
 * static WeboxReaderWriter rw. Registry changes are applied by the Apply button and again when the
 * form closes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace WeboxConverter
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Button Apply;
		private System.Windows.Forms.Button Exit;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button DistBrowseButton;
		private System.Windows.Forms.Button SourceBrowseButton;
		private System.Windows.Forms.TextBox DistFilePath;
		private System.Windows.Forms.TextBox SourceFilePath;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox Enable;
		private System.Windows.Forms.Button convertButton;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox distEncoding;
		private System.Windows.Forms.ComboBox sourceEncoding;
		private System.Windows.Forms.TextBox DataFolder;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label6;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.Apply = new System.Windows.Forms.Button();
			this.Exit = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.DistBrowseButton = new System.Windows.Forms.Button();
			this.SourceBrowseButton = new System.Windows.Forms.Button();
			this.DistFilePath = new System.Windows.Forms.TextBox();
			this.SourceFilePath = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.Enable = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.sourceEncoding = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.distEncoding = new System.Windows.Forms.ComboBox();
			this.convertButton = new System.Windows.Forms.Button();
			this.DataFolder = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							this.menuItem2});
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							 this.menuItem3});
			this.menuItem2.Text = "ファイル";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "終了(X)";
			this.menuItem3.Click += new System.EventHandler(this.Exit_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "HTML ファイル(*.htm,*.html)|*.htm;*.html";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.Filter = "HTML ファイル(*.htm,*.html)|*.htm;*.html";
			// 
			// Apply
			// 
			this.Apply.Location = new System.Drawing.Point(200, 272);
			this.Apply.Name = "Apply";
			this.Apply.Size = new System.Drawing.Size(72, 24);
			this.Apply.TabIndex = 9;
			this.Apply.Text = "適用";
			this.Apply.Click += new System.EventHandler(this.Apply_Click);
			// 
			// Exit
			// 
			this.Exit.Location = new System.Drawing.Point(16, 272);
			this.Exit.Name = "Exit";
			this.Exit.Size = new System.Drawing.Size(80, 24);
			this.Exit.TabIndex = 11;
			this.Exit.Text = "終了";
			this.Exit.Click += new System.EventHandler(this.Exit_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(272, 256);
			this.tabControl1.TabIndex = 12;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Controls.Add(this.Enable);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(264, 231);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "ファイル";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.DataFolder);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.DistBrowseButton);
			this.groupBox1.Controls.Add(this.SourceBrowseButton);
			this.groupBox1.Controls.Add(this.DistFilePath);
			this.groupBox1.Controls.Add(this.SourceFilePath);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.convertButton);
			this.groupBox1.Location = new System.Drawing.Point(16, 44);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(232, 180);
			this.groupBox1.TabIndex = 14;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "変換";
			// 
			// DistBrowseButton
			// 
			this.DistBrowseButton.Location = new System.Drawing.Point(160, 76);
			this.DistBrowseButton.Name = "DistBrowseButton";
			this.DistBrowseButton.Size = new System.Drawing.Size(48, 20);
			this.DistBrowseButton.TabIndex = 20;
			this.DistBrowseButton.Text = "参照";
			this.DistBrowseButton.Click += new System.EventHandler(this.DistBrowseButton_Click);
			// 
			// SourceBrowseButton
			// 
			this.SourceBrowseButton.Location = new System.Drawing.Point(160, 36);
			this.SourceBrowseButton.Name = "SourceBrowseButton";
			this.SourceBrowseButton.Size = new System.Drawing.Size(48, 20);
			this.SourceBrowseButton.TabIndex = 19;
			this.SourceBrowseButton.Text = "参照";
			this.SourceBrowseButton.Click += new System.EventHandler(this.SourceBrowseButton_Click);
			// 
			// DistFilePath
			// 
			this.DistFilePath.Location = new System.Drawing.Point(24, 76);
			this.DistFilePath.Name = "DistFilePath";
			this.DistFilePath.ReadOnly = true;
			this.DistFilePath.Size = new System.Drawing.Size(136, 19);
			this.DistFilePath.TabIndex = 18;
			this.DistFilePath.Text = "";
			// 
			// SourceFilePath
			// 
			this.SourceFilePath.Location = new System.Drawing.Point(24, 36);
			this.SourceFilePath.Name = "SourceFilePath";
			this.SourceFilePath.ReadOnly = true;
			this.SourceFilePath.Size = new System.Drawing.Size(136, 19);
			this.SourceFilePath.TabIndex = 17;
			this.SourceFilePath.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 60);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(132, 16);
			this.label2.TabIndex = 16;
			this.label2.Text = "出力ファイル";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(132, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "変換元ファイル";
			// 
			// Enable
			// 
			this.Enable.Location = new System.Drawing.Point(20, 12);
			this.Enable.Name = "Enable";
			this.Enable.Size = new System.Drawing.Size(228, 20);
			this.Enable.TabIndex = 14;
			this.Enable.Text = "デバイスの接続時に自動起動";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox2);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(264, 231);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "パラメータ";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.sourceEncoding);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.distEncoding);
			this.groupBox2.Location = new System.Drawing.Point(8, 52);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(240, 140);
			this.groupBox2.TabIndex = 16;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "文字コード";
			// 
			// sourceEncoding
			// 
			this.sourceEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sourceEncoding.Items.AddRange(new object[] {
																												"Shift-JIS",
																												"EUC-JP"});
			this.sourceEncoding.Location = new System.Drawing.Point(84, 24);
			this.sourceEncoding.Name = "sourceEncoding";
			this.sourceEncoding.Size = new System.Drawing.Size(140, 20);
			this.sourceEncoding.TabIndex = 14;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 28);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 16);
			this.label4.TabIndex = 11;
			this.label4.Text = "変換元";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 56);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 16);
			this.label5.TabIndex = 14;
			this.label5.Text = "出力先";
			// 
			// distEncoding
			// 
			this.distEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.distEncoding.Items.AddRange(new object[] {
																											"Shift-JIS",
																											"EUC-JP"});
			this.distEncoding.Location = new System.Drawing.Point(84, 52);
			this.distEncoding.Name = "distEncoding";
			this.distEncoding.Size = new System.Drawing.Size(140, 20);
			this.distEncoding.TabIndex = 15;
			// 
			// convertButton
			// 
			this.convertButton.Location = new System.Drawing.Point(136, 144);
			this.convertButton.Name = "convertButton";
			this.convertButton.Size = new System.Drawing.Size(72, 24);
			this.convertButton.TabIndex = 21;
			this.convertButton.Text = "変換";
			this.convertButton.Click += new System.EventHandler(this.convertButton_Click);
			// 
			// DataFolder
			// 
			this.DataFolder.Location = new System.Drawing.Point(24, 116);
			this.DataFolder.Name = "DataFolder";
			this.DataFolder.Size = new System.Drawing.Size(184, 19);
			this.DataFolder.TabIndex = 23;
			this.DataFolder.Text = "./Data/";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 100);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(184, 16);
			this.label3.TabIndex = 22;
			this.label3.Text = "Webox 出力フォルダ";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(80, 88);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(152, 32);
			this.label6.TabIndex = 16;
			this.label6.Text = "文字コードの設定は手動変換のみで可能です";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(292, 305);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.Exit);
			this.Controls.Add(this.Apply);
			this.Menu = this.mainMenu;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form1";
			this.Text = "WeboxConverter";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Closed += new System.EventHandler(this.Form1_Closed);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// レジストリのbranchクラスを用意
		static WeboxParameter wp
			= new WeboxParameter();
		/// <summary>
		/// Refers to a value named WeboxConveter under HKLM; the constructor reads it once, and
		/// Enabled re-reads it on every access.
		/// </summary>
		static WeboxRegistry wr
			= new WeboxRegistry("HKLM", @"SOFTWARE\Microsoft\Windows CE Services\AutoStartOnConnect", "WeboxConveter");


		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Any argument selects the unattended path, but the argument itself is not read: the
			// parameters come from the stored registry value, and the encodings stay at rw's
			// shift-jis defaults.
			if(System.Environment.GetCommandLineArgs().Length > 1) {
				if(wr.Enabled) {
					wp.ParseCommandLine(wr.Value.ToString());
					rw.SourceFilePath = wp.SourceFilePath;
					rw.DistFilePath = wp.DistFilePath;
					rw.BaseTag = wp.DataFolder;
					rw.Convert();
				}
			}else{

				// The count includes this process, so a length above 1 means another instance with
				// the same name is running, and this one returns without showing a window.
				Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
				if (processes.Length > 1) {
					System.Windows.Forms.Application.Exit();
					return;
				}

				Application.Run(new Form1());
			}
		}
		
		/// <summary>
		/// Requires both paths, then records this executable's path and the data folder in wp and
		/// stores wp.CommandLine as the registry value through Apply.
		/// </summary>
		private void Reg_Add(){
			if(wp.DistFilePath == "" || wp.SourceFilePath == "" ){
				MessageBox.Show("ファイルを設定してください。");
				return;
			}
			wp.SelfPath = System.Environment.GetCommandLineArgs()[0];
			wp.DataFolder = DataFolder.Text;
			wr.Value = wp.CommandLine;
			if(wr.Apply()){
				MessageBox.Show("自動起動の登録をしました。");
			}else{
				MessageBox.Show("自動起動の登録に失敗しました。");
			}
		}

		private void Reg_Del(){
			if(wr.deleteValue()){
				MessageBox.Show("自動起動の登録を削除しました。");
			}else{
				MessageBox.Show("自動起動の登録の削除に失敗しました。");
			}
		}

		/// <summary>
		/// When checked, this registers again on every call; when unchecked, it deletes only if a
		/// value exists, because deleteValue fails on a missing value.
		/// </summary>
		private void ApplyReg() {
			if(Enable.Checked) {
				Reg_Add();
			}else {
				if(wr.Enabled) {
					Reg_Del();
				}
			}
		}


		/// <summary>
		/// Paths are shown only as file names, and only for files that exist, while the full paths
		/// stay in wp; a value that wp reports as invalid is deleted so the next Apply writes a
		/// fresh one.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e) {
			sourceEncoding.Text = "Shift-JIS";
			distEncoding.Text = "Shift-JIS";
			if(wr.Enabled) {
				Enable.Checked = wr.Enabled;
				wp.ParseCommandLine(wr.Value.ToString());
				if(wp.IsValid){
					DataFolder.Text = wp.DataFolder;
					if(File.Exists(wp.SourceFilePath)){
						SourceFilePath.Text = Path.GetFileName(wp.SourceFilePath);
						openFileDialog.InitialDirectory = Path.GetDirectoryName(wp.SourceFilePath);
					}
					if(File.Exists(wp.DistFilePath)){
						DistFilePath.Text = Path.GetFileName(wp.DistFilePath);
						saveFileDialog.InitialDirectory = Path.GetDirectoryName(wp.DistFilePath);
					}
				}else{
					MessageBox.Show("レジストリの登録がおかしいです。\n一度登録を削除しますので、変換元、出力ファイル、出力フォルダを確認し、\n適用ボタンを押して再登録してください。");
					Enable.Checked = false;
					Reg_Del();
				}
			}
		}

		/// <summary>
		/// Leaving the box checked therefore re-registers and shows a message on every exit.
		/// </summary>
		private void Form1_Closed(object sender, System.EventArgs e) {
			ApplyReg();
		}

		/// <summary>
		/// The box shows only the file name; the full path goes to wp, which Reg_Add and
		/// convertButton_Click read.
		/// </summary>
		private void SourceBrowseButton_Click(object sender, System.EventArgs e) {
			if(openFileDialog.ShowDialog() == DialogResult.OK) {
				SourceFilePath.Text = Path.GetFileName(openFileDialog.FileName);
				wp.SourceFilePath = openFileDialog.FileName;
			}
		}

		private void DistBrowseButton_Click(object sender, System.EventArgs e) {
			if(saveFileDialog.ShowDialog() == DialogResult.OK) {
				DistFilePath.Text = Path.GetFileName(saveFileDialog.FileName);
				wp.DistFilePath = saveFileDialog.FileName;
			}
		}

		private void Apply_Click(object sender, System.EventArgs e) {
			ApplyReg();
		}

		private void Exit_Click(object sender, System.EventArgs e) {
			Close();
		}

		static WeboxReaderWriter rw = new WeboxReaderWriter();
		/// <summary>
		/// Copies the form settings into the shared rw and converts once; the combo text (Shift-JIS
		/// or EUC-JP) becomes the Encoding.GetEncoding name.
		/// </summary>
		private void convertButton_Click(object sender, System.EventArgs e) {
			if(wp.DistFilePath == "" || wp.SourceFilePath == ""){
				MessageBox.Show("ファイルを設定してください。");
				return;
			}
			wp.DataFolder = DataFolder.Text;
			rw.BaseTag = wp.DataFolder;
			rw.SourceFilePath = wp.SourceFilePath;
			rw.DistFilePath = wp.DistFilePath;
			rw.SourceEncode = sourceEncoding.Text;
			rw.DistEncode = distEncoding.Text;
			if(rw.Convert()){
				MessageBox.Show("変換が終了しました。");
			}else{
				MessageBox.Show("変換に失敗しました。");
			}
		}
	}
}
