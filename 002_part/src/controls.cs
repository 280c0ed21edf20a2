/*
 * Runs the in-level driving HUD: touch colliders and arrow keys set the steering, accelerate and
 * brake flags, and a stopwatch counts down against the level's target time. Awake resets the
 * static state and activates the truck chosen in PlayerPrefs. Start subscribes the button
 * handlers, lays out the chosen control scheme and loads the target time and steering sensitivity.
 * Each Update handles input, engine pitch, brake lights and idle detection, then calls StartTimer,
 * which ends the level through gameplay once time runs out. Pausing, by button or by the app
 * losing focus, freezes Time.timeScale, stops the stopwatch and opens the settings popup, whose
 * Resume button undoes all of it.
 */
using UnityEngine;
using System;

public class controls : MonoBehaviour {
    /// <summary>
    /// HUD buttons routed to processButtonsDown/Up in Start; the whole group is disabled while the
    /// pause popup is open and re-enabled by Resume.
    /// </summary>
    public ObserverCollider[] allColliders;
    /// <summary>
    /// Popup buttons routed to popupButtonsDown/Up; they stay enabled while paused because they
    /// drive the settings popup.
    /// </summary>
    public ObserverCollider[] popupColliders;
    /// <summary>
    /// The four drive flags are set by touch handlers and arrow keys; pressing accelerate clears
    /// brake and the reverse, so at most one of the two is set by a press.
    /// </summary>
    public bool isTurnLeft;
    public bool isTurnRight;
    public bool isAccelerate;
    public bool isBrake;
    /// <summary>
    /// Static, so it is shared across instances; Awake forces it back to forward on every scene
    /// load, and btnGearBox toggles it.
    /// </summary>
    public static bool isGearFwd = true;
    public Transform trAcc;
    public Transform trBrake;
    public Transform trLeft;
    public Transform trRight;
    public Transform trSteering;
    public Transform trGear;
    /// <summary>
    /// Its child transforms are the sensitivity segments. GetComponentsInChildren returns the bar
    /// itself at index 0, so segment n sits at index n.
    /// </summary>
    public Transform trSensitivityBar;
    public Transform trPause;
    public Transform trHorn;
    public Transform trcam;
    public Transform trReset;

    /// <summary>
    /// Refilled from trSensitivityBar each time the pause popup opens or plus or minus is pressed.
    /// </summary>
    Transform[] trSensitivity;

    public GameObject popupSettings;
    public GameObject popupSave;

    SteeringControl objStrControl;

    public float steeringSensitivityValue;

    /// <summary>
    /// Material slots as used below: 0 and 1 unlit and lit segment, 2 and 3 sound on and off, 4 and
    /// 5 gear forward and reverse, 6 and 7 unselected and selected option.
    /// </summary>
    public Material[] arrMats;
    /// <summary>
    /// Moves in steps of 0.5, so cntSensitivity * 2 is the number of lit segments; the default 2.5
    /// lights 5.
    /// </summary>
    float cntSensitivity;
    bool blnSound;

    gameplay objGamePlay;

    Car objCar;

    /// <summary>
    /// Only minutes and seconds are formatted; string.Format ignores the milliseconds argument
    /// StartTimer also passes.
    /// </summary>
    const string strTIME = "{0:D2}:{1:D2}";

    /// <summary>
    /// Elapsed play time in milliseconds, refreshed from stopWatch on every StartTimer call.
    /// </summary>
    public double totalTime;
    public static bool isPaused;
    public AudioSource auGear;
    public AudioSource auTruckReverse;
    public AudioSource auHorn;
    public AudioSource auButton;
    /// <summary>
    /// Measures play time only: it starts on acceleration and stops on pause or app backgrounding.
    /// </summary>
    public System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

    private float popupCloseTime = 0.5f;
    private float popupOpenTime = 1f;

    SmoothFollow objSMCam;

    GameObject golightLeft;
    GameObject golightRight;

    public float LevelTime;
    public float LevelDistance;
    public Camera camTop;
    public Camera camMain;
    public Camera camReverse;
    /// <summary>
    /// Resets statics on every scene load, because static fields keep their values from the
    /// previous run of the level.
    /// </summary>
    void Awake() {
        gameplay.selectedScreen = gameplay.gameScreens.gameplay;
        isGearFwd = true;

        isPaused = false;
        isGameStart = false;
        // First-run defaults: control scheme 2 (accelerate, brake, steering wheel and horn) on
        // side 0.
        if (!PlayerPrefs.HasKey("GameControl")) PlayerPrefs.SetInt("GameControl", 2);
        if (!PlayerPrefs.HasKey("GameControlSide")) PlayerPrefs.SetInt("GameControlSide", 0);
        objGamePlay = GameObject.Find("scriptObject").GetComponent<gameplay>();
        objStrControl = trSteering.GetComponent<SteeringControl>();
        // The selected truck is activated before the lookup below, because GameObject.Find only
        // returns active objects.
        objGamePlay.playerTrucks[PlayerPrefs.GetInt("selectedcar")].SetActive(true);
        objCar = GameObject.Find("Player" + PlayerPrefs.GetInt("selectedcar")).GetComponent<Car>();
        objSMCam = Camera.main.GetComponent<SmoothFollow>();
    }

    void Start() {
        foreach (ObserverCollider o in allColliders) {
            o.TouchDown += new ObserverColliderTouchEventHandler(processButtonsDown);
            o.TouchUp += new ObserverColliderTouchEventHandler(processButtonsUp);
        }
        foreach (ObserverCollider o in popupColliders) {
            o.TouchDown += new ObserverColliderTouchEventHandler(popupButtonsDown);
            o.TouchUp += new ObserverColliderTouchEventHandler(popupButtonsUp);
        }

        // Runs before the light lookups and timer setup; it relies on objStrControl from Awake for
        // scheme 2.
        setControls();

        golightLeft = GameObject.Find("Left_Light");
        golightRight = GameObject.Find("Right_Light");

       
        // menu.selectedLevel is zero-based, so level index 0 is shown as "1".
        dispLevel.text = (menu.selectedLevel + 1).ToString();

        tmDispTime = GameObject.Find("controlsUI/tmTime").GetComponent<TextMesh>();
        // The stored time is in seconds and is converted to milliseconds to match the stopwatch.
        // For example "90" becomes 90000; an empty entry becomes 0.
        string getTime = Common.getGameDictionaryData("level" + menu.selectedLevel.ToString() + "time");
        targetTime = getTime.Length == 0 ? 0d : double.Parse(getTime);
        targetTime *= 1000;
        // The first-run sensitivity is 2.5, so five segments are lit when the popup opens.
        if (!PlayerPrefs.HasKey("SteeringSensitivity")) PlayerPrefs.SetFloat("SteeringSensitivity", 2.5f);
        cntSensitivity = PlayerPrefs.GetFloat("SteeringSensitivity");
        steeringSensitivityValue = cntSensitivity;
        checkSound();
    }
    /// <summary>
    /// Backgrounding during gameplay stops the clock at once and leaves a flag for
    /// OnApplicationFocus to open the pause popup when focus returns.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && gameplay.selectedScreen == gameplay.gameScreens.gameplay)
        {
            stopWatch.Stop();
            _isGamePause = true;
        }
    }
    /// <summary>
    /// Acts only after a pause recorded by OnApplicationPause, so an ordinary focus change does not
    /// pause the game.
    /// </summary>
    private void OnApplicationFocus(bool isGameFocus)
    {
        if (isGameFocus && _isGamePause)
        {
            gameplay.isPaused = true;
            _isGamePause = false;
            Common.EnableColliders(false, allColliders);
            gameplay.selectedScreen = gameplay.gameScreens.pause;
            Common.Show_Popup(popupSettings);
            objCar.motorInput = 0;
            // Passing true includes inactive segments, so the indexes line up with the full bar.
            trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>(true);

            // Starts at 1 to skip the bar's own transform; with cntSensitivity 2.5 it lights
            // segments 1 to 5.
            for (int i = 1; i <= cntSensitivity * 2; i++) {
                setOrangeColor(trSensitivity[i].gameObject);
            }
            steeringSensitivityValue = cntSensitivity;
            // Freezing timeScale stops physics and time-based motion until Resume sets it back to
            // 1.
            Time.timeScale = 0;
            // Sounds are stopped only when the sound setting is on, which matches Resume, where
            // they restart only under the same setting.
            if (PlayerPrefs.GetInt("GameSound") == 1) {
                AllSoundOFF();
            }
        }
    }
    /// <summary>
    /// Set by OnApplicationPause and cleared when OnApplicationFocus opens the pause popup.
    /// </summary>
    private bool _isGamePause;

    /// <summary>
    /// Level limit in milliseconds, compared against stopWatch in StartTimer.
    /// </summary>
    private double targetTime;
    /// <summary>
    /// One-shot request set while accelerating. StartTimer takes it, starts the stopwatch and
    /// clears it, so this repeats on every accelerating frame.
    /// </summary>
    bool BaseTimeStart;
    /// <summary>
    /// Adds up over every frame the truck counts as stopped and is reset only when the player
    /// accelerates after being flagged stuck.
    /// </summary>
    private float idleTime;
    public GameObject goResetBtn;

    /// <summary>
    /// Set when a scene load starts; it blocks Update and both HUD touch handlers from acting on
    /// the outgoing scene.
    /// </summary>
    bool isloding;
    const string strQualifyTIME = "{0:D2}:{1:D2}.{2:D3}";
    int milestoneTimer = 0; 
    void Update() {
        // While stopped, paused or loading, nothing below runs, including StartTimer, so the
        // on-screen time also freezes.
        if (gameplay.isGameStopped || gameplay.isPaused || isloding) {
            return;
        }
        if (isGameStart) {
            // The cast truncates, so any speed between -1 and 1 counts as standing still.
            if ((int)objCar.motorSpeed == 0) {
                idleTime += Time.deltaTime;
                // Once more than 7 seconds of standing still have added up, the reset button is
                // shown pulsing in opacity and the truck is flagged stuck.
                if (idleTime > 7) {
                    goResetBtn.SetActive(true);
                    iTween.FadeTo(goResetBtn, iTween.Hash("alpha", .66f, "time", 2, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
                    isPlayerStuck = true;
                }
            }
        }
        // The P key imitates backgrounding: pause then focus opens the pause popup. The key-up
        // branch passes false, which neither handler acts on.
        if (Input.GetKeyDown(KeyCode.P) && gameplay.selectedScreen == gameplay.gameScreens.gameplay)
        {
            OnApplicationPause(true);
            OnApplicationFocus(true);
        }
        else if (Input.GetKeyUp(KeyCode.P) && gameplay.selectedScreen == gameplay.gameScreens.gameplay)
        {
            OnApplicationPause(false);
            OnApplicationFocus(false);
        }
            /// For keyboard controls
            if (Input.GetKeyDown(KeyCode.UpArrow)) {
            // Clears the rigidbody's constraints, as the touch accelerate and brake buttons also
            // do.
            objCar.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            isAccelerate = true;
            isBrake = false;
        } else if (Input.GetKeyUp(KeyCode.UpArrow)) {
            isAccelerate = false;
            objCar.motorInput = 0;
        } else if (Input.GetKeyDown(KeyCode.DownArrow)) {
            objCar.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            isBrake = true;
            isAccelerate = false;
        } else if (Input.GetKeyUp(KeyCode.DownArrow)) {
            isBrake = false;
            objCar.motorInput = 0;
        }
        // While accelerating, the engine pitch rises 0.01 per frame up to 1.6; going from 0.7 to
        // 1.6 takes about 90 frames.
        if (isAccelerate) {
            if (!isGameStart) {
                isGameStart = true;
            }
            if (isPlayerStuck) {
                isPlayerStuck = false;
                goResetBtn.SetActive(false);
                idleTime = 0;
            }
            if (!objCar.GetComponent<AudioSource>().isPlaying) {
                objCar.GetComponent<AudioSource>().Play();
            }
            if (!BaseTimeStart) {
                BaseTimeStart = true;
            }
            if (objCar.GetComponent<AudioSource>().pitch < 1.6f) {
                objCar.GetComponent<AudioSource>().pitch += .01f;
            }
        } else if ((!isAccelerate || !isBrake)) {
            if (objCar.GetComponent<AudioSource>().pitch > 0.7f)
            {
                objCar.GetComponent<AudioSource>().pitch -= .01f;
            }
        }


        // Both brake lights follow isBrake on every frame.
        if (isBrake) {
            golightLeft.GetComponent<Light>().enabled = true;
            golightRight.GetComponent<Light>().enabled = true;
        } else if (!isBrake) {
            golightLeft.GetComponent<Light>().enabled = false;
            golightRight.GetComponent<Light>().enabled = false;
        }
        // Called every unpaused frame so the countdown display and the game-over check stay
        // current.
        StartTimer();
    }

    /// <summary>
    /// Remaining time, target minus elapsed; it goes negative once the limit passes.
    /// </summary>
    public TimeSpan tsTimeLeft;
    /// <summary>
    /// Ensures showGameOver fires only once per level.
    /// </summary>
    public bool isTimeFinished = false;
    /// <summary>
    /// Static and reset in Awake; set on the first accelerate. It gates idle detection and whether
    /// Resume restarts the stopwatch.
    /// </summary>
    private static bool isGameStart;
    private static bool isPlayerStuck;
    public TextMesh tmDispTime;
    public TextMesh dispLevel;
    /// <summary>
    /// Every popup button plays the click sound and scales to 1 on press.
    /// </summary>
    public void popupButtonsDown(ObserverTouch source) {
        var item = source.TouchCollider.name; //get the name of object
        GameObject go = source.TouchCollider.gameObject; //get the game object
        Transform tr = source.TouchCollider.transform; //get the transform of object

        auButton.Play();
        iTween.ScaleTo(go, iTween.Hash("x", 1f, "y", 1f, "time", .2f));
    }

    /// function which is called when user clicks popup buttons like Resume, Restart, Home, On etc. 
    /// Logic written to take action.
    public void popupButtonsUp(ObserverTouch source) {
        var item = source.TouchCollider.name; //get the name of object
        GameObject go = source.TouchCollider.gameObject; //get the game object
        Transform tr = source.TouchCollider.transform; //get the transform of object

        // Resume undoes the pause: colliders back on, timeScale 1 and sound restored if enabled.
        // The stopwatch restarts only if driving had begun, otherwise the first accelerate starts
        // it.
        if (item == "btnResume") {
            Common.EnableColliders(true, allColliders);

            Time.timeScale = 1;
            gameplay.isPaused = false;
            if (PlayerPrefs.GetInt("GameSound") == 1) {
                AllSoundOn();
            }
            if (isGameStart) {
                stopWatch.Start();
            }
            gameplay.selectedScreen = gameplay.gameScreens.gameplay;
            gameplay.isPaused = false;
            Common.Hide_Popup(popupSettings);

        } else if (item == "btnRestart") {
            isloding = true;
            objGamePlay.popupLoading.SetActive(true);
            AllSoundOFF();
            Application.LoadLevel("gameplay");
        } else if (item == "btnHome") {
            isloding = true;
            gameplay.isShowLevels = false;
            objGamePlay.popupLoading.SetActive(true);
            AllSoundOFF();
            Application.LoadLevel("menu");
        } else if (item == "btnLevels") {
            isloding = true;
            gameplay.isShowLevels = true;
            objGamePlay.popupLoading.SetActive(true);
            AllSoundOFF();
            Application.LoadLevel("menu");
        } else if (item == "btnControl0") {
            PlayerPrefs.SetInt("GameControl", 0);
            setControls();
        } else if (item == "btnControl1") {
            PlayerPrefs.SetInt("GameControl", 1);
            setControls();
        } else if (item == "btnControl2") {
            PlayerPrefs.SetInt("GameControl", 2);
            setControls();
        } else if (item == "btnSide0") {
            PlayerPrefs.SetInt("GameControlSide", 0);
            setControls();
        } else if (item == "btnSide1") {
            PlayerPrefs.SetInt("GameControlSide", 1);
            setControls();
        } else if (item == "btnPlus") {
            trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>();
            if (cntSensitivity * 2 < trSensitivity.Length - 1) {
                setOrangeColor(trSensitivity[(int)(cntSensitivity * 2) + 1].gameObject);
                cntSensitivity += .5f;
                PlayerPrefs.SetFloat("SteeringSensitivity", cntSensitivity);
            }
            steeringSensitivityValue = cntSensitivity;
        } else if (item == "btnMins") {
            trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>();
            if (cntSensitivity > 0) {
                setWhiteColor(trSensitivity[(int)(cntSensitivity * 2)].gameObject);
                cntSensitivity -= .5f;
                PlayerPrefs.SetFloat("SteeringSensitivity", cntSensitivity);
            }
            steeringSensitivityValue = cntSensitivity;
        } else if (item == "btnSound") {
            if (blnSound) {
                popupSettings.transform.Find("btnSound/img").GetComponent<Renderer>().material = arrMats[3];
                blnSound = false;
                AudioListener.volume = 0;
                PlayerPrefs.SetInt("GameSound", 0);
            } else {
                AudioListener.volume = 1;
                blnSound = true;
                popupSettings.transform.Find("btnSound/img").GetComponent<Renderer>().material = arrMats[2];
                PlayerPrefs.SetInt("GameSound", 1);
            }
        }
    }
    /// method which are called once player makes to touch event.
    public void processButtonsDown(ObserverTouch source) {
        var item = source.TouchCollider.name; //get the name of object
        GameObject go = source.TouchCollider.gameObject; //get the game object
        Transform tr = source.TouchCollider.transform; //get the transform of object

        // Presses are ignored while loading, paused or stopped.
        if (isloding || gameplay.isPaused || gameplay.isGameStopped ) {
            return;
        }
        // Drive buttons are silent, the horn plays its own clip, and every other HUD button
        // clicks.
        if (item == "btnLeft" || item == "btnRight" || item == "btnAccelerate" || item == "btnBrake") {
        } else if (item == "btnhorn") {
            auHorn.Play();
        } else {
            auButton.Play();
        }
        // Shrinks to the pressed size; processButtonsUp restores the larger size on release.
        if (item == "btnLeft") {
            Common.scaleAnim(go, new Vector3(.1293342f, .2043481f, 1), 1);
            isTurnLeft = true;
            isTurnRight = false;
            Debug.Log("isTurnLeft: " + isTurnLeft);
        } else if (item == "btnRight") {
            Common.scaleAnim(go, new Vector3(.1293342f, .2043481f, 1), 1);
            isTurnRight = true;
            isTurnLeft = false;
            Debug.Log("isTurnRight: " + isTurnRight);
        } else if (item == "btnAccelerate") { 
            objCar.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            Common.scaleAnim(go, new Vector3(tr.localScale.x, .4036568f, tr.localScale.z), 3);
            isAccelerate = true;
            isBrake = false;
        } else if (item == "btnBrake") {
            objCar.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            Common.scaleAnim(go, new Vector3(tr.localScale.x, .3021193f, tr.localScale.z), 3);
            isBrake = true;
            isAccelerate = false;
        }
    }

    /// <summary>
    /// Release handler: drive buttons clear their flags, and the other buttons act on release
    /// rather than press.
    /// </summary>
    public void processButtonsUp(ObserverTouch source) {
        var item = source.TouchCollider.name; //get the name of object
        GameObject go = source.TouchCollider.gameObject; //get the game object
        Transform tr = source.TouchCollider.transform; //get the transform of object

        if (isloding || gameplay.isPaused || gameplay.isGameStopped) {
            return;
        }
        if (item == "btnLeft") {
            Common.scaleAnim(go, new Vector3(.161649f, .2554054f, 1), 1);
            isTurnLeft = false;
        } else if (item == "btnRight") {
            Common.scaleAnim(go, new Vector3(.161649f, .2554054f, 1), 1);
            isTurnRight = false;
        } else if (item == "btnAccelerate") {
            Common.scaleAnim(go, new Vector3(tr.localScale.x, .4843311f, tr.localScale.z), 3);
            isAccelerate = false;
            // Releasing a drive button also zeroes the car's motor input.
            objCar.motorInput = 0;
        } else if (item == "btnBrake") {
            Common.scaleAnim(go, new Vector3(tr.localScale.x, .3632483f, tr.localScale.z), 3);
            isBrake = false;
            objCar.motorInput = 0;
        } else if (item == "btnGearBox") {
            if (isGearFwd) {
                isGearFwd = false;
            } else {
                isGearFwd = true;
            }
            setButtonMaterials("gear");
        } else if (item == "btnReset") {
            isloding = true;
            objGamePlay.popupLoading.SetActive(true);
            Application.LoadLevel("gameplay");
        }  else if (item == "btnPause") {
            gameplay.isPaused = true;
            Common.EnableColliders(false, allColliders);
            Common.Show_Popup(popupSettings);
            objCar.motorInput = 0;
            trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>(true);

            for (int i = 1; i <= cntSensitivity * 2; i++) {
                setOrangeColor(trSensitivity[i].gameObject);
            }
            steeringSensitivityValue = cntSensitivity;
            Time.timeScale = 0;
            if (PlayerPrefs.GetInt("GameSound") == 1) {
                AllSoundOFF();
            }
            stopWatch.Stop();
        } else if (item == "btncam") {
            if (camMain.isActiveAndEnabled)
            {
                camTop.enabled = true;
                camMain.enabled = false;
                switch (PlayerPrefs.GetInt("selectedcar"))
                {
                    case 0: camTop.transform.localPosition = new Vector3(0, 20, 10); break;
                    case 1: camTop.transform.localPosition = new Vector3(0, 25, 8); break;
                    case 2: camTop.transform.localPosition = new Vector3(0, 25, 7); break;
                    case 3: camTop.transform.localPosition = new Vector3(0, 25, 10.5f); break;
                }

            }
            else
            {
                camTop.enabled = false;
                camMain.enabled = true;
            }
            objSMCam.changeCamera();
        }
    }
    /// <summary>
    /// Stops only the engine and reverse sounds; the horn and button clips are left alone.
    /// </summary>
    public void AllSoundOFF() {
        objCar.GetComponent<AudioSource>().Stop();
        auTruckReverse.Stop();
    }
    /// <summary>
    /// The reverse clip resumes only while accelerating with the gear in reverse.
    /// </summary>
    public void AllSoundOn() {
        objCar.GetComponent<AudioSource>().Play();
            if (isAccelerate && !isGearFwd) {
            auTruckReverse.Play();
        }
    }
    /// <summary>
    /// Lit sensitivity segment material.
    /// </summary>
    void setOrangeColor(GameObject go) {
        go.GetComponent<Renderer>().material = arrMats[1];
    }

    void setWhiteColor(GameObject go) {
        go.GetComponent<Renderer>().material = arrMats[0];
    }

    /// <summary>
    /// "button" marks the saved scheme and side with material 7 and the others with 6; "gear" sets
    /// the gearbox material. Any other string does nothing.
    /// </summary>
    void setButtonMaterials(string type) {
        if (type == "button") {
            for (int i = 0; i < 3; i++) {
                popupSettings.transform.Find("btnControl" + i).GetComponent<Renderer>().material = arrMats[6];
            }
            popupSettings.transform.Find("btnControl" + PlayerPrefs.GetInt("GameControl")).GetComponent<Renderer>().material = arrMats[7];
            if (PlayerPrefs.GetInt("GameControlSide") == 0) {
                popupSettings.transform.Find("btnSide0").GetComponent<Renderer>().material = arrMats[7];
                popupSettings.transform.Find("btnSide1").GetComponent<Renderer>().material = arrMats[6];
            } else {
                popupSettings.transform.Find("btnSide0").GetComponent<Renderer>().material = arrMats[6];
                popupSettings.transform.Find("btnSide1").GetComponent<Renderer>().material = arrMats[7];
            }
        } else if (type == "gear") {
            if (isGearFwd) {
                transform.Find("btnGearBox").GetComponent<Renderer>().material = arrMats[4];
            } else {
                transform.Find("btnGearBox").GetComponent<Renderer>().material = arrMats[5];
            }
        }
    }



    /// case where the sound is off
    /// gets the Game Sound from settings and based on that
    /// activates the soundButtons.

    void checkSound() {
        // A missing GameSound key reads as 0 from PlayerPrefs.GetInt, so sound starts off on a
        // first run.
        blnSound = (PlayerPrefs.GetInt("GameSound") == 1) ? true : false;

        if (blnSound) {
            popupSettings.transform.Find("btnSound/img").GetComponent<Renderer>().material = arrMats[2];
            AudioListener.volume = 1;
        } else {
            popupSettings.transform.Find("btnSound/img").GetComponent<Renderer>().material = arrMats[3];
            AudioListener.volume = 0;
        }
    }



    /// <summary>
    /// The side setting picks mirrored x positions and the scheme picks which controls are shown.
    /// For example, accelerate sits at x 1.3 on side 0 and at -1.3 on side 1.
    /// </summary>
    void setControls() {
        int newPos = 1;
        if (PlayerPrefs.GetInt("GameControlSide") == 0) {
            trGear.localPosition = new Vector3(1.366f, .2f, 5);
            if (PlayerPrefs.GetInt("GameControl") == 0) {
                trAcc.gameObject.SetActive(true);
                trBrake.gameObject.SetActive(true);
                trLeft.gameObject.SetActive(true);
                trRight.gameObject.SetActive(true);
                trSteering.gameObject.SetActive(false);
                trHorn.gameObject.SetActive(false);
                trAcc.localPosition = new Vector3(1.3f, -.487f, 5);
                trBrake.localPosition = new Vector3(.9f, -.54f, 5);
                trLeft.localPosition = new Vector3(-1.32f, -.5f, 5);
                trRight.localPosition = new Vector3(-.8f, -.5f, 5);
                trReset.position = new Vector3(.95f, .8f, 5.5f);
            } else if (PlayerPrefs.GetInt("GameControl") == 1) {
                trAcc.gameObject.SetActive(true);
                trBrake.gameObject.SetActive(true);
                trLeft.gameObject.SetActive(false);
                trRight.gameObject.SetActive(false);
                trSteering.gameObject.SetActive(false);
                trHorn.gameObject.SetActive(false);
                trAcc.localPosition = new Vector3(1.3f, -.487f, 5);
                trBrake.localPosition = new Vector3(-1.35f, -.54f, 5);
            } else if (PlayerPrefs.GetInt("GameControl") == 2) {
                trAcc.gameObject.SetActive(true);
                trBrake.gameObject.SetActive(true);
                trLeft.gameObject.SetActive(false);
                trRight.gameObject.SetActive(false);
                trSteering.gameObject.SetActive(true);
                trHorn.gameObject.SetActive(true);
                trAcc.localPosition = new Vector3(1.3f, -.487f, 5);
                trBrake.localPosition = new Vector3(.9f, -.54f, 5);
                trSteering.localPosition = new Vector3(-1.16f, -.46f, 5);
                trHorn.localPosition = new Vector3(-1.16f, -.46f, 5);
                objStrControl.InitializeSteering();
            }
        } else {
            trGear.localPosition = new Vector3(-1.366f, .2f, 5);
            if (PlayerPrefs.GetInt("GameControl") == 0) {
                trAcc.gameObject.SetActive(true);
                trBrake.gameObject.SetActive(true);
                trLeft.gameObject.SetActive(true);
                trRight.gameObject.SetActive(true);
                trSteering.gameObject.SetActive(false);
                trHorn.gameObject.SetActive(false);
                trAcc.localPosition = new Vector3(-1.3f, -.487f, 5);
                trBrake.localPosition = new Vector3(-.9f, -.54f, 5);
                trLeft.localPosition = new Vector3(.8f, -.5f, 5);
                trRight.localPosition = new Vector3(1.32f, -.5f, 5);
            } else if (PlayerPrefs.GetInt("GameControl") == 1) {
                trAcc.gameObject.SetActive(true);
                trBrake.gameObject.SetActive(true);
                trLeft.gameObject.SetActive(false);
                trRight.gameObject.SetActive(false);
                trSteering.gameObject.SetActive(false);
                trHorn.gameObject.SetActive(false);
                trAcc.localPosition = new Vector3(-1.3f, -.487f, 5);
                trBrake.localPosition = new Vector3(1.35f, -.54f, 5);
            } else if (PlayerPrefs.GetInt("GameControl") == 2) {
                trAcc.gameObject.SetActive(true);
                trBrake.gameObject.SetActive(true);
                trLeft.gameObject.SetActive(false);
                trRight.gameObject.SetActive(false);
                trSteering.gameObject.SetActive(true);
                trHorn.gameObject.SetActive(true);
                trAcc.localPosition = new Vector3(-1.3f, -.487f, 5);
                trBrake.localPosition = new Vector3(-.9f, -.54f, 5);
                trSteering.localPosition = new Vector3(1.16f, -.46f, 5);
                trHorn.localPosition = new Vector3(1.16f, -.46f, 5);
            }
        }
        // Local positions are set first, then SetPos runs on each shown control. Scheme 2 also
        // initializes the steering control here.
        trPause.GetComponent<AutomaticPositioning>().SetPos();
        if (PlayerPrefs.GetInt("GameControl") == 0) {
            trLeft.GetComponent<AutomaticPositioning>().SetPos();
            trRight.GetComponent<AutomaticPositioning>().SetPos();
            trAcc.GetComponent<AutomaticPositioning>().SetPos();
            trBrake.GetComponent<AutomaticPositioning>().SetPos();
        } else if (PlayerPrefs.GetInt("GameControl") == 1) {
            trAcc.GetComponent<AutomaticPositioning>().SetPos();
            trBrake.GetComponent<AutomaticPositioning>().SetPos();
        } else if (PlayerPrefs.GetInt("GameControl") == 2) {
            trSteering.GetComponent<AutomaticPositioning>().SetPos();
            trAcc.GetComponent<AutomaticPositioning>().SetPos();
            trBrake.GetComponent<AutomaticPositioning>().SetPos();
            trHorn.GetComponent<AutomaticPositioning>().SetPos();
            objStrControl.InitializeSteering();
        }
        trGear.GetComponent<AutomaticPositioning>().SetPos();
        setButtonMaterials("button");
    }

    /// <summary>
    /// Plays a one-second punch-scale of the given size on the object.
    /// </summary>
    void animPunchScale(GameObject go, float scalevalue) {
        iTween.PunchScale(go, iTween.Hash("x", scalevalue, "y", scalevalue, "easetype", iTween.EaseType.easeOutBack, "time", 1));
    }

    void doAnim(GameObject obj) {
        obj.SetActive(false);
    }

    /// <summary>
    /// Counts down from the level target. For example, a 90000 ms target with 30500 ms elapsed
    /// leaves 59.5 s, shown as "00:59".
    /// </summary>
    public void StartTimer()
    {
        if (BaseTimeStart)
        {
            stopWatch.Start();
            BaseTimeStart = false;
           
        }
        totalTime = stopWatch.Elapsed.TotalMilliseconds;
        tsTimeLeft = System.TimeSpan.FromMilliseconds(targetTime - stopWatch.Elapsed.TotalMilliseconds);
        // Once the remaining time is negative, at least one of these parts is negative, so the
        // last non-negative value stays on screen.
        if (tsTimeLeft.Seconds >= 0 && tsTimeLeft.Milliseconds >= 0) {
            tmDispTime.text = string.Format(strTIME, tsTimeLeft.Minutes, tsTimeLeft.Seconds, tsTimeLeft.Milliseconds);
        }
        // Triggers when elapsed time exceeds the target, and only once per level.
        if (targetTime < totalTime && !isTimeFinished) {
            isTimeFinished = true;
            objGamePlay.showGameOver();
        }
    }
}
