/*
 * Holds one log message with its level, display brush and time. The two-argument constructor
 * stamps the current time and picks a brush from the level. The parameterless constructor sets
 * nothing, so every field keeps its default until its property is assigned.
 */
using System;
using System.Windows.Media;

namespace DLCTextBuilder.Helpers
{
    public enum LogLevel { Warning, Error, Success, Info, P4Log, GxtLog, Exception };

    public class LogEntry
    {
        private string m_LogLine;
        private LogLevel m_severity;
        private SolidColorBrush m_color;
        private DateTime m_time;

        /// <summary>
        /// Line and brush stay null, and the time stays DateTime.MinValue until LogTimeFull is set.
        /// </summary>
        public LogEntry() { }

        public LogEntry(string str, LogLevel severity)
        {
            this.m_LogLine = str;
            this.m_severity = severity;
            this.m_time = DateTime.Now;

            switch (severity)
            {
                case LogLevel.Warning:
                    this.m_color = Brushes.Yellow;
                    break;
                case LogLevel.Error:
                    this.m_color = Brushes.Red;
                    break;
                case LogLevel.Success:
                    this.m_color = Brushes.GreenYellow;
                    break;
                case LogLevel.Info:
                    this.m_color = Brushes.DimGray;
                    break;
                case LogLevel.P4Log:
                    this.m_color = Brushes.Orange;
                    break;
                case LogLevel.GxtLog:
                    this.m_color = Brushes.CornflowerBlue;
                    break;
                // Exception, and any value outside the enum, gets white.
                default:
                    this.m_color = Brushes.White;
                    break;
            }
        }

        public string LogLine
        {
            get { return m_LogLine; }
            set { m_LogLine = value; }
        }

        public LogLevel Severity
        {
            get { return m_severity; }
            set { m_severity = value; }
        }

        public SolidColorBrush Colour
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>
        /// Formats with the current culture's long time pattern and drops the date.
        /// </summary>
        public string LogTime
        {
            get { return m_time.ToLongTimeString(); }
        }

        /// <summary>
        /// Write-only; it replaces the stamp that LogTime formats.
        /// </summary>
        public DateTime LogTimeFull
        {
            set { this.m_time = value; }
        }
    }
}
