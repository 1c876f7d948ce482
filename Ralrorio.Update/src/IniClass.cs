using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ralrorio.Update
{
    //读写 ini 文件：[节] 下的 键=值
    public class IniClass
    {
        private readonly string _path;

        public IniClass(string path)
        {
            _path = path;
        }

        public string IniReadValue(string section, string key)
        {
            var lines = ReadLines();
            var i = FindKey(lines, section, key, out _);
            return i < 0 ? string.Empty : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        public void IniWriteValue(string section, string key, string value)
        {
            var lines = ReadLines();
            var i = FindKey(lines, section, key, out var sectionLine);
            if (i >= 0)
            {
                lines[i] = key + "=" + value;
            }
            else
            {
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionLine = lines.Count - 1;
                }
                lines.Insert(sectionLine + 1, key + "=" + value);
            }
            File.WriteAllLines(_path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(_path) ? File.ReadAllLines(_path).ToList() : new List<string>();
        }

        //返回键所在的行，没有时为 -1；sectionLine 为节所在的行，没有时为 -1
        private static int FindKey(List<string> lines, string section, string key, out int sectionLine)
        {
            sectionLine = -1;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    if (sectionLine >= 0)
                        break;
                    if (string.Equals(line.Trim('[', ']'), section, StringComparison.OrdinalIgnoreCase))
                        sectionLine = i;
                }
                else if (sectionLine >= 0 && line.IndexOf('=') > 0
                         && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
