/*
 * Static file helpers that wrap System.IO calls, split paths on either kind of slash, and turn
 * write and delete failures into a false result plus a logged warning. The write helpers first
 * create the folder part of the target path through CreateAllDirectoriesInPath.
 * WriteAllLinesToFile also keeps a backup, retries and restores.
 */
using UnityEngine;
using System.IO;
using System;

public class FilesUtils {

	public static bool IsFileExists(string p_path){
		return File.Exists(p_path);
	}

	public static bool IsDirectoryExists(string p_path){
		return Directory.Exists(p_path);
	}
	
	public static string ExtractFileNameWithoutExtention(string p_path){
		// Adding 1 to each index gives the start of the file name, or 0 when the path has no
		// separator.
		int lastSlashIndex = Math.Max(p_path.LastIndexOf("/") + 1, p_path.LastIndexOf("\\") + 1);
		// The last dot is used, so "a.b.txt" gives "a.b"; a dot only in a folder name is no
		// extension.
		int lastDotIndex = p_path.LastIndexOf(".");
		if(lastDotIndex < lastSlashIndex){
			lastDotIndex = p_path.Length;
		}
		return p_path.Substring(lastSlashIndex, lastDotIndex - lastSlashIndex);
	}

	public static string ExtractLayoutNameFromPath(string p_path){
		string fileName = ExtractFileNameWithoutExtention(p_path);
		// Keeps the text after the first underscore, so "/t/layout_grid.txt" gives "grid"; a name
		// with no underscore is kept whole because −1 + 1 is 0.
		return fileName.Substring(fileName.IndexOf("_") + 1);
	}

	public static string ExtractFolderPathFromFilePath(string p_path){
		string result = null;
		if(p_path != null){
			int lastSlashIndex = Math.Max(p_path.LastIndexOf("/"), p_path.LastIndexOf("\\"));
			// With no separator the result stays null; "a/b/c.txt" gives "a/b" and "/c.txt" gives
			// an empty string.
			if(lastSlashIndex >= 0){
				result = p_path.Substring(0, lastSlashIndex);
			}
		}
		return result;
	}

	/// <summary>
	/// Treats the last segment as a file name and creates the folders before it, with all missing
	/// parents, so "a/b/c.txt" creates "a/b". Exceptions from CreateDirectory reach the caller.
	/// </summary>
	public static void CreateAllDirectoriesInPath(string p_dir){
		string dirPath = p_dir;
		if(p_dir != null){
			int lastSlashIndex = Math.Max(p_dir.LastIndexOf("/"), p_dir.LastIndexOf("\\"));
			if(lastSlashIndex > 0){
				dirPath = p_dir.Substring(0, lastSlashIndex);
			}
			// A bare file name has no folder to create.
			if(lastSlashIndex >= 0){
				Directory.CreateDirectory(dirPath);
			}
		}
	}

	public static bool WriteAllLinesToFile(string[] p_linesToWrite, string p_path)
	{
		bool written = false;
		CreateAllDirectoriesInPath(p_path);

		bool copied = false;
		if(IsFileExists(p_path)){
			try{
				// The previous content is kept beside the file under the _copy suffix, and that
				// copy is not removed after a successful write.
				File.Copy(p_path, p_path + "_copy", true);
				copied = true;
			} catch (Exception e){
				Debug.LogWarning("FilesUtils failed to copy file with exception: " + e.ToString() + "\nThis exception was catched by KT.");
			}
		}

		// Up to ten attempts run one after another with no pause between them.
		for(int i = 0; i < 10; i++){
			try{
				File.WriteAllLines(p_path, p_linesToWrite);
				written = true;
				break;
			} catch (Exception e){
				Debug.LogWarning("FilesUtils failed to write all lines with exception: " + e.ToString() + "\nThis exception was catched by KT.");
			}
		}

		if(!written && copied){
			try{
				// After ten failures the backup is copied back; a failure here is ignored and the
				// result is still false.
				File.Copy(p_path + "_copy", p_path, true);
			} catch (System.Exception){}
		}

		return written;
	}

	public static bool AppendAllTextToFile(string[] p_linesToWrite, string p_path){
		bool success = true;
		CreateAllDirectoriesInPath(p_path);
		// No newline is added at the end, so appending "a","b" and then "c" leaves "a", a newline,
		// and "bc".
		string stringToWrite = String.Join("\n", p_linesToWrite);
		try{
			File.AppendAllText(p_path, stringToWrite);
		} catch (Exception e){
			success = false;
			Debug.LogWarning("FilesUtils failed to append all text with exception: " + e.ToString() + "\nThis exception was catched by KT.");
		}
		return success;
	}

	public static bool WriteBytesToFile(byte[] p_bytes, string p_path){
		bool success = true;
		CreateAllDirectoriesInPath(p_path);
		try{
			File.WriteAllBytes(p_path, p_bytes);
		} catch (Exception e){
			success = false;
			Debug.LogWarning("FilesUtils failed to write file with exception: " + e.ToString() + "\nThis exception was catched by KT.");
		}
		return success;
	}

	public static bool DeleteFile(string p_path){
		bool success = true;
		try{
			// File.Delete does not throw for a missing file, so that case returns true.
			File.Delete(p_path);
		} catch (Exception e){
			success = false;
			Debug.LogWarning("FilesUtils failed to delete file with exception: " + e.ToString() + "\nThis exception was catched by KT.");
		}
		return success;
	}

	public static bool DeleteFolder(string p_path){
		bool success = true;
		try{
			// Deletes recursively; a missing folder throws, so the result is false.
			Directory.Delete(p_path, true);
		} catch (Exception e){
			success = false;
			Debug.LogWarning("FilesUtils failed to delete folder: " + p_path + " with exception: " + e.ToString() + "\nThis exception was catched by KT.");
		}
		return success;
	}
}
