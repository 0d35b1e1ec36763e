using System;
using System.IO;
using Xunit;

namespace DLCTextBuilder.Tests
{
    /// <summary>
    /// Writes a small tools tree to a temp folder, with the gxtmaker2 stand-in where GetGxtMaker
    /// looks, and points TOOLS_CONFIG at it before DLCGlobals is first touched.
    /// </summary>
    public class ToolsTree
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "dlctext-" + Guid.NewGuid().ToString("N"));

        public ToolsTree()
        {
            Write("tools.xml", @"<config>
  <project name=""main"" friendlyName=""Main"">
    <branch name=""dev"" text=""GameText"" build=""Build/MainDev""><target platform=""Win64"" /></branch>
    <branch name=""dev_ng"" text=""GameText"" build=""Build/Main""><target platform=""Win64"" /><target platform=""PS4"" /></branch>
  </project>
  <dlc name=""pack"" friendlyName=""Pack"">
    <branch name=""dev_ng"" text=""Pack"" build=""Build/Pack""><target platform=""Win64"" /><target platform=""PS4"" /></branch>
    <branch name=""dev_gen9"" text=""Pack"" build=""Build/Pack9""><target platform=""PS5"" /></branch>
    <branch name=""release"" text=""Pack"" build=""Build/Pack"" />
  </dlc>
</config>");
            Write("GameText/patch_ng/american.txt", "[HELLO]\nHello\n");
            Write("GameText/patch_ng/american_debug.txt", "[DEBUG_ONLY]\nDebug\n");
            Write("GameText/patch_ng/chinesesimp_x.txt", "[HELLO]\nNi hao\n");
            Write("GameText/patch_ng/french/french.txt", "[HELLO]\nBonjour\n");
            Write("GameText/patch_ng/italian.txt", "Ciao\n[HELLO]\nCiao\n");
            Write("Pack/patch_ng/american.txt", "[PACK]\nPack\n");
            Write("Pack/patch_gen9/american_gen9.txt", "[PACK]\nPack\n");
            Directory.CreateDirectory(Path.Combine(Root, "GameText", "scripts"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "gxtmaker2.exe"), Path.Combine(Root, "GameText", "scripts", "gxtmaker2.exe"));
            Environment.SetEnvironmentVariable("TOOLS_CONFIG", Path.Combine(Root, "tools.xml"));
        }

        /// <summary>
        /// Writes the text to a path under Root, making its folder, and returns the full path.
        /// </summary>
        public static string Write(string path, string text)
        {
            string fullPath = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, text);
            return fullPath;
        }
    }

    /// <summary>
    /// The tests share DLCGlobals and DLCManagerViewModel.Instance, so they run one at a time.
    /// </summary>
    [CollectionDefinition("Globals")]
    public class GlobalsCollection : ICollectionFixture<ToolsTree>
    {
    }
}
