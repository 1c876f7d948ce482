/*
 * Computes a file's MD5, CRC32 or SHA-1 hash as lowercase hex, two digits per byte. Each method
 * follows the same steps: if the file exists, it is opened read-only, hashed as a stream and
 * formatted. A missing file gives an empty string rather than an exception. MD5 yields 32
 * characters and SHA-1 40.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ralrorio.Update
{
  public sealed class HashHelper
  {
    /// <summary>
    /// DownloadForm compares this result as a plain string against its expected list, so the
    /// lowercase "x2" format must match that list.
    /// </summary>
    public static string ComputeMD5(string fileName)
    {
      var hashValue = string.Empty;
      if (File.Exists(fileName))
      {
        using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
          var mD5Hash = MD5.Create();
          var bytValue = mD5Hash.ComputeHash(fileStream);
          mD5Hash.Clear();

          var sBuilder = new StringBuilder();
          for (var i = 0; i < bytValue.Length; i++)
            sBuilder.Append(bytValue[i].ToString("x2"));

          hashValue = sBuilder.ToString();
        }
      }
      return hashValue;
    }

    public static string ComputeCRC32(string fileName)
    {
      var hashValue = string.Empty;
      if (File.Exists(fileName))
      {
        using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
          // Crc32 is used through ComputeHash and Clear, the same way as the framework hash types
          // above and below.
          var crc32C = new Crc32();
          var bytValue = crc32C.ComputeHash(fileStream);
          crc32C.Clear();

          var sBuilder = new StringBuilder();
          for (var i = 0; i < bytValue.Length; i++)
            sBuilder.Append(bytValue[i].ToString("x2"));

          hashValue = sBuilder.ToString();
        }
      }
      return hashValue;
    }

    public static string ComputeSHA1(string fileName)
    {
      var hashValue = string.Empty;
      if (File.Exists(fileName))
      {
        using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
          var sha1Hash = SHA1.Create();
          var bytValue = sha1Hash.ComputeHash(fileStream);
          sha1Hash.Clear();

          var sBuilder = new StringBuilder();
          for (var i = 0; i < bytValue.Length; i++)
            sBuilder.Append(bytValue[i].ToString("x2"));

          hashValue = sBuilder.ToString();
        }
      }
      return hashValue;
    }
  }
}
