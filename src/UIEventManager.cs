/// <summary>
/// Static shortcuts that broadcast dialog and unlock events through Messenger. Callers can show a
/// dialog with a callback or a timeout, show an unlock notice, or hide the dialog without holding a
/// reference to it.
/// </summary>
public static class UIEventManager {

    public static void ShowDialog(string sTitle, string sMessage, UIDialogueCallback callback) {
        Messenger<string, string, UIDialogueCallback>.Broadcast(UIEvents.SHOW_DIALOG, sTitle, sMessage, callback);
    }

    public static void ShowDialog(string sTitle, string sMessage, float fTimeout) {
        Messenger<string, string, float>.Broadcast(UIEvents.SHOW_DIALOG_WITH_TIMEOUT, sTitle, sMessage, fTimeout);
    }

    public static void ShowUnlock(string sTitle, string sDescription) {
        Messenger<string, string>.Broadcast(UIEvents.SHOW_UNLOCK, sTitle, sDescription);
    }

    public static void HideDialog() {
        Messenger.Broadcast(UIEvents.HIDE_DIALOG);
    }
}
