/*
 * Checks the UDP receiver end to end over loopback. It registers a callback that records only the
 * first status, then sends a 10-byte datagram followed by a 795-byte one. It asserts that the
 * callback fired within ten seconds and that the model bytes, the scan length and the final byte
 * came through, which shows the short datagram was dropped.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sakura;
using Xunit;

namespace GarleTra.Tests
{
  public class UDPSlaveTests
  {
    [Fact]
    public void HandsOnOnlyAWholeStatusDatagram()
    {
      Operation.UDPSlaveType received = default(Operation.UDPSlaveType);
      ManualResetEventSlim called = new ManualResetEventSlim();
      Operation.SetUDPSlaveCallback((ref Operation.UDPSlaveType status) =>
      {
        if (!called.IsSet)
        {
          received = status;
          called.Set();
        }
      });
      byte[] datagram = new byte[795];
      Encoding.ASCII.GetBytes("SC-7").CopyTo(datagram, 0);
      // BitConverter uses the machine's byte order, little-endian on the usual hardware, so 10000
      // = 0x2710 is written as 0x10, 0x27, 0, 0.
      BitConverter.GetBytes(10000).CopyTo(datagram, 10);
      datagram[794] = 42;
      using (UdpClient client = new UdpClient())
      {
        client.Send(new byte[10], 10, "127.0.0.1", Operation.UDPSlavePort);
        client.Send(datagram, datagram.Length, "127.0.0.1", Operation.UDPSlavePort);
      }

      Assert.True(called.Wait(TimeSpan.FromSeconds(10)));
      Assert.Equal(new byte[] { (byte)'S', (byte)'C', (byte)'-', (byte)'7', 0 },
        new byte[] { received.ModelName1, received.ModelName2, received.ModelName3, received.ModelName4, received.ModelName5 });
      Assert.Equal(new byte[] { 0x10, 0x27, 0, 0 },
        new byte[] { received.scanLength1, received.scanLength2, received.scanLength3, received.scanLength4 });
      Assert.Equal(42, received.pcFavouritesJ40);
    }
  }
}
