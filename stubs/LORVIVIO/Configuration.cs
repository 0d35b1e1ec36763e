// Stand-in for the maker's tools framework, which can't be had here: the tools config, read from
// the XML file that the environment variable TOOLS_CONFIG names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace LORVIVIO.Base.Configuration
{
    public interface IConfig
    {
        IProject Project { get; }
        IDictionary<string, IProject> DLCProjects { get; }
    }

    public interface IProject
    {
        string FriendlyName { get; }
        bool IsDLC { get; }
        IConfig Config { get; }
        IDictionary<string, IBranch> Branches { get; }
    }

    public interface IBranch
    {
        string Name { get; }
        IProject Project { get; }
        string Text { get; }
        string Build { get; }
        IDictionary<Platform.Platform, string> Targets { get; }
    }

    /// <summary>
    /// Reads a config of one &lt;project&gt; and any number of &lt;dlc&gt;, each holding
    /// &lt;branch name text build&gt; elements with &lt;target platform&gt; elements. Text and
    /// build folders are relative to the XML file.
    /// </summary>
    public static class ConfigFactory
    {
        public static IConfig CreateConfig()
        {
            string path = Path.GetFullPath(Environment.GetEnvironmentVariable("TOOLS_CONFIG"));
            return new Config(XDocument.Load(path).Root, Path.GetDirectoryName(path));
        }

        private class Config : IConfig
        {
            public IProject Project { get; }
            public IDictionary<string, IProject> DLCProjects { get; }

            public Config(XElement root, string folder)
            {
                Project = new Project(this, root.Element("project"), folder);
                DLCProjects = root.Elements("dlc").ToDictionary(e => (string)e.Attribute("name"), e => (IProject)new Project(this, e, folder));
            }
        }

        private class Project : IProject
        {
            public string FriendlyName { get; }
            public bool IsDLC { get; }
            public IConfig Config { get; }
            public IDictionary<string, IBranch> Branches { get; }

            public Project(IConfig config, XElement element, string folder)
            {
                Config = config;
                FriendlyName = (string)element.Attribute("friendlyName");
                IsDLC = element.Name == "dlc";
                Branches = element.Elements("branch").ToDictionary(e => (string)e.Attribute("name"), e => (IBranch)new Branch(this, e, folder));
            }
        }

        private class Branch : IBranch
        {
            public string Name { get; }
            public IProject Project { get; }
            public string Text { get; }
            public string Build { get; }
            public IDictionary<Platform.Platform, string> Targets { get; }

            public Branch(IProject project, XElement element, string folder)
            {
                Project = project;
                Name = (string)element.Attribute("name");
                Text = Path.GetFullPath(Path.Combine(folder, (string)element.Attribute("text")));
                Build = Path.GetFullPath(Path.Combine(folder, (string)element.Attribute("build")));
                Targets = element.Elements("target").Select(e => (string)e.Attribute("platform"))
                    .ToDictionary(p => (Platform.Platform)Enum.Parse(typeof(Platform.Platform), p), p => p);
            }
        }
    }
}
