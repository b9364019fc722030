/*
 * Keeps an in-memory list of program paths that mirrors the values under a key in
 * HKEY_LOCAL_MACHINE, each path stored under a newly generated GUID as the value name. Every
 * change writes the registry first and the list second, so a registry failure throws before the
 * list changes.
 */
using System;
using System.Collections;
using Microsoft.Win32;

namespace OpenNETCF.Desktop.Communication
{
	public class AutoStartApps:CollectionBase 
	{
		string m_key;

		/// <summary>
		/// Loads the data of every value under the key as a path. Any exception, such as a missing
		/// key, is swallowed and leaves the list holding whatever was read before it; the key is
		/// closed either way.
		/// </summary>
		internal AutoStartApps(string RegKey)
		{
			m_key = RegKey;
			RegistryKey myReg = null;
			try 
			{
				myReg = Registry.LocalMachine.OpenSubKey(m_key);
				string [] myNames = myReg.GetValueNames();
				for (int i = 0; i < myNames.Length; i++)
				{
					List.Add((string) myReg.GetValue(myNames[i]));
				}
			}
			catch(Exception)
			{}
			finally
			{
				if (myReg != null)
					myReg.Close();
			}
		}

		public void Add(string AppPath)
		{
			RegistryKey myReg = Registry.LocalMachine.OpenSubKey(m_key, true);
			myReg.SetValue(Guid.NewGuid().ToString(), AppPath);
			myReg.Close();

			List.Add(AppPath);
		}

		/// <summary>
		/// Deletes only the first registry value whose data matches case-insensitively, then
		/// removes that value's path, as stored, from the list.
		/// </summary>
		public void Remove(string AppPath)
		{
			RegistryKey myReg = Registry.LocalMachine.OpenSubKey(m_key, true);
			string [] Names = myReg.GetValueNames();
			for (int i = 0; i < Names.Length; i++)
			{
				if (string.Compare((string) myReg.GetValue(Names[i]), AppPath, true) == 0)
				{
					AppPath = (string) myReg.GetValue(Names[i]);
					myReg.DeleteValue(Names[i], false);
					break;
				}
			}
			myReg.Close();

			List.Remove(AppPath);
		}

		/// <summary>
		/// Hides CollectionBase.Clear so that every value under the key is deleted as well.
		/// </summary>
		public new void Clear()
		{
			RegistryKey myReg = Registry.LocalMachine.OpenSubKey(m_key, true);
			string [] Names = myReg.GetValueNames();
			for (int i = 0; i < Names.Length; i++)
			{
				myReg.DeleteValue(Names[i], false);
			}
			myReg.Close();

			List.Clear();
		}

		public string this[int index]
		{
			get{return (string) List[index];}
		}

		/// <summary>
		/// Reads the path at Index before touching the registry so the matching value can be found;
		/// an index out of range throws before anything changes.
		/// </summary>
		public new void RemoveAt(int Index)
		{
			string appPath = (string) List[Index];
			RegistryKey myReg = Registry.LocalMachine.OpenSubKey(m_key, true);
			string [] Names = myReg.GetValueNames();
			for (int i = 0; i < Names.Length; i++)
			{
				if (string.Compare((string) myReg.GetValue(Names[i]), appPath, true) == 0)
				{
					myReg.DeleteValue(Names[i], false);
					break;
				}
			}
			myReg.Close();

			List.RemoveAt(Index);

		}
	}


}
