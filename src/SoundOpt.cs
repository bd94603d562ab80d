/*
 * How SoundService plays a clip; the options combine.
 */
[System.Flags]
public enum SoundOpt
{
	None = 0,
	Loop = 1,
	FadeIn = 2,
	FadeOut = 4
}
