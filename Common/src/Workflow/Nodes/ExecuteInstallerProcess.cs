/*
 * Writes an installer package held in memory to a uniquely named .msi file and runs it through
 * msiexec.exe on a background task, reporting progress through the workflow node events. OnStart
 * saves the bytes, then passes the file path to one of two runners chosen by ExecOption: an
 * interactive install that may end the host process, or a quiet install that waits for msiexec and
 * checks its exit code. Progress is reported at 0.33 after writing, at 0.66 once a quiet install
 * has started, and at 1 at the end. An exception thrown along the way becomes an Errored event.
 * OnCopyContext can replace MsiBytes from the workflow context.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Workflow.Nodes
{
    public class ExecuteInstallerProcess :WorkflowNode
    {
        #region Constructor
        /// <summary>
        /// Defaults to the interactive ExitOnStart mode with InstallerType.Application, which ends
        /// this process once msiexec has started.
        /// </summary>
        public ExecuteInstallerProcess(byte[] msiBytes, InstallerExecOption option = InstallerExecOption.ExitOnStart, InstallerType type = InstallerType.Application) 
        {
            ExecOption = option;
            MsiBytes = msiBytes;
            ProgressMessage = new WorkflowMessage();
            fullPathName = string.Empty;
            processName = string.Empty;
            Type = type;
        }
        #endregion

        #region Properties
        protected byte[] MsiBytes { get; set; }
        protected WorkflowMessage ProgressMessage { get; set; }
        protected InstallerExecOption ExecOption { get; set; }
        protected InstallerType Type { get; set; }
        protected string fullPathName;
        protected string processName;
        #endregion

        #region Methods    
        protected override void OnStart()
        {
            // The whole install runs on a thread-pool task, so OnStart returns at once and all
            // outcomes arrive only as node change events.
            Task.Run(() =>
            {
                // A new GUID on each run gives each install its own file name: the 36-character
                // GUID text followed by ".msi".
                string msiPath = Guid.NewGuid().ToString() + ".msi";  
                string path = Path.Combine(FileLocations.SharedDataPath, msiPath);
                if (!IsCancelled)
                {
                    try
                    {
                        // File.WriteAllBytes replaces any existing content, so both branches leave
                        // exactly MsiBytes on disk; the else branch first makes sure the shared
                        // data folder exists.
                        if (File.Exists(path))
                        {
                            //clear out old installer                        
                            File.WriteAllBytes(path, MsiBytes);
                        }
                        else
                        {
                            Directory.CreateDirectory(Path.Combine(FileLocations.SharedDataPath));
                            File.WriteAllBytes(path, MsiBytes);
                        }
                    
                        OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 0.33f);


                        // A cancellation seen here or at the later check returns without raising
                        // Finished.
                        if (IsCancelled) return;

                        // Only ExitOnStart takes the interactive path; Silent and any other value
                        // fall through to the quiet install.
                        switch (ExecOption)
                        {
                            case InstallerExecOption.ExitOnStart:
                                RunExitOnStartMsi(path);
                                break;

                            default:
                                RunSilentMSI(path);
                                break;
                        }

                        if (IsCancelled) return;
                        OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1f);  
                    }
                    catch (Exception e)
                    {
                        // Any failure lands here, including a bad exit code thrown by
                        // CheckMsiExitCode, such as 1603. The file is removed if possible, and a
                        // failure to delete is only logged, so the Errored event below is still
                        // raised.
                        try
                        {
                            if (File.Exists(path))
                            {
                                File.Delete(path);
                            }
                        }
                        catch (Exception subexception)
                        {
                            Logger.LogException(subexception);
                        }

                        // The exception reaches listeners on the shared ProgressMessage, with
                        // progress reset to 0.
                        ProgressMessage.Exception = e;
                        OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0);
                        Logger.LogException(e);
                    }                 
                }
            });           
        }

        /// <summary>
        /// Throws unless msiexec's exit code means done: 0, or 3010 and 1641 (a restart is needed
        /// or started).
        /// </summary>
        protected static void CheckMsiExitCode(int exitCode)
        {
            if (exitCode != 0 && exitCode != 3010 && exitCode != 1641)
            {
                throw new Exception("msiexec.exe exited with code " + exitCode + ".");
            }
        }

        protected ProcessStartInfo CreateMsiExecInfo()
        {
            //MSI execution
            string builtinFolder = Environment.ExpandEnvironmentVariables(@"%windir%\System32");
            string builtinPath = Path.Combine(builtinFolder, "msiexec.exe");
            // Returns null rather than throwing when msiexec.exe is missing, so each caller checks
            // for null and reports Errored itself.
            if (!File.Exists(builtinPath))
            {
                return null;
            }

            return new ProcessStartInfo(builtinPath);
        }

        protected void RunExitOnStartMsi(string msi)
        {
            ProcessStartInfo frameworkStartInfo = CreateMsiExecInfo();
            fullPathName = msi;
            if (frameworkStartInfo == null)
            {
                ProgressMessage.Exception = new Exception("Could not find msiexec.exe in System32 folder.");
                OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0);
            }
            else
            {
                // /I without a quiet switch runs msiexec with its normal user interface.
                // Path.Combine returns msi unchanged when it is a rooted path; a relative name is
                // resolved against the folder of the running assembly.
                frameworkStartInfo.Arguments = "/I \"" + Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), msi) + "\"";

                Process frameworkProcess = new Process();
                frameworkProcess.StartInfo = frameworkStartInfo;
                // Waits one second before the cancellation check and the launch.
                Thread.Sleep(1000);
                if (IsCancelled) return;
                if (File.Exists(fullPathName))
                {
                    // For an Application installer, Environment.Exit(0) ends this process straight
                    // after launch, so the wait and progress report below run only for a Driver.
                    frameworkProcess.Start();
                    switch (Type)
                    {
                        case InstallerType.Application:
                            Environment.Exit(0);
                            break;
                        case InstallerType.Driver:{}
                            break;
                    }
                }
                else
                {
                    // When the file is gone, it is rewritten from MsiBytes and launched the same
                    // way; any failure here is logged and not rethrown.
                    try
                    {
                        Directory.CreateDirectory(Path.Combine(FileLocations.SharedDataPath));
                        File.WriteAllBytes(fullPathName, MsiBytes);
                        OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1);
                        Thread.Sleep(1000);
                        frameworkProcess.Start();
                        switch (Type)
                        {
                            case InstallerType.Application:
                                Environment.Exit(0);
                                break;
                            case InstallerType.Driver:{}
                            break;
                        }
                    }
                    catch (Exception subException)
                    {
                        Logger.LogException(subException);
                    }                    
                }
                // Blocks this background task until the installer exits; this mode does not check
                // the exit code.
                frameworkProcess.WaitForExit();
                OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1);
            }
        }

        protected void RunSilentMSI(string msi)
        {
            ProcessStartInfo frameworkStartInfo = CreateMsiExecInfo();

            if (frameworkStartInfo == null)
            {
                ProgressMessage.Exception = new Exception("Could not find msiexec.exe in System32 folder.");
                OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0);
            }
            else
            {
                // /qn runs the install with no user interface.
                frameworkStartInfo.Arguments = "/qn /I \"" + Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), msi) + "\"";

                // On Windows major version 6 and later, the runas verb with UseShellExecute asks
                // for elevation, which can show a consent prompt.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    // Vista or higher
                    frameworkStartInfo.Verb = "runas";
                    frameworkStartInfo.UseShellExecute = true;
                }

                Process frameworkProcess = new Process();
                frameworkProcess.StartInfo = frameworkStartInfo;
                frameworkProcess.Start();

                OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 0.66f);                

                // If cancelled after launch, the file is deleted without waiting, so the install
                // may still be running.
                if (IsCancelled)
                {
                    File.Delete(msi);
                }
                else
                {
                    frameworkProcess.WaitForExit();
                    File.Delete(msi);                    
                    if (IsCancelled)
                    {
                        File.Delete(msi);
                    }
                    else
                    {
                        // Throws for any code other than 0, 3010 or 1641; OnStart catches the
                        // exception and raises Errored.
                        CheckMsiExitCode(frameworkProcess.ExitCode);
                        OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1f);
                    }
                }
            }            
        }

        /// <summary>
        /// Cancellation is observed only through the IsCancelled checks in the other methods.
        /// </summary>
        protected override void OnCancel()
        {

        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            // Bytes from the context replace the constructor bytes only when a large file source
            // is present; otherwise the original package is kept.
            if (context.LargeFileSource != null)
            {
                MsiBytes = context.LargeFileSource.FileBytes;
            }
        }
        #endregion
        
        /// <summary>
        /// Silent selects RunSilentMSI; ExitOnStart selects RunExitOnStartMsi.
        /// </summary>
        public enum InstallerExecOption { Silent=0, ExitOnStart=1}
        /// <summary>
        /// Application makes the interactive path exit this process after launch; Driver keeps it
        /// running and waits for msiexec.
        /// </summary>
        public enum InstallerType {Driver=0, Application=1 }
    }
}
