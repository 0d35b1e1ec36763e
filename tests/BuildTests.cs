/*
 * These tests build against the temporary tools tree that ToolsTree writes, then check the
 * archives written, the success flag, the log, and the folders the shell is asked to open. Start
 * runs on the test's own thread, so each test can read its results as soon as Build returns. Some
 * tests replace the error stream or PATH to watch what a build shows or opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DLCTextBuilder.Helpers;
using DLCTextBuilder.ViewModel;
using Xunit;

namespace DLCTextBuilder.Tests
{
    /// <summary>
    /// Builds through a BuildTask made as the window makes it, after setting BUILD_SUCCESS as it does.
    /// </summary>
    [Collection("Globals")]
    public class BuildTests
    {
        /// <summary>
        /// releaseBuild fills the slot where the window passes ExcludeDebug, and build-as-patch is
        /// always false here.
        /// </summary>
        private static List<string> Build(DLCManagerViewModel manager, bool releaseBuild, bool openExplorer, params string[] languages)
        {
            DLCGlobals.BUILD_SUCCESS = true;
            return new BuildTask(manager.SelectedProject, manager.SelectedBranch, languages.ToList(), releaseBuild, false, openExplorer).Start();
        }

        private static string LangFolder(string platformFolder)
        {
            // For example, LangFolder("Main/x64/patch") gives Root/Build/Main/x64/patch/data/lang.
            return Path.Combine(ToolsTree.Root, "Build", platformFolder, "data", "lang");
        }

        [Fact]
        public void ReleaseBuildWritesEachLanguagePerPlatformWithoutDebugFiles()
        {
            // Making an existing archive read-only lets the last assertion show that the build
            // opened it for edit (the P4 stub clears ReadOnly) before overwriting it.
            string readOnlyArchive = ToolsTree.Write("Build/Main/x64/patch/data/lang/american_rel.rpf", "old");
            File.SetAttributes(readOnlyArchive, FileAttributes.ReadOnly);

            List<string> errors = Build(new DLCManagerViewModel(), true, false, "american", "french");

            Assert.Empty(errors);
            Assert.True(DLCGlobals.BUILD_SUCCESS);
            // Each pair holds the folder name and the key name. Win64 maps to "x64" and "pc", so
            // its header reads "platform x64 key pc"; PS4 maps to "ps4" for both.
            foreach (string[] platform in new[] { new[] { "x64", "pc" }, new[] { "ps4", "ps4" } })
            {
                string folder = LangFolder("Main/" + platform[0] + "/patch");
                string header = "platform " + platform[0] + " key " + platform[1] + "\n";
                // The expected text holds only HELLO, so american_debug.txt was left out of the
                // release archive.
                Assert.Equal(header + "HELLO=Hello\n", File.ReadAllText(Path.Combine(folder, "american_rel.rpf")));
                Assert.Equal(header + "HELLO=Bonjour\n", File.ReadAllText(Path.Combine(folder, "french_rel.rpf")));
            }
            Assert.False(File.GetAttributes(readOnlyArchive).HasFlag(FileAttributes.ReadOnly));
        }

        [Fact]
        public void DlcBuildWritesDlcArchivesAndSkipsLanguagesWithoutFiles()
        {
            DLCManagerViewModel manager = new DLCManagerViewModel();
            // DLCEntries[1] is the Pack project. Its dev_ng text folder holds only american.txt,
            // so german has no files and gets no archive.
            manager.SelectedProject = manager.DLCEntries[1];

            Assert.Empty(Build(manager, true, false, "american", "german"));

            foreach (string platform in new[] { "x64", "ps4" })
            {
                Assert.True(File.Exists(Path.Combine(LangFolder("Pack/" + platform), "americanDLC.rpf")));
                Assert.False(File.Exists(Path.Combine(LangFolder("Pack/" + platform), "germanDLC.rpf")));
            }
        }

        [Fact]
        public void FailedCompileReturnsItsLogAndLogsAnError()
        {
            // italian.txt starts with "Ciao" before any [label], which the compiler rejects. The
            // test expects two entries, the first being a path to a log that holds that message.
            List<string> errors = Build(new DLCManagerViewModel(), false, false, "italian");

            Assert.Equal(2, errors.Count);
            Assert.Contains("italian.txt(1): text before any label", File.ReadAllText(errors[0]));
            Assert.False(DLCGlobals.BUILD_SUCCESS);
            Assert.Contains(DLCGlobals.Instance.LogEntries, e => e.Severity == LogLevel.Error && e.LogLine == "[GXTMAKER] Build errors, check log");
            Assert.False(File.Exists(Path.Combine(LangFolder("Main/x64/patch"), "italian.rpf")));
        }

        [Fact]
        public void MissingTextCompilerShowsWhereItBelongs()
        {
            // The main project has no dev_gen9 branch, so there is no compiler for it.
            DLCManagerViewModel manager = new DLCManagerViewModel();
            manager.SelectedProject = manager.DLCEntries[1];
            manager.SelectedBranch = manager.Branches[1];
            // The MessageBox stub writes to standard error, so capturing it shows what the window
            // would display. It is restored in finally so later tests print normally.
            TextWriter stderr = Console.Error;
            StringWriter shown = new StringWriter();
            Console.SetError(shown);
            try
            {
                Build(manager, false, false, "american");
            }
            finally
            {
                Console.SetError(stderr);
            }

            // The path uses forward slashes, as on Linux.
            Assert.Contains("scripts/gxtmaker2.exe", shown.ToString());
        }

        [Fact]
        public void OpenExplorerOpensEachOutputFolderOnce()
        {
            // The shell's opener on Linux is xdg-open: this one records what it is asked to open.
            string opened = Path.Combine(ToolsTree.Root, "opened.txt");
            // The script appends its first argument, the folder it is asked to open, to
            // opened.txt.
            string opener = ToolsTree.Write("Opener/xdg-open", "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
            File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            // Putting the script's folder first on PATH makes it the xdg-open that gets found.
            Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(opener) + ":" + Environment.GetEnvironmentVariable("PATH"));

            Build(new DLCManagerViewModel(), false, true, "american", "french");

            // Listed in ordinal order, because "ps4" sorts before "x64".
            string[] expected = { LangFolder("Main/ps4/patch"), LangFolder("Main/x64/patch") };
            // The openers run on their own: wait for two, then a little more for any repeat.
            for (int i = 0; i < 50 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 2); i++)
                Thread.Sleep(100);
            // The loop above waits at most 50 × 100 ms = 5 s.
            Thread.Sleep(200);
            Assert.Equal(expected, File.ReadAllLines(opened).OrderBy(p => p, StringComparer.Ordinal));
            // This build is not a release build, so the debug label goes into the plain
            // american.rpf, which has no _rel suffix.
            Assert.Contains("DEBUG_ONLY", File.ReadAllText(Path.Combine(expected[1], "american.rpf")));
        }
    }
}
