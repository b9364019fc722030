/*
 * Stand-in for the desktop link to the Pocket PC (RAPI), a device that cannot be had here. The
 * device's file system is the folder named by the environment variable PTT_DEVICE; when it is
 * unset or the folder is missing, no device is connected. A device path such as
 * \My Documents\PTT\PTT.mdb is that path under the folder.
 */
using System;
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
	public class RAPI
	{
		private bool connected = false;

		public bool DevicePresent
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("PTT_DEVICE");
				return root != null && root != "" && Directory.Exists(root);
			}
		}

		public void Connect()
		{
			if (!DevicePresent)
				throw new IOException("No device is connected");
			connected = true;
		}

		public void Disconnect()
		{
			connected = false;
		}

		private string DevicePath(string remoteFile)
		{
			if (!connected)
				throw new IOException("No device is connected");
			return Path.Combine(Environment.GetEnvironmentVariable("PTT_DEVICE"), remoteFile.Replace('\\', '/').TrimStart('/'));
		}

		public void CopyFileToDevice(string localFile, string remoteFile, bool overwrite)
		{
			string path = DevicePath(remoteFile);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.Copy(localFile, path, overwrite);
		}

		public void CopyFileFromDevice(string localFile, string remoteFile, bool overwrite)
		{
			File.Copy(DevicePath(remoteFile), localFile, overwrite);
		}
	}
}
