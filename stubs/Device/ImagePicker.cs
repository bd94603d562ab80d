/*
 * Stand-in for the device's photo picker plugin: there is no gallery here, so opening it logs and
 * no image comes back.
 */
public static class ImagePicker
{
	public static void ImagePickerOpen()
	{
		UnityEngine.Debug.Log("ImagePicker: no photo picker on this device, nothing picked");
	}
}
