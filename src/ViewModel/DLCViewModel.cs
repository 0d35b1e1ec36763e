/*
 * Holds one project's text-build state: its text files grouped by language, and the build step
 * that feeds them to gxtmaker. CheckTextDir scans the branch's text folder for each language name
 * in DLCManagerViewModel.Instance.Languages. It fills LanguageFilesToBuild and a sorted
 * TextEntries list. Build reads LanguageFilesToBuild, so a scan must come first. Build runs the
 * tool once per language and platform target and returns the log paths of failed runs. AddTextFile
 * copies a file into the scanned folder and then rescans it.
 */
using LORVIVIO.Base.Editor;
/*
    Represents a single DLC project.
*/
using LORVIVIO.Base.Configuration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DLCTextBuilder.Helpers;
using LORVIVIO.Base.Extensions;
using System.Windows;
using LORVIVIO.Platform;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using LORVIVIO.Base.Logging;
using LORVIVIO.SourceControl.Perforce;

namespace DLCTextBuilder.ViewModel
{
    public class DLCViewModel : ViewModelBase, System.ICloneable
    {
        #region Fields
        private IProject m_project;
        private ObservableCollection<IBranch> m_branches;
        private Dictionary<string, ObservableCollection<string> > m_languageFilesToBuild = new Dictionary<string, ObservableCollection<string> >(StringComparer.CurrentCultureIgnoreCase);
        private ObservableCollection<TextFile> m_textEntries = new ObservableCollection<TextFile>();
        private ObservableCollection<string> m_resultLogs = new ObservableCollection<string>();
        #endregion

        #region Constructor(s)
        public DLCViewModel(IProject project)
        {
            m_project = project;
        }

        #endregion

        #region Properties
        public IProject Project
        {
            get { return m_project; }
            set { m_project = value; }
        }

        public ObservableCollection<IBranch> Branches
        {
            get { return m_branches; }
            set { SetPropertyValue(ref m_branches, value); }
        }

        public string TextRoot(IBranch branch)
        {
            return branch.Text;
        }

        public String FriendlyName
        { 
            get { return Project.FriendlyName; }
        }
        #endregion
        #region Methods
        public object Clone()
        {
            // Every call throws, so instances cannot be copied through ICloneable.
            throw new System.NotSupportedException();
        }


        /// <summary>
        /// Copies the file into the branch's text folder, unless it is already there, and rescans
        /// so it is listed and built with its language.
        /// </summary>
        public void AddTextFile( String newTextFile, IBranch currentBranch )
        {
            string target = Path.Combine(TextFolder(currentBranch), Path.GetFileName(newTextFile));
            // Skips the copy when the source already resolves to the target path, because
            // File.Copy onto itself throws. An existing file with the same name is overwritten.
            if (Path.GetFullPath(newTextFile) != target)
                File.Copy(newTextFile, target, true);
            CheckTextDir(currentBranch);
        }

        /// <summary>
        /// The folder that CheckTextDir scans first for every language: the branch text root, plus
        /// the mapped subfolder unless the root path contains "gta5_dlc".
        /// </summary>
        private static string TextFolder(IBranch branch)
        {
            // For example, a text root containing "gta5_dlc" is returned unchanged, because
            // combining with "" adds nothing. Any other root gets the folder mapped from the
            // branch name appended.
            return Path.Combine(branch.Text, branch.Text.Contains("gta5_dlc") ? "" : DLCGlobals.BranchToTextFolderMapping[branch.Name]);
        }
        #endregion

        #region Other Properties

        public bool HasLogs
        {
            get
            {
                // Derived from Logs, so the Logs setter also raises HasLogs.
                return Logs.Count > 0;
            }
        }
        public ObservableCollection<string> Logs
        {
            get { return m_resultLogs; }
            set
            {
                SetPropertyValue(ref m_resultLogs, value);
                OnPropertyChanged("HasLogs");
            }
        }
        public ObservableCollection<TextFile> TextEntries
        {
            get { return m_textEntries; }
            set { SetPropertyValue(ref m_textEntries, value); }
        }

        /// <summary>
        /// Key: Language
        /// Value: Paths to resource files
        /// </summary>
        public Dictionary<string, ObservableCollection<string>> LanguageFilesToBuild
        {
            get { return m_languageFilesToBuild; }
            set { SetPropertyValue(ref m_languageFilesToBuild, value); }
        }

        public bool HasTextFiles { get; set; }

        #endregion

        /// <summary>
        /// Populates the TextEntries list with the needed data based on the currently selected branch
        /// </summary>
        /// <param name="currentBranch"></param>
        public void CheckTextDir( IBranch currentBranch )
        {
            // Cleared first so a branch change leaves no entries from the previous branch.
            TextEntries.Clear();
            // Every language gets the same search folder.
            Dictionary<string/*language*/, string/*text folder*/> languages = DLCManagerViewModel.Instance.Languages.Select(a => new KeyValuePair<string, string>(
                a,
                TextFolder(currentBranch))).ToDictionary(a => a.Key, a => a.Value);
            // Records each path already claimed, so a file belongs to only one language.
            var addedFiles = new HashSet<string>();
            
            // Longest names go first. For example, "chinesesimp" is scanned before "chinese". The
            // pattern "chinese*.txt" would also match "chinesesimp_x.txt", but that file is
            // already in addedFiles, so it stays with chinesesimp.
            languages.Keys.OrderByDescending( a => a.Length ).ForEach( l =>
            {
                // Add a mapping of this language to a list of its potential files
                var files = new List<string>();
                Action<string> fileFinder = path =>
                {
                    try
                    {
                        // For language "french" the pattern is "french*.txt". Paths another
                        // language already took are filtered out before they are recorded.
                        var curFiles = Directory.EnumerateFiles(path, l + "*.txt").Where(a => !addedFiles.Contains(a)).ToList();
                        addedFiles.AddRange(curFiles);
                        files.AddRange(curFiles);
                    }
                    catch (Exception)
                    {
                        // ignore exceptions as not all languages are avaliable
                    }
                };

                // Scans the text folder first and then its language subfolder, for example
                // "...\french". Files from the root therefore come first in the list.
                fileFinder(languages[l] ?? "");
                fileFinder(Path.Combine(languages[l] ?? "", l));
                // Replaces the entry on every scan. A language with no matches gets an empty list,
                // which Build then skips.
                m_languageFilesToBuild[l] = new ObservableCollection<string>(files);
            });
            // Flattens all languages into one list sorted by full path for display.
            m_languageFilesToBuild.Values
                .SelectMany(a => a.ToList())
                .OrderBy(a => a)
                .Select(a => new TextFile(a))
                .ForEach(TextEntries.Add);
        }

        /// <summary>
        /// Main build method for the DLC Project, based on a selected branch and selected languages
        /// </summary>
        /// <param name="selectedBranch"> The branch to build your project for </param>
        /// <param name="selectedLanguages"> The languages to build the text for </param>
        public List<string> Build(IBranch selectedBranch, List<string> selectedLanguages, bool releaseBuild, bool patchBuild, bool openExplorer)
        {
            // Collects the log paths of runs that exited with a non-zero code. This list is what
            // Build returns.
            List < string > errList = new List<string>();
            // A set, so each output folder is opened only once even when several languages share
            // it.
            HashSet<string> explorerPaths = new HashSet<string>();
            foreach (string CurrentLanguage in selectedLanguages)
            {
                ObservableCollection<string> resourceFiles;
                // Languages that no CheckTextDir scan recorded are skipped.
                if (LanguageFilesToBuild.TryGetValue(CurrentLanguage, out resourceFiles))
                {
                    // Files are passed in reverse scan order, each quoted. A release build drops
                    // any path containing "debug", ignoring case.
                    string filesToBuild = string.Join(" ", resourceFiles.Reverse().Where(a => !releaseBuild || !a.ToLower().Contains("debug")).Select(a => "\"" + a + "\""));

                    // Nothing is built when no files remain, for example in a release build where
                    // every path contains "debug".
                    if (string.IsNullOrEmpty(filesToBuild))
                        continue;

                    DLCGlobals.Instance.Log_Info("[GXTMAKER] [BuildTextFiles: Building [" + CurrentLanguage.ToUpper() + "] text for " + this.Project.FriendlyName + "] " + selectedBranch.Name);

                    // For the text projects, we only care about the target data that is in the configuration for that project
                    foreach (Platform platform in selectedBranch.Targets.Keys)
                    {
                        string gxtPlatformString = DLCGlobals.GetPlatformString(platform);
                        string gxtPlatformKeyString = DLCGlobals.GetPlatformKeyString(platform);

                        // Creates build\<platform> before anything is written under it.
                        string targetLanguageLocation = Path.Combine(selectedBranch.Build, gxtPlatformString);

                        if (!Directory.Exists(targetLanguageLocation))
                        {
                            Directory.CreateDirectory(targetLanguageLocation);
                        }

                        string sharedLanguageLocation = Path.Combine(selectedBranch.Build, gxtPlatformString);
                        if (!this.Project.IsDLC)
                            sharedLanguageLocation = Path.Combine(sharedLanguageLocation, "patch");
                        sharedLanguageLocation = Path.Combine(sharedLanguageLocation, "data", "lang");
                        string releaseAddition = releaseBuild && !Project.IsDLC ? "_rel" : "";
                        string metaAddition = Project.IsDLC ? "DLC.rpf" : ".rpf";
                        // For example, language "french" on a DLC project gives
                        // build\<platform>\data\lang\frenchDLC.rpf. A non-DLC release build gives
                        // build\<platform>\patch\data\lang\french_rel.rpf. "_rel" is added only
                        // for non-DLC projects.
                        sharedLanguageLocation = Path.Combine(sharedLanguageLocation, CurrentLanguage + releaseAddition + metaAddition);
                        string sharedLanguageFolder = new FileInfo(sharedLanguageLocation).Directory.FullName;

                        // Spaces and colons in the friendly name become underscores. The language
                        // and platform are appended, so each run gets its own log.
                        string logFilePath = DLCGlobals.GXT_LOG_DIR + FriendlyName.Replace(' ', '_').Replace(':', '_') + DLCGlobals.GXT_LOGFILE + CurrentLanguage + "_" + gxtPlatformString + ".ulog";
                        string logFileDir = Path.GetDirectoryName(logFilePath);

                        if (!Directory.Exists(logFileDir))
                        {
                            Directory.CreateDirectory(logFileDir);
                        }

                        if (!Directory.Exists(sharedLanguageFolder))
                        {
                            Directory.CreateDirectory(sharedLanguageFolder);
                        }

                        // Options come first, then the quoted output .rpf path, then the quoted
                        // input files.
                        string buildArguments = "-nologwindow -log \"" + logFilePath + "\" -platform " + gxtPlatformString + " -platformkey " + gxtPlatformKeyString + " \"" + sharedLanguageLocation + "\" " + filesToBuild;
                        
                        // Collapses doubled backslashes left by the string concatenation into
                        // single ones.
                        buildArguments = buildArguments.Replace("\\\\", "\\");
                        // Checks out the output .rpf path before gxtmaker writes to it.
                        DLCGlobals.Instance.CheckoutFile(sharedLanguageLocation);
                       
                        try
                        {
                            using (Process gxtMakerProcess = new Process
                            {
                                StartInfo = new ProcessStartInfo
                                {
                                    FileName = DLCGlobals.GetGxtMaker(selectedBranch.Name),
                                    Arguments = buildArguments,
                                    UseShellExecute = false,
                                    RedirectStandardOutput = true,
                                    CreateNoWindow = true
                                }
                            })
                            {
                                gxtMakerProcess.Start();
                                DLCGlobals.Instance.Log_Info("[GXTMAKER] [BuildTextFiles: " + buildArguments + "]");

                                // Drains and discards redirected output before waiting. Otherwise
                                // a full output pipe could block the child and WaitForExit would
                                // never return.
                                while (!gxtMakerProcess.StandardOutput.EndOfStream)
                                {
                                    gxtMakerProcess.StandardOutput.ReadLine();
                                }
                                gxtMakerProcess.WaitForExit();

                                // A zero exit code counts as success, and only then is the folder
                                // queued for opening.
                                if (gxtMakerProcess.ExitCode == 0)
                                {
                                    DLCGlobals.Instance.Log_Info("[GXTMAKER] Build finished successfully");
                                    explorerPaths.Add(sharedLanguageFolder);
                                }
                                else
                                {
                                    DLCGlobals.Instance.Log_Error("[GXTMAKER] Build errors, check log");
                                    // Sets the global flag to false. This method never sets it
                                    // back to true.
                                    DLCGlobals.BUILD_SUCCESS = false;
                                    errList.Add(logFilePath);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Make sure that you have //depot/gta5/assets_ng/GameText/scripts/gxtmaker2.exe");
                            DLCGlobals.Instance.Log_Error("[GXTMAKER] gxtmaker2.exe could not be started");
                            // Any exception while starting or running the tool lands here,
                            // including a missing executable. No log path is added to the returned
                            // list in this case.
                            DLCGlobals.BUILD_SUCCESS = false;
                        }
                    }
                }
            }

            if (openExplorer)
            {
                // Opens each successful output folder through the shell, which shows it in the
                // default file browser.
                foreach (var proc in explorerPaths.Select(p => new Process { StartInfo = new ProcessStartInfo(p) { UseShellExecute = true, Verb = "open" } }))
                {
                    using (proc)
                    {
                        proc.Start();
                    }
                }
            }

            return errList;
        }
    }
}
