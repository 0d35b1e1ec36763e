/*
 * Captures the settings for one build of a DLCViewModel so it can run later. The constructor
 * stores the model, branch, language list and flags, and Start hands all of them to the model's
 * Build and returns its list of strings.
 */
using System;
using System.Collections.Generic;
using LORVIVIO.Base.Configuration;
using DLCTextBuilder.ViewModel;

namespace DLCTextBuilder.Helpers
{
    public class BuildTask
    {
        /// <summary>
        /// Set only by the constructor, unlike the other settings, which stay writable.
        /// </summary>
        private readonly bool m_openExplorer;

        public bool ReleaseBuild { get; set; }
        public bool PatchBuild { get; set; }
        public IBranch SelectedBranch { get; set; }
        public DLCViewModel Model { get; set; }
        public List<String> SelectedLanguages { get; set; }

        public BuildTask(DLCViewModel modelToBuild, IBranch selectedBranch, List<String> selectedLanguages, bool releaseBuild, bool patchBuild, bool openExplorer)
        {
            m_openExplorer = openExplorer;
            this.Model = modelToBuild;
            this.PatchBuild = patchBuild;
            this.ReleaseBuild = releaseBuild;
            this.SelectedLanguages = selectedLanguages;
            this.SelectedBranch = selectedBranch;
        }

        /// <summary>
        /// Reads the properties when called, so changes made after construction take effect; Model
        /// must be non-null.
        /// </summary>
        public List<string> Start()
        {
            return Model.Build(SelectedBranch, SelectedLanguages, ReleaseBuild, PatchBuild, m_openExplorer);
        }
    }
}
