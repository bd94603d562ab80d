/*
 * A colour split into its red, green and blue channels (0 to 255), as Utilities.GetRGB fills it.
 */
public struct RGB
{
	public int R;
	public int G;
	public int B;
}
