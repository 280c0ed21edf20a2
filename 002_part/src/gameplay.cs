/*
 * Runs the gameplay scene. Awake resets the static pause and stop flags and the time scale, loads
 * the prefab for menu.selectedLevel, and activates the truck whose index is saved under
 * "selectedcar", moving it to that level's start point. Start subscribes to the button colliders,
 * and processButtonsUp maps each released button's name to a scene load or popup change.
 * showGameOver and showLevelClear both end a run, and the static isGameStopped flag lets only the
 * first call take effect. Each ending stops the controls stopwatch, mutes sound, disables the
 * control colliders, shows an ad and freezes Time.timeScale. A level clear also scores ratings and
 * unlocks the next level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class gameplay : MonoBehaviour
{
    #region public Fields
    /// <summary>
    /// Start attaches the press and release handlers to these colliders, and processButtonsUp
    /// chooses its branch by each collider's name.
    /// </summary>
    public ObserverCollider[] allColliders;
    /// <summary>
    /// Indexed by the saved "selectedcar" value, while levelStartPos is indexed by
    /// menu.selectedLevel, so each array needs an entry for every index that can be chosen.
    /// </summary>
    public GameObject[] playerTrucks;
    public Transform[] levelStartPos;
    public GameObject popupGameOver, popupLevelClear, popupLoading,popupgameend;
    public GameObject AllBtn;
    public GameObject objSnow;
    #endregion

    #region static Fields
    /// <summary>
    /// Static, so the value set before a LoadScene call is still there after the new scene loads.
    /// </summary>
    public static bool isShowLevels;
    #endregion

    #region Private Fields
    /// <summary>
    /// Set only by the btnLCRestart branch, and while it is true Update returns at once.
    /// </summary>
    public bool IsLoding;
    private controls objControls;

    public static bool isPaused;
    /// <summary>
    /// Static, so it would keep its value through a scene reload; Awake clears it, along with
    /// isPaused and isShowLevels.
    /// </summary>
    public static bool isGameStopped;
    private Car objCar;
    private menu Objmenu;
    private Common objCommon;
    public AudioSource auButton;
    public Material[] matSky;
    public GameObject goSky;
    public float LevelTime;
    private double targetTime;
    private bool blnStartTimer;
    public TextMesh tmLFTotal;
    public TextMesh tmLCTotal;
    public TextMesh tmLCRatings;

    public static gameScreens selectedScreen;

    private float popupCloseTime = 0.5f, popupOpenTime = 1.0f;
    #endregion
    public enum gameScreens
    {
        play,
        settings,
        pause,
        gameover,
        gameplay
    }


    #region MonoBehaviour Methods

    // Use this for initialization

    void Awake()
    {
        // Resetting here matters because an ending sets Time.timeScale to 0 and isGameStopped to
        // true, and a restart reloads this same scene.
        selectedScreen = gameScreens.play;

        Time.timeScale = 1.0f;
        isPaused = false;
        isGameStopped = false;
        isShowLevels = false;
        objControls = GameObject.Find("controlsUI").GetComponent<controls>();
        objCommon = GameObject.Find("Common").GetComponent<Common>();
        // The prefab path is built from the level index, so level 3 loads "levels/level3".
        Instantiate(Resources.Load("levels/level" + menu.selectedLevel) as GameObject);
        playerTrucks[PlayerPrefs.GetInt("selectedcar")].SetActive(true);
        playerTrucks[PlayerPrefs.GetInt("selectedcar")].transform.position = levelStartPos[menu.selectedLevel].position;
        playerTrucks[PlayerPrefs.GetInt("selectedcar")].transform.rotation = levelStartPos[menu.selectedLevel].rotation;
        // Snow is turned on only for levels 0, 4, 11, 16, 25 and 26, and turned off for every
        // other level.
        if (menu.selectedLevel == 0 || menu.selectedLevel == 4 || menu.selectedLevel == 11 || menu.selectedLevel == 16 || menu.selectedLevel == 25 || menu.selectedLevel == 26)
        {
            objSnow.SetActive(true);
        }
        else
        {
            objSnow.SetActive(false);
        }

    }
    void Start()
    {
        Common.LogScreen("GAMEPLAY SCENE == SELECTED LEVELS = " + menu.selectedLevel + "SELECTED TRUCK = " + PlayerPrefs.GetInt("selectedcar"));

        foreach (ObserverCollider collider in allColliders)
        {
            // Every collider gets both handlers, so each press gives feedback and each release is
            // routed by name.
            collider.TouchDown += new ObserverColliderTouchEventHandler(processButtonsDown);
            collider.TouchUp += new ObserverColliderTouchEventHandler(processButtonsUp);
        }
        // The name is built from the saved index, for example "Player2" for truck 2, and
        // GameObject.Find returns only active objects.
        objCar = GameObject.Find("Player" + PlayerPrefs.GetInt("selectedcar")).GetComponent<Car>();

    }
    // Update is called once per frame
    void Update()
    {
        if (isPaused || IsLoding)
        {
            return;
        }
    }
    #endregion

    #region Private Methods
    public void processButtonsDown(ObserverTouch source)
    {
        string name = source.TouchCollider.name;
        GameObject obj = source.TouchCollider.gameObject;
        Transform thisPanel = source.TouchCollider.transform;
        // The click sound and punch-scale animation run for any button, whatever its name.
        auButton.Play();
        iTween.PunchScale(obj, iTween.Hash("x", 0.5, "y", 0.5));

    }
    public void processButtonsUp(ObserverTouch source)
    {
        string name = source.TouchCollider.name;
        GameObject obj = source.TouchCollider.gameObject;
        Transform thisPanel = source.TouchCollider.transform;
        if (name == "btnLFHome")
        {
            // Each branch turns the control colliders back on before leaving, because every ending
            // turns them off.
            Common.EnableColliders(true, objControls.allColliders);
            isShowLevels = false;
            popupLoading.SetActive(true);
            SceneManager.LoadScene("menu");
        }
        else if (name == "btnLFLevels")
        {
            Common.EnableColliders(true, objControls.allColliders);
            isShowLevels = true;
            popupLoading.SetActive(true);
            SceneManager.LoadScene("menu");
        }
        else if (name == "btnLFRestart")
        {
            Common.EnableColliders(true, objControls.allColliders);
            popupLoading.SetActive(true);

            SceneManager.LoadScene("gameplay");
        }
        else if (name == "btnLCHome")
        {
            Common.EnableColliders(true, objControls.allColliders);
            isShowLevels = false;
            popupLoading.SetActive(true);
            SceneManager.LoadScene("menu");
        }
        else if (name == "btnLCLevels")
        {
            Common.EnableColliders(true, objControls.allColliders);
            isShowLevels = true;
            popupLoading.SetActive(true);
            SceneManager.LoadScene("menu");
        }
        else if (name == "btnLCRestart")
        {
            Common.EnableColliders(true, objControls.allColliders);
            IsLoding = true;
            popupLoading.SetActive(true);
            SceneManager.LoadScene("gameplay");
        }
        else if (name == "btnLCNextLevel")
        {
            Common.EnableColliders(true, objControls.allColliders);
            // The index only advances below the last level; with 30 levels, level 28 moves to 29
            // and reloads, while level 29 swaps the level-clear popup for the game-end popup.
            if (menu.selectedLevel < Common.totalLevels - 1)
            {
                menu.selectedLevel++;
                Common.Hide_Popup(popupLevelClear);
                popupLoading.SetActive(true);
                SceneManager.LoadScene("gameplay");
            }
            else if (menu.selectedLevel == Common.totalLevels - 1)
            {
                Common.Hide_Popup(popupLevelClear);
                Common.Show_Popup(popupgameend);
                
            }


        }

        else if(name == "btnGEHome")
        {
            Common.EnableColliders(true, objControls.allColliders);
            Common.Hide_Popup(popupgameend);
            popupLoading.SetActive(true);
            SceneManager.LoadScene("menu");
        }
        else if(name == "btnGERestart")
        {
            Common.EnableColliders(true, objControls.allColliders);
            Common.Hide_Popup(popupgameend);
            popupLoading.SetActive(true);
            SceneManager.LoadScene("gameplay");
        }
        else if (name == "btnGELevel")
        {
            Common.EnableColliders(true, objControls.allColliders);
            Common.Hide_Popup(popupgameend);
            popupLoading.SetActive(true);
            isShowLevels = true;
            SceneManager.LoadScene("menu");
        }
    }
    public void showGameOver()
    {
        // This guard, together with setting the flag before the coroutine starts, keeps a repeated
        // trigger or a later level clear from running a second ending.
        if (isGameStopped)
        {
            return;
        }
        isGameStopped = true;
        StartCoroutine(gameover());

    }

    IEnumerator gameover()
    {
        Common.LogScreen("GAME-OVER == SELECTED LEVELS = " + menu.selectedLevel + "SELECTED TRUCK = " + PlayerPrefs.GetInt("selectedcar"));
        objControls.stopWatch.Stop();
        objControls.AllSoundOFF();
        Common.EnableColliders(false, objControls.allColliders);
        // This wait runs while Time.timeScale is still 1, so it lasts the full four seconds before
        // the popup appears.
        yield return new WaitForSeconds(4.0f);
        // Even level indices show the Unity ad and odd ones show the AdMob ad; showLevelClear
        // picks the same way.
        if (menu.selectedLevel % 2 == 0)
        {
            Common.showUnityAd();
        }
        else
        {
            Common.showAdmobAd();
        }
            tmLFTotal.text = "Total Ratings: " + PlayerPrefs.GetInt("totalratings").ToString();
        Common.Show_Popup(popupGameOver);
        // Freezing time here is undone only when Awake runs again on the next scene load.
        Time.timeScale = 0.0f;
    }

    public void showLevelClear()
    {
        // The log is written before the isGameStopped check, so a call after the game has ended
        // still logs.
        Common.LogScreen("GAME-WIN == SELECTED LEVELS = " + menu.selectedLevel+"SELECTED TRUCK = "+PlayerPrefs.GetInt("selectedcar"));

        double totalRatings = 0;
        double targetTime = 0.0;
        double remngTime = 0.0;
        if (isGameStopped)
        {
            return;
        }
        if (menu.selectedLevel % 2 == 0)
        {
            Common.showUnityAd();
        }
        else
        {
            Common.showAdmobAd();
        }
            objControls.stopWatch.Stop();
        objControls.AllSoundOFF();
        Common.Show_Popup(popupLevelClear);
        // Reads a key such as "level5time", and int.Parse throws if the stored value is not an
        // integer.
        targetTime = int.Parse(Common.getGameDictionaryData("level"+menu.selectedLevel+"time"));
        remngTime =  objControls.tsTimeLeft.TotalSeconds;
        if(remngTime>0)
        {
            // For example, a target of 60, 30 seconds left and truck index 1 give (60/30)*100*2 =
            // 400; with no time left the rating stays 0.
            totalRatings = (targetTime / remngTime) * 100 * (PlayerPrefs.GetInt("selectedcar")+1);
        }
        // The level rating is rounded and added to the running total saved under "totalratings".
        PlayerPrefs.SetInt("totalratings", PlayerPrefs.GetInt("totalratings") + Mathf.RoundToInt((float)totalRatings));

        tmLCRatings.text = "Level Ratings: " + Mathf.RoundToInt((float)totalRatings).ToString();

        tmLCTotal.text = "Total Ratings: " + PlayerPrefs.GetInt("totalratings").ToString();
        if (Application.platform == RuntimePlatform.Android)
        {
            // The total is sent to the leaderboard only on Android.
            Common.ReportLeaderboardWithGlobalID(PlayerPrefs.GetInt("totalratings")); 
        }
        Common.EnableColliders(false, objControls.allColliders);
        if (menu.selectedLevel < Common.totalLevels - 1)
        {
            // The next level is unlocked only for the truck that was used, and nothing is unlocked
            // after the last level.
            if (Common.getGameDictionaryData("level" + (menu.selectedLevel + 1) + "player" + PlayerPrefs.GetInt("selectedcar") + "locked") == "yes")
            {
                Common.changeGameDictionary("level" + (menu.selectedLevel + 1) + "player" + PlayerPrefs.GetInt("selectedcar") + "locked", "no");
            }
        }
        // Set at the end, after the guard above, so a game-over trigger after this point returns
        // at once.
        isGameStopped = true;
        Time.timeScale = 0.0f;
    }

    void doAnim(GameObject obj)
    {
        obj.SetActive(false);
    }
    #endregion
}
