/*
 * These tests check how a fresh DLCManagerViewModel lists projects, branches and text files, how
 * it spreads files over languages, how a text file is added, and which colour each log level gets.
 * Each test changes SelectedProject and SelectedBranch and then reads back the lists the view
 * model rebuilds from the shared tools tree. Some text files are named so that a language prefix
 * shows which file goes to which language.
 */
using System.IO;
using System.Linq;
using System.Windows.Media;
using DLCTextBuilder.Helpers;
using DLCTextBuilder.ViewModel;
using Xunit;

namespace DLCTextBuilder.Tests
{
    [Collection("Globals")]
    public class ViewModelTests
    {
        private static string PathOf(string path)
        {
            return Path.Combine(ToolsTree.Root, path);
        }

        [Fact]
        public void StartListsProjectsAndTheirMappedBranches()
        {
            DLCManagerViewModel manager = new DLCManagerViewModel();

            // Main comes from the config's <project> element and Pack from its single <dlc>.
            Assert.Equal(new[] { "Main", "Pack" }, manager.DLCEntries.Select(p => p.FriendlyName));
            // The main project's dev branch maps to a folder without "patch".
            Assert.Equal(new[] { "dev_ng" }, manager.Branches.Select(b => b.Name));
            // After loading, the first listed branch is selected.
            Assert.Same(manager.Branches[0], manager.SelectedBranch);
            Assert.Contains(manager.TextEntries, t => t.FullName == PathOf("GameText/patch_ng/american.txt"));

            manager.SelectedProject = manager.DLCEntries[1];

            // Pack also has a release branch, which is absent from BranchToTextFolderMapping and
            // so is not listed.
            Assert.Equal(new[] { "dev_ng", "dev_gen9" }, manager.Branches.Select(b => b.Name));
            Assert.Same(manager.Branches[0], manager.SelectedBranch);
            // Pack/patch_ng holds only american.txt; the patch_gen9 file belongs to the other
            // branch.
            Assert.Equal(new[] { PathOf("Pack/patch_ng/american.txt") }, manager.TextEntries.Select(t => t.FullName));
        }

        [Fact]
        public void BranchScanGivesEachFileToOneLanguage()
        {
            DLCManagerViewModel manager = new DLCManagerViewModel();
            DLCViewModel main = manager.SelectedProject;

            // french/french.txt is in the list, so the scan takes in subfolders.
            Assert.Equal(new[]
            {
                PathOf("GameText/patch_ng/american_debug.txt"),
                PathOf("GameText/patch_ng/american.txt"),
                PathOf("GameText/patch_ng/chinesesimp_x.txt"),
                PathOf("GameText/patch_ng/french/french.txt"),
                PathOf("GameText/patch_ng/italian.txt")
            }, manager.TextEntries.Select(t => t.FullName));
            // chinesesimp_x.txt goes to chinesesimp and not to chinese, although its name also
            // begins with "chinese".
            Assert.Equal(new[] { PathOf("GameText/patch_ng/chinesesimp_x.txt") }, main.LanguageFilesToBuild["chinesesimp"]);
            Assert.Empty(main.LanguageFilesToBuild["chinese"]);
            // A language with no files still has a key, holding an empty list.
            Assert.Empty(main.LanguageFilesToBuild["korean"]);

            manager.SelectedProject = manager.DLCEntries[1];
            // Branches[1] is dev_gen9, whose text folder is patch_gen9.
            manager.SelectedBranch = manager.Branches[1];

            Assert.Contains(manager.TextEntries, t => t.FullName == PathOf("Pack/patch_gen9/american_gen9.txt"));
            // Changing the branch replaces the entries rather than adding to them.
            Assert.DoesNotContain(manager.TextEntries, t => t.FullName == PathOf("Pack/patch_ng/american.txt"));
        }

        [Fact]
        public void AddedTextFileIsListedAndBuiltWithItsLanguage()
        {
            DLCManagerViewModel manager = new DLCManagerViewModel();
            manager.SelectedProject = manager.DLCEntries[1];
            manager.SelectedBranch = manager.Branches[1];
            string outside = ToolsTree.Write("Outside/german_added.txt", "[HELLO]\nHallo\n");
            // This is where the added file is expected: a copy inside the branch's text folder.
            string added = PathOf("Pack/patch_gen9/german_added.txt");

            // The file is expected to be placed under german because its name starts with
            // "german".
            manager.SelectedProject.AddTextFile(outside, manager.SelectedBranch);

            Assert.Contains(manager.TextEntries, t => t.FullName == added);
            Assert.Contains(added, manager.SelectedProject.LanguageFilesToBuild["german"]);

            // Adding the file that is already in the folder must not list it twice.
            manager.SelectedProject.AddTextFile(added, manager.SelectedBranch);

            Assert.Single(manager.TextEntries, t => t.FullName == added);
        }

        [Fact]
        public void LogEntriesTakeTheColourOfTheirLevel()
        {
            DLCGlobals.Instance.Log_Info("an info line");
            DLCGlobals.Instance.Log_Error("an error line");

            // Last is used because LogEntries is shared across tests and may already hold an
            // earlier line with the same text.
            LogEntry info = DLCGlobals.Instance.LogEntries.Last(e => e.LogLine == "an info line");
            LogEntry error = DLCGlobals.Instance.LogEntries.Last(e => e.LogLine == "an error line");
            Assert.Equal(LogLevel.Info, info.Severity);
            Assert.Same(Brushes.DimGray, info.Colour);
            Assert.Equal(LogLevel.Error, error.Severity);
            Assert.Same(Brushes.Red, error.Colour);
        }
    }
}
