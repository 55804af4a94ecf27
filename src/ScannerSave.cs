/*
 * Shows a scanner's reported status on a WPF page and saves it to a text file. A status record
 * arrives through UDPSlaveCallbackDelegate, which passes it to the UI thread. There UpdateUDPSlave
 * stores it in the static slave field, and UpdateScannerListing decodes its fixed byte fields into
 * the static scanErrors struct and a one-row summary list. Clicking that row reveals the lower
 * list and the Select and Save buttons: Select fills the lower list from the decoded arrays, and
 * Save writes everything to scannerInfo.txt in the scan directory after dialog confirmation.
 * Because slave and scanErrors are static, every instance of this control, and any code using the
 * Slave and ScanErrors properties, shares one decoded status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sakura;

namespace GarleTra
{
  public partial class ScannerSave : UserControl
  {
    /// <summary>
    /// Decoded form of one status record: the counts and the firmware version as display text, plus
    /// three arrays that UpdateScannerListing sizes as 10 error codes, 9 printer favourites and 10
    /// PC favourites. As a value type, any copy taken through ScanErrors is independent of the
    /// static field.
    /// </summary>
    public struct ScannerErrors
    {
      public string ModelName;
      /// <summary>
      /// Held as text because it is only shown and written to the file; UpdateScannerListing
      /// formats it from a 32-bit integer, as it does the two counts below.
      /// </summary>
      public string scanLength;
      public string noOfScans;
      public string noOfCopies;
      public string fwVersion;
      /// <summary>
      /// Each entry is one status byte written as decimal text, so a filled array holds 10 entries.
      /// </summary>
      public string[] errorList;
      /// <summary>
      /// Nine entries, one fewer than the other two arrays, so SelectButton_Click puts an empty
      /// string in the printer cell of its tenth row.
      /// </summary>
      public string[] printerFavourites;
      /// <summary>
      /// Ten entries, each decoded from a 40-byte null-padded ASCII block.
      /// </summary>
      public string[] pcFavourites;
    }
    /// <summary>
    /// Source for the upper list. UpdateScannerListing leaves at most one item in it, and the list
    /// is bound by reference as ItemsSource.
    /// </summary>
    public List<ScanInfoItem> scanItems = new List<ScanInfoItem>();
    /// <summary>
    /// Source for the lower list; SelectButton_Click fills it with exactly ten rows.
    /// </summary>
    public List<ListInfoItem> listItems = new List<ListInfoItem>();
    private MainWindow mainWindowInstance;
    /// <summary>
    /// Set through SetParentInstance and used by HomeButton_Click and RefreshButton_Click.
    /// </summary>
    private MainPage parentInstance;
    /// <summary>
    /// Last status record received. It is static, so all instances read the same record, and the
    /// Slave property can replace it without passing through the callback.
    /// </summary>
    private static Operation.UDPSlaveType slave;
    /// <summary>
    /// Holds the callback created in the constructor, so the delegate object stays referenced for
    /// as long as this control is.
    /// </summary>
    private Operation.DllUDPSlaveCallback slaveCallbackA;
    /// <summary>
    /// Decoded view of slave, shared statically in the same way. ResetScanPage nulls its arrays,
    /// and UpdateScannerListing replaces the whole struct.
    /// </summary>
    private static ScannerErrors scanErrors;

    public ScannerSave()
    {
      this.InitializeComponent();
      mainWindowInstance = Operation.GetMainWindowInstance();
      // Binds the callback to this instance, so status records delivered through SlaveCallbackA
      // refresh this control's lists.
      SlaveCallbackA = UDPSlaveCallbackDelegate;
      // Hidden rather than Collapsed keeps the layout space reserved; ScannerInfoListMouseDown
      // shows these three controls once a summary row is clicked.
      SaveButton.Visibility = Visibility.Hidden;
      ListListView.Visibility = Visibility.Hidden;
      SelectButton.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Empties both lists and hides the lower one and its buttons, so they show again only after a
    /// new status is listed and its row is clicked. This means Save and Select cannot be used until
    /// the list holds data.
    /// </summary>
    public void ResetScanPage()
    {
      // Nulling the arrays leaves the scalar strings such as ModelName as they were; only a new
      // status record replaces them.
      scanErrors.pcFavourites = null;
      scanErrors.printerFavourites = null;
      scanErrors.errorList = null;
      // ItemsSource must be cleared before Items.Clear, because WPF throws
      // InvalidOperationException when Items is changed while ItemsSource is in use; the lower
      // list below follows the same order.
      ScannerInfoListbox.ClearValue(ItemsControl.ItemsSourceProperty);
      ScannerInfoListbox.Items.Clear();
      scanItems.Clear();
      ListListView.ClearValue(ItemsControl.ItemsSourceProperty);
      ListListView.Items.Clear();
      listItems.Clear();
      if (ListListView.Visibility == Visibility.Visible)
      {
        ListListView.Visibility = Visibility.Hidden;
      }
      if (SelectButton.Visibility == Visibility.Visible)
      {
        SelectButton.Visibility = Visibility.Hidden;
      }
      if (SaveButton.Visibility == Visibility.Visible)
      {
        SaveButton.Visibility = Visibility.Hidden;
      }
    }

    public void SetParentInstance(MainPage parent)
    {
      // A null argument is ignored and any parent set earlier is kept, so HomeButton_Click still
      // navigates to that one.
      if (parent != null)
      {
        parentInstance = parent;
      }
    }

    /// <summary>
    /// Rebuilds scanErrors and the one-row summary from the current slave record. Scalar fields are
    /// decoded first, then the summary row is added, then the three arrays are filled. An exception
    /// at any step is reported through Operation.SetError and skips the remaining steps, but
    /// whatever scanItems holds is still bound at the end.
    /// </summary>
    private void UpdateScannerListing()
    {
      // Unbinding before the try leaves the list empty even if decoding fails before a row is
      // added.
      ScannerInfoListbox.ClearValue(ItemsControl.ItemsSourceProperty);
      ScannerInfoListbox.Items.Clear();
      try
      {
        scanItems.Clear();
        // A fresh struct sets every field back to null, so no value from an earlier record
        // survives into this one.
        scanErrors = new ScannerErrors();
        byte[] name = { slave.ModelName1, slave.ModelName2, slave.ModelName3, slave.ModelName4, 
                          slave.ModelName5, slave.ModelName6, slave.ModelName7, slave.ModelName8, 
                          slave.ModelName9, slave.ModelName10 };
        // Encoding.ASCII turns any byte above 127 into '?'.
        string originalName = System.Text.Encoding.ASCII.GetString(name);
        // Trim removes '\0' padding from both ends only, so a zero byte between other characters
        // stays in the string. For example, the bytes of "AB" followed by eight zeros give "AB",
        // and ten zeros give an empty string.
        originalName = originalName.Trim(new char[] { '\0' });
        scanErrors.ModelName = originalName;
        // BitConverter reads the four bytes in machine byte order; on little-endian Windows the
        // first byte is the least significant. For example { 0x10, 0x27, 0x00, 0x00 } gives 10000.
        int scanSetting = BitConverter.ToInt32(new byte[] { slave.scanLength1, slave.scanLength2, slave.scanLength3, slave.scanLength4 }, 0);
        // A top byte of 0x80 or more gives a negative number; for example, four 0xFF bytes give
        // -1, stored as "-1".
        scanErrors.scanLength = scanSetting.ToString();
        // Uses the same four-byte decoding as scan length, and so do the copies below; for example
        // { 0x05, 0x01, 0x00, 0x00 } gives 5 + 256 = 261.
        int scanNo = BitConverter.ToInt32(new byte[] { slave.noScans1, slave.noScans2, slave.noScans3, slave.noScans4 }, 0);
        scanErrors.noOfScans = scanNo.ToString();
        int copies = BitConverter.ToInt32(new byte[] { slave.noCopies1, slave.noCopies2, slave.noCopies3, slave.noCopies4 }, 0);
        scanErrors.noOfCopies = copies.ToString();
        // The three parts are joined with dots and no padding; if they hold the numbers 2, 10 and
        // 3, the text is "2.10.3".
        string version = slave.fWVersion1 + "." + slave.fWVersion2 + "." + slave.fWVersion3;
        scanErrors.fwVersion = version;
        // The summary row copies the strings just stored in scanErrors, so the upper list and the
        // saved file show the same values.
        scanItems.Add(
        new ScanInfoItem
        {
          Model = scanErrors.ModelName,
          ScanLength = scanErrors.scanLength,
          CopiesNos = scanErrors.noOfCopies,
          ScanNos = scanErrors.noOfScans,
          Firmware = scanErrors.fwVersion
        }
        );

        // scanErrors was replaced just above, so this check and the two below are true on every
        // run of this method, and the arrays are always rebuilt from the new record.
        if (scanErrors.errorList == null)
        {
          scanErrors.errorList = new string[10];
          byte[] errors = new byte[] { slave.errors1, slave.errors2, slave.errors3, slave.errors4,
            slave.errors5, slave.errors6, slave.errors7, slave.errors8, slave.errors9, slave.errors10 };
          // Each slot is written on its own, so walking from index 9 down to 0 gives the same
          // result as walking up; a byte of 12 becomes "12" and a byte of 0 becomes "0".
          for (int i = errors.Count() - 1; i >= 0; i--)
          {
            scanErrors.errorList[i] = errors[i].ToString();
          }
        }
        if (scanErrors.printerFavourites == null)
        {
          // Nine slots, filled in order from the nine 40-byte blocks A to I.
          scanErrors.printerFavourites = new string[9];
          // Each favourite is a fixed 40-byte field. It is decoded and trimmed like the model
          // name, so a 40-character name fills the block with no padding left to trim.
          byte[] printerFavourites1 = { slave.printerFavouritesA01, slave.printerFavouritesA02,
                              slave.printerFavouritesA03,slave.printerFavouritesA04,slave.printerFavouritesA05
                              ,slave.printerFavouritesA06,slave.printerFavouritesA07,slave.printerFavouritesA08,
                              slave.printerFavouritesA09,slave.printerFavouritesA10,slave.printerFavouritesA11,
                              slave.printerFavouritesA12,slave.printerFavouritesA13,slave.printerFavouritesA14,
                              slave.printerFavouritesA15,slave.printerFavouritesA16,slave.printerFavouritesA17,
                              slave.printerFavouritesA18,slave.printerFavouritesA19,slave.printerFavouritesA20,
                              slave.printerFavouritesA21,slave.printerFavouritesA22,slave.printerFavouritesA23,
                              slave.printerFavouritesA24,slave.printerFavouritesA25,slave.printerFavouritesA26,
                              slave.printerFavouritesA27,slave.printerFavouritesA28,slave.printerFavouritesA29,
                              slave.printerFavouritesA30,slave.printerFavouritesA31,slave.printerFavouritesA32,
                              slave.printerFavouritesA33,slave.printerFavouritesA34,slave.printerFavouritesA35,
                              slave.printerFavouritesA36,slave.printerFavouritesA37,slave.printerFavouritesA38,
                              slave.printerFavouritesA39,slave.printerFavouritesA40 };
          string str1 = System.Text.Encoding.ASCII.GetString(printerFavourites1);
          str1 = str1.Trim(new char[] { '\0'});
          // Slot 0 holds block A, and each following slot holds the next letter's block, up to
          // slot 8 for block I.
          scanErrors.printerFavourites[0] = str1;
          printerFavourites1 = null;
          byte[] printerFavourites2 = { slave.printerFavouritesB01, slave.printerFavouritesB02,
                              slave.printerFavouritesB03,slave.printerFavouritesB04,slave.printerFavouritesB05
                              ,slave.printerFavouritesB06,slave.printerFavouritesB07,slave.printerFavouritesB08,
                              slave.printerFavouritesB09,slave.printerFavouritesB10,slave.printerFavouritesB11,
                              slave.printerFavouritesB12,slave.printerFavouritesB13,slave.printerFavouritesB14,
                              slave.printerFavouritesB15,slave.printerFavouritesB16,slave.printerFavouritesB17,
                              slave.printerFavouritesB18,slave.printerFavouritesB19,slave.printerFavouritesB20,
                              slave.printerFavouritesB21,slave.printerFavouritesB22,slave.printerFavouritesB23,
                              slave.printerFavouritesB24,slave.printerFavouritesB25,slave.printerFavouritesB26,
                              slave.printerFavouritesB27,slave.printerFavouritesB28,slave.printerFavouritesB29,
                              slave.printerFavouritesB30,slave.printerFavouritesB31,slave.printerFavouritesB32,
                              slave.printerFavouritesB33,slave.printerFavouritesB34,slave.printerFavouritesB35,
                              slave.printerFavouritesB36,slave.printerFavouritesB37,slave.printerFavouritesB38,
                              slave.printerFavouritesB39,slave.printerFavouritesB40 };
          string str2 = System.Text.Encoding.ASCII.GetString(printerFavourites2);
          str2 = str2.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[1] = str2;
          printerFavourites2 = null;
          byte[] printerFavourites3 = { slave.printerFavouritesC01, slave.printerFavouritesC02,
                              slave.printerFavouritesC03,slave.printerFavouritesC04,slave.printerFavouritesC05
                              ,slave.printerFavouritesC06,slave.printerFavouritesC07,slave.printerFavouritesC08,
                              slave.printerFavouritesC09,slave.printerFavouritesC10,slave.printerFavouritesC11,
                              slave.printerFavouritesC12,slave.printerFavouritesC13,slave.printerFavouritesC14,
                              slave.printerFavouritesC15,slave.printerFavouritesC16,slave.printerFavouritesC17,
                              slave.printerFavouritesC18,slave.printerFavouritesC19,slave.printerFavouritesC20,
                              slave.printerFavouritesC21,slave.printerFavouritesC22,slave.printerFavouritesC23,
                              slave.printerFavouritesC24,slave.printerFavouritesC25,slave.printerFavouritesC26,
                              slave.printerFavouritesC27,slave.printerFavouritesC28,slave.printerFavouritesC29,
                              slave.printerFavouritesC30,slave.printerFavouritesC31,slave.printerFavouritesC32,
                              slave.printerFavouritesC33,slave.printerFavouritesC34,slave.printerFavouritesC35,
                              slave.printerFavouritesC36,slave.printerFavouritesC37,slave.printerFavouritesC38,
                              slave.printerFavouritesC39,slave.printerFavouritesC40 };
          string str3 = System.Text.Encoding.ASCII.GetString(printerFavourites3);
          str3 = str3.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[2] = str3;
          printerFavourites3 = null;
          byte[] printerFavourites4 = { slave.printerFavouritesD01, slave.printerFavouritesD02,
                              slave.printerFavouritesD03,slave.printerFavouritesD04,slave.printerFavouritesD05
                              ,slave.printerFavouritesD06,slave.printerFavouritesD07,slave.printerFavouritesD08,
                              slave.printerFavouritesD09,slave.printerFavouritesD10,slave.printerFavouritesD11,
                              slave.printerFavouritesD12,slave.printerFavouritesD13,slave.printerFavouritesD14,
                              slave.printerFavouritesD15,slave.printerFavouritesD16,slave.printerFavouritesD17,
                              slave.printerFavouritesD18,slave.printerFavouritesD19,slave.printerFavouritesD20,
                              slave.printerFavouritesD21,slave.printerFavouritesD22,slave.printerFavouritesD23,
                              slave.printerFavouritesD24,slave.printerFavouritesD25,slave.printerFavouritesD26,
                              slave.printerFavouritesD27,slave.printerFavouritesD28,slave.printerFavouritesD29,
                              slave.printerFavouritesD30,slave.printerFavouritesD31,slave.printerFavouritesD32,
                              slave.printerFavouritesD33,slave.printerFavouritesD34,slave.printerFavouritesD35,
                              slave.printerFavouritesD36,slave.printerFavouritesD37,slave.printerFavouritesD38,
                              slave.printerFavouritesD39,slave.printerFavouritesD40 };
          string str4 = System.Text.Encoding.ASCII.GetString(printerFavourites4);
          str4 = str4.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[3] = str4;
          printerFavourites4 = null;
          byte[] printerFavourites5 = { slave.printerFavouritesE01, slave.printerFavouritesE02,
                              slave.printerFavouritesE03,slave.printerFavouritesE04,slave.printerFavouritesE05
                              ,slave.printerFavouritesE06,slave.printerFavouritesE07,slave.printerFavouritesE08,
                              slave.printerFavouritesE09,slave.printerFavouritesE10,slave.printerFavouritesE11,
                              slave.printerFavouritesE12,slave.printerFavouritesE13,slave.printerFavouritesE14,
                              slave.printerFavouritesE15,slave.printerFavouritesE16,slave.printerFavouritesE17,
                              slave.printerFavouritesE18,slave.printerFavouritesE19,slave.printerFavouritesE20,
                              slave.printerFavouritesE21,slave.printerFavouritesE22,slave.printerFavouritesE23,
                              slave.printerFavouritesE24,slave.printerFavouritesE25,slave.printerFavouritesE26,
                              slave.printerFavouritesE27,slave.printerFavouritesE28,slave.printerFavouritesE29,
                              slave.printerFavouritesE30,slave.printerFavouritesE31,slave.printerFavouritesE32,
                              slave.printerFavouritesE33,slave.printerFavouritesE34,slave.printerFavouritesE35,
                              slave.printerFavouritesE36,slave.printerFavouritesE37,slave.printerFavouritesE38,
                              slave.printerFavouritesE39,slave.printerFavouritesE40 };
          string str5 = System.Text.Encoding.ASCII.GetString(printerFavourites5);
          str5 = str5.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[4] = str5;
          printerFavourites5 = null;
          byte[] printerFavourites6 = { slave.printerFavouritesF01, slave.printerFavouritesF02,
                              slave.printerFavouritesF03,slave.printerFavouritesF04,slave.printerFavouritesF05
                              ,slave.printerFavouritesF06,slave.printerFavouritesF07,slave.printerFavouritesF08,
                              slave.printerFavouritesF09,slave.printerFavouritesF10,slave.printerFavouritesF11,
                              slave.printerFavouritesF12,slave.printerFavouritesF13,slave.printerFavouritesF14,
                              slave.printerFavouritesF15,slave.printerFavouritesF16,slave.printerFavouritesF17,
                              slave.printerFavouritesF18,slave.printerFavouritesF19,slave.printerFavouritesF20,
                              slave.printerFavouritesF21,slave.printerFavouritesF22,slave.printerFavouritesF23,
                              slave.printerFavouritesF24,slave.printerFavouritesF25,slave.printerFavouritesF26,
                              slave.printerFavouritesF27,slave.printerFavouritesF28,slave.printerFavouritesF29,
                              slave.printerFavouritesF30,slave.printerFavouritesF31,slave.printerFavouritesF32,
                              slave.printerFavouritesF33,slave.printerFavouritesF34,slave.printerFavouritesF35,
                              slave.printerFavouritesF36,slave.printerFavouritesF37,slave.printerFavouritesF38,
                              slave.printerFavouritesF39,slave.printerFavouritesF40 };
          string str6 = System.Text.Encoding.ASCII.GetString(printerFavourites6);
          str6 = str6.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[5] = str6;
          printerFavourites6 = null;
          byte[] printerFavourites7 = { slave.printerFavouritesG01, slave.printerFavouritesG02,
                              slave.printerFavouritesG03,slave.printerFavouritesG04,slave.printerFavouritesG05
                              ,slave.printerFavouritesG06,slave.printerFavouritesG07,slave.printerFavouritesG08,
                              slave.printerFavouritesG09,slave.printerFavouritesG10,slave.printerFavouritesG11,
                              slave.printerFavouritesG12,slave.printerFavouritesG13,slave.printerFavouritesG14,
                              slave.printerFavouritesG15,slave.printerFavouritesG16,slave.printerFavouritesG17,
                              slave.printerFavouritesG18,slave.printerFavouritesG19,slave.printerFavouritesG20,
                              slave.printerFavouritesG21,slave.printerFavouritesG22,slave.printerFavouritesG23,
                              slave.printerFavouritesG24,slave.printerFavouritesG25,slave.printerFavouritesG26,
                              slave.printerFavouritesG27,slave.printerFavouritesG28,slave.printerFavouritesG29,
                              slave.printerFavouritesG30,slave.printerFavouritesG31,slave.printerFavouritesG32,
                              slave.printerFavouritesG33,slave.printerFavouritesG34,slave.printerFavouritesG35,
                              slave.printerFavouritesG36,slave.printerFavouritesG37,slave.printerFavouritesG38,
                              slave.printerFavouritesG39,slave.printerFavouritesG40 };
          string str7 = System.Text.Encoding.ASCII.GetString(printerFavourites7);
          str7 = str7.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[6] = str7;
          printerFavourites7 = null;
          byte[] printerFavourites8 = { slave.printerFavouritesH01, slave.printerFavouritesH02,
                              slave.printerFavouritesH03,slave.printerFavouritesH04,slave.printerFavouritesH05
                              ,slave.printerFavouritesH06,slave.printerFavouritesH07,slave.printerFavouritesH08,
                              slave.printerFavouritesH09,slave.printerFavouritesH10,slave.printerFavouritesH11,
                              slave.printerFavouritesH12,slave.printerFavouritesH13,slave.printerFavouritesH14,
                              slave.printerFavouritesH15,slave.printerFavouritesH16,slave.printerFavouritesH17,
                              slave.printerFavouritesH18,slave.printerFavouritesH19,slave.printerFavouritesH20,
                              slave.printerFavouritesH21,slave.printerFavouritesH22,slave.printerFavouritesH23,
                              slave.printerFavouritesH24,slave.printerFavouritesH25,slave.printerFavouritesH26,
                              slave.printerFavouritesH27,slave.printerFavouritesH28,slave.printerFavouritesH29,
                              slave.printerFavouritesH30,slave.printerFavouritesH31,slave.printerFavouritesH32,
                              slave.printerFavouritesH33,slave.printerFavouritesH34,slave.printerFavouritesH35,
                              slave.printerFavouritesH36,slave.printerFavouritesH37,slave.printerFavouritesH38,
                              slave.printerFavouritesH39,slave.printerFavouritesH40 };
          string str8 = System.Text.Encoding.ASCII.GetString(printerFavourites8);
          str8 = str8.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[7] = str8;
          printerFavourites8 = null;
          byte[] printerFavourites9 = { slave.printerFavouritesI01, slave.printerFavouritesI02,
                              slave.printerFavouritesI03,slave.printerFavouritesI04,slave.printerFavouritesI05
                              ,slave.printerFavouritesI06,slave.printerFavouritesI07,slave.printerFavouritesI08,
                              slave.printerFavouritesI09,slave.printerFavouritesI10,slave.printerFavouritesI11,
                              slave.printerFavouritesI12,slave.printerFavouritesI13,slave.printerFavouritesI14,
                              slave.printerFavouritesI15,slave.printerFavouritesI16,slave.printerFavouritesI17,
                              slave.printerFavouritesI18,slave.printerFavouritesI19,slave.printerFavouritesI20,
                              slave.printerFavouritesI21,slave.printerFavouritesI22,slave.printerFavouritesI23,
                              slave.printerFavouritesI24,slave.printerFavouritesI25,slave.printerFavouritesI26,
                              slave.printerFavouritesI27,slave.printerFavouritesI28,slave.printerFavouritesI29,
                              slave.printerFavouritesI30,slave.printerFavouritesI31,slave.printerFavouritesI32,
                              slave.printerFavouritesI33,slave.printerFavouritesI34,slave.printerFavouritesI35,
                              slave.printerFavouritesI36,slave.printerFavouritesI37,slave.printerFavouritesI38,
                              slave.printerFavouritesI39,slave.printerFavouritesI40 };
          string str9 = System.Text.Encoding.ASCII.GetString(printerFavourites9);
          str9 = str9.Trim(new char[] { '\0' });
          scanErrors.printerFavourites[8] = str9;
          printerFavourites9 = null;
        }
        if (scanErrors.pcFavourites == null)
        {
          // Ten slots, filled from blocks A to J, one more than the printer favourites.
          scanErrors.pcFavourites = new string[10];
          byte[] pcFavourites1 = { slave.pcFavouritesA01, slave.pcFavouritesA02,
                              slave.pcFavouritesA03,slave.pcFavouritesA04,slave.pcFavouritesA05
                              ,slave.pcFavouritesA06,slave.pcFavouritesA07,slave.pcFavouritesA08,
                              slave.pcFavouritesA09,slave.pcFavouritesA10,slave.pcFavouritesA11,
                              slave.pcFavouritesA12,slave.pcFavouritesA13,slave.pcFavouritesA14,
                              slave.pcFavouritesA15,slave.pcFavouritesA16,slave.pcFavouritesA17,
                              slave.pcFavouritesA18,slave.pcFavouritesA19,slave.pcFavouritesA20,
                              slave.pcFavouritesA21,slave.pcFavouritesA22,slave.pcFavouritesA23,
                              slave.pcFavouritesA24,slave.pcFavouritesA25,slave.pcFavouritesA26,
                              slave.pcFavouritesA27,slave.pcFavouritesA28,slave.pcFavouritesA29,
                              slave.pcFavouritesA30,slave.pcFavouritesA31,slave.pcFavouritesA32,
                              slave.pcFavouritesA33,slave.pcFavouritesA34,slave.pcFavouritesA35,
                              slave.pcFavouritesA36,slave.pcFavouritesA37,slave.pcFavouritesA38,
                              slave.pcFavouritesA39,slave.pcFavouritesA40 };
          // Decoded like the printer favourites: 40 ASCII bytes with '\0' trimmed from both ends.
          string str1 = System.Text.Encoding.ASCII.GetString(pcFavourites1);
          str1 = str1.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[0] = str1;

          pcFavourites1 = null;
          byte[] pcFavourites2 = { slave.pcFavouritesB01, slave.pcFavouritesB02,
                              slave.pcFavouritesB03,slave.pcFavouritesB04,slave.pcFavouritesB05
                              ,slave.pcFavouritesB06,slave.pcFavouritesB07,slave.pcFavouritesB08,
                              slave.pcFavouritesB09,slave.pcFavouritesB10,slave.pcFavouritesB11,
                              slave.pcFavouritesB12,slave.pcFavouritesB13,slave.pcFavouritesB14,
                              slave.pcFavouritesB15,slave.pcFavouritesB16,slave.pcFavouritesB17,
                              slave.pcFavouritesB18,slave.pcFavouritesB19,slave.pcFavouritesB20,
                              slave.pcFavouritesB21,slave.pcFavouritesB22,slave.pcFavouritesB23,
                              slave.pcFavouritesB24,slave.pcFavouritesB25,slave.pcFavouritesB26,
                              slave.pcFavouritesB27,slave.pcFavouritesB28,slave.pcFavouritesB29,
                              slave.pcFavouritesB30,slave.pcFavouritesB31,slave.pcFavouritesB32,
                              slave.pcFavouritesB33,slave.pcFavouritesB34,slave.pcFavouritesB35,
                              slave.pcFavouritesB36,slave.pcFavouritesB37,slave.pcFavouritesB38,
                              slave.pcFavouritesB39,slave.pcFavouritesB40 };
          string str2 = System.Text.Encoding.ASCII.GetString(pcFavourites2);
          str2 = str2.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[1] = str2;
          pcFavourites2 = null;
          byte[] pcFavourites3 = { slave.pcFavouritesC01, slave.pcFavouritesC02,
                              slave.pcFavouritesC03,slave.pcFavouritesC04,slave.pcFavouritesC05
                              ,slave.pcFavouritesC06,slave.pcFavouritesC07,slave.pcFavouritesC08,
                              slave.pcFavouritesC09,slave.pcFavouritesC10,slave.pcFavouritesC11,
                              slave.pcFavouritesC12,slave.pcFavouritesC13,slave.pcFavouritesC14,
                              slave.pcFavouritesC15,slave.pcFavouritesC16,slave.pcFavouritesC17,
                              slave.pcFavouritesC18,slave.pcFavouritesC19,slave.pcFavouritesC20,
                              slave.pcFavouritesC21,slave.pcFavouritesC22,slave.pcFavouritesC23,
                              slave.pcFavouritesC24,slave.pcFavouritesC25,slave.pcFavouritesC26,
                              slave.pcFavouritesC27,slave.pcFavouritesC28,slave.pcFavouritesC29,
                              slave.pcFavouritesC30,slave.pcFavouritesC31,slave.pcFavouritesC32,
                              slave.pcFavouritesC33,slave.pcFavouritesC34,slave.pcFavouritesC35,
                              slave.pcFavouritesC36,slave.pcFavouritesC37,slave.pcFavouritesC38,
                              slave.pcFavouritesC39,slave.pcFavouritesC40 };
          string str3 = System.Text.Encoding.ASCII.GetString(pcFavourites3);
          str3 = str3.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[2] = str3;
          pcFavourites3 = null;
          byte[] pcFavourites4 = { slave.pcFavouritesD01, slave.pcFavouritesD02,
                              slave.pcFavouritesD03,slave.pcFavouritesD04,slave.pcFavouritesD05
                              ,slave.pcFavouritesD06,slave.pcFavouritesD07,slave.pcFavouritesD08,
                              slave.pcFavouritesD09,slave.pcFavouritesD10,slave.pcFavouritesD11,
                              slave.pcFavouritesD12,slave.pcFavouritesD13,slave.pcFavouritesD14,
                              slave.pcFavouritesD15,slave.pcFavouritesD16,slave.pcFavouritesD17,
                              slave.pcFavouritesD18,slave.pcFavouritesD19,slave.pcFavouritesD20,
                              slave.pcFavouritesD21,slave.pcFavouritesD22,slave.pcFavouritesD23,
                              slave.pcFavouritesD24,slave.pcFavouritesD25,slave.pcFavouritesD26,
                              slave.pcFavouritesD27,slave.pcFavouritesD28,slave.pcFavouritesD29,
                              slave.pcFavouritesD30,slave.pcFavouritesD31,slave.pcFavouritesD32,
                              slave.pcFavouritesD33,slave.pcFavouritesD34,slave.pcFavouritesD35,
                              slave.pcFavouritesD36,slave.pcFavouritesD37,slave.pcFavouritesD38,
                              slave.pcFavouritesD39,slave.pcFavouritesD40 };
          string str4 = System.Text.Encoding.ASCII.GetString(pcFavourites4);
          str4 = str4.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[3] = str4;
          pcFavourites4 = null;
          byte[] pcFavourites5 = { slave.pcFavouritesE01, slave.pcFavouritesE02,
                              slave.pcFavouritesE03,slave.pcFavouritesE04,slave.pcFavouritesE05
                              ,slave.pcFavouritesE06,slave.pcFavouritesE07,slave.pcFavouritesE08,
                              slave.pcFavouritesE09,slave.pcFavouritesE10,slave.pcFavouritesE11,
                              slave.pcFavouritesE12,slave.pcFavouritesE13,slave.pcFavouritesE14,
                              slave.pcFavouritesE15,slave.pcFavouritesE16,slave.pcFavouritesE17,
                              slave.pcFavouritesE18,slave.pcFavouritesE19,slave.pcFavouritesE20,
                              slave.pcFavouritesE21,slave.pcFavouritesE22,slave.pcFavouritesE23,
                              slave.pcFavouritesE24,slave.pcFavouritesE25,slave.pcFavouritesE26,
                              slave.pcFavouritesE27,slave.pcFavouritesE28,slave.pcFavouritesE29,
                              slave.pcFavouritesE30,slave.pcFavouritesE31,slave.pcFavouritesE32,
                              slave.pcFavouritesE33,slave.pcFavouritesE34,slave.pcFavouritesE35,
                              slave.pcFavouritesE36,slave.pcFavouritesE37,slave.pcFavouritesE38,
                              slave.pcFavouritesE39,slave.pcFavouritesE40 };
          string str5 = System.Text.Encoding.ASCII.GetString(pcFavourites5);
          str5 = str5.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[4] = str5;
          pcFavourites5 = null;
          byte[] pcFavourites6 = { slave.pcFavouritesF01, slave.pcFavouritesF02,
                              slave.pcFavouritesF03,slave.pcFavouritesF04,slave.pcFavouritesF05
                              ,slave.pcFavouritesF06,slave.pcFavouritesF07,slave.pcFavouritesF08,
                              slave.pcFavouritesF09,slave.pcFavouritesF10,slave.pcFavouritesF11,
                              slave.pcFavouritesF12,slave.pcFavouritesF13,slave.pcFavouritesF14,
                              slave.pcFavouritesF15,slave.pcFavouritesF16,slave.pcFavouritesF17,
                              slave.pcFavouritesF18,slave.pcFavouritesF19,slave.pcFavouritesF20,
                              slave.pcFavouritesF21,slave.pcFavouritesF22,slave.pcFavouritesF23,
                              slave.pcFavouritesF24,slave.pcFavouritesF25,slave.pcFavouritesF26,
                              slave.pcFavouritesF27,slave.pcFavouritesF28,slave.pcFavouritesF29,
                              slave.pcFavouritesF30,slave.pcFavouritesF31,slave.pcFavouritesF32,
                              slave.pcFavouritesF33,slave.pcFavouritesF34,slave.pcFavouritesF35,
                              slave.pcFavouritesF36,slave.pcFavouritesF37,slave.pcFavouritesF38,
                              slave.pcFavouritesF39,slave.pcFavouritesF40 };
          string str6 = System.Text.Encoding.ASCII.GetString(pcFavourites6);
          str6 = str6.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[5] = str6;
          pcFavourites6 = null;
          byte[] pcFavourites7 = { slave.pcFavouritesG01, slave.pcFavouritesG02,
                              slave.pcFavouritesG03,slave.pcFavouritesG04,slave.pcFavouritesG05
                              ,slave.pcFavouritesG06,slave.pcFavouritesG07,slave.pcFavouritesG08,
                              slave.pcFavouritesG09,slave.pcFavouritesG10,slave.pcFavouritesG11,
                              slave.pcFavouritesG12,slave.pcFavouritesG13,slave.pcFavouritesG14,
                              slave.pcFavouritesG15,slave.pcFavouritesG16,slave.pcFavouritesG17,
                              slave.pcFavouritesG18,slave.pcFavouritesG19,slave.pcFavouritesG20,
                              slave.pcFavouritesG21,slave.pcFavouritesG22,slave.pcFavouritesG23,
                              slave.pcFavouritesG24,slave.pcFavouritesG25,slave.pcFavouritesG26,
                              slave.pcFavouritesG27,slave.pcFavouritesG28,slave.pcFavouritesG29,
                              slave.pcFavouritesG30,slave.pcFavouritesG31,slave.pcFavouritesG32,
                              slave.pcFavouritesG33,slave.pcFavouritesG34,slave.pcFavouritesG35,
                              slave.pcFavouritesG36,slave.pcFavouritesG37,slave.pcFavouritesG38,
                              slave.pcFavouritesG39,slave.pcFavouritesG40 };
          string str7 = System.Text.Encoding.ASCII.GetString(pcFavourites7);
          str7 = str7.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[6] = str7;
          pcFavourites7 = null;
          byte[] pcFavourites8 = { slave.pcFavouritesH01, slave.pcFavouritesH02,
                              slave.pcFavouritesH03,slave.pcFavouritesH04,slave.pcFavouritesH05
                              ,slave.pcFavouritesH06,slave.pcFavouritesH07,slave.pcFavouritesH08,
                              slave.pcFavouritesH09,slave.pcFavouritesH10,slave.pcFavouritesH11,
                              slave.pcFavouritesH12,slave.pcFavouritesH13,slave.pcFavouritesH14,
                              slave.pcFavouritesH15,slave.pcFavouritesH16,slave.pcFavouritesH17,
                              slave.pcFavouritesH18,slave.pcFavouritesH19,slave.pcFavouritesH20,
                              slave.pcFavouritesH21,slave.pcFavouritesH22,slave.pcFavouritesH23,
                              slave.pcFavouritesH24,slave.pcFavouritesH25,slave.pcFavouritesH26,
                              slave.pcFavouritesH27,slave.pcFavouritesH28,slave.pcFavouritesH29,
                              slave.pcFavouritesH30,slave.pcFavouritesH31,slave.pcFavouritesH32,
                              slave.pcFavouritesH33,slave.pcFavouritesH34,slave.pcFavouritesH35,
                              slave.pcFavouritesH36,slave.pcFavouritesH37,slave.pcFavouritesH38,
                              slave.pcFavouritesH39,slave.pcFavouritesH40 };
          string str8 = System.Text.Encoding.ASCII.GetString(pcFavourites8);
          str8 = str8.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[7] = str8;
          pcFavourites8 = null;
          byte[] pcFavourites9 = { slave.pcFavouritesI01, slave.pcFavouritesI02,
                              slave.pcFavouritesI03,slave.pcFavouritesI04,slave.pcFavouritesI05
                              ,slave.pcFavouritesI06,slave.pcFavouritesI07,slave.pcFavouritesI08,
                              slave.pcFavouritesI09,slave.pcFavouritesI10,slave.pcFavouritesI11,
                              slave.pcFavouritesI12,slave.pcFavouritesI13,slave.pcFavouritesI14,
                              slave.pcFavouritesI15,slave.pcFavouritesI16,slave.pcFavouritesI17,
                              slave.pcFavouritesI18,slave.pcFavouritesI19,slave.pcFavouritesI20,
                              slave.pcFavouritesI21,slave.pcFavouritesI22,slave.pcFavouritesI23,
                              slave.pcFavouritesI24,slave.pcFavouritesI25,slave.pcFavouritesI26,
                              slave.pcFavouritesI27,slave.pcFavouritesI28,slave.pcFavouritesI29,
                              slave.pcFavouritesI30,slave.pcFavouritesI31,slave.pcFavouritesI32,
                              slave.pcFavouritesI33,slave.pcFavouritesI34,slave.pcFavouritesI35,
                              slave.pcFavouritesI36,slave.pcFavouritesI37,slave.pcFavouritesI38,
                              slave.pcFavouritesI39,slave.pcFavouritesI40 };
          string str9 = System.Text.Encoding.ASCII.GetString(pcFavourites9);
          str9 = str9.Trim(new char[] { '\0' });
          scanErrors.pcFavourites[8] = str9;
          pcFavourites9 = null;
          byte[] pcFavourites10 = { slave.pcFavouritesJ01, slave.pcFavouritesJ02,
                              slave.pcFavouritesJ03,slave.pcFavouritesJ04,slave.pcFavouritesJ05
                              ,slave.pcFavouritesJ06,slave.pcFavouritesJ07,slave.pcFavouritesJ08,
                              slave.pcFavouritesJ09,slave.pcFavouritesJ10,slave.pcFavouritesJ11,
                              slave.pcFavouritesJ12,slave.pcFavouritesJ13,slave.pcFavouritesJ14,
                              slave.pcFavouritesJ15,slave.pcFavouritesJ16,slave.pcFavouritesJ17,
                              slave.pcFavouritesJ18,slave.pcFavouritesJ19,slave.pcFavouritesJ20,
                              slave.pcFavouritesJ21,slave.pcFavouritesJ22,slave.pcFavouritesJ23,
                              slave.pcFavouritesJ24,slave.pcFavouritesJ25,slave.pcFavouritesJ26,
                              slave.pcFavouritesJ27,slave.pcFavouritesJ28,slave.pcFavouritesJ29,
                              slave.pcFavouritesJ30,slave.pcFavouritesJ31,slave.pcFavouritesJ32,
                              slave.pcFavouritesJ33,slave.pcFavouritesJ34,slave.pcFavouritesJ35,
                              slave.pcFavouritesJ36,slave.pcFavouritesJ37,slave.pcFavouritesJ38,
                              slave.pcFavouritesJ39,slave.pcFavouritesJ40 };
          string str10 = System.Text.Encoding.ASCII.GetString(pcFavourites10);
          str10 = str10.Trim(new char[] { '\0' });
          // Slot 9 is the last index, which SelectButton_Click reads for its tenth row.
          scanErrors.pcFavourites[9] = str10;
          pcFavourites10 = null;
        }
      }
      catch (NullReferenceException ex)
      {
        // Every handler here reports the same code 0x0d. The method does not rethrow, so it
        // continues to the binding below.
        Operation.SetError(0x0d, ex.Data.ToString());
      }
      catch (ArgumentException ex)
      {
        Operation.SetError(0x0d, ex.Data.ToString());
      }
      catch (Exception ex)
      {
        // This general handler catches whatever the two above do not, so no exception from the
        // decoding steps leaves this method.
        Operation.SetError(0x0d, ex.Data.ToString());
      }
      // Assigning the same List again after ClearValue is what refreshes the view, because List<T>
      // raises no change notifications for WPF to follow.
      ScannerInfoListbox.ItemsSource = scanItems;
      // Runs a layout pass right away so the new row is measured before the method returns.
      UpdateLayout();
    }

    /// <summary>
    /// Returns the struct by value, so changing a field on the returned copy leaves the stored one
    /// unchanged; to change it, callers must assign a whole struct back through the setter.
    /// </summary>
    public static ScannerErrors ScanErrors
    {
      set { scanErrors = value; }
      get { return scanErrors; }
    }

    /// <summary>
    /// Holds the delegate that forwards status records to this instance; the constructor sets it to
    /// UDPSlaveCallbackDelegate.
    /// </summary>
    public Operation.DllUDPSlaveCallback SlaveCallbackA
    {
      set { slaveCallbackA = value; }
      get { return slaveCallbackA; }
    }

    /// <summary>
    /// The setter only stores the record; it does not call UpdateScannerListing, so the lists keep
    /// showing the previous decode until the callback path runs.
    /// </summary>
    public static Operation.UDPSlaveType Slave
    {
      set { slave = value; }
      get { return slave; }
    }

    /// <summary>
    /// Rebuilds the lower list as ten rows, pairing index i of the error and PC arrays with the
    /// same index of the printer array. It needs all three arrays filled by UpdateScannerListing;
    /// while an array is null, as after ResetScanPage, the first index access throws.
    /// </summary>
    private void SelectButton_Click(object sender, RoutedEventArgs e)
    {
      // Unbinds first so Items.Clear is allowed and rows do not pile up across repeated clicks.
      ListListView.ClearValue(ItemsControl.ItemsSourceProperty);
      ListListView.Items.Clear();
      listItems.Clear();
      for (int i = 0; i < 10; i++)
      {
        // The printer array has only nine entries, indices 0 to 8, so the tenth row gets an empty
        // printer cell; reading index 9 would throw IndexOutOfRangeException.
        if (i == 9)
        {
          listItems.Add(
          new ListInfoItem
          {
            ErrorsListing = scanErrors.errorList[i],
            PcFavs = scanErrors.pcFavourites[i],
            PrinterFavs = ""
          }
          );
        }
        else
        {
          listItems.Add(
          new ListInfoItem
          {
            ErrorsListing = scanErrors.errorList[i],
            PcFavs = scanErrors.pcFavourites[i],
            PrinterFavs = scanErrors.printerFavourites[i]
          }
          );
        }
      }
      // Binding the same list again refreshes the view, as in UpdateScannerListing.
      ListListView.ItemsSource = listItems;
      UpdateLayout();
    }

    /// <summary>
    /// Handles presses on a summary row and ignores any sender that is not a ListViewItem. The
    /// reveals only go one way here; ResetScanPage is what hides the three controls again.
    /// </summary>
    private void ScannerInfoListMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (sender is ListViewItem item)
      {
        item.IsSelected = true;
        if (SelectButton.Visibility == Visibility.Hidden)
        {
          SelectButton.Visibility = Visibility.Visible;
        }
        if (ListListView.Visibility == Visibility.Hidden)
        {
          ListListView.Visibility = Visibility.Visible;
        }
        if (SaveButton.Visibility == Visibility.Hidden)
        {
          SaveButton.Visibility = Visibility.Visible;
        }
      }
    }

    /// <summary>
    /// Receives a record by reference from the caller and runs UpdateUDPSlave on the UI thread,
    /// because WPF controls may only be touched by the thread that owns them. Dispatcher.Invoke is
    /// synchronous, so the caller waits until the lists are rebuilt.
    /// </summary>
    private void UDPSlaveCallbackDelegate(ref Operation.UDPSlaveType errorType)
    {
      // Invoke takes its arguments as an object array; the record goes in it to match
      // UpdateUDPSlave's single parameter.
      object[] parameters = new object[] { errorType };
      Application.Current.Dispatcher.Invoke(new Operation.UPDSlaveCallbackDelegate(UpdateUDPSlave), parameters);
    }

    private void UpdateUDPSlave(Operation.UDPSlaveType errorType)
    {
      // Storing the record first matters because UpdateScannerListing reads every field from
      // slave, not from an argument.
      slave = errorType;
      UpdateScannerListing();
    }

    public void Navigate(UserControl nextPage)
    {
      // Replaces this control's whole content with the given page, so the listing controls are no
      // longer shown inside it.
      Content = nextPage;
    }

    public void Navigate(UserControl nextPage, object state)
    {
      // Content is swapped before the type check, so a page that is not ISwitchable is still shown
      // when the ArgumentException is thrown, and its state is never delivered.
      Content = nextPage;
      if (nextPage is ISwitchable nextPageChange)
      {
        nextPageChange.UtilizeState(state);
      }
      else
      {
        throw new ArgumentException("NextPage is not ISwitchable! " + nextPage.Name);
      }
    }

    private void HomeButton_Click(object sender, RoutedEventArgs e)
    {
      // Does nothing until SetParentInstance has supplied a parent; Switcher.Switch then receives
      // that same stored MainPage object.
      if (parentInstance != null)
      {
        Switcher.Switch(parentInstance);
      }
    }

    /// <summary>
    /// Two modal steps gate the write. The filename dialog must return true, and then an existing
    /// file needs a second confirmation, while a new file is written without it.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
      // Both dialogs are created in using blocks, so they are disposed whether or not the user
      // confirms.
      using (FilenameControl filenameControl = new FilenameControl())
      {
        filenameControl.SetParentInstance(this);
        filenameControl.ShowDialog();
        // Only a true result goes on; closing the dialog any other way skips the save.
        if (filenameControl.DialogResult == true)
        {
          // The file name is fixed as scannerInfo.txt in the scan folder; the filename dialog only
          // acts as an OK/cancel step here.
          // The user is asked only when the file already exists. Cancelling leaves the old file as
          // it was.
          if (File.Exists(Path.Combine(Operation.GetScanDirectory(), "scannerInfo.txt")))
          {
            using (OverwriteFile overwriteFile = new OverwriteFile())
            {
              overwriteFile.ShowDialog();
              if (overwriteFile.DialogResult == true)
              {
                UpdateInfoFile(System.IO.Path.Combine(Operation.GetScanDirectory(), "scannerInfo.txt"));
              }
            }
          }
          else
          {
            UpdateInfoFile(System.IO.Path.Combine(Operation.GetScanDirectory(), "scannerInfo.txt"));
          }
        }
      }
    }

    /// <summary>
    /// Writes a plain-text report of scanErrors to filePath, replacing any file already there. The
    /// report has labelled header lines, an Errors line, the ten PC favourites numbered from 1,
    /// then the nine printer favourites numbered from 1. Labels come from Resource, while the word
    /// Errors is fixed text. Failures are reported through Operation.SetError rather than thrown to
    /// the caller.
    /// </summary>
    public void UpdateInfoFile(string filePath)
    {
      try
      {
        // Read once, so the timestamp reflects when the write began; ToString uses the current
        // culture's date format.
        DateTime now = DateTime.Now;
        // CreateText creates the file or truncates an existing one, so nothing from an earlier
        // save is kept.
        using (System.IO.StreamWriter file = File.CreateText(filePath))
        {
          file.WriteLine(Resource.YearDateTimeText + ": " + now.ToString());
          file.WriteLine(Resource.ScannerText + ": " + scanErrors.ModelName);
          file.WriteLine(Resource.ScanLengthText + ": " + scanErrors.scanLength);
          file.WriteLine(Resource.CopiesText + ": " + scanErrors.noOfCopies);
          file.WriteLine(Resource.ScanText + ": " + scanErrors.noOfScans);
          file.WriteLine(Resource.FirmwareText + ": " + scanErrors.fwVersion);
          file.WriteLine(Resource.ScanDirectoryText + ": " + Operation.GetScanDirectory());
          file.WriteLine();
          file.WriteLine("Errors");
          // Every code is followed by ", ", including the last, so ten codes all 0 give one line
          // ending in "0, ". A null errorList, as after ResetScanPage, throws here; the general
          // handler then reports it, and the using block's dispose flushes the lines already
          // written.
          foreach (var error in scanErrors.errorList)
          {
            file.Write(error + ", ");
          }
          file.WriteLine();
          file.WriteLine();
          // Numbering starts at 1 and is placed straight after the resource label, so the ten PC
          // lines are labelled 1 to 10.
          int x = 1;
          foreach (var pcFavourite in scanErrors.pcFavourites)
          {
            file.WriteLine(Resource.PCNoText + x + ": " + pcFavourite);
            x++;
          }
          file.WriteLine();
          int y = 1;
          // Nine printer lines, numbered 1 to 9 in the same way.
          foreach (var printerFavourite in scanErrors.printerFavourites)
          {
            file.WriteLine(Resource.PrinterNoText + y + ": " + printerFavourite);
            y++;
          }
          file.WriteLine();
          file.Close();
        }
      }
      catch (DirectoryNotFoundException directoryEx)
      {
        // The three specific handlers catch types derived from IOException, so they must come
        // before its handler, since C# rejects a catch already covered by an earlier one. All four
        // I/O handlers report code 0x0c.
        Operation.SetError(0x0c, directoryEx.Data.ToString());
      }
      catch (FileNotFoundException fileNotFoundEx)
      {
        Operation.SetError(0x0c, fileNotFoundEx.ToString());
      }
      catch (EndOfStreamException endOfStreamEx)
      {
        Operation.SetError(0x0c, endOfStreamEx.ToString());
      }
      catch (IOException ioEx)
      {
        Operation.SetError(0x0c, ioEx.Data.ToString());
      }
      catch (Exception ex)
      {
        // Anything else, such as a NullReferenceException from a null array, is reported with
        // 0x0d, the code UpdateScannerListing also uses.
        Operation.SetError(0x0d, ex.Data.ToString());
      }
    }

    private void RefreshButton_Click(object sender, RoutedEventArgs e)
    {
      // Asks the parent page to clear its error flag; nothing in this handler rebuilds the lists.
      // Unlike HomeButton_Click, it assumes SetParentInstance has already supplied a parent.
      parentInstance.SetHasErrors(false);
    }
  }
}
