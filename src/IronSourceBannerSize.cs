/// <summary>
/// Banner sizes are numbered 1 to 4, so 0 has no name.
/// </summary>
public enum IronSourceBannerSize
{
	BANNER = 1,
	LARGE_BANNER,
	RECTANGLE_BANNER,
	TABLET_BANNER
}
