/*
 * Screen placement for a banner ad, either top or bottom.
 */
namespace GoogleMobileAds.Api
{
  public enum AdPosition
  {
    Top = 0,
    Bottom = 1
  }
}
