/*
 * Holds three settable strings: ErrorsListing, PcFavs and PrinterFavs.
 */
namespace GarleTra
{
  public class ListInfoItem
  {
    public string ErrorsListing { get; set; }
    public string PcFavs { get; set; }
    public string PrinterFavs { get; set; }
  }
}
