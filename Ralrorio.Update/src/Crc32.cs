using System.Security.Cryptography;

namespace Ralrorio.Update
{
  //CRC-32（多项式 0xEDB88320），结果按高位在前的 4 个字节给出
  public sealed class Crc32 : HashAlgorithm
  {
    private static readonly uint[] Table = CreateTable();

    private uint _crc;

    public Crc32()
    {
      HashSizeValue = 32;
      Initialize();
    }

    public override void Initialize()
    {
      _crc = 0xFFFFFFFF;
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
      for (var i = ibStart; i < ibStart + cbSize; i++)
        _crc = (_crc >> 8) ^ Table[(_crc ^ array[i]) & 0xFF];
    }

    protected override byte[] HashFinal()
    {
      var crc = ~_crc;
      return new[] {(byte) (crc >> 24), (byte) (crc >> 16), (byte) (crc >> 8), (byte) crc};
    }

    private static uint[] CreateTable()
    {
      var table = new uint[256];
      for (uint i = 0; i < 256; i++)
      {
        var c = i;
        for (var k = 0; k < 8; k++)
          c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        table[i] = c;
      }
      return table;
    }
  }
}
