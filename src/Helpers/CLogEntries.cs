/*
 * Gives an observable collection of LogEntry items its own type, adding no members.
 */
using System.Collections.ObjectModel;

namespace DLCTextBuilder.Helpers
{
    public class CLogEntries : ObservableCollection<LogEntry>
    {
        public CLogEntries()
        {
            
        }

    }
}
