using System;
using System.Collections.Generic;
using System.IO;
using DLCTextBuilder.Helpers;
using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Logging;
using LORVIVIO.Platform;
using LORVIVIO.SourceControl.Perforce;

namespace DLCTextBuilder
{
    /// <summary>
    /// The program's globals: the tools config, the branch to text folder mapping, the build's
    /// settings and flags, and the log that the window lists.
    /// </summary>
    public class DLCGlobals
    {
        #region Static Fields
        public static readonly DLCGlobals Instance = new DLCGlobals();

        /// <summary>
        /// Key: branch name, compared case-insensitively
        /// Value: text folder under the branch's Text
        /// </summary>
        public static readonly Dictionary<string, string> BranchToTextFolderMapping = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase)
        {
            { nameof(Branches.dev), "dev" },
            { nameof(Branches.dev_temp), "dev_temp" },
            { nameof(Branches.dev_ng), "patch_ng" },
            { nameof(Branches.dev_ng_live), "patch_ng_live" },
            { nameof(Branches.dev_gen9), "patch_gen9" },
            { nameof(Branches.dev_gen9_disc), "dev_gen9_disc" },
            { nameof(Branches.japanese_ng), "patch_japanese_ng" }
        };

        /// <summary>
        /// Cleared by a build that fails.
        /// </summary>
        public static bool BUILD_SUCCESS = true;
        public static readonly string GXT_LOG_DIR = Path.Combine(Path.GetTempPath(), "DLCTextBuilder") + Path.DirectorySeparatorChar;
        public static readonly string GXT_LOGFILE = "_gxtmaker_";
        #endregion

        public IConfig TOOLS_CONFIG { get; }
        public CLogEntries LogEntries { get; } = new CLogEntries();

        private DLCGlobals()
        {
            TOOLS_CONFIG = ConfigFactory.CreateConfig();
        }

        public static string GetPlatformString(Platform platform)
        {
            return platform == Platform.Win64 ? "x64" : platform.ToString().ToLowerInvariant();
        }

        public static string GetPlatformKeyString(Platform platform)
        {
            return platform == Platform.Win64 ? "pc" : GetPlatformString(platform);
        }

        /// <summary>
        /// The text compiler, under the Text folder of the main project's branch of that name.
        /// </summary>
        public static string GetGxtMaker(string branchName)
        {
            return Path.Combine(Instance.TOOLS_CONFIG.Project.Branches[branchName].Text, "scripts", "gxtmaker2.exe");
        }

        public void Log_Info(string message)
        {
            Log.Message(message);
            AddLogEntry(message, LogLevel.Info);
        }

        public void Log_Error(string message)
        {
            Log.Error(message);
            AddLogEntry(message, LogLevel.Error);
        }

        /// <summary>
        /// Opens the file for edit in Perforce.
        /// </summary>
        public void CheckoutFile(string path)
        {
            P4.Edit(path);
            AddLogEntry("[P4] Checked out " + path, LogLevel.P4Log);
        }

        /// <summary>
        /// Builds add from their own thread; the window synchronizes its list on the same lock.
        /// </summary>
        private void AddLogEntry(string message, LogLevel level)
        {
            lock (LogEntries)
            {
                LogEntries.Add(new LogEntry(message, level));
            }
        }
    }
}
