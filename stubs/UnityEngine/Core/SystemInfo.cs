// Stand-in for UnityEngine.SystemInfo (device identity derived from this machine) and the SceneManagement namespace.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string id;
		// Stable on one machine and user: a SHA-1 of the machine and user names, as 40 hex digits.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id == null) id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
				return id;
			}
		}
		public static string deviceModel { get { return "PC (" + Environment.OSVersion.VersionString + ")"; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
