/*
 * Creates a folder, with any missing parent folders, under Unity's persistent data path.
 */
using System.IO;
using UnityEngine;

namespace DataManagement
{
	public static class IOUtils
	{
		public static void CreateDirectoryInDataPath(string relativePath)
		{
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, relativePath));
		}
	}
}
