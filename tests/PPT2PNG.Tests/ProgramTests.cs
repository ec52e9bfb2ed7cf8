/*
 * Runs the converter end to end through its entry point, loaded by reflection, each time in a new
 * current folder so that PPT2PNG/ppt_temp holds only that run's status. Each test checks the
 * status text, the sorted file names in the output folder, the files' first bytes, and whether the
 * count of temporary folders named PPT2PNG without a dot is the same before and after, so every
 * folder a run makes is gone when it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace PPT2PNG.Tests
{
    public class ProgramTests
    {
        static readonly string Deck = Path.Combine(AppContext.BaseDirectory, "deck.pptx");
        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        static string NewFolder() => Directory.CreateTempSubdirectory("PPT2PNG.Tests").FullName;

        // Calls the program's entry point in a fresh current folder and returns its ppt_temp
        static string Run(params string[] args)
        {
            // Setting the current folder first points the relative ppt_temp path at this run's own
            // folder, so an earlier run's status is never read.
            Directory.SetCurrentDirectory(NewFolder());
            Assembly.Load("PPT2PNG").EntryPoint.Invoke(null, new object[] { args });
            // Trim drops surrounding whitespace, such as a trailing newline, so the status
            // compares equal.
            return File.ReadAllText("PPT2PNG/ppt_temp").Trim();
        }

        // The stand-in's temporary folders, which stay until the program closes the file and quits
        static int StandInFolders() => Directory.GetDirectories(Path.GetTempPath(), "PPT2PNG*").Count(d => !Path.GetFileName(d).StartsWith("PPT2PNG."));

        static string[] Names(string folder) => Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray();

        [Fact]
        public void ConvertsEverySlideIntoAnEmptiedFolder()
        {
            var outdir = NewFolder();
            File.WriteAllText(Path.Combine(outdir, "stale.png"), "old");
            var folders = StandInFolders();

            Assert.Equal("success", Run("1", Deck, outdir));
            Assert.Equal(folders, StandInFolders());
            // stale.png is absent, so the folder is emptied first, and each name is the deck name
            // plus a three-digit slide number starting at 001.
            Assert.Equal(new[] { "deck001.png", "deck002.png" }, Names(outdir));
            foreach (var png in Directory.GetFiles(outdir))
            {
                Assert.Equal(PngSignature, File.ReadAllBytes(png).Take(PngSignature.Length));
            }
        }

        [Fact]
        public void ReportsEachFailure()
        {
            var broken = Path.Combine(NewFolder(), "broken.pptx");
            File.WriteAllText(broken, "not a presentation");

            Assert.Equal("args length is not 3", Run("1", Deck));
            Assert.Equal("file not exist", Run("1", Path.Combine(NewFolder(), "missing.pptx"), NewFolder()));
            var folders = StandInFolders();
            // Open returns null for this file but has already made a folder, which must still be
            // removed.
            Assert.Equal("ppt file open failed", Run("1", broken, NewFolder()));
            Assert.Equal(folders, StandInFolders());
        }

        [Fact]
        public void ConvertsPptInAnyCaseAndRejectsOtherExtensions()
        {
            var source = NewFolder();
            // The same deck under two extensions, so only the extension check can make the
            // outcomes differ.
            File.Copy(Deck, Path.Combine(source, "copy.PPT"));
            File.Copy(Deck, Path.Combine(source, "copy.odp"));
            var pptOut = NewFolder();
            var otherOut = NewFolder();

            Assert.Equal("success", Run("1", Path.Combine(source, "copy.PPT"), pptOut));
            Assert.Equal(new[] { "copy001.png", "copy002.png" }, Names(pptOut));
            Assert.Equal("file type not supported", Run("1", Path.Combine(source, "copy.odp"), otherOut));
            Assert.Empty(Names(otherOut));
        }
    }
}
