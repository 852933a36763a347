/*
 * Path helpers for resolving paths, creating files and folders on demand, classifying a path
 * string as root, directory, file or invalid, and choosing a free name next to an existing one.
 * GetAvailableName with one argument classifies the path with GetFilePathType first. It passes
 * only File or Directory on to the two-argument overload, which probes the disk in a loop until a
 * name is unused. MakesureFileExist calls MakesureDirectoryExist to create the parent folder
 * before it creates the empty file. No state is shared: every method is static and reads the file
 * system at call time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace PEAddInDeployment.Compacts.Utilities
{
    internal class FileUtility
    {
        /// <summary>
        /// Null becomes an empty string, so the later GetFullPath call receives an empty path
        /// instead of null. A leading tilde is rejected before resolution because GetFullPath would
        /// treat it as an ordinary folder name under the current directory.
        /// </summary>
        public static string GetRealPath(string path)
        {
            path = path ?? "";

            if (path.StartsWith("~"))
            {
                throw new NotSupportedException("path 不支持 ~");
            }

            path = Path.GetFullPath(path);

            return path;
        }

        /// <summary>
        /// Returns true only when this call created the file; an existing file is left untouched
        /// and gives false. The path is made absolute first so GetDirectoryName yields a real
        /// parent folder even for a bare file name.
        /// </summary>
        public static bool MakesureFileExist(string filePath)
        {
            bool isNew = false;

            filePath = Path.GetFullPath(filePath);

            if (!File.Exists(filePath))
            {
                MakesureDirectoryExist(Path.GetDirectoryName(filePath));
                // File.Create returns an open stream; disposing it at once releases the handle,
                // leaving an empty file that later callers can open.
                using (File.Create(filePath))
                {
                }
                isNew = true;
            }

            return isNew;
        }

        /// <summary>
        /// Returns true only when the folder had to be created; CreateDirectory also builds any
        /// missing parent folders on the way.
        /// </summary>
        public static bool MakesureDirectoryExist(string folderPath)
        {
            bool isNew = false;

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
                isNew = true;
            }

            return isNew;
        }

        /// <summary>
        /// Checks in three stages: characters illegal anywhere in a path, then characters illegal
        /// in the last segment after the final backslash, then the shape of the full path. Only
        /// backslash counts as a separator when the last segment is cut out.
        /// </summary>
        public static FileType GetFilePathType(string path)
        {
            FileType fileType = FileType.Invalid;
            bool isIllegalName = false;
            var invalidChars = new List<char>();
            invalidChars.AddRange(Path.GetInvalidPathChars());

            foreach (var invalidChar in path)
            {
                if (invalidChars.IndexOf(invalidChar) >= 0)
                {
                    isIllegalName = true;
                    break;
                }
            }

            if (!isIllegalName)
            {
                // A trailing backslash means there is no name segment, so the file-name check is
                // skipped.
                var newName = path.EndsWith("\\") ? "" : path.Substring(path.LastIndexOf("\\") + 1);

                if (!string.IsNullOrEmpty(newName))
                {
                    invalidChars.Clear();
                    invalidChars.AddRange(Path.GetInvalidFileNameChars());

                    foreach (var invalidChar in newName)
                    {
                        if (invalidChars.IndexOf(invalidChar) >= 0)
                        {
                            isIllegalName = true;
                            break;
                        }
                    }
                }
            }

            if (!isIllegalName)
            {
                string fullPath = string.Empty;
                try
                {
                    // GetFullPath can still throw for input the character checks let through, such
                    // as an empty string; any such failure classifies the path as Invalid.
                    fullPath = Path.GetFullPath(path);
                }
                catch
                {
                    return FileType.Invalid;
                }

                // A path equal to its own root, compared case-insensitively, is Root (C:\).
                // Otherwise a trailing backslash means Directory, an existing file or any
                // extension means File, and anything else counts as Directory. So C:\Tools\bin
                // that does not exist is Directory, while C:\Tools\a.dll is File even when
                // missing.
                if (Path.IsPathRooted(fullPath) && string.Compare(Path.GetPathRoot(fullPath), fullPath, true) == 0)
                {
                    fileType = FileType.Root;
                }
                else if (fullPath.EndsWith("\\"))
                {
                    fileType = FileType.Directory;
                }
                else if (File.Exists(fullPath) || Path.HasExtension(fullPath))
                {
                    fileType = FileType.File;
                }
                else
                {
                    fileType = FileType.Directory;
                }
            }

            return fileType;
        }

        /// <summary>
        /// Returns an empty string for Root and Invalid paths, where the two-argument overload
        /// would throw.
        /// </summary>
        public static string GetAvailableName(string path)
        {
            FileType fileType = GetFilePathType(path);
            if (fileType == FileType.File || fileType == FileType.Directory)
            {
                return GetAvailableName(path, fileType);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// A free path is returned unchanged. Otherwise a trailing "(n)" on the name is stripped
        /// and numbering continues from n+1, probing the disk until a name is unused. With a.txt
        /// and a(1).txt present, a.txt gives a(2).txt; a(3).txt, while it exists, gives a(4).txt.
        /// </summary>
        public static string GetAvailableName(string path, FileType specifyType)
        {
            if (specifyType == FileType.Invalid || specifyType == FileType.Root)
            {
                throw new ArgumentException();
            }

            string availablePath = path;
            // The existence check is chosen once, so the same probe loop serves both files and
            // folders.
            Func<string, bool> existence = null;

            if (specifyType == FileType.File)
            {
                existence = File.Exists;
            }
            else if (specifyType == FileType.Directory)
            {
                existence = Directory.Exists;
            }

            if (existence(availablePath))
            {
                string filename = "";
                string extension = "";

                if (specifyType == FileType.File)
                {
                    filename = Path.GetFileNameWithoutExtension(path);
                    extension = Path.GetExtension(path);
                }
                else if (specifyType == FileType.Directory)
                {
                    // DirectoryInfo.Name gives the last folder segment; folders get no extension,
                    // so extension stays empty.
                    filename = (new DirectoryInfo(path)).Name;
                }

                Regex reg = new Regex("\\(\\d+\\)$");
                var match = reg.Match(filename);
                int index = 0;

                if (match != null && match.Success)
                {
                    string val = match.Value;
                    if (int.TryParse(val.Substring(1, val.Length - 2), out index))
                    {
                        filename = filename.Substring(0, filename.Length - val.Length);
                    }
                }

                index++;
                do
                {
                    // Trailing separators are trimmed before taking the parent. For example,
                    // C:\Data\ yields C:\ as its parent and C:\Data(1) as the first candidate.
                    availablePath = Path.Combine(Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)), filename + "(" + index.ToString() + ")") + extension;
                    index++;
                } while (existence(availablePath));
            }

            return availablePath;
        }

        /// <summary>
        /// 获取文件所在目录的一个可用名称（作为新目录）
        /// 如 C:/Tools/a.dll，检测到 C:/Tools 下已存在 a.dll 时，则会返回一个不含 a.dll 的目录名 C:/Tools(n);
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetAvailableDirWithoutFile(string path)
        {
            try
            {
                var fileExist = File.Exists(path);
            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                var dirPath = Path.GetDirectoryName(path);
                var fileName = Path.GetFileName(path);

                // Without a folder or file-name part, as with a bare root or a bare file name, the
                // input path is returned as it is.
                if (string.IsNullOrEmpty(dirPath) || string.IsNullOrEmpty(fileName))
                {
                    return path;
                }

                // The first candidate is the folder itself, then C:\Tools(0), C:\Tools(1) and so
                // on, until one holds no file of that name. Unlike GetAvailableName, numbering
                // starts at zero and only files, not folders, are tested.
                int index = 0;
                string availbeDir = dirPath;
                while (File.Exists(Path.Combine(availbeDir, fileName)))
                {
                    availbeDir = string.Format("{0}({1})", dirPath, index++);
                }

                return availbeDir;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
