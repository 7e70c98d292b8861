/*
 * Static one-line triggers that turn in-game HUD and pause-menu actions into Messenger broadcasts,
 * so gameplay code never touches UI objects. Most pass plain values through. InGameSetTime formats
 * the time to a string first. The time, action, reset, text and icon events pass
 * DONT_REQUIRE_LISTENER, while key, coin, pause, restart, exit, reset-value and screen events use
 * the default mode.
 */
using UnityEngine.EventSystems;

public static class UIEventTriggers {

    public static void InGameSetTime(float fTime) {
        // The format keeps one decimal place, so 7.06 becomes "7.1".
        string sNewTime = string.Format("{0:0.0}", fTime);

        Messenger<string>.Broadcast(UIEvents.UI_IN_GAME_SET_TIME, sNewTime, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void InGameSetKeyAmount(int iKeyAmount, int iKeyDoorTotal) {
        Messenger<int, int>.Broadcast(UIEvents.UI_IN_GAME_SET_KEY_AMOUNT, iKeyAmount, iKeyDoorTotal);
    }

    public static void InGameSetCoinAmount(float fCoinAmount) {
        Messenger<float>.Broadcast(UIEvents.UI_IN_GAME_SET_COIN_AMOUNT, fCoinAmount);
    }

    public static void InGameSetActionAmount(float fActionAmount) {
        Messenger<float>.Broadcast(UIEvents.UI_IN_GAME_SET_ACTION_AMOUNT, fActionAmount, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void InGameStartReset() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_START_RESET, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void InGameStopReset() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_STOP_RESET, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Requesting a pause is a separate event from showing the pause menu, which InGameShowPause
    /// broadcasts.
    /// </summary>
    public static void InGameRequestPause() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_REQUEST_PAUSE);
    }

    public static void InGameShowPause() {
        UnityEngine.Debug.Log("<b>UIEventTriggers</b> - InGameShowPause");
        Messenger.Broadcast(UIEvents.UI_IN_GAME_SHOW_PAUSE);
    }
    
    public static void InGameHidePause() {
        UnityEngine.Debug.Log("<b>UIEventTriggers</b> - InGameHidePause");
        Messenger.Broadcast(UIEvents.UI_IN_GAME_HIDE_PAUSE);
        // Hiding the pause menu also clears the UnityEngine.EventSystems selection, which is
        // separate from any NGUI UICamera selection.
        EventSystem.current.SetSelectedGameObject(null);
    }

    public static void InGameRestart() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_RESTART);
    }

    public static void InGameRestartCheckpoint() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_RESTART_CHECKPOINT);
    }

    public static void InGameExitToLevelSelect() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_EXIT_TO_LEVEL_SELECT);
    }

    public static void InGameSetResetValue(float fAmount) {
        Messenger<float>.Broadcast(UIEvents.UI_IN_GAME_SET_RESET_VALUE, fAmount);
    }

    public static void ShowScreen(UIScreens screen) {
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, screen);
    }

    public static void InGameShowText(string sText) {
        Messenger<string>.Broadcast(UIEvents.UI_IN_GAME_SHOW_DIALOGUE, sText, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void InGameSetActionIcon(string sIcon) {
        Messenger<string>.Broadcast(UIEvents.UI_IN_GAME_SHOW_ITEM_ICON, sIcon, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public static void InGameHideText() {
        Messenger.Broadcast(UIEvents.UI_IN_GAME_HIDE_DIALOGUE, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
