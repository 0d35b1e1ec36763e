/*
 * The window runs text builds and adds text files for whichever project and branch the view model
 * has selected. Its constructor first registers the shared log list for cross-thread binding, then
 * creates the view model and sets it as DataContext. Build Text reads its options from the view
 * model into a BuildTask and resets the global success flag. It then awaits the task on the thread
 * pool and writes the returned errors and a status line back to the view model. Add Text File
 * starts its dialog in the selected branch's text folder.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using DLCTextBuilder.Helpers;
using DLCTextBuilder.ViewModel;
using Microsoft.Win32;

namespace DLCTextBuilder
{
    /// <summary>
    /// The main window over a DLCManagerViewModel. Build Text runs its BuildTask off the window's
    /// thread, so the window stays live while the log fills.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly DLCManagerViewModel m_model;

        public MainWindow()
        {
            // DLCGlobals adds log entries under this same lock from the build's thread.
            BindingOperations.EnableCollectionSynchronization(DLCGlobals.Instance.LogEntries, DLCGlobals.Instance.LogEntries);
            m_model = new DLCManagerViewModel();
            DataContext = m_model;
            InitializeComponent();
        }

        private async void BuildText_Click(object sender, RoutedEventArgs e)
        {
            DLCViewModel project = m_model.SelectedProject;
            // With AllLanguages set, every listed language is built; otherwise the build gets a
            // one-item list holding the selected language.
            List<string> languages = m_model.AllLanguages ? m_model.Languages.ToList() : new List<string> { m_model.SelectedLanguage };
            BuildTask task = new BuildTask(project, m_model.SelectedBranch, languages, m_model.ExcludeDebug, m_model.BuildAsPatch, m_model.OpenExplorer);

            // BUILD_SUCCESS is static and a failing build only clears it, so without this reset
            // one failed build would make every later status read as failed.
            DLCGlobals.BUILD_SUCCESS = true;
            m_model.StatusText = "Building the text RPF's...";
            // The handler resumes on the window's thread after the await, so the view model
            // properties below are set there.
            List<string> errors = await Task.Run(() => task.Start());

            project.Logs = new ObservableCollection<string>(errors);
            m_model.HasErrors = errors.Count > 0;
            // The status follows the flag, not the error count, so the two can disagree.
            m_model.StatusText = DLCGlobals.BUILD_SUCCESS ? "Text built successfully" : "Text build failed, check the logs";
        }

        private void AddTextFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                InitialDirectory = m_model.SelectedProject.TextRoot(m_model.SelectedBranch),
                Filter = "Text files (*.txt)|*.txt"
            };
            // ShowDialog returns a nullable bool, and only an explicit true adds the file; a
            // cancelled or closed dialog adds nothing.
            if (dialog.ShowDialog(this) == true)
                m_model.SelectedProject.AddTextFile(dialog.FileName, m_model.SelectedBranch);
        }
    }
}
