/*
 * Works out fixed data paths under the machine-wide application data folder the first time the
 * class is used. It also creates the root folder and the shared folder, so later writes there need
 * no existence check. The folder behind EFAHDataPath is not created here. Per-app log folders are
 * created on demand, and ClearDirectory deletes files by extension across a folder tree.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    public class FileLocations
    {
        public static string AllAppsDataPath;
        public static string EFAHDataPath;
        public static string SharedDataPath;

        public static string EFAHLogDataPath;
        public static string EFAHCacheDictionaryPath;

        public static string SharedLogDataPath;
        public static string SharedCacheDictionaryPath;
        public static string SharedGlobalPresetDataPath;
        public static string SharedGlobalPresetTempDataPath;

        /// <summary>
        /// Every path field is set before any member is read. A CreateDirectory failure here, such
        /// as access denied, surfaces as a TypeInitializationException on first use of the class.
        /// </summary>
        static FileLocations()
        {
            AllAppsDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SelriMex");
            EFAHDataPath = Path.Combine(AllAppsDataPath, "Ear Force Audio Hub");
            SharedDataPath = Path.Combine(AllAppsDataPath, "Shared");

            EFAHLogDataPath = Path.Combine(EFAHDataPath, "Log.txt");
            EFAHCacheDictionaryPath = Path.Combine(EFAHDataPath, "CacheDictionary.json");

            SharedLogDataPath = Path.Combine(SharedDataPath, "Log.txt");
            SharedCacheDictionaryPath = Path.Combine(SharedDataPath, "CacheDictionary.json");
            SharedGlobalPresetDataPath = Path.Combine(SharedDataPath, "GlobalPreset.json");
            SharedGlobalPresetTempDataPath = Path.Combine(SharedDataPath, "GlobalPresetTemp.json");


            if (!Directory.Exists(AllAppsDataPath))
            {
                Directory.CreateDirectory(AllAppsDataPath);
            }
            if (!Directory.Exists(SharedDataPath))
            {
                Directory.CreateDirectory(SharedDataPath);
            }
        }

        /// <summary>
        /// Returns the path of Log.txt inside a folder named after appName. Only the folder is
        /// created, not the log file.
        /// </summary>
        public static string GenerateAppLogFolder(string appName)
        {
            string appDataPath = Path.Combine(AllAppsDataPath, appName);
            if (!Directory.Exists(appDataPath))
            {
                Directory.CreateDirectory(appDataPath);
            }

            return Path.Combine(appDataPath, "Log.txt");
        }

        /// <summary>
        /// Recurses into subfolders before deleting matching files, and keeps the folders
        /// themselves. Extensions are compared lower-cased with their leading dot, so the set must
        /// hold entries such as ".log"; a file "A.LOG" then matches.
        /// </summary>
        public static void ClearDirectory(string directory, HashSet<string> extensionsToDeleteInLowerCase)
        {
            if (Directory.Exists(directory))
            {
                foreach (string directoryInDirectory in Directory.GetDirectories(directory))
                {
                    ClearDirectory(directoryInDirectory, extensionsToDeleteInLowerCase);
                }
                foreach (string fileName in Directory.GetFiles(directory))
                {
                    string extension = Path.GetExtension(fileName).ToLowerInvariant();
                    if (extensionsToDeleteInLowerCase.Contains(extension))
                    {
                        File.Delete(fileName);
                    }
                }
            }
        }

    }
}
