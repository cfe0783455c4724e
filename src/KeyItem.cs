/*
 * Runs one chest card. Init resets the card to a closed chest with its reward hidden, then reveals
 * the card at once or after a delay. A click does nothing once the chest has opened. Otherwise it
 * shows a tip when UIKey reports no keys left, or passes this card to UIKey.Instance.OpenChest as
 * a coroutine on UIKey. Open plays the chest animation and a particle burst, then swaps the chest
 * for a coin amount or a skin icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyItem : MonoBehaviour {
    public GameObject Root;
    public Image Icon_Chest;
    public Image Icon_Skin;
    public Text Label_Diamond;

    /// <summary>
    /// Set at the start of Open, so clicks during the chest animation and after it are ignored.
    /// </summary>
    private bool b_IsOpen;

    public void Init(float delay) {
        Root.SetActive(false);
        Icon_Chest.gameObject.SetActive(true);
        Icon_Skin.gameObject.SetActive(false);
        Label_Diamond.gameObject.SetActive(false);
        if (delay > 0f) {
            Root.SetActive(false);
            // Invoke finds Show by its name, so renaming Show would stop the card from ever
            // appearing.
            Invoke("Show", delay);
        }
        else {
            Show();
        }
    }

    public IEnumerator Open(AwardConfig award) {
        b_IsOpen = true;
        Animation anime = Icon_Chest.GetComponent<Animation>();
        anime.Play();
        yield return new WaitForSeconds(anime.clip.length);
        ParticleSystem p = Instantiate(Resources.Load<ParticleSystem>("Particles/baoxiang"), transform);
        p.transform.localPosition = Vector3.zero;
        Destroy(p.gameObject, p.main.duration);

        yield return new WaitForSeconds(2f);
        Icon_Chest.gameObject.SetActive(false);
        switch (award.AwardType) {
            case EAwarType.Coin: {
                    Icon_Skin.gameObject.SetActive(false);
                    Label_Diamond.gameObject.SetActive(true);
                    Label_Diamond.text = string.Empty + award.Value;
                    break;
                }
            case EAwarType.Skin: {
                    Icon_Skin.gameObject.SetActive(true);
                    Label_Diamond.gameObject.SetActive(false);
                    Icon_Skin.sprite = award.Skin.Icon;
                    break;
                }
        }

        // This last wait keeps any caller that yields on Open paused while the reward is on
        // screen.
        yield return new WaitForSeconds(1.5f);
    }

    private void Show() {
        Root.SetActive(true);
    }

    public void ButtonEvent_Click() {
        if (b_IsOpen) {
            return;
        }
        if (UIKey.Instance.NowKeyCount <= 0) {
            UIManager.Instance.CreatFloatingTips(LocalizationSetting.Instance.GetString("2037"));
            return;
        }
        UIKey.Instance.StartCoroutine(UIKey.Instance.OpenChest(this));
        Common.PlaySoundEffect("Common:button");
        TUtility.Vibrate(MtFeels.FeedBack.IMPACT);
    }
}
