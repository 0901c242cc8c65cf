using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;

using BravoLio.Bridge;
using BravoLio.Bridge.Actions;

internal static class WavesUpdateHelperFunctions
{
    private const string STATE_DIRECTORY_PATH = @"C:\ProgramData\Example Audio Control Studio\State";
    private const string UNINSTALL_TIMESTAMP_FILENAME = "uninstall.timestamp";
    private const string BLACKLIST_TIMESTAMP_FILENAME = "blacklist.timestamp";
  
    public static void SetUninstallForUpdateComplete()
    {    
        WriteCurrentTimeToUninstallTimestampFile();
    }

    public static bool IsUninstallForUpdateComplete()
    {
        string filePath = Path.Combine(GetStateDirectoryPath(), UNINSTALL_TIMESTAMP_FILENAME);
        return File.Exists(filePath);
    }

    public static bool IsSystemRebootedForUpdateUninstall()
    {
        //    Check for the system boot time - if it is after our file write,
        //    then we need to uninstall any Waves if it is installed.
        DateTime uninstallTime;
        if (GetUninstallTimeFromTimestampFile(out uninstallTime))
        {
            DateTime bootTime;
            if (GetLastBootTime(out bootTime))
            {
                // Equal times count as no restart. Each reboot check returns false when the file
                // or the boot entry is missing.
                if (bootTime > uninstallTime)
                {
                    return true;
                }
                else 
                {
                    return false;
                }
            }
            else
            {
                Console.WriteLine("Error getting last system boot time!");
            }
        }
        else
        {
            Console.WriteLine("Error getting uninstall time from file!");
        }

        return false;
    }

    public static void SetUpdateCompleted()
    {
        string fileToDeletePath = Path.Combine(GetStateDirectoryPath(), UNINSTALL_TIMESTAMP_FILENAME);
        if (File.Exists(fileToDeletePath))
        {
            // After this deletion, IsUninstallForUpdateComplete returns false and the reboot check
            // can no longer find an uninstall time.
            File.Delete(fileToDeletePath);
        }
        else
        {
            Console.WriteLine("Logic error! '{0}' does not exist!", UNINSTALL_TIMESTAMP_FILENAME);
        }
    }

    public static bool IsDriverInstalled()
    {
        // Each status method runs its own query, so two calls may see different states if the
        // driver changes in between.
        uint infStatus = WavesInstallUtils.WavesAudioINFInstaller((int)WavesDriverInstallerMode.QueryInstallStatus, null);
        //  If either of the Driver Missing or Driver not properly installed
        //  bits were not set, then the driver was installed properly.
        if (((infStatus & WavesInstallUtils.WAII_STATUS_EXT_INF_NOT_INSTALLED) == 0) && ((infStatus & WavesInstallUtils.WAII_STATUS_APO_INF_NOT_INSTALLED) == 0))
        {
            return true;
        }
        return false;
    }

    public static bool IsAPOAssigned()
    {
        uint infStatus = WavesInstallUtils.WavesAudioINFInstaller((int)WavesDriverInstallerMode.QueryInstallStatus, null);
        //  If either APO not assigned / APO not installed bit was not set,
        //  then the system status has our driver assigned
        //  to the audio endpoints. If this is not set, an open connect/
        //  loopback connect will fail.
        if ((infStatus & WavesInstallUtils.WAII_STATUS_APOS_NOT_ASSIGNED) == 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsDriverServiceRunning()
    {
        uint infStatus = WavesInstallUtils.WavesAudioINFInstaller((int)WavesDriverInstallerMode.QueryInstallStatus, null);
        //  If neither WavesSvc is running / WavesSvc not running bits are
        //  on, then the driver is running correctly.
        if ((infStatus & WavesInstallUtils.WAII_STATUS_WAVESTBSVC_NOT_RUNNING) == 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsDriverLoopbackRunning()
    {
        uint infStatus = WavesInstallUtils.WavesAudioINFInstaller((int)WavesDriverInstallerMode.QueryInstallStatus, null);
        //  If the WavesSysFX not running bit is off, we are running correctly.
        if ((infStatus & WavesInstallUtils.WAII_STATUS_WAVESLOOPBACK_NOT_RUNNING) == 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsBlacklistRestartRequired()
    {
        uint infStatus = WavesInstallUtils.WavesAudioINFInstaller((int)WavesDriverInstallerMode.QueryBlacklistStatus, null);
        string filePath = Path.Combine(GetStateDirectoryPath(), BLACKLIST_TIMESTAMP_FILENAME);

        //  If the file exists AND the system has not been restarted
        //  to take action on the blacklist, we need a restart.
        if(File.Exists(filePath))
        {
            // This returns before the status is queried for action, so while the file exists and
            // no reboot has happened, the file is left in place untouched.
            if(IsSystemRebootedForBlacklist() == false)
            {
                //  Return true in this case.
                return true;
            }
        }
        
        //  REGARDLESS of the file or the reboot check, if we have a blacklist
        //  status
        if (infStatus == 0x00000004)
        {
            //  We need to set or write the timestamp of the blacklist
            WriteCurrentTimeToBlacklistTimestampFile();
            //  And return true here.
            return true;
        }
        else if(infStatus == 0x00000000)
        {
            if (File.Exists(filePath))
            {
                //  If the file currently exists, we need to remove it.
                File.Delete(filePath);
            }
            //  It does not exist, no blacklist restart required.
            return false;
        }

        //  Any other status, we do not want to ask for a Blacklist related
        //  system restart.
        return false;
    }

    public static void WriteCurrentTimeToUninstallTimestampFile()
    {
        //    Create the state folder if it doesn't exist.
        if (!Directory.Exists(GetStateDirectoryPath()))
        {
            Directory.CreateDirectory(GetStateDirectoryPath());
        }

        //  Write a timestamp file with the time we finished the uninstall.
        //  Format is to UTC so that we are not depending on a potentially
        //  wrongly set local computer time value.
        //  "r" format  = RFC 1123 standard
        string filePath = Path.Combine(GetStateDirectoryPath(), UNINSTALL_TIMESTAMP_FILENAME);
        // WriteAllText overwrites the file, so only the latest uninstall time is kept. Its
        // existence alone is what IsUninstallForUpdateComplete reports.
        File.WriteAllText(filePath, DateTime.Now.ToUniversalTime().ToString("r"), System.Text.Encoding.UTF8);
    }

    public static bool GetUninstallTimeFromTimestampFile(out DateTime dateTime)
    {
        string filePath = Path.Combine(GetStateDirectoryPath(), UNINSTALL_TIMESTAMP_FILENAME);
        if (File.Exists(filePath))
        {
            string text = File.ReadAllText(filePath);
            // The file holds RFC 1123 text ending in "GMT", so DateTime.Parse returns it converted
            // to local time. That makes it comparable with the event log's local TimeGenerated.
            // Text that is not a date makes Parse throw.
            dateTime = DateTime.Parse(text);
            return true;
        }
        // This value is only a placeholder for the out parameter. Callers must check the return
        // value before using it.
        dateTime = DateTime.Now;
        return false;
    }

    public static void WriteCurrentTimeToBlacklistTimestampFile()
    {
        //    Create the state folder if it doesn't exist.
        if (!Directory.Exists(GetStateDirectoryPath()))
        {
            Directory.CreateDirectory(GetStateDirectoryPath());
        }

        //  Write a timestamp file with the time we finished the blacklist.
        //  Format is to UTC so that we are not depending on a potentially
        //  wrongly set local computer time value.
        //  "r" format  = RFC 1123 standard
        string filePath = Path.Combine(GetStateDirectoryPath(), BLACKLIST_TIMESTAMP_FILENAME);
        File.WriteAllText(filePath, DateTime.Now.ToUniversalTime().ToString("r"), System.Text.Encoding.UTF8);
    }

    public static bool GetBlacklistTimeFromTimestampFile(out DateTime dateTime)
    {
        string filePath = Path.Combine(GetStateDirectoryPath(), BLACKLIST_TIMESTAMP_FILENAME);
        if (File.Exists(filePath))
        {
            string text = File.ReadAllText(filePath);
            dateTime = DateTime.Parse(text);
            return true;
        }
        dateTime = DateTime.Now;
        return false;
    }

    public static bool IsSystemRebootedForBlacklist()
    {
        //    Check for the system boot time - if it is after our file write,
        //    then the system has restarted since the blacklist was recorded.
        DateTime blacklistTime;
        if (GetBlacklistTimeFromTimestampFile(out blacklistTime))
        {
            DateTime bootTime;
            if (GetLastBootTime(out bootTime))
            {
                if (bootTime > blacklistTime)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                Console.WriteLine("Error getting last system boot time!");
            }
        }
        else
        {
            Console.WriteLine("Error getting blacklist time from file!");
        }

        return false;
    }

    public static bool GetLastBootTime(out DateTime dateTime)
    {
        EventLog entrylog;
        entrylog = new EventLog("System", System.Environment.MachineName);
        for (int i = entrylog.Entries.Count - 1; i >= 0; i--)
        {
            EventLogEntry entry = entrylog.Entries[i];

            // The newest matching entry marks the last boot, which is why the loop walks from the
            // end of the log backwards. If no entry matches, the caller gets false and a
            // placeholder time.
            if (entry.InstanceId == 2147489653)
            {
                dateTime = entry.TimeGenerated;
                return true;
            }
                   
        }
        entrylog.Close();
        dateTime = DateTime.Now;
        return false;
        
    }

    private static string GetStateDirectoryPath()
    {
        return WavesUpdateHelperFunctions.STATE_DIRECTORY_PATH;
    }

}
