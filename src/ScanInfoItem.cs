namespace GarleTra
{
  /// <summary>
  /// Counts and firmware are kept as text, and each starts as null.
  /// </summary>
  public class ScanInfoItem
  {
    public string Model { get; set; }
    public string ScanLength { get; set; }
    public string CopiesNos { get; set; }
    public string ScanNos { get; set; }
    public string Firmware { get; set; }
  }
}
