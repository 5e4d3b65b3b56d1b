/*
 * Wraps one registry value, identified by a root abbreviation, a key path and a value name, behind
 * read, write and delete operations. Most operations catch their exceptions, report failure as
 * false or null, and update branchEnabled. Value holds the last value read or assigned, and Apply
 * writes it. Reading Enabled re-reads the registry and overwrites Value. WeboxRegistry only adds a
 * read at construction.
 */
using System;
using Microsoft.Win32;

namespace WeboxConverter
{
	/// <summary>
	/// レジストリクラス
	/// </summary>
	public abstract class RegBranch {

		protected RegistryKey registryObject;	// レジストリオブジェクト
		protected String registryRoot;			// レジストリのルート
		protected string registryKeyName;		// レジストリのキー名
		protected string registryValueName;		// レジストリの値名
		protected object branchValue;			// レジストリの値
		/// <summary>
		/// After GetValue this means the value exists; after writes and deletes it means the call
		/// succeeded.
		/// </summary>
		protected bool branchEnabled;			// レジストリの値の存在状態

		public RegBranch(string paramRegRoot, string paramKeyName, string paramValueName)
		{
			// レジストリのルート
			registryRoot	= paramRegRoot;
			// キー名
			registryKeyName		= paramKeyName;
			// レジストリのキーの値
			registryValueName	= paramValueName;
			// レジストリ設定されていない
			branchEnabled		= false;
			// レジストリオブジェクトの設定
			setRegistryObject();
		}

		// レジストリオブジェクトの設定
		private void setRegistryObject(){
			// Any root string other than these three leaves registryObject null, so later calls
			// inside try blocks return false or null.
			switch(registryRoot){
				case "HKLM":		// ローカルマシン
					registryObject = Registry.LocalMachine;
					break;
				case "HKCU":		// カレントユーザ
					registryObject = Registry.CurrentUser;
					break;
				case "HKCR":		// クラスルート
					registryObject = Registry.ClassesRoot;
					break;
			}
			return;
		}

		// レジストリの値を設定する
		protected virtual bool SetValue(object paramValue){
			try{
				// Strings are stored as strings; anything else goes through Convert.ToInt32, so
				// true is stored as 1, while a null or non-numeric value throws and returns false.
				if(paramValue.GetType().ToString() == "System.String"){
					registryObject.CreateSubKey(registryKeyName).SetValue(registryValueName, Convert.ToString(paramValue));	//キー名、値名、値を設定
				}else{
					registryObject.CreateSubKey(registryKeyName).SetValue(registryValueName, Convert.ToInt32(paramValue));		//キー名、値名、値を設定
				}
				branchEnabled = true;
				return true;
			}catch{
				branchEnabled = false;
				return false;
			}
		}

		// レジストリから値を読む
		protected virtual object GetValue() {
			try{
				// キー名の有無判定
				if (registryObject.OpenSubKey(registryKeyName) == null){
					branchEnabled = false;
					return null;
				}
				// 値名の有無判定
				if (registryObject.CreateSubKey(registryKeyName).GetValue(registryValueName) == null){
					branchEnabled = false;
				}else {
					branchEnabled = true;
				}
				// Overwritten even when the value is missing, which leaves Value null.
				branchValue = registryObject.CreateSubKey(registryKeyName).GetValue(registryValueName);
				return branchValue;
			}catch{
				branchEnabled = false;
				return null;
			}
		}

		// 指定されたキー名を作成する
		protected bool addKey(){
			try{
				if (registryObject.CreateSubKey(registryKeyName) == null){
					branchEnabled = false;
					return false;
				}else{
					branchEnabled = true;
					return true;
				}
			}catch{
				branchEnabled = false;
				return false;
			}
		}

		// 指定されたキー名が存在するかどうか
		protected bool hasKey(){
			try{
				if (registryObject.OpenSubKey(registryKeyName) == null){
					branchEnabled = false;
					return false;
				}else{
					branchEnabled = true;
				}
				return true;
			}catch{
				branchEnabled = false;
				return false;
			}
		}

		// 指定キー名を削除する
		protected bool deleteKey() {
			try{
				// Returns false when the key is missing or has subkeys, since DeleteSubKey throws
				// then.
				registryObject.DeleteSubKey(registryKeyName, true);
				branchEnabled = true;
				return true;	
			}catch{
				branchEnabled = false;
				return false;
			}
		}

		// 指定した値が存在するかどうか
		protected bool hasValue() {
			try{
				// 対象値の有無判定
				if (registryObject.OpenSubKey(registryKeyName).GetValue(registryValueName) == null){
					branchEnabled = false;
					return false;
				}else{
					branchEnabled = true;
				}
				return true;
			}catch{
				branchEnabled = false;
				return false;
			}
		}

		// 指定した値を削除する
		public  bool deleteValue() {
			try{
				// The true argument makes a missing value throw, so deleting an absent value
				// returns false.
				registryObject.OpenSubKey(registryKeyName, true).DeleteValue(registryValueName, true);
				branchEnabled = true;
				return true;	
			}catch{
				branchEnabled = false;
				return false;
			}
		}

		// 値名一覧
		public string[] GetValueNames() {
			// There is no try block here, so a missing key raises an exception to the caller.
			return registryObject.OpenSubKey(registryKeyName).GetValueNames();	
		}

		// サブキー名一覧
		public string[] GetSubKeyNames() {
			return registryObject.OpenSubKey(registryKeyName).GetSubKeyNames();	
		}

		public virtual bool Apply(){
			return SetValue(branchValue);
		}

		public virtual object Value {
			get	{
				return branchValue;
			}
			set	{
				branchValue = value;
			}
		}
		// レジストリに値が存在するか否か
		public bool Enabled{
			// Because it re-reads first, Value afterwards holds what is stored.
			get{
				GetValue();
				return branchEnabled;
			}
		}

		// レジストリの親階層
		public string RegRootPath	{
			get	{
				return registryRoot;
			}
		}

		// レジストリのキー名
		public string KeyName	{
			get {
				return registryKeyName;
			}
			set{
				registryKeyName = value;
			}
		}

		// レジストリの値名
		public string ValueName	{
			get {
				return registryValueName;
			}
			set{
				registryValueName = value;
			}
		}
	}

	/// <summary>
	/// レジストリのブランチクラス
	/// </summary>
	public class WeboxRegistry:RegBranch{
		
		public WeboxRegistry(string paramRegRoot, string paramKeyName, string paramValueName) 
		: base(paramRegRoot, paramKeyName, paramValueName){
			// キー値を読み込む
			GetValue();
		}

	}
}
