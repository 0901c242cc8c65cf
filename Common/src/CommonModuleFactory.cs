/*
 * Finds and creates MEF exports of type T from assemblies under the application folder, and loads
 * only assemblies whose public key matches a trusted key. Each load call first records its
 * directory and key in a shared table. A static AssemblyResolve handler, registered once, uses
 * that table to load dependencies the runtime cannot find. It tries the directory's key, then the
 * entry assembly's key, then this assembly's key. Resolution results are cached by file name,
 * failures included. Errors are logged and give null or default(T) instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Common
{
    public static class CommonModuleFactory
    {
        /// <summary>
        /// Runs once before any member is used, so the resolve handler is in place before the first
        /// catalog loads assemblies that depend on others outside normal probing.
        /// </summary>
        static CommonModuleFactory()
        {
            // The public keys of the host executable and of the assembly holding this class are
            // the fallback trust keys the resolver tries.
            System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            System.Reflection.Assembly systemAssembly = System.Reflection.Assembly.GetAssembly(typeof (CommonModuleFactory));
            // GetEntryAssembly can return null when hosted by unmanaged code; the root key is then
            // left null.
            KEY_BYTES_ROOT = entryAssembly != null ? entryAssembly.GetName().GetPublicKey() : null;
            KEY_BYTES_SYS = systemAssembly.GetName().GetPublicKey();

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly assembly = null;
            string assemblyFileName = args.Name.Split(',')[0] + ".dll";

            // TryGetValue also finds cached nulls, so a name that failed once is not searched
            // again and resolves to null for the rest of the process.
            if (!string.IsNullOrEmpty(assemblyFileName) && !oResolvedAssemblies.TryGetValue(assemblyFileName, out assembly))
            {
                foreach (KeyValuePair<string, byte[]> pair in oModuleKeys)
                {
                    try
                    {
                        string assemblyPath = System.IO.Path.Combine(pair.Key, assemblyFileName);
                        if (File.Exists(assemblyPath))
                        {
                            // Trust order for each file is the key recorded for this directory,
                            // then the entry assembly's key, then this assembly's key. A file that
                            // matches none is skipped and the next directory is tried.
                            if (CanLoadAssembly(assemblyPath, pair.Value))
                            {
                                assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
                            }
                            else if (KEY_BYTES_ROOT != null && CanLoadAssembly(assemblyPath, KEY_BYTES_ROOT))
                            {
                                assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
                            }
                            else if (KEY_BYTES_SYS != null && CanLoadAssembly(assemblyPath, KEY_BYTES_SYS))
                            {
                                assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
                            }
                        }
                        if (assembly != null)
                            break;
                    }
                    catch (ReflectionTypeLoadException rtle)
                    {
                        // LoaderExceptions hold the failures of individual types, logged with
                        // 1-based numbering; the search then goes on with the next directory.
                        Logger.LogException(rtle, "Error resolving module assembly.");
                        if (rtle.LoaderExceptions != null)
                        {
                            for (int i = 1; i <= rtle.LoaderExceptions.Length; i++)
                            {
                                Logger.LogException(rtle.LoaderExceptions[i - 1], "Loader Exception " + i);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e, "Error resolving module assembly.");
                    }
                }
                // Added even when null. The TryGetValue above ensures the name is absent, so Add
                // cannot meet a duplicate key.
                oResolvedAssemblies.Add(assemblyFileName, assembly);
            }
            return assembly;
        }

        /// <summary>
        /// The first key registered for a directory wins and later ones are ignored. A null key is
        /// not stored, so the resolver then relies on the two fallback keys alone.
        /// </summary>
        static void AddModuleKey(string moduleDirectory, byte[] moduleKey)
        {
            if (oModuleKeys != null)
            {
                if (!oModuleKeys.ContainsKey(moduleDirectory) && moduleKey != null)
                {
                    oModuleKeys.Add(moduleDirectory, moduleKey);
                }
            }
        }

        public static T InitializeModule<T>(string assemblyFileName)
        {
            // Uses this assembly's own public key, so only modules signed with the same key are
            // accepted.
            return InitializeModule<T>(assemblyFileName, Assembly.GetExecutingAssembly().GetName().GetPublicKey());
        }

        /// <summary>
        /// Returns the first exported T, or default(T) when the file is missing, its key does not
        /// match, it exports no T, or loading or composition throws.
        /// </summary>
        public static T InitializeModule<T>(string assemblyFileName, byte[] trustedPublicKey)
        {
            string path = System.IO.Path.Combine(
                              AppDomain.CurrentDomain.BaseDirectory, assemblyFileName);

            T module = default(T);

            try
            {
                if (File.Exists(path))
                {
                    // Registered before composition so that dependencies sitting in the same
                    // folder can be resolved by the handler with the same key.
                    AddModuleKey(System.IO.Path.GetDirectoryName(path), trustedPublicKey);

                    AggregateCatalog aggregateCatalog = new AggregateCatalog();
                    // The key check reads assembly metadata only, so a file with the wrong key is
                    // rejected before it is loaded.
                    if (CanLoadAssembly(path, trustedPublicKey))
                    {
                        aggregateCatalog.Catalogs.Add(
                            new AssemblyCatalog(path));

                        var container = new CompositionContainer(aggregateCatalog);

                        module = container.GetExportedValues<T>().FirstOrDefault();
                    }

                }
            }
            catch (ReflectionTypeLoadException rtle)
            {
                Logger.LogException(rtle, "Error resolving module assembly.");
                if (rtle.LoaderExceptions != null)
                {
                    for (int i = 1; i <= rtle.LoaderExceptions.Length; i++)
                    {
                        Logger.LogException(rtle.LoaderExceptions[i - 1], "Loader Exception " + i);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, null);
            }
            
            return module;
        }

        public static IEnumerable<T> InitializeModules<T>(string assemblySubFolderName)
        {
            return InitializeModules<T>(assemblySubFolderName, Assembly.GetExecutingAssembly().GetName().GetPublicKey());
        }


        /// <summary>
        /// Builds one catalog from every matching top-level .dll in the subfolder and returns all
        /// exports of T. The result is null when the folder is missing or composition throws, and
        /// empty when no assembly matches.
        /// </summary>
        public static IEnumerable<T> InitializeModules<T>(string assemblySubFolderName, byte[] trustedPublicKey)
        {
            string folderPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblySubFolderName);

            IEnumerable<T> modules = null;

            try
            {
                if (Directory.Exists(folderPath))
                {
                    AddModuleKey(folderPath, trustedPublicKey);

                    AggregateCatalog aggregateCatalog = new AggregateCatalog();


                    foreach (string module in Directory.GetFiles(folderPath, "*.dll", SearchOption.TopDirectoryOnly))
                    {
                        try
                        {
                            // GetAssemblyName throws BadImageFormatException for native DLLs;
                            // catching it here skips only that file instead of dropping the whole
                            // folder.
                            if (CanLoadAssembly(module, trustedPublicKey))
                            {
                                aggregateCatalog.Catalogs.Add(
                                    new AssemblyCatalog(module));
                            }
                        }
                        catch (BadImageFormatException bife)
                        {
                            Logger.LogException(bife, "Skipping file that is not a .NET assembly.");
                        }
                    }

                    var container = new CompositionContainer(aggregateCatalog);

                    // A ReflectionTypeLoadException while creating parts aborts the whole result
                    // and leaves modules null.
                    modules = container.GetExportedValues<T>();
                }
             }
            catch (ReflectionTypeLoadException rtle)
            {
                Logger.LogException(rtle, "Error resolving module assembly.");
                if (rtle.LoaderExceptions != null)
                {
                    for (int i = 1; i <= rtle.LoaderExceptions.Length; i++)
                    {
                        Logger.LogException(rtle.LoaderExceptions[i - 1], "Loader Exception " + i);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, null);
            }

            return modules;
        }

        /// <summary>
        /// Compares the file's public key byte for byte with the trusted key, and rejects an
        /// assembly with no public key or an empty one. A module signed with another key pair
        /// returns false even when its name matches.
        /// </summary>
        static private bool CanLoadAssembly(string fileName, byte[] trustedPublicKey)
        {
            AssemblyName an = AssemblyName.GetAssemblyName(fileName);
            if (an != null)
            {
                byte[] publicKey = an.GetPublicKey();
                if(publicKey != null && publicKey.Length > 0)
                {
                    return (an.GetPublicKey().SequenceEqual(trustedPublicKey));
                }
            }
            return false;
        }


        /// <summary>
        /// Maps each module directory to the key registered for it; written by AddModuleKey and
        /// read by the resolver.
        /// </summary>
        private static Dictionary<string, byte[]> oModuleKeys = new Dictionary<string, byte[]>();
        /// <summary>
        /// Maps a file name to its resolved assembly, or to null for a name that could not be
        /// resolved.
        /// </summary>
        private static Dictionary<string, System.Reflection.Assembly> oResolvedAssemblies = new Dictionary<string, System.Reflection.Assembly>();
        private static byte[] KEY_BYTES_ROOT = null;
        private static byte[] KEY_BYTES_SYS = null;
    }
}
