/*
 * Moves data between this computer and the Pocket Team Timer on the Pocket PC through the desktop
 * link. The device keeps its data file at \My Documents\PTT\PTT.mdb, where Download looks for it.
 */
using System;
using System.Data;
using System.IO;
using OpenNETCF.Desktop.Communication;

namespace Team_Timer_Office
{
	public class PocketTeamTimer
	{
		private const string DeviceFile = "\\My Documents\\PTT\\PTT.mdb";

		/// <summary>
		/// Copies the season file over the device's data file; false when no device is connected
		/// or the copy fails.
		/// </summary>
		public bool ExportFile(string file)
		{
			RAPI rapi = new RAPI();
			if (!rapi.DevicePresent)
				return false;
			try
			{
				rapi.Connect();
				rapi.CopyFileToDevice(file, DeviceFile, true);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				rapi.Disconnect();
			}
		}

		/// <summary>
		/// Reads one table of the device's data file from a local copy, which is deleted again;
		/// null when no device is connected or the read fails.
		/// </summary>
		public DataTable Import(string table)
		{
			RAPI rapi = new RAPI();
			if (!rapi.DevicePresent)
				return null;
			string local = Path.GetTempFileName();
			try
			{
				rapi.Connect();
				rapi.CopyFileFromDevice(local, DeviceFile, true);
				return new TeamManager().Import(local, table);
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				rapi.Disconnect();
				File.Delete(local);
			}
		}
	}
}
