using System;
using System.Drawing;
using System.IO;
using IconKit;

// Turns a folder of .png files into one .ico and into an .icl library, then extracts the library
// again into one .ico per icon. Usage: mono Example.exe [png-folder] [output-folder]
class Program
{
    static void Main(string[] args)
    {
        string output = Path.GetFullPath(args.Length > 1 ? args[1] : "example-output");
        string pngs = args.Length > 0 ? args[0] : Path.Combine(output, "png");
        if (args.Length == 0)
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

        foreach (string file in new[] { ico, icl })
            Console.WriteLine("wrote {0} ({1} bytes)", file, new FileInfo(file).Length);
        foreach (string file in Directory.GetFiles(extracted))
            Console.WriteLine("extracted {0} ({1} bytes)", file, new FileInfo(file).Length);
    }
}
