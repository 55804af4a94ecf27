// Stands in for the scanner, a device on the network: it builds one status datagram from its
// arguments and sends it once to localhost on port 50010, where the program receives it.
using System;
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Text;

namespace Scanner
{
  public static class Program
  {
    private const string Usage = "usage: dotnet run --project stubs/Scanner -- <model> <scan length> <scans> <copies> <firmware a.b.c> [errors] [PC favourites] [printer favourites]";

    /// <summary>
    /// Offsets of the status layout: model 10 bytes, three Int32 counts, firmware 3 bytes, errors
    /// 10 bytes, 9 printer and 10 PC favourites of 40 bytes each.
    /// </summary>
    public static int Main(string[] args)
    {
      byte[] datagram = new byte[795];
      try
      {
        if (args.Length < 5)
        {
          throw new FormatException();
        }
        WriteText(datagram, 0, 10, args[0]);
        WriteCount(datagram, 10, args[1]);
        WriteCount(datagram, 14, args[2]);
        WriteCount(datagram, 18, args[3]);
        string[] firmware = args[4].Split('.');
        if (firmware.Length != 3)
        {
          throw new FormatException();
        }
        WriteBytes(datagram, 22, 3, firmware);
        WriteBytes(datagram, 25, 10, Items(args, 5, ','));
        string[] pcFavourites = Items(args, 6, '|');
        string[] printerFavourites = Items(args, 7, '|');
        if (pcFavourites.Length > 10 || printerFavourites.Length > 9)
        {
          throw new FormatException();
        }
        for (int k = 0; k < printerFavourites.Length; k++)
        {
          WriteText(datagram, 35 + 40 * k, 40, printerFavourites[k]);
        }
        for (int k = 0; k < pcFavourites.Length; k++)
        {
          WriteText(datagram, 395 + 40 * k, 40, pcFavourites[k]);
        }
      }
      catch (Exception e) when (e is FormatException || e is OverflowException)
      {
        Console.Error.WriteLine(Usage);
        return 1;
      }
      using (UdpClient client = new UdpClient())
      {
        client.Send(datagram, datagram.Length, "localhost", 50010);
      }
      return 0;
    }

    private static string[] Items(string[] args, int index, char separator)
    {
      return args.Length > index && args[index].Length > 0 ? args[index].Split(separator) : new string[0];
    }

    private static void WriteText(byte[] datagram, int offset, int length, string text)
    {
      if (Encoding.ASCII.GetByteCount(text) > length)
      {
        throw new FormatException();
      }
      Encoding.ASCII.GetBytes(text, 0, text.Length, datagram, offset);
    }

    private static void WriteCount(byte[] datagram, int offset, string number)
    {
      BinaryPrimitives.WriteInt32LittleEndian(datagram.AsSpan(offset), int.Parse(number, CultureInfo.InvariantCulture));
    }

    private static void WriteBytes(byte[] datagram, int offset, int length, string[] numbers)
    {
      if (numbers.Length > length)
      {
        throw new FormatException();
      }
      for (int i = 0; i < numbers.Length; i++)
      {
        datagram[offset + i] = byte.Parse(numbers[i], CultureInfo.InvariantCulture);
      }
    }
  }
}
