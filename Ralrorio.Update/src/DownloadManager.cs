/*
 * Fetches one file by HTTP GET into a target folder and reports progress through a static event
 * shared by all subscribers. The name is checked against the folder before any request. The whole
 * body is buffered in memory and written to disk only after the response stream ends. Any
 * exception along the way makes the method return false.
 */
using System;

namespace Ralrorio.Update
{
    public delegate void BytesDownloadedEventHandler(ByteArgs e);

    internal static class WebData
    {
        public static bool DownloadFromWeb(string url, string file, string targetFolder)
        {
            try
            {
                if (!IsInsideFolder(targetFolder, file))
                    return false;

                var data = new byte[0];

                // The URL is plain concatenation, so url must end with a separator: "u/" plus
                // "bin/a.dll" gives "u/bin/a.dll".
                var request = System.Net.WebRequest.Create(url + file);
                request.Method = "GET";
                request.Proxy = null;

                var rs = request.GetResponse();

                var str = rs.GetResponseStream();
                var buffer = new byte[1024];
                // Reports come in order: one with 0, one per chunk carrying that chunk's size, and
                // a last one with Downloaded equal to total.
                var total = (int) rs.ContentLength;
                var myArgs = new ByteArgs
                {
                    Downloaded = 0,
                    Total = total
                };

                if (BytesDownloaded != null)
                    BytesDownloaded(myArgs);

                var ms = new System.IO.MemoryStream();
                while (true)
                {
                    var wordCount = str.Read(buffer, 0, buffer.Length);
                    if (wordCount == 0)
                    {
                        myArgs.Downloaded = total;
                        myArgs.Total = total;

                        if (BytesDownloaded != null)
                            BytesDownloaded(myArgs);

                        break;
                    }
                    ms.Write(buffer, 0, wordCount);
                    myArgs.Downloaded = wordCount;
                    myArgs.Total = total;

                    if (BytesDownloaded != null)
                        BytesDownloaded(myArgs);
                }
                data = ms.ToArray();
                str.Close();
                ms.Close();

                // Creates any missing subfolders for names such as bin/a.dll before the file is
                // written.
                var path = System.IO.Path.GetDirectoryName(targetFolder + file);
                if (path.Length > 0 && !System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // FileMode.Create overwrites a file that already exists under that name.
                var fileStream = new System.IO.FileStream(targetFolder + file, System.IO.FileMode.Create);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the file to lie strictly below the
        /// base. With base C:\T\, "bin/a.dll" becomes C:\T\bin\a.dll and passes, while "..\a.dll"
        /// becomes C:\a.dll and fails. An empty name resolves to the base itself and fails the
        /// length check. An empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string targetFolder, string file)
        {
            var baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(targetFolder) ? "." : targetFolder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                baseFull += System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(targetFolder + file);
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && fullPath.Length > baseFull.Length;
        }

        public static event BytesDownloadedEventHandler BytesDownloaded;
    }
}
