/*
 * Receives the scanner's status datagrams on a fixed UDP port and passes each one to a single
 * callback that can be replaced. SetUDPSlaveCallback stores the callback. On its first call only,
 * it also binds the port and starts a background thread that runs ReceiveUDPSlave. That thread
 * blocks on the socket and drops any datagram whose length differs from
 * Marshal.SizeOf(UDPSlaveType). It copies each matching datagram into a UDPSlaveType through a
 * pinned handle and passes it by reference to whichever callback is stored at that moment. The
 * callback field is written on the caller's thread and read on the receiver thread. Datagrams sent
 * before the first call find no bound port and are lost.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Sakura
{
  public static partial class Operation
  {
    /// <summary>
    /// Because this is a const, its value is compiled into every caller that names it, such as the
    /// tests, so those callers must be rebuilt after a change. It must also match the port that
    /// senders aim at.
    /// </summary>
    public const int UDPSlavePort = 50010;
    /// <summary>
    /// Shared between threads: SetUDPSlaveCallback writes it on the caller's thread, and
    /// ReceiveUDPSlave reads it afresh for each accepted datagram. A replacement therefore applies
    /// to later datagrams without restarting the receiver. It is invoked without a null check.
    /// </summary>
    private static DllUDPSlaveCallback udpSlaveCallback;
    /// <summary>
    /// Null until the first SetUDPSlaveCallback binds the port; once it is non-null, the receiver
    /// thread exists. Nothing shown closes or clears it, so the port stays bound for the life of
    /// the process.
    /// </summary>
    private static UdpClient udpSlaveClient;

    /// <summary>
    /// The scanner's status datagram, byte for byte in field order (795 bytes): model name (10),
    /// scan length, scans and copies (four bytes each, least significant first), firmware (3),
    /// errors (10), nine printer favourites A to I and ten PC favourites A to J (40 ASCII bytes
    /// each, NUL padded).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UDPSlaveType
    {
      /// <summary>
      /// Offsets 0 to 9 hold the model name as NUL-padded ASCII; a four-character name such as SC-7
      /// leaves ModelName5 to ModelName10 zero. Every field is a separate byte, not an array, so
      /// with sequential layout and Pack = 1 the n-th declared byte is byte n of the datagram.
      /// Adding, removing or reordering a field shifts every later offset and changes
      /// Marshal.SizeOf, and ReceiveUDPSlave would then drop every datagram of the old length.
      /// </summary>
      public byte ModelName1, ModelName2, ModelName3, ModelName4, ModelName5, ModelName6, ModelName7, ModelName8, ModelName9, ModelName10;
      /// <summary>
      /// Offsets 10 to 13 hold the scan length, 14 to 17 the scans and 18 to 21 the copies, each
      /// four bytes with the least significant first. The count is rebuilt as b1 | b2 &lt;&lt; 8 |
      /// b3 &lt;&lt; 16 | b4 &lt;&lt; 24, so 10000 arrives as 0x10, 0x27, 0, 0 and 0x10 + 0x27 ·
      /// 256 = 16 + 9984 = 10000. Offsets 22 to 24 are the three firmware bytes.
      /// </summary>
      public byte scanLength1, scanLength2, scanLength3, scanLength4, noScans1, noScans2, noScans3, noScans4, noCopies1, noCopies2, noCopies3, noCopies4, fWVersion1, fWVersion2, fWVersion3;
      /// <summary>
      /// Offsets 25 to 34 hold ten error bytes, copied as they arrive; nothing in this file
      /// interprets them.
      /// </summary>
      public byte errors1, errors2, errors3, errors4, errors5, errors6, errors7, errors8, errors9, errors10;
      /// <summary>
      /// Printer favourites begin at offset 35 as nine names, A to I, of 40 bytes each, so
      /// favourite k (A = 0) starts at 35 + 40 · k, and A fills 35 to 74. Each name is NUL-padded
      /// ASCII, and a name of exactly 40 characters has no NUL, so a reader stops at the first NUL
      /// or after the 40th byte.
      /// </summary>
      public byte printerFavouritesA01, printerFavouritesA02, printerFavouritesA03, printerFavouritesA04, printerFavouritesA05, printerFavouritesA06, printerFavouritesA07, printerFavouritesA08, printerFavouritesA09, printerFavouritesA10;
      public byte printerFavouritesA11, printerFavouritesA12, printerFavouritesA13, printerFavouritesA14, printerFavouritesA15, printerFavouritesA16, printerFavouritesA17, printerFavouritesA18, printerFavouritesA19, printerFavouritesA20;
      public byte printerFavouritesA21, printerFavouritesA22, printerFavouritesA23, printerFavouritesA24, printerFavouritesA25, printerFavouritesA26, printerFavouritesA27, printerFavouritesA28, printerFavouritesA29, printerFavouritesA30;
      public byte printerFavouritesA31, printerFavouritesA32, printerFavouritesA33, printerFavouritesA34, printerFavouritesA35, printerFavouritesA36, printerFavouritesA37, printerFavouritesA38, printerFavouritesA39, printerFavouritesA40;
      /// <summary>
      /// Printer favourite B occupies offsets 75 to 114.
      /// </summary>
      public byte printerFavouritesB01, printerFavouritesB02, printerFavouritesB03, printerFavouritesB04, printerFavouritesB05, printerFavouritesB06, printerFavouritesB07, printerFavouritesB08, printerFavouritesB09, printerFavouritesB10;
      public byte printerFavouritesB11, printerFavouritesB12, printerFavouritesB13, printerFavouritesB14, printerFavouritesB15, printerFavouritesB16, printerFavouritesB17, printerFavouritesB18, printerFavouritesB19, printerFavouritesB20;
      public byte printerFavouritesB21, printerFavouritesB22, printerFavouritesB23, printerFavouritesB24, printerFavouritesB25, printerFavouritesB26, printerFavouritesB27, printerFavouritesB28, printerFavouritesB29, printerFavouritesB30;
      public byte printerFavouritesB31, printerFavouritesB32, printerFavouritesB33, printerFavouritesB34, printerFavouritesB35, printerFavouritesB36, printerFavouritesB37, printerFavouritesB38, printerFavouritesB39, printerFavouritesB40;
      public byte printerFavouritesC01, printerFavouritesC02, printerFavouritesC03, printerFavouritesC04, printerFavouritesC05, printerFavouritesC06, printerFavouritesC07, printerFavouritesC08, printerFavouritesC09, printerFavouritesC10;
      public byte printerFavouritesC11, printerFavouritesC12, printerFavouritesC13, printerFavouritesC14, printerFavouritesC15, printerFavouritesC16, printerFavouritesC17, printerFavouritesC18, printerFavouritesC19, printerFavouritesC20;
      public byte printerFavouritesC21, printerFavouritesC22, printerFavouritesC23, printerFavouritesC24, printerFavouritesC25, printerFavouritesC26, printerFavouritesC27, printerFavouritesC28, printerFavouritesC29, printerFavouritesC30;
      public byte printerFavouritesC31, printerFavouritesC32, printerFavouritesC33, printerFavouritesC34, printerFavouritesC35, printerFavouritesC36, printerFavouritesC37, printerFavouritesC38, printerFavouritesC39, printerFavouritesC40;
      public byte printerFavouritesD01, printerFavouritesD02, printerFavouritesD03, printerFavouritesD04, printerFavouritesD05, printerFavouritesD06, printerFavouritesD07, printerFavouritesD08, printerFavouritesD09, printerFavouritesD10;
      public byte printerFavouritesD11, printerFavouritesD12, printerFavouritesD13, printerFavouritesD14, printerFavouritesD15, printerFavouritesD16, printerFavouritesD17, printerFavouritesD18, printerFavouritesD19, printerFavouritesD20;
      public byte printerFavouritesD21, printerFavouritesD22, printerFavouritesD23, printerFavouritesD24, printerFavouritesD25, printerFavouritesD26, printerFavouritesD27, printerFavouritesD28, printerFavouritesD29, printerFavouritesD30;
      public byte printerFavouritesD31, printerFavouritesD32, printerFavouritesD33, printerFavouritesD34, printerFavouritesD35, printerFavouritesD36, printerFavouritesD37, printerFavouritesD38, printerFavouritesD39, printerFavouritesD40;
      public byte printerFavouritesE01, printerFavouritesE02, printerFavouritesE03, printerFavouritesE04, printerFavouritesE05, printerFavouritesE06, printerFavouritesE07, printerFavouritesE08, printerFavouritesE09, printerFavouritesE10;
      public byte printerFavouritesE11, printerFavouritesE12, printerFavouritesE13, printerFavouritesE14, printerFavouritesE15, printerFavouritesE16, printerFavouritesE17, printerFavouritesE18, printerFavouritesE19, printerFavouritesE20;
      public byte printerFavouritesE21, printerFavouritesE22, printerFavouritesE23, printerFavouritesE24, printerFavouritesE25, printerFavouritesE26, printerFavouritesE27, printerFavouritesE28, printerFavouritesE29, printerFavouritesE30;
      public byte printerFavouritesE31, printerFavouritesE32, printerFavouritesE33, printerFavouritesE34, printerFavouritesE35, printerFavouritesE36, printerFavouritesE37, printerFavouritesE38, printerFavouritesE39, printerFavouritesE40;
      public byte printerFavouritesF01, printerFavouritesF02, printerFavouritesF03, printerFavouritesF04, printerFavouritesF05, printerFavouritesF06, printerFavouritesF07, printerFavouritesF08, printerFavouritesF09, printerFavouritesF10;
      public byte printerFavouritesF11, printerFavouritesF12, printerFavouritesF13, printerFavouritesF14, printerFavouritesF15, printerFavouritesF16, printerFavouritesF17, printerFavouritesF18, printerFavouritesF19, printerFavouritesF20;
      public byte printerFavouritesF21, printerFavouritesF22, printerFavouritesF23, printerFavouritesF24, printerFavouritesF25, printerFavouritesF26, printerFavouritesF27, printerFavouritesF28, printerFavouritesF29, printerFavouritesF30;
      public byte printerFavouritesF31, printerFavouritesF32, printerFavouritesF33, printerFavouritesF34, printerFavouritesF35, printerFavouritesF36, printerFavouritesF37, printerFavouritesF38, printerFavouritesF39, printerFavouritesF40;
      public byte printerFavouritesG01, printerFavouritesG02, printerFavouritesG03, printerFavouritesG04, printerFavouritesG05, printerFavouritesG06, printerFavouritesG07, printerFavouritesG08, printerFavouritesG09, printerFavouritesG10;
      public byte printerFavouritesG11, printerFavouritesG12, printerFavouritesG13, printerFavouritesG14, printerFavouritesG15, printerFavouritesG16, printerFavouritesG17, printerFavouritesG18, printerFavouritesG19, printerFavouritesG20;
      public byte printerFavouritesG21, printerFavouritesG22, printerFavouritesG23, printerFavouritesG24, printerFavouritesG25, printerFavouritesG26, printerFavouritesG27, printerFavouritesG28, printerFavouritesG29, printerFavouritesG30;
      public byte printerFavouritesG31, printerFavouritesG32, printerFavouritesG33, printerFavouritesG34, printerFavouritesG35, printerFavouritesG36, printerFavouritesG37, printerFavouritesG38, printerFavouritesG39, printerFavouritesG40;
      public byte printerFavouritesH01, printerFavouritesH02, printerFavouritesH03, printerFavouritesH04, printerFavouritesH05, printerFavouritesH06, printerFavouritesH07, printerFavouritesH08, printerFavouritesH09, printerFavouritesH10;
      public byte printerFavouritesH11, printerFavouritesH12, printerFavouritesH13, printerFavouritesH14, printerFavouritesH15, printerFavouritesH16, printerFavouritesH17, printerFavouritesH18, printerFavouritesH19, printerFavouritesH20;
      public byte printerFavouritesH21, printerFavouritesH22, printerFavouritesH23, printerFavouritesH24, printerFavouritesH25, printerFavouritesH26, printerFavouritesH27, printerFavouritesH28, printerFavouritesH29, printerFavouritesH30;
      public byte printerFavouritesH31, printerFavouritesH32, printerFavouritesH33, printerFavouritesH34, printerFavouritesH35, printerFavouritesH36, printerFavouritesH37, printerFavouritesH38, printerFavouritesH39, printerFavouritesH40;
      /// <summary>
      /// Printer favourite I, the last of nine, occupies offsets 355 to 394.
      /// </summary>
      public byte printerFavouritesI01, printerFavouritesI02, printerFavouritesI03, printerFavouritesI04, printerFavouritesI05, printerFavouritesI06, printerFavouritesI07, printerFavouritesI08, printerFavouritesI09, printerFavouritesI10;
      public byte printerFavouritesI11, printerFavouritesI12, printerFavouritesI13, printerFavouritesI14, printerFavouritesI15, printerFavouritesI16, printerFavouritesI17, printerFavouritesI18, printerFavouritesI19, printerFavouritesI20;
      public byte printerFavouritesI21, printerFavouritesI22, printerFavouritesI23, printerFavouritesI24, printerFavouritesI25, printerFavouritesI26, printerFavouritesI27, printerFavouritesI28, printerFavouritesI29, printerFavouritesI30;
      public byte printerFavouritesI31, printerFavouritesI32, printerFavouritesI33, printerFavouritesI34, printerFavouritesI35, printerFavouritesI36, printerFavouritesI37, printerFavouritesI38, printerFavouritesI39, printerFavouritesI40;
      /// <summary>
      /// PC favourites follow at 35 + 9 · 40 = 395 as ten names, A to J, of 40 bytes each, so PC
      /// favourite k starts at 395 + 40 · k, and A fills 395 to 434.
      /// </summary>
      public byte pcFavouritesA01, pcFavouritesA02, pcFavouritesA03, pcFavouritesA04, pcFavouritesA05, pcFavouritesA06, pcFavouritesA07, pcFavouritesA08, pcFavouritesA09, pcFavouritesA10;
      public byte pcFavouritesA11, pcFavouritesA12, pcFavouritesA13, pcFavouritesA14, pcFavouritesA15, pcFavouritesA16, pcFavouritesA17, pcFavouritesA18, pcFavouritesA19, pcFavouritesA20;
      public byte pcFavouritesA21, pcFavouritesA22, pcFavouritesA23, pcFavouritesA24, pcFavouritesA25, pcFavouritesA26, pcFavouritesA27, pcFavouritesA28, pcFavouritesA29, pcFavouritesA30;
      public byte pcFavouritesA31, pcFavouritesA32, pcFavouritesA33, pcFavouritesA34, pcFavouritesA35, pcFavouritesA36, pcFavouritesA37, pcFavouritesA38, pcFavouritesA39, pcFavouritesA40;
      public byte pcFavouritesB01, pcFavouritesB02, pcFavouritesB03, pcFavouritesB04, pcFavouritesB05, pcFavouritesB06, pcFavouritesB07, pcFavouritesB08, pcFavouritesB09, pcFavouritesB10;
      public byte pcFavouritesB11, pcFavouritesB12, pcFavouritesB13, pcFavouritesB14, pcFavouritesB15, pcFavouritesB16, pcFavouritesB17, pcFavouritesB18, pcFavouritesB19, pcFavouritesB20;
      public byte pcFavouritesB21, pcFavouritesB22, pcFavouritesB23, pcFavouritesB24, pcFavouritesB25, pcFavouritesB26, pcFavouritesB27, pcFavouritesB28, pcFavouritesB29, pcFavouritesB30;
      public byte pcFavouritesB31, pcFavouritesB32, pcFavouritesB33, pcFavouritesB34, pcFavouritesB35, pcFavouritesB36, pcFavouritesB37, pcFavouritesB38, pcFavouritesB39, pcFavouritesB40;
      public byte pcFavouritesC01, pcFavouritesC02, pcFavouritesC03, pcFavouritesC04, pcFavouritesC05, pcFavouritesC06, pcFavouritesC07, pcFavouritesC08, pcFavouritesC09, pcFavouritesC10;
      public byte pcFavouritesC11, pcFavouritesC12, pcFavouritesC13, pcFavouritesC14, pcFavouritesC15, pcFavouritesC16, pcFavouritesC17, pcFavouritesC18, pcFavouritesC19, pcFavouritesC20;
      public byte pcFavouritesC21, pcFavouritesC22, pcFavouritesC23, pcFavouritesC24, pcFavouritesC25, pcFavouritesC26, pcFavouritesC27, pcFavouritesC28, pcFavouritesC29, pcFavouritesC30;
      public byte pcFavouritesC31, pcFavouritesC32, pcFavouritesC33, pcFavouritesC34, pcFavouritesC35, pcFavouritesC36, pcFavouritesC37, pcFavouritesC38, pcFavouritesC39, pcFavouritesC40;
      public byte pcFavouritesD01, pcFavouritesD02, pcFavouritesD03, pcFavouritesD04, pcFavouritesD05, pcFavouritesD06, pcFavouritesD07, pcFavouritesD08, pcFavouritesD09, pcFavouritesD10;
      public byte pcFavouritesD11, pcFavouritesD12, pcFavouritesD13, pcFavouritesD14, pcFavouritesD15, pcFavouritesD16, pcFavouritesD17, pcFavouritesD18, pcFavouritesD19, pcFavouritesD20;
      public byte pcFavouritesD21, pcFavouritesD22, pcFavouritesD23, pcFavouritesD24, pcFavouritesD25, pcFavouritesD26, pcFavouritesD27, pcFavouritesD28, pcFavouritesD29, pcFavouritesD30;
      public byte pcFavouritesD31, pcFavouritesD32, pcFavouritesD33, pcFavouritesD34, pcFavouritesD35, pcFavouritesD36, pcFavouritesD37, pcFavouritesD38, pcFavouritesD39, pcFavouritesD40;
      public byte pcFavouritesE01, pcFavouritesE02, pcFavouritesE03, pcFavouritesE04, pcFavouritesE05, pcFavouritesE06, pcFavouritesE07, pcFavouritesE08, pcFavouritesE09, pcFavouritesE10;
      public byte pcFavouritesE11, pcFavouritesE12, pcFavouritesE13, pcFavouritesE14, pcFavouritesE15, pcFavouritesE16, pcFavouritesE17, pcFavouritesE18, pcFavouritesE19, pcFavouritesE20;
      public byte pcFavouritesE21, pcFavouritesE22, pcFavouritesE23, pcFavouritesE24, pcFavouritesE25, pcFavouritesE26, pcFavouritesE27, pcFavouritesE28, pcFavouritesE29, pcFavouritesE30;
      public byte pcFavouritesE31, pcFavouritesE32, pcFavouritesE33, pcFavouritesE34, pcFavouritesE35, pcFavouritesE36, pcFavouritesE37, pcFavouritesE38, pcFavouritesE39, pcFavouritesE40;
      public byte pcFavouritesF01, pcFavouritesF02, pcFavouritesF03, pcFavouritesF04, pcFavouritesF05, pcFavouritesF06, pcFavouritesF07, pcFavouritesF08, pcFavouritesF09, pcFavouritesF10;
      public byte pcFavouritesF11, pcFavouritesF12, pcFavouritesF13, pcFavouritesF14, pcFavouritesF15, pcFavouritesF16, pcFavouritesF17, pcFavouritesF18, pcFavouritesF19, pcFavouritesF20;
      public byte pcFavouritesF21, pcFavouritesF22, pcFavouritesF23, pcFavouritesF24, pcFavouritesF25, pcFavouritesF26, pcFavouritesF27, pcFavouritesF28, pcFavouritesF29, pcFavouritesF30;
      public byte pcFavouritesF31, pcFavouritesF32, pcFavouritesF33, pcFavouritesF34, pcFavouritesF35, pcFavouritesF36, pcFavouritesF37, pcFavouritesF38, pcFavouritesF39, pcFavouritesF40;
      public byte pcFavouritesG01, pcFavouritesG02, pcFavouritesG03, pcFavouritesG04, pcFavouritesG05, pcFavouritesG06, pcFavouritesG07, pcFavouritesG08, pcFavouritesG09, pcFavouritesG10;
      public byte pcFavouritesG11, pcFavouritesG12, pcFavouritesG13, pcFavouritesG14, pcFavouritesG15, pcFavouritesG16, pcFavouritesG17, pcFavouritesG18, pcFavouritesG19, pcFavouritesG20;
      public byte pcFavouritesG21, pcFavouritesG22, pcFavouritesG23, pcFavouritesG24, pcFavouritesG25, pcFavouritesG26, pcFavouritesG27, pcFavouritesG28, pcFavouritesG29, pcFavouritesG30;
      public byte pcFavouritesG31, pcFavouritesG32, pcFavouritesG33, pcFavouritesG34, pcFavouritesG35, pcFavouritesG36, pcFavouritesG37, pcFavouritesG38, pcFavouritesG39, pcFavouritesG40;
      public byte pcFavouritesH01, pcFavouritesH02, pcFavouritesH03, pcFavouritesH04, pcFavouritesH05, pcFavouritesH06, pcFavouritesH07, pcFavouritesH08, pcFavouritesH09, pcFavouritesH10;
      public byte pcFavouritesH11, pcFavouritesH12, pcFavouritesH13, pcFavouritesH14, pcFavouritesH15, pcFavouritesH16, pcFavouritesH17, pcFavouritesH18, pcFavouritesH19, pcFavouritesH20;
      public byte pcFavouritesH21, pcFavouritesH22, pcFavouritesH23, pcFavouritesH24, pcFavouritesH25, pcFavouritesH26, pcFavouritesH27, pcFavouritesH28, pcFavouritesH29, pcFavouritesH30;
      public byte pcFavouritesH31, pcFavouritesH32, pcFavouritesH33, pcFavouritesH34, pcFavouritesH35, pcFavouritesH36, pcFavouritesH37, pcFavouritesH38, pcFavouritesH39, pcFavouritesH40;
      public byte pcFavouritesI01, pcFavouritesI02, pcFavouritesI03, pcFavouritesI04, pcFavouritesI05, pcFavouritesI06, pcFavouritesI07, pcFavouritesI08, pcFavouritesI09, pcFavouritesI10;
      public byte pcFavouritesI11, pcFavouritesI12, pcFavouritesI13, pcFavouritesI14, pcFavouritesI15, pcFavouritesI16, pcFavouritesI17, pcFavouritesI18, pcFavouritesI19, pcFavouritesI20;
      public byte pcFavouritesI21, pcFavouritesI22, pcFavouritesI23, pcFavouritesI24, pcFavouritesI25, pcFavouritesI26, pcFavouritesI27, pcFavouritesI28, pcFavouritesI29, pcFavouritesI30;
      public byte pcFavouritesI31, pcFavouritesI32, pcFavouritesI33, pcFavouritesI34, pcFavouritesI35, pcFavouritesI36, pcFavouritesI37, pcFavouritesI38, pcFavouritesI39, pcFavouritesI40;
      /// <summary>
      /// PC favourite J ends the layout at offsets 755 to 794, so pcFavouritesJ40 is byte 794. The
      /// total is 395 + 10 · 40 = 795 bytes, the exact length ReceiveUDPSlave requires.
      /// </summary>
      public byte pcFavouritesJ01, pcFavouritesJ02, pcFavouritesJ03, pcFavouritesJ04, pcFavouritesJ05, pcFavouritesJ06, pcFavouritesJ07, pcFavouritesJ08, pcFavouritesJ09, pcFavouritesJ10;
      public byte pcFavouritesJ11, pcFavouritesJ12, pcFavouritesJ13, pcFavouritesJ14, pcFavouritesJ15, pcFavouritesJ16, pcFavouritesJ17, pcFavouritesJ18, pcFavouritesJ19, pcFavouritesJ20;
      public byte pcFavouritesJ21, pcFavouritesJ22, pcFavouritesJ23, pcFavouritesJ24, pcFavouritesJ25, pcFavouritesJ26, pcFavouritesJ27, pcFavouritesJ28, pcFavouritesJ29, pcFavouritesJ30;
      public byte pcFavouritesJ31, pcFavouritesJ32, pcFavouritesJ33, pcFavouritesJ34, pcFavouritesJ35, pcFavouritesJ36, pcFavouritesJ37, pcFavouritesJ38, pcFavouritesJ39, pcFavouritesJ40;
    }

    /// <summary>
    /// The callback runs on the receiver thread, not the WPF UI thread, so a handler that touches
    /// window content must go through that content's Dispatcher. The 795-byte status is passed as a
    /// reference to ReceiveUDPSlave's local variable rather than copied for the call. Changes the
    /// handler makes through it stay in that local, and keeping the status means assigning it to a
    /// variable of the handler's own.
    /// </summary>
    public delegate void DllUDPSlaveCallback(ref UDPSlaveType errorType);

    public delegate void UPDSlaveCallbackDelegate(UDPSlaveType errorType);

    /// <summary>
    /// Keeps the callback. The first call binds UDPSlavePort on all local addresses and starts the
    /// background thread that hands each status datagram to the callback; a later call only
    /// replaces the callback.
    /// </summary>
    public static void SetUDPSlaveCallback(DllUDPSlaveCallback callback)
    {
      // Stored before the port is bound and the thread is started, so the first accepted datagram
      // already has a handler; in the reverse order, a datagram arriving in between would meet a
      // null callback.
      udpSlaveCallback = callback;
      // Only the first call binds and starts a thread; later calls only swap the callback, so one
      // receiver thread serves all of them.
      if (udpSlaveClient == null)
      {
        // UdpClient(int) binds the port on every local IPv4 address. If another process already
        // holds the port, this throws SocketException before the field is assigned, so the field
        // stays null and a later call tries again.
        udpSlaveClient = new UdpClient(UDPSlavePort);
        Thread receiver = new Thread(ReceiveUDPSlave);
        // A background thread does not keep the process alive, so closing the main window ends the
        // program even though this thread stays blocked in Receive.
        receiver.IsBackground = true;
        receiver.Start();
      }
    }

    /// <summary>
    /// Runs for as long as the program does. A datagram of any other length than the status is
    /// dropped.
    /// </summary>
    private static void ReceiveUDPSlave()
    {
      // Receive fills this with each datagram's source address. It is never checked, so a datagram
      // from any address and port is accepted.
      IPEndPoint sender = null;
      while (true)
      {
        // Blocks until a whole datagram arrives and returns exactly its bytes. An exception from
        // Receive is not caught here and leaves the thread.
        byte[] datagram = udpSlaveClient.Receive(ref sender);
        // Marshal.SizeOf gives 795 for this layout. This guard keeps PtrToStructure below inside
        // the array, since PtrToStructure reads that many bytes from the pointer whatever the
        // array's length. The test's 10-byte datagram is skipped here, and only its 795-byte
        // datagram reaches the callback.
        if (datagram.Length != Marshal.SizeOf(typeof(UDPSlaveType)))
        {
          continue;
        }
        // Pinning stops the garbage collector from moving the array while its raw address is in
        // use; AddrOfPinnedObject points at element 0.
        GCHandle handle = GCHandle.Alloc(datagram, GCHandleType.Pinned);
        UDPSlaveType status;
        try
        {
          // Copies the bytes into a new struct in declaration order, so datagram[0] lands in
          // ModelName1, datagram[10] in scanLength1 and datagram[794] in pcFavouritesJ40.
          status = (UDPSlaveType)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(UDPSlaveType));
        }
        finally
        {
          // Freed in finally so the pin is released even if PtrToStructure throws; a pinned handle
          // that is never freed keeps the array from ever being collected.
          handle.Free();
        }
        // Called after the handle is freed, on this thread, with no catch, so an exception from
        // the handler leaves the thread. The next datagram is not read until the handler returns,
        // and datagrams that arrive meanwhile wait in the socket's receive buffer.
        udpSlaveCallback(ref status);
      }
    }
  }
}
