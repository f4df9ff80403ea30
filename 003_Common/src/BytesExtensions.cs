using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
  public static class BytesExtensions
  {
    /// <summary>
    /// Convierte un array de bytes a un string hexadecimal
    /// </summary>
    public static string ToHexString(this byte[] bytes)
    {
      return BitConverter.ToString(bytes).Replace("-", " ");
    }
    /// <summary>
    /// Convierte una lista de bytes a un string hexadecimal
    /// </summary>
    public static string ToHexString(this List<byte> bytes)
    {
      return BitConverter.ToString(bytes.ToArray()).Replace("-", " ");
    }

    /// <summary>
    /// Convierte un array de bytes en una cadena de caracteres representando un Base64String
    /// </summary>
    public static string ToBase64String(this byte[] bytes)
    {
      return Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// Convierte un string hexadecimal separado por espacios en un array de bytes
    /// </summary>
    public static byte[] FromHextStringToBytes(this string str)
    {
      var bytes = Enumerable.Range(0, str.Length)
        .Where(x => x % 3 == 0)
        .Select(x => Convert.ToByte(str.Substring(x, 2), 16))
        .ToArray();

      return bytes;
    }
  }
}
