using UnityEngine;
using UnityEngine.UI;

public class UITxtStoryCompletion : MonoBehaviour
{
    public Text txt;

    void OnEnable()
    {
       
    }
}
