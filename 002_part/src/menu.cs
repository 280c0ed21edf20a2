/*
 * Drives the main menu, the truck picker and the level picker, which are shown and hidden as
 * popups. ScreenStatus records which is active. Touches on the menu colliders and on the popup
 * colliders go to separate down and up handlers. Up handlers hold the actions: navigation, sound,
 * camera tweens between truckPos entries and level-page slides. Lock state is read with per-level,
 * per-truck keys. Choosing an unlocked level saves nothing here; the selected truck is saved to
 * PlayerPrefs by gotoLevels, and selectedLevel stays in a static field across the scene load.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class menu : MonoBehaviour
{
public enum screenStatus
    {
        MainMenu, TruckSel, LevelSel
    };

    public ObserverCollider[] allColliders;
    public ObserverCollider[] PopupColliders;

    int pageMoveDist = 60;


    public Transform[] truckPos;

    /// <summary>
    /// These are popups for loading, the exit prompt, the locked-level prompt, the message shown
    /// when no ad is ready, and a further popup.
    /// </summary>
    public GameObject objSound, popupLoading, popupGE, popupUL, popupMG, popupNoAds;



    private int selectedCar;

    public Transform mainCamPos;

    /// <summary>
    /// This is static so it survives the scene load. The gameplay scene reads it to pick which
    /// level and terrain to activate.
    /// </summary>
    public static int selectedLevel;

    public Camera camGUI;
    public GUIText outputText;
    int currPage, nextPage;
    public GameObject[] levelPages;
    public GameObject[] levels;
    public Transform trbtnLevelsBack, trbtnLevelsNext, trbtnLevelsPrev, trbtnTruckBack, trbtnTruckNext, trbtnTruckPrev, trBtnGo, trBtnSound;
    Common objCommon;
    public string[] moregameslink;
    bool blnSound;
    public Material soundOn, soundOff;
    public AudioSource auClick,auWhoosh;
    bool isLoading;
    controls objControls;

    public GameObject MenuObject;
    public GameObject LevelObject;
    public GameObject TruckObject;

    /// <summary>
    /// This is static and keeps its value between scene loads. setNextPrevBtns branches on it.
    /// </summary>
    public static screenStatus ScreenStatus;



    void Awake()
    {

        MobileAds.Initialize("YOUR_ADMOB_APP_ID");

        Common.initAds();

        if (!PlayerPrefs.HasKey("GameControl"))
            PlayerPrefs.SetInt("GameControl", 0);

        // The absence of this key serves as the first-run check before Common.savePlayerData.
        // Common.getPlayerData then loads the data either way.
        if (!PlayerPrefs.HasKey("level0player0locked"))
            Common.savePlayerData();

        Common.getPlayerData();

        if (!PlayerPrefs.HasKey("GameSound"))
            PlayerPrefs.SetInt("GameSound", 1);

        // The saved sound flag sets both the global volume and the button's icon material.
        blnSound = PlayerPrefs.GetInt("GameSound") == 1 ? true : false;
        if (blnSound)
        {
            AudioListener.volume = 1;
            trBtnSound.Find("img").GetComponent<Renderer>().material = soundOn;
        }
        else
        {
            AudioListener.volume = 0;
            trBtnSound.Find("img").GetComponent<Renderer>().material = soundOff;
        }


        isLoading = false;
        Time.timeScale = 1;
        selectedCar = PlayerPrefs.GetInt("selectedcar");
        Common.initAds();
        // This is overwritten before use: gotoLevels resets both page indices to 0.
        currPage = PlayerPrefs.GetInt("currPage");
        objCommon = GameObject.Find("Common").GetComponent<Common>();
    }

    // Use this for initialization
    void Start()
    {
        Common.LogScreen("START GAME == Mountain Truck Parking");
        setControls();


        Common.ShowBannerAd();


        foreach (ObserverCollider btn in allColliders)
        {
            btn.TouchDown += processButtonsDown;
            btn.TouchUp += processButtonsUp;
        }

        foreach (ObserverCollider btn in PopupColliders)
        {
            btn.TouchDown += PopupButtonsDown;
            btn.TouchUp += PopupButtonsUp;
        }

        // Because ScreenStatus is static, this call acts on whichever screen was last set. On a
        // first launch it is MainMenu, which neither branch handles.
        if (Common.totalLevelPages > 1)
        {           
            setNextPrevBtns(0);
        }



        // gameplay.isShowLevels asks the menu to open straight on the level picker. It is cleared
        // at once so the next load opens the main menu.
        if (gameplay.isShowLevels)
        {
            ScreenStatus = screenStatus.LevelSel;
            gameplay.isShowLevels = false;
            setNextPrevBtns(0);
            setLevels();
            setControls();
            Common.Hide_Popup(MenuObject);
            LevelSel();
        }
        else {
            ScreenStatus = screenStatus.MainMenu;
        }

        // The saved truck index is also read by the gameplay camera, so a default of 0 is written
        // on first run.
        if (PlayerPrefs.HasKey("selectedcar"))
        {
            selectedCar = PlayerPrefs.GetInt("selectedcar");
        }
        else {
            selectedCar = 0;
            PlayerPrefs.SetInt("selectedcar", 0);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // GetKey is true on every frame the key is held. The exit prompt is re-shown and the main
        // colliders stay disabled until it is answered.
        if (Input.GetKey(KeyCode.Escape))
        {
            EnableColliders(false, allColliders);
            Common.Show_Popup(popupGE);
        }

        // A Space press wipes every saved pref, including the lock table and the sound setting.
        if (Input.GetKeyDown(KeyCode.Space))
            PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The half-second delay gives the loading popup time to show before the gameplay scene loads.
    /// </summary>
    IEnumerator StartGames()
    {
        yield return new WaitForSeconds(.5f);
        SceneManager.LoadScene("gameplay");
    }

    void ShowTruck()
    {
        setNextPrevBtns(selectedCar);
        Common.Show_Popup(TruckObject);
    }

    void Menu()
    {
        Common.Show_Popup(MenuObject);
    }

    void LevelSel()
    {
        setNextPrevBtns(0);
        Common.Show_Popup(LevelObject);
    }

    public void processButtonsDown(ObserverTouch source)
    {
        string btnName = source.TouchCollider.name;
        string btnTag = source.TouchCollider.tag;
        GameObject go1 = source.TouchCollider.gameObject;
        Transform myT = source.TouchCollider.transform;

        auClick.Play();
        // Every press on a menu collider plays the click sound and a punch-scale tween.
        iTween.PunchScale(go1, iTween.Hash("x", 0.5, "y", 0.5));

        if (btnName == "btnprivacy")
        {
            // The privacy button has its punch tween cancelled right after it starts.
            iTween.Stop(go1);
        }

    }

    public void processButtonsUp(ObserverTouch source)
    {
        
        string btnName = source.TouchCollider.name;
        string btnTag = source.TouchCollider.tag;
        GameObject go1 = source.TouchCollider.gameObject;
        Transform myT = source.TouchCollider.transform;


        // Level buttons carry the tag "level" and are named by their index, so int.Parse needs a
        // numeric name. The lock key combines level and truck, for example "level3player1locked".
        if (btnTag == "level")
        {
            selectedLevel = int.Parse(btnName);
            if (Common.getGameDictionaryData("level" + selectedLevel.ToString() + "player" + selectedCar.ToString() + "locked") == "yes")
            {
                Common.EnableColliders(false, allColliders);
                Common.Show_Popup(popupUL);
            }
            else {
                isLoading = true;
                Common.Hide_Popup(LevelObject);
                popupLoading.SetActive(true);
                StartCoroutine("StartGames");
            }
        }


        if (btnName == "btnPlay")
        {           
            // ScreenStatus is set before ShowTruck because setNextPrevBtns, called inside it,
            // picks the truck buttons only in TruckSel.
            ScreenStatus = screenStatus.TruckSel;
            Common.Hide_Popup(MenuObject);
            ShowTruck();
            // The camera moves over 0.5 s to the chosen truck's stand position, with
            // ignoretimescale so the tween runs even at time scale 0.
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", truckPos[selectedCar].position.x, "y", truckPos[selectedCar].position.y, "z", truckPos[selectedCar].position.z, "time", .5f, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
            setControls();

        }

        else if (btnName == "btnprivacy")
        {
            Application.OpenURL("http://www.studio.example/privacypolicy.html");
        }

        else if (btnName == "btnSound")
        {
            if (blnSound)
            {
                trBtnSound.Find("img").GetComponent<Renderer>().material = soundOff;
                blnSound = false;
                AudioListener.volume = 0;
                PlayerPrefs.SetInt("GameSound", 0);
            }
            else
            {
                AudioListener.volume = 1;
                blnSound = true;
                trBtnSound.Find("img").GetComponent<Renderer>().material = soundOn;
                PlayerPrefs.SetInt("GameSound", 1);
            }
            
        }

        else if (btnName == "btnLederBoard")
        {
            Common.ShowLeaderboardUIWithGlobalID();
        }

        else if (btnName == "btnMoreGames")
        {
            Common.showUnityAd();
        }

        else if (btnName == "btnRateAs")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
        }


        else if (btnName == "btnGo")
        {
            ScreenStatus = screenStatus.LevelSel;
            Common.Hide_Popup(TruckObject);
            LevelSel();
            // gotoLevels runs 0.2 s later. It resets the level pages, refreshes the lock icons and
            // saves selectedCar.
            StartCoroutine("gotoLevels");
        }

        else if (btnName == "btnTNext")
        {
            // The index is bounded by truckPos.Length. The first tween moves the camera to local x
            // 35. The second, 0.25 s long, targets the new truck's world position.
            if (selectedCar < truckPos.Length - 1)
            {
                selectedCar++;
                iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", 35, "time", 1f, "easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "gopos1", "oncompletetarget", this.gameObject));
                iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", truckPos[selectedCar].position.x, "y", truckPos[selectedCar].position.y, "z", truckPos[selectedCar].position.z, "time", .25f, "islocal", false, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
                setNextPrevBtns(selectedCar);
            }
        }
        else if (btnName == "btnTPrev")
        {
            if (selectedCar > 0)
            {
                selectedCar--;
                iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", truckPos[selectedCar].position.x, "y", truckPos[selectedCar].position.y, "z", truckPos[selectedCar].position.z, "time", .25f, "islocal", false, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
                setNextPrevBtns(selectedCar);
            }
        }

        else if (btnName == "btnTBack")
        {
            ScreenStatus = screenStatus.MainMenu;
            Common.Hide_Popup(TruckObject);
            Common.Show_Popup(MenuObject);



        }


        else if (btnName == "btnLNext")
        {
            // Example with two pages on page 0: nextPage becomes 1 and currPage 0. Page 0 slides
            // to x -3, then iTween sends showNextPage(1) to the main camera's GameObject, which
            // slides page 1 to x 0.
            if (nextPage < Common.totalLevelPages - 1)
            {
                currPage = nextPage;
                nextPage++;
            }

            iTween.MoveTo(levelPages[currPage], iTween.Hash("x", -3, "time", .2f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "showNextPage", "oncompleteparams", nextPage, "oncompletetarget", Camera.main.gameObject, "ignoretimescale", true));

        }


        else if (btnName == "btnLPrev")
        {
            // This mirrors btnLNext. From page 1, currPage becomes 1 and nextPage 0. Page 1 slides
            // off to x 3, and page 0 slides back in.
            if (nextPage > 0)
            {
                currPage = nextPage;
                nextPage--;
            }

            iTween.MoveTo(levelPages[currPage], iTween.Hash("x", 3, "time", .2f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "showNextPage", "oncompleteparams", nextPage, "oncompletetarget", Camera.main.gameObject, "ignoretimescale", true));
        }

        else if (btnName == "btnLBack")
        {
            // Setting TruckSel first makes ShowTruck configure the truck arrows. The camera
            // returns to the selected truck.
            ScreenStatus = screenStatus.TruckSel;
            Common.Hide_Popup(LevelObject);
            ShowTruck();
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", truckPos[selectedCar].position.x, "y", truckPos[selectedCar].position.y, "z", truckPos[selectedCar].position.z, "time", .5f, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
        }
    }

    /// <summary>
    /// Popup presses only play the click sound. Their actions run on touch up.
    /// </summary>
    public void PopupButtonsDown(ObserverTouch source)
    {

        string btnName = source.TouchCollider.name;
        string btnTag = source.TouchCollider.tag;
        GameObject go1 = source.TouchCollider.gameObject;
        Transform myT = source.TouchCollider.transform;


        auClick.Play();

    }

    public void PopupButtonsUp(ObserverTouch source)
    {


        string btnName = source.TouchCollider.name;
        string btnTag = source.TouchCollider.tag;
        GameObject go1 = source.TouchCollider.gameObject;
        Transform myT = source.TouchCollider.transform;

        // Each answer re-enables the main colliders that were disabled when the popup opened.
        if (btnName == "btnExitYes")
        {
            Common.EnableColliders(true, allColliders);
            Common.Hide_Popup(popupGE);
            Application.Quit();
        }
        else if (btnName == "btnExitNo")
        {
            Common.EnableColliders(true, allColliders);
            Common.Show_Popup(MenuObject);
            Common.Hide_Popup(popupGE);
        }
        else if (btnName == "btnULNo")
        {
            Common.Hide_Popup(popupUL);
            Common.EnableColliders(true, allColliders);
        }

        else if (btnName == "btnULYes")
        {
            Common.Hide_Popup(popupUL);
            // Watching an ad unlocks the level that was tapped. The level screen is hidden while
            // the ad plays, and HandleShowResult restores it.
            if (Advertisement.IsReady())
            {
                Common.Hide_Popup(LevelObject);
                Common.EnableColliders(true, allColliders);
                var options = new ShowOptions { resultCallback = HandleShowResult };

                Advertisement.Show(null, options);
            }
            else {
                Common.Show_Popup(popupNoAds);
            }
        }

        else if (btnName == "btnNoAdsOk")
        {
            Common.Hide_Popup(popupNoAds);
            Common.EnableColliders(true, allColliders);
        }
    }

    /// <summary>
    /// The level screen is always re-shown. Only a finished ad unlocks the level, so a skipped or
    /// failed ad leaves it locked. The key uses the saved selectedcar that gotoLevels wrote.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        Common.Show_Popup(LevelObject);

        if (result == ShowResult.Finished)
        {
            Common.changeGameDictionary("level" + selectedLevel + "player" + PlayerPrefs.GetInt("selectedcar") + "locked", "no");
            setLevels();

        }
    }
    

    IEnumerator gotoLevels()
    {

        yield return new WaitForSeconds(.2f);

        // Page 0 is placed in view and page 1 off to the right at x 3. levelPages needs at least
        // two entries.
        currPage = nextPage = 0;
        levelPages[0].transform.localPosition = new Vector3(0, 0, 0);
        levelPages[1].transform.localPosition = new Vector3(3, 0, 0);
        setNextPrevBtns(0);

        setLevels();
        // Saving here lets the gameplay scene and later menu loads read the chosen truck.
        PlayerPrefs.SetInt("selectedcar", selectedCar);
        setControls();

    }



    /// <summary>
    /// pgNo is a page index on the level screen and a truck index on the truck screen. The first
    /// hides Prev, the last hides Next, and any other shows both. On any other screen nothing
    /// changes.
    /// </summary>
    void setNextPrevBtns(int pgNo)
    {

        if (ScreenStatus == screenStatus.LevelSel)
        {
            if (pgNo == 0)
            {
                trbtnLevelsPrev.gameObject.SetActive(false);
                trbtnLevelsNext.gameObject.SetActive(true);
            }
            else if (pgNo == Common.totalLevelPages - 1)
            {
                trbtnLevelsPrev.gameObject.SetActive(true);
                trbtnLevelsNext.gameObject.SetActive(false);
            }
            else
            {
                trbtnLevelsPrev.gameObject.SetActive(true);
                trbtnLevelsNext.gameObject.SetActive(true);
            }

        }
        else if (ScreenStatus == screenStatus.TruckSel)
        {
            if (pgNo == 0)
            {
                trbtnTruckPrev.gameObject.SetActive(false);
                trbtnTruckNext.gameObject.SetActive(true);
            }
            else if (pgNo == Common.totalPlayerTrucks - 1)
            {
                trbtnTruckPrev.gameObject.SetActive(true);
                trbtnTruckNext.gameObject.SetActive(false);
            }
            else
            {
                trbtnTruckPrev.gameObject.SetActive(true);
                trbtnTruckNext.gameObject.SetActive(true);
            }
        }

    }


    /// <summary>
    /// The incoming page slides to local x 0, in front of the camera.
    /// </summary>
    void showNextPage(int pageNo)
    {
        iTween.MoveTo(levelPages[pageNo], iTween.Hash("x", 0, "time", .2f, "islocal", true, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
        setNextPrevBtns(pageNo);
    }


    /// <summary>
    /// Each level button needs children named "lock" and "unlock". Exactly one of them is shown,
    /// from the lock key for the current truck. levels must have at least Common.totalLevels
    /// entries.
    /// </summary>
    public void setLevels()
    {

        for (int i = 0; i < Common.totalLevels; i++)
        {
            if (Common.getGameDictionaryData("level" + i.ToString() + "player" + selectedCar.ToString() + "locked") == "yes")
            {
                levels[i].transform.Find("lock").gameObject.SetActive(true);
                levels[i].transform.Find("unlock").gameObject.SetActive(false);
            }
            else
            {
                levels[i].transform.Find("lock").gameObject.SetActive(false);
                levels[i].transform.Find("unlock").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// This toggles the Collider on each ObserverCollider's GameObject, so buttons behind a popup
    /// stop receiving touches. Only the Escape handler uses this copy, while other paths use
    /// Common.EnableColliders.
    /// </summary>
    public void EnableColliders(bool isEnable, ObserverCollider[] allColliders)
    {
        foreach (ObserverCollider colliders in allColliders)
        {
            colliders.GetComponent<Collider>().enabled = isEnable;
        }
    }

    void doAnim(GameObject obj)
    {
        obj.SetActive(false);

    }

    /// <summary>
    /// This resets the navigation and Go buttons to fixed local positions and then calls SetPos on
    /// each one's AutomaticPositioning component. The Back and Prev buttons share x -1.3 and the
    /// Next buttons x 1.3.
    /// </summary>
    private void setControls()
    {
        trbtnTruckNext.localPosition = new Vector3(1.3f, 0, 4f);
        trbtnTruckPrev.localPosition = new Vector3(-1.3f, 0, 4f);
        trbtnTruckBack.localPosition = new Vector3(-1.3f, 0.8f, 4f);

        trBtnGo.localPosition = new Vector3(1.23f, 0.8f, 4f);

        trbtnLevelsBack.localPosition = new Vector3(-1.3f, 0.8f, 4f);
        trbtnLevelsNext.localPosition = new Vector3(1.3f, 0, 4f);
        trbtnLevelsPrev.localPosition = new Vector3(-1.3f, 0, 4f);
        
        trbtnTruckBack.GetComponent<AutomaticPositioning>().SetPos();
        trbtnTruckNext.GetComponent<AutomaticPositioning>().SetPos();
        trbtnTruckPrev.GetComponent<AutomaticPositioning>().SetPos();

        trbtnLevelsBack.GetComponent<AutomaticPositioning>().SetPos();
        trbtnLevelsNext.GetComponent<AutomaticPositioning>().SetPos();
        trbtnLevelsPrev.GetComponent<AutomaticPositioning>().SetPos();

        trBtnGo.GetComponent<AutomaticPositioning>().SetPos();
               
    }

}
