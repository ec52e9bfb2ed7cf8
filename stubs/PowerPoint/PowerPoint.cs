// Stand-in for Microsoft PowerPoint's interop assembly, which cannot run here.
// Only the members Program.cs calls; LibreOffice turns the file into a PDF and
// pdftoppm turns each page into a PNG, one slide per page.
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
    }

    public class Presentations
    {
        // Returns null when LibreOffice makes no PDF of the file
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            var folder = Directory.CreateTempSubdirectory("PPT2PNG").FullName;
            Run("soffice", "--headless", "--convert-to", "pdf", "--outdir", folder, FileName);
            var pdf = Path.Combine(folder, Path.GetFileNameWithoutExtension(FileName) + ".pdf");
            if (!File.Exists(pdf)) return null;
            Run("pdftoppm", "-png", pdf, Path.Combine(folder, "page"));
            // pdftoppm pads the page numbers, so the names sort in page order
            var pages = Directory.GetFiles(folder, "page-*.png").OrderBy(p => p, System.StringComparer.Ordinal);
            return new Presentation(new Slides(pages.Select(p => new Slide(p)).ToArray()));
        }

        static void Run(string program, params string[] arguments)
        {
            using var process = Process.Start(program, arguments);
            process.WaitForExit();
        }
    }

    public class Presentation
    {
        public Presentation(Slides slides)
        {
            Slides = slides;
        }

        public Slides Slides { get; }
    }

    public class Slides
    {
        readonly Slide[] slides;

        public Slides(Slide[] slides)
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

        public Slide(string png)
        {
            this.png = png;
        }

        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
            File.Copy(png, FileName, true);
        }
    }
}
