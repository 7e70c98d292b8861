/*
 * Stores a dialogue's ID, trigger level, played flag, voice-over sequence and delay as fields of a
 * SimpleJSON object, so the record can be written out with other JSON data. One constructor builds
 * these fields from plain values, and the other takes them from a parsed JSON object. The typed
 * properties read the fields back, and MarkAsPlayed sets the played flag.
 */
using UnityEngine;
using SimpleJSON;

public class DialogueSetup : JSONClass{

    public DialogueSetup( string uID, int triggeredAt, float delayInterval, params string[] voSequence)
    {
        this["DialogueID"] = new JSONData(uID);
        this["TriggeredAtLevel"] = new JSONData(triggeredAt);
        this["HasBeenPlayed"] = new JSONData(false);

        // The empty array is stored first so that the loop can append each voice-over ID to it in
        // the given order.
        this["DialogueVOSequence"] = new JSONArray();
        for (int i = 0; i < voSequence.Length; i++)
        {
            this["DialogueVOSequence"].AsArray.Add(new JSONData(voSequence[i]));
        }
        this["DelayInterval"] = new JSONData(delayInterval);
    }

    /// <summary>
    /// Only the five listed fields are taken from the source, so any other field in it is not
    /// brought across.
    /// </summary>
    public DialogueSetup(JSONClass source)
    {
        this["DialogueID"] = source["DialogueID"];
        this["TriggeredAtLevel"] = source["TriggeredAtLevel"];
        this["HasBeenPlayed"] = source["HasBeenPlayed"];
        this["DialogueVOSequence"] = source["DialogueVOSequence"];
        this["DelayInterval"] = source["DelayInterval"];
    }

    public string DialogueID
    {
        get { return this["DialogueID"].Value; }
    }

    public int TriggeredAtLevel
    {
        get {return this["TriggeredAtLevel"].AsInt; }
    }

    public bool HasBeenPlayed
    {
        get { return this["HasBeenPlayed"].AsBool; }
    }

    public string[] DialogueVOSequence
    {
        get {
            JSONArray array = this["DialogueVOSequence"].AsArray;
            // A new string array is built on each read, so changing it does not change the stored
            // sequence.
            string[] sequence = new string[array.Count];
            for (int i = 0; i < sequence.Length; i++)
            {
                sequence[i] = (string) array[i];
            }

            return sequence;
        }
    }

    public float DelayInterval
    {
        get { return this["DelayInterval"].AsFloat; }
    }

    public string SubtitleID
    {
        get { return this["SubtitleID"].Value; }
    }

    public void MarkAsPlayed()
    {
        Debug.Log("Marking track as played");
        // The flag is changed inside the stored JSON field, so HasBeenPlayed reads true afterwards
        // and the change is kept in the record.
        this["HasBeenPlayed"].AsBool = true;
    }
}
