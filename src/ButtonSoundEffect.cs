/*
 * Adds a click listener at Start that plays the shared button sound through Common, skipped when
 * the voice setting is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundEffect : MonoBehaviour {

    public enum ButtonType
    {
        Nomal
    }
    public ButtonType type;
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            if (!Voice.GetVoice()) return;
            if (type == ButtonType.Nomal)
            {
                Common.PlaySoundEffect("Common:button");
            }
        });
    }
}
