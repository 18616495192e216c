/*
 * Tests StartupInfo.Load on setup files written to temporary paths. The cases are a file with
 * twenty recent-file entries and a few settings, one with only nineteen entries, and a path that
 * does not exist.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace PlasmaInterconStandalone.Tests
{
    // setup.xml as the main window reads it at start. (The .ICP round trip and Post's G-code don't load under
    // Mono: Data and MainViewModel hold PresentationCore brushes.)
    public class StartupInfoTests
    {
        /// <summary>
        /// Writes Last0 to Last{n-1} under Table/Setup with only Last0 holding a name, then appends
        /// the given settings XML.
        /// </summary>
        private static string SetupFile(int recentFiles, string settings)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Table><Setup>" + string.Concat(Enumerable.Range(0, recentFiles).Select(i => $"<Last{i}>{(i == 0 ? "part.icp" : "")}</Last{i}>")) + settings + "</Setup></Table>");
            return path;
        }

        [Fact]
        public void LoadReadsTheRecentFilesAndTheSettingsGivenAndDefaultsTheRest()
        {
            StartupInfo info = new StartupInfo();
            // Only KerfWidth and DXFApplyOnImport are supplied, so Comments and BackgroundCol must
            // come back with their defaults.
            Assert.True(info.Load(SetupFile(20, "<KerfWidth>0.05</KerfWidth><DXFApplyOnImport>Yes</DXFApplyOnImport>")));
            Assert.Equal("part.icp", info.Last20Files[0]);
            Assert.Equal("", info.Last20Files[19]);
            // LastFile follows the first recent entry.
            Assert.Equal("part.icp", info.LastFile);
            Assert.Equal("0.05", info.KerfWidth);
            Assert.Equal("Yes", info.DXFApplyOnImport);
            Assert.Equal("Enabled", info.Comments);
            Assert.Equal("#ff071f31", info.BackgroundCol);
        }

        [Fact]
        public void LoadFailsWithoutAllTwentyRecentFiles()
        {
            // Nineteen entries are too few, and a missing file also returns false rather than
            // throwing.
            Assert.False(new StartupInfo().Load(SetupFile(19, "")));
            Assert.False(new StartupInfo().Load(Path.Combine(Path.GetTempPath(), "no-such-setup.xml")));
        }
    }
}
