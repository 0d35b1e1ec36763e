// Stand-in for the maker's tools framework, which can't be had here: view model base, extensions,
// platform, logging and Perforce, with only the members that DLCTextBuilder calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace LORVIVIO.Base.Editor
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when a property's value changes.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged for the calling property; returns false
        /// and raises nothing when the value is unchanged.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace LORVIVIO.Base.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }
    }
}

namespace LORVIVIO.Platform
{
    public enum Platform { Win64, PS4, XboxOne, PS5, XBSX }
}

namespace LORVIVIO.Base.Logging
{
    /// <summary>
    /// The application log: a line each to standard output and standard error.
    /// </summary>
    public static class Log
    {
        public static void Message(string message)
        {
            Console.Out.WriteLine(message);
        }

        public static void Error(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}

namespace LORVIVIO.SourceControl.Perforce
{
    /// <summary>
    /// Plain stand-in for the Perforce server: opening a file for edit only makes it writable.
    /// </summary>
    public static class P4
    {
        public static void Edit(string path)
        {
            if (File.Exists(path))
                File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
        }
    }
}
