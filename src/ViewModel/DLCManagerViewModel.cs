/*
 * Holds the DLC text builder's main screen state: the language list, the projects from the tools
 * config, and the selected project, branch and build options. Selecting a project refills Branches
 * and then selects the first branch, and selecting a branch makes that project rescan its text
 * folder. The constructor publishes the instance through the static Instance field before it loads
 * any projects, because that rescan reads Languages through Instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using LORVIVIO.Base.Editor;
using DLCTextBuilder.Helpers;
using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Platform;

namespace DLCTextBuilder.ViewModel
{
    public class DLCManagerViewModel : ViewModelBase
    {
        #region Fields
        public static DLCManagerViewModel Instance = null;
        #endregion

        #region Static Fields
        /// <summary>
        /// Shared by every instance. The first entry becomes the default SelectedLanguage.
        /// DLCViewModel.CheckTextDir turns each name into a file prefix when it scans for text
        /// files.
        /// </summary>
        public static ObservableCollection<string> m_languages = new ObservableCollection<string> 
        { 
            "american", "chinese", "chinesesimp", "french", "german", "italian", "japanese", "korean", "mexican", "polish", "portuguese", "russian", "spanish" 
        };
        #endregion

        public string SelectedLanguage
        {
            get { return m_selectedLanguage; }
            set { SetPropertyValue(ref m_selectedLanguage, value); }
        }

        public ObservableCollection<string> Languages
        {
            get { return m_languages; }
            // Writes the static field, so a new list replaces the languages for all instances.
            set { SetPropertyValue(ref m_languages, value); }
        }

        public ObservableCollection<DLCViewModel> DLCEntries
        {
            get { return m_dlcEntries; }
            set { SetPropertyValue(ref m_dlcEntries, value); }
        }
        private volatile ObservableCollection<DLCViewModel> m_dlcEntries = new ObservableCollection<DLCViewModel>();
        private string m_selectedLanguage;
        private IBranch m_selectedBranch;
        private DLCViewModel m_selectedProject;
        private ObservableCollection<IBranch> m_branches;
        private string m_statusText = IdleText;
        private static string IdleText = "Press \"Build Text\" to build the text RPF's";
        private bool m_allLanguages;
        private bool m_excludeDebug;
        private bool m_hasErrors;
        private bool m_openExplorer;
        private bool m_buildAsPatch;
        
        public DLCManagerViewModel()
        {
            // Must come before PopulateDlcInfo: selecting the first branch calls CheckTextDir,
            // which reads DLCManagerViewModel.Instance.Languages.
            Instance = this;
            m_branches = new ObservableCollection<IBranch>();
            m_dlcEntries = new ObservableCollection<DLCViewModel>();
            // Sets the language to "american", the first entry of m_languages.
            SelectedLanguage = Languages.First();

            PopulateDlcInfo();
        }

        private void PopulateDlcInfo()
        {
            // The config's main project goes first, so it becomes the default SelectedProject. Its
            // DLC projects follow.
            this.DLCEntries.Add(new DLCViewModel(DLCGlobals.Instance.TOOLS_CONFIG.Project));
            this.DLCEntries.AddRange(DLCGlobals.Instance.TOOLS_CONFIG.Project.Config.DLCProjects.Select(a => new DLCViewModel(a.Value)));

            // The SelectedProject setter fills Branches and selects its first branch.
            SelectedProject = DLCEntries.FirstOrDefault();
            // Assigns the branch the SelectedProject setter already chose. SetPropertyValue's
            // result decides whether the folder is rescanned again.
            SelectedBranch = m_branches.FirstOrDefault();
        }

        #region Properties
        public IBranch SelectedBranch
        {
            get { return m_selectedBranch; }
            set
            {
                // An unchanged or rejected value stops here, so the same branch does not trigger
                // another folder scan.
                if (!SetPropertyValue(ref m_selectedBranch, value))
                    return;

                if (SelectedBranch != null)
                {
                     // Rebuilds the project's TextEntries and LanguageFilesToBuild from this
                     // branch's text folders.
                     SelectedProject.CheckTextDir(SelectedBranch);
                }
            }
        }

        public ObservableCollection<TextFile> TextEntries
        {
            // Forwards to the selected project's collection. The SelectedProject setter therefore
            // raises a change notice for this property.
            get { return SelectedProject.TextEntries; }
        }

        public DLCViewModel SelectedProject
        {
            get { return m_selectedProject; }
            set
            {
                if (!SetPropertyValue(ref m_selectedProject, value))
                    return;

                Branches.Clear();

                // Keeps only branches whose name matches a mapping key, ignoring case. A non-DLC
                // project also needs a mapped folder containing "patch". For example, a
                // main-project branch mapped to a folder without "patch" is dropped.
                Branches.AddRange(SelectedProject.Project.Branches.Values
                    .Where(a => DLCGlobals.BranchToTextFolderMapping.Keys.Any(x => string.Equals(x, a.Name, StringComparison.CurrentCultureIgnoreCase)))
                    .Where(a => a.Project.IsDLC || DLCGlobals.BranchToTextFolderMapping[a.Name].Contains("patch")));
                
                NotifyPropertyChanged("TextEntries");
                // Selecting the first remaining branch runs CheckTextDir for the new project. With
                // no branches left, it becomes null and no scan runs.
                SelectedBranch = m_branches.FirstOrDefault();
            }
        }

        public ObservableCollection<IBranch> Branches
        {
            get { return m_branches; }
            set { SetPropertyValue(ref m_branches, value); }
        }

        public string StatusText
        {
            get { return m_statusText; }
            set
            {
                SetPropertyValue(ref m_statusText, value);
                NotifyPropertyChanged("StatusText");
            }
        }

        public bool HasErrors
        {
            get { return m_hasErrors; }
            set { SetPropertyValue(ref m_hasErrors, value); }
        }
        public bool AllLanguages
        {
            get { return m_allLanguages; }
            set { SetPropertyValue(ref m_allLanguages, value); }
        }
        public bool BuildAsPatch
        {
            get { return m_buildAsPatch; }
            set { SetPropertyValue(ref m_buildAsPatch, value); }
        }
        public bool OpenExplorer
        {
            get { return m_openExplorer; }
            set { SetPropertyValue(ref m_openExplorer, value); }
        }
        public bool ExcludeDebug
        {
            get { return m_excludeDebug; }
            set { SetPropertyValue(ref m_excludeDebug, value); }
        }
        #endregion
    }//class
}//ns
