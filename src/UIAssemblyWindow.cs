// The assembly window's preview buttons.
public class UIAssemblyWindow
{
	// Sent to hangar.OnSetupAssemblyButtons as an int: 1 shows MOUNT and SELL, 3 hides both,
	// any other value shows UNMOUNT and SELL.
	public enum BUTTON_SET
	{
		UNMOUNT_ONLY = 3,		// a power or FCS in use: its slot must not stay empty nor the part be sold, so no button
		MOUNT_AND_DELETE = 1,
		UNMOUNT_AND_DELETE = 2,
	}
}
