using System;
using System.Drawing;
using System.IO;
using System.Linq;
using IconExtraction;
using IconKit;

// Turns a folder of .png files into one .ico and into an .icl library, then extracts the library
// again into one .ico per icon. Usage: mono Example.exe [output-folder] [png-folder]
class Program
{
    static void Main(string[] args)
    {
        string output = Path.GetFullPath(args.Length > 0 ? args[0] : "example-output");
        string pngs = args.Length > 1 ? args[1] : Path.Combine(output, "png");
        if (args.Length < 2)
        {
            // No folder given: draw three sample images to start from.
            Directory.CreateDirectory(pngs);
            foreach (int size in new[] { 16, 32, 48 })
                using (var bitmap = new Bitmap(size, size))
                {
                    using (var g = Graphics.FromImage(bitmap))
                        g.FillEllipse(Brushes.SteelBlue, 0, 0, size - 1, size - 1);
                    bitmap.Save(Path.Combine(pngs, "circle" + size + ".png"));
                }
        }

        string ico = Path.Combine(output, "icons.ico");
        IconFactory.BuildIconFromDirectory(pngs, ico);
        string icl = Path.Combine(output, "icons.icl");
        IconFactory.ConvertFilesToIconSet(new[] { ico }, icl);
        string extracted = Path.Combine(output, "extracted");
        IconFactory.ExtractIconSet(icl, extracted);

        // Each file read back: its icons by tag, with their image sizes.
        foreach (string file in new[] { ico, icl }.Concat(Directory.GetFiles(extracted)))
        {
            var icons = new IconCollection();
            icons.LoadFromFile(file);
            Console.WriteLine("{0} ({1} bytes): {2}", file, new FileInfo(file).Length,
                string.Join("; ", icons.Select(icon => icon.GetTag() + " = " + string.Join(", ", icon.Select(image => image.GetImage().Width + " px")))));
        }
    }
}
