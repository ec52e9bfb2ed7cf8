// Stand-in for Microsoft PowerPoint's interop assembly, which cannot run here.
// Only the members Program.cs calls; LibreOffice turns the file into a PDF and
// pdftoppm turns each page into a PNG, one slide per page.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse = 0
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();

        // No PowerPoint process runs here; quitting removes every folder that Open made
        public void Quit()
        {
            foreach (var folder in Presentations.Folders)
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }

    public class Presentations
    {
        internal List<string> Folders { get; } = new List<string>();

        // Returns null when LibreOffice makes no PDF of the file
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            var folder = Directory.CreateTempSubdirectory("PPT2PNG").FullName;
            Folders.Add(folder);
            Run("soffice", "--headless", "--convert-to", "pdf", "--outdir", folder, FileName);
            var pdf = Path.Combine(folder, Path.GetFileNameWithoutExtension(FileName) + ".pdf");
            if (!File.Exists(pdf)) return null;
            Run("pdftoppm", "-png", pdf, Path.Combine(folder, "page"));
            // pdftoppm pads the page numbers, so the names sort in page order
            var pages = Directory.GetFiles(folder, "page-*.png").OrderBy(p => p, StringComparer.Ordinal);
            return new Presentation(folder, new Slides(pages.Select(p => new Slide(p)).ToArray()));
        }

        static void Run(string program, params string[] arguments)
        {
            using var process = Process.Start(program, arguments);
            process.WaitForExit();
        }
    }

    public class Presentation
    {
        readonly string folder;

        internal Presentation(string folder, Slides slides)
        {
            this.folder = folder;
            Slides = slides;
        }

        public Slides Slides { get; }

        // Removes the PDF and page PNGs that Open made
        public void Close()
        {
            Directory.Delete(folder, true);
        }
    }

    public class Slides
    {
        readonly Slide[] slides;

        internal Slides(Slide[] slides)
        {
            this.slides = slides;
        }

        public int Count => slides.Length;

        // 1-based, as in PowerPoint
        public Slide this[int index] => slides[index - 1];
    }

    public class Slide
    {
        readonly string png;

        internal Slide(string png)
        {
            this.png = png;
        }

        /// <summary>
        /// Ignores FilterName, ScaleWidth and ScaleHeight and copies the rendered page PNG, unlike
        /// PowerPoint, which exports in the named format at the given size.
        /// </summary>
        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
            File.Copy(png, FileName, true);
        }
    }
}
