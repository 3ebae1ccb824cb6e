/*
 * Two dialog modes, with WEBVIEW_DIALOG_MODE at 0 as the default value.
 */
namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}
}
