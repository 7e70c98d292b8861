/*
 * Blocks game input while this UI element is selected, broadcasting BLOCK_INPUT on select and
 * UNBLOCK_INPUT on deselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICanvasBlockOnSelect : MonoBehaviour, ISelectHandler, IDeselectHandler {

    public void OnDeselect(BaseEventData eventData)
    {
        Messenger.Broadcast(GameEvent.UNBLOCK_INPUT);
    }

    public void OnSelect(BaseEventData eventData)
    {
        Messenger.Broadcast(GameEvent.BLOCK_INPUT);
    }
}
