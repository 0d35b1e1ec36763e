/*
 * Wraps one scanned text file path in a FileInfo, which supplies the Name and FullName that lists
 * display.
 */
using System.IO;
using LORVIVIO.Base.Editor;

namespace DLCTextBuilder.ViewModel
{
    public class TextFile
    {
        private string m_name;
        public FileInfo m_file;

        public string Name
        {
            get { return m_file.Name; }
        }

        public string FullName { get { return m_file.FullName; } }

        public TextFile(string name)
        {
            m_file = new FileInfo(name);
            m_name = name;
        }
    }
}
