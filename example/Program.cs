/*
 * Command-line entry that downloads one URL under a given title through the library's own download
 * path. It checks for exactly two arguments and builds a single-part BiliPInfo. NewC then names
 * and fetches the file. It prints the file's size, MD5 and pinyin initials, then records the
 * download in History and DownListInfo. Exit code 2 means bad usage, 1 means no file exists after
 * the download, and 0 means success.
 */
using System;
using System.IO;
using Common;
using Mode;

/// <summary>
/// Downloads one file as the host program does: Example.exe URL TITLE
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: Example.exe URL TITLE");
            return 2;
        }
        string url = args[0], title = args[1];
        Directory.CreateDirectory(PublicConfig.ConfigDir);
        // DownListInfo.Set leaves the list unchanged while Start is false (see StoreTests), so
        // Start is raised here, well before the Set call at the end.
        DownListInfo.Start = true;

        var info = new BiliPInfo { Name = title, PName = "", P = 1, Av = 1, Cid = 1, Type = "mp4" };
        string path = NewC.GetFilePath(info.P, info.Name, info.PName, info.Av, Path.GetExtension(new Uri(url).AbsolutePath), PublicConfig.DownloadDir + @"\");
        NewC.DownFile(url, path, 2, 1000);
        // Success is judged only by whether the file exists after DownFile returns.
        if (!File.Exists(path))
        {
            Console.Error.WriteLine("download failed: " + url);
            return 1;
        }
        Console.WriteLine("file:   " + path);
        Console.WriteLine("size:   " + NewC.FormatFileSize(new FileInfo(path).Length));
        Console.WriteLine("md5:    " + NewC.GetMD5HashFromFile(path));
        History.AddHistory(info.Av, "download", path);
        DownListInfo.Set(new JJDownInfo { Pinfo = info });
        Console.WriteLine("pinyin: " + PinYinConverter.GetFirst(title));
        return 0;
    }
}
