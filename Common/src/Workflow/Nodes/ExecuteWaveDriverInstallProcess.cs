/*
 * The work runs on a thread-pool task, so OnStart returns at once. Progress goes to 0.33 when the
 * installer file is ready and to 0.66 once msiexec has started. The node finishes only after
 * msiexec exits and its exit code has been checked. Any exception along the way is reported as
 * errored with progress 0 and then logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Installs or uninstalls the Waves audio driver with msiexec, silently and elevated, as
    /// ExecuteInstallerProcess does. The installer (from the workflow's large file source) is kept
    /// in SharedDataPath, because uninstalling runs msiexec /x on that same file.
    /// </summary>
    public class ExecuteWaveDriverInstallProcess : ExecuteInstallerProcess
    {
        public enum ExecuteType { Install, Uninstall }

        /// <summary>
        /// The name is fixed, so each install overwrites the previous copy and an uninstall finds
        /// it.
        /// </summary>
        private const string INSTALLER_FILE_NAME = "WavesDriverInstaller.msi";

        protected ExecuteType Execute { get; set; }

        public ExecuteWaveDriverInstallProcess(byte[] installerBytes, ExecuteType type)
            : base(installerBytes, InstallerExecOption.Silent, InstallerType.Driver)
        {
            Execute = type;
        }

        protected override void OnStart()
        {
            Task.Run(() =>
            {
                string path = Path.Combine(FileLocations.SharedDataPath, INSTALLER_FILE_NAME);
                try
                {
                    if (Execute == ExecuteType.Install)
                    {
                        Directory.CreateDirectory(FileLocations.SharedDataPath);
                        File.WriteAllBytes(path, MsiBytes);
                    }
                    else if (!File.Exists(path))
                    {
                        // An uninstall needs the file that an earlier install left behind.
                        throw new FileNotFoundException("The Waves driver installer is not on this computer.", path);
                    }
                    OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 0.33f);
                    // A cancel here ends the task before msiexec runs, and no event is reported.
                    if (IsCancelled) return;

                    ProcessStartInfo startInfo = CreateMsiExecInfo();
                    if (startInfo == null)
                    {
                        throw new Exception("Could not find msiexec.exe in System32 folder.");
                    }
                    // /qn runs msiexec with no user interface; /I installs and /x uninstalls the
                    // package at the quoted path.
                    startInfo.Arguments = (Execute == ExecuteType.Install ? "/qn /I \"" : "/qn /x \"") + path + "\"";
                    if (Environment.OSVersion.Version.Major >= 6)
                    {
                        // Vista or higher
                        startInfo.Verb = "runas";
                        // The runas verb needs shell execution to raise the elevation prompt.
                        startInfo.UseShellExecute = true;
                    }

                    using (Process msiexec = Process.Start(startInfo))
                    {
                        OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 0.66f);
                        msiexec.WaitForExit();
                        // Stored before CheckMsiExitCode so the message carries the code whatever
                        // that check does.
                        ProgressMessage.ExitCode = msiexec.ExitCode;
                        CheckMsiExitCode(msiexec.ExitCode);
                    }
                    // A cancel during msiexec leaves the install's effects in place and reports
                    // nothing.
                    if (IsCancelled) return;
                    OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1f);
                }
                catch (Exception e)
                {
                    ProgressMessage.Exception = e;
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0);
                    Logger.LogException(e);
                }
            });
        }
    }
}
