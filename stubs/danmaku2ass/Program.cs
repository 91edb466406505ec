// Stand-in for the comment converter at PublicConfig.Danmu2AssFilePath, which no package serves.
// It turns the comment XML named by its one argument (<d p="seconds,mode,size,color,...">text</d>)
// into an .ass subtitle file beside it, one Dialogue line per comment, shown for four seconds
// from the comment's time: modes 4 and 5 stand at the bottom and the top, the others scroll.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

static class Program
{
    const int Width = 1920, Height = 1080;

    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: danmaku2ass.exe comments.xml");
            return 2;
        }
        var ass = new StringBuilder();
        ass.AppendLine("[Script Info]").AppendLine("ScriptType: v4.00+")
           .AppendLine("PlayResX: " + Width).AppendLine("PlayResY: " + Height).AppendLine()
           .AppendLine("[V4+ Styles]")
           .AppendLine("Format: Name, Fontname, Fontsize, PrimaryColour, Bold, Outline, Shadow, Alignment")
           .AppendLine("Style: Danmaku,Sans,25,&H00FFFFFF,0,1,0,7").AppendLine()
           .AppendLine("[Events]")
           .AppendLine("Format: Layer, Start, End, Style, Name, MarginL, MarginR, MarginV, Effect, Text");
        int row = 0;
        foreach (var d in XDocument.Load(args[0]).Descendants("d").OrderBy(d => Seconds(d)))
        {
            var p = ((string)d.Attribute("p")).Split(',');
            double start = Seconds(d);
            int mode = p.Length > 1 ? int.Parse(p[1]) : 1;
            int size = p.Length > 2 ? int.Parse(p[2]) : 25;
            int color = p.Length > 3 ? int.Parse(p[3]) : 0xFFFFFF;
            string text = d.Value.Replace("\n", "\\N").Replace("{", "\\{");
            int y = (row++ % (Height / size)) * size;
            string place = mode == 4 ? "\\an2" : mode == 5 ? "\\an8"
                : string.Format("\\move({0},{1},{2},{1})", Width, y, -text.Length * size);
            ass.AppendFormat("Dialogue: 0,{0},{1},Danmaku,,0,0,0,,{{{2}\\fs{3}\\c&H{4:X2}{5:X2}{6:X2}&}}{7}",
                Time(start), Time(start + 4), place, size,
                color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF, text).AppendLine();
        }
        File.WriteAllText(Path.ChangeExtension(args[0], ".ass"), ass.ToString(), new UTF8Encoding(true));
        return 0;
    }

    static double Seconds(XElement d)
    {
        return double.Parse(((string)d.Attribute("p")).Split(',')[0], CultureInfo.InvariantCulture);
    }

    static string Time(double seconds)
    {
        var t = TimeSpan.FromSeconds(seconds);
        return string.Format("{0}:{1:00}:{2:00}.{3:00}", (int)t.TotalHours, t.Minutes, t.Seconds, t.Milliseconds / 10);
    }
}
