using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the levels: it holds the running level's object and config, what that level has collected,
/// and raises the start and over events that the play HUD listens to. It sits on the UIRoot view.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public LevelConfig m_CurrentLevel;
    public int CurrentDiamond;
    public int CurrentKey;

    public System.Action<GameObject> OnLevelStart;
    public System.Action<bool> OnLevelOver;

    private GameObject m_LevelObject;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Waits for the consent check, then starts the last-played level. An EU user who has not been
    /// through the consent window yet gets it first, once; everyone else the main menu.
    /// </summary>
    private IEnumerator StartGame()
    {
        yield return new WaitWhile(() => !ApplicationScene.GetGDPRFinish);

        ShowBannerAds();
        StartLevel(LevelSetting.Instance.GetLevelByIndex(GameData.GetLevelLastPlay()));

        if (GameData.GetGDPR_EUUser() && !GameData.GetGDPR_Verify())
        {
            GameData.SetGDPR_Verify(true);
            UIManager.Instance.OpenWindow<UIGDPR>(EUIName.GDPR, (win) =>
            {
                win.Open(0);
            });
        }
        else
        {
            UIManager.Instance.OpenWindow<UIMainMenu>(EUIName.MainMenu);
        }
    }

    /// <summary>
    /// Replaces the level object with a copy of the level's view and zeroes what was collected.
    /// With notify false the start event is left for DoStartInit.
    /// </summary>
    public void StartLevel(LevelConfig config, bool notify = true)
    {
        if (m_LevelObject != null)
        {
            Destroy(m_LevelObject);
        }
        m_LevelObject = Instantiate(Resources.Load<GameObject>(config.Path));
        m_CurrentLevel = config;

        CurrentDiamond = 0;
        CurrentKey = 0;

        BackgroundManager.Instance.SetBackground(config.Background);

        if (notify && OnLevelStart != null)
        {
            OnLevelStart(m_LevelObject);
        }
    }

    /// <summary>
    /// Play begins: the guide shows on the level until the first win finishes it.
    /// </summary>
    public void DoStartInit()
    {
        if (!GameData.GetNewGuideFinish())
        {
            PlayGuide.Instance.Init(m_LevelObject);
        }

        if (OnLevelStart != null)
        {
            OnLevelStart(m_LevelObject);
        }
    }

    /// <summary>
    /// Called when the level's run ends. Only Mode_MoreVideoAds leaves the result screen to
    /// UIGamePlay; every other mode opens it here, after the listeners have stored the result.
    /// </summary>
    public void LevelOver(bool success)
    {
        if (PlayGuide.Instance != null)
        {
            PlayGuide.Instance.HindHand();
        }

        if (success)
        {
            GameData.SetNewGuideFinish();
        }

        if (OnLevelOver != null)
        {
            OnLevelOver(success);
        }

        if (GameData.ABGameType != GameData.GameModeType.Mode_MoreVideoAds)
        {
            UIManager.Instance.CloseAllWindow();
            UIManager.Instance.OpenWindow<UIGameOver>(EUIName.GameOver, (win) =>
            {
                win.Open(success);
            });
        }
    }

    /// <summary>
    /// The share of the level's dominoes (children of its Domino node) tilted more than 45 degrees
    /// about x or z. 0 when the level has none.
    /// </summary>
    public float GetPushDownRatio()
    {
        Transform domino = m_LevelObject.transform.Find("Domino");
        if (domino == null || domino.childCount == 0)
        {
            return 0f;
        }

        int down = 0;
        for (int i = 0; i < domino.childCount; i++)
        {
            Vector3 angles = domino.GetChild(i).eulerAngles;
            if (Mathf.Abs(NormalizeAngle(angles.x)) > 45f || Mathf.Abs(NormalizeAngle(angles.z)) > 45f)
            {
                down++;
            }
        }
        return (float)down / domino.childCount;
    }

    /// <summary>
    /// Maps an angle in degrees to -180..180, so 350 reads as -10.
    /// </summary>
    private static float NormalizeAngle(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
        {
            angle -= 360f;
        }
        else if (angle < -180f)
        {
            angle += 360f;
        }
        return angle;
    }

    public void HideBannerAds()
    {
        WJUtils.HideBanner();
    }

    /// <summary>
    /// The banner shows only while no-ads has not been bought.
    /// </summary>
    public void ShowBannerAds()
    {
        if (!GameData.GetNoAds())
        {
            WJUtils.ShowBanner();
        }
    }
}
