using System.IO;
using UnityEngine;

namespace SolvidexFrameworks
{
	public static class SystemUtils
	{
		// A relative path is placed under the persistent data folder; a rooted one is kept.
		public static string FilePathForPlatform(string path)
		{
			return Path.Combine(Application.persistentDataPath, path);
		}
	}
}
