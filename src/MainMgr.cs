/*
 * Acts as the scene's central controller: Awake caches the header panels, menu buttons, fade
 * overlays, stage, player and ad components found in the scene and registers sound effects and
 * music, then Start restores saved progress from PlayerPrefs and builds the first stage. The
 * right-hand header shows one of three panels (base, common or enemy), tracked by kind_headRight,
 * and a FixedUpdate countdown returns it to the base panel. A floor change runs as a chain: a Move
 * method clears isActive and starts the black fade, EndBlackFadeIn loads the next stage and saves,
 * and EndBlackFadeOut turns input back on. Each menu method replaces a prefab named after its menu
 * and highlights the matching button, and the treasure menu grants crystals through a
 * rewarded-video result callback.
 */
using System;
using System.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMgr : MonoBehaviour  {

    /// <summary>
    /// Left header labels set in the Inspector; RefreshHeadLeft writes the player's formatted
    /// stats, rank and message into them.
    /// </summary>
    public Text HeadLeftLevel;
    public Text HeadLeftExp;
    public Text HeadLeftHp;
    public Text HeadLeftStr;
    public Text HeadLeftDef;
    public Text HeadLeftSpeed;
    public Text HeadLeftLuck;
    public Text HeadLeftCrystal;
    public Text HeadLeftRank;
    public Text HeadLeftMessage;
    /// <summary>
    /// Right header labels for the three panels; the Show methods below fill only the labels of the
    /// panel they switch to.
    /// </summary>
    public Text HeadRightEnemyHp;
    public Text HeadRightEnemyName;
    public Text HeadRightEnemyMessage;
    public Text HeadRightBaseTitle;
    public Text HeadRightBaseMessage;
    public Text HeadRightCommonName;
    public Text HeadRightCommonMessage;

    /// <summary>
    /// Skill labels written in pairs by SetMSkillValue0 to SetMSkillValue4, so level label n and
    /// crystal label n always describe the same skill n.
    /// </summary>
    public Text MSkillLevel0;
    public Text MSkillLevel1;
    public Text MSkillLevel2;
    public Text MSkillLevel3;
    public Text MSkillLevel4;
    public Text MSkillCrystal0;
    public Text MSkillCrystal1;
    public Text MSkillCrystal2;
    public Text MSkillCrystal3;
    public Text MSkillCrystal4;

    /// <summary>
    /// Six ascension labels rebuilt by RefreshMOther; below level 100 only the first one gets text
    /// and the rest stay empty.
    /// </summary>
    public Text MOtherLabelReborn1;
    public Text MOtherLabelReborn2;
    public Text MOtherLabelReborn3;
    public Text MOtherLabelReborn4;
    public Text MOtherLabelReborn5;
    public Text MOtherLabelReborn6;

    /// <summary>
    /// Treasure menu labels rebuilt by RefreshMAdstreasure with the crystal reward that
    /// CompleteMAdstreasure would grant.
    /// </summary>
    public Text MAdstreasureLabel1;
    public Text MAdstreasureLabel2;
    public Text MAdstreasureLabel3;

    /// <summary>
    /// Holds "base", "common", "enemy" or empty after HideHeadRight; the Show methods compare
    /// against it so that a repeat call only updates text instead of hiding and re-showing the
    /// panel.
    /// </summary>
    private string kind_headRight = string.Empty;
    /// <summary>
    /// Menu currently highlighted; the ShowM methods compare against it to decide whether a press
    /// should rebuild the menu.
    /// </summary>
    private string selectedMenu = "main";
    /// <summary>
    /// Enemy prefab code now shown in the enemy header; while the incoming code matches it,
    /// ShowHeadRightEnemy reuses the existing instance instead of creating a new one. HideHeadRight
    /// empties it so the next enemy header always instantiates.
    /// </summary>
    private string now_enemy_code = string.Empty;

    /// <summary>
    /// NonSerialized makes the value in code apply instead of one stored with the scene.
    /// </summary>
    [NonSerialized]
    public long max = 999999999999999999;

    [NonSerialized]
    public long max_up = 999999;

    [NonSerialized]
    public int max_int = 999999999;

    /// <summary>
    /// Scene objects cached in Awake; each "HeadX" object is paired with a "CPX" canvas panel, and
    /// the code activates or moves each pair together.
    /// </summary>
    private GameObject ObjHeadLeft;
    private GameObject ObjCPHeadLeft;
    private GameObject ObjHeadRightEnemy;
    private GameObject ObjCPHeadRightEnemy;
    private GameObject ObjHeadRightBase;
    private GameObject ObjCPHeadRightBase;
    private GameObject ObjHeadRightCommon;
    private GameObject ObjCPHeadRightCommon;
    private GameObject ObjCPMItem;
    private GameObject ObjCPMSkill;
    private GameObject ObjCPMOther;
    private GameObject ObjCPMSetting;
    private GameObject ObjCPMAdstreasure;
    /// <summary>
    /// Last left header message; RefreshHeadLeft and RefreshHeadLeftMessage reuse it when passed
    /// null, and each move method clears it.
    /// </summary>
    private string head_left_message = string.Empty;

    /// <summary>
    /// Number of item slots loaded and saved; it matches the 63-entry length of num_item.
    /// </summary>
    [NonSerialized]
    public int num_item_max = 63;

    /// <summary>
    /// Item counts indexed by item_id, saved as strings under "num_item_0" to "num_item_62" so that
    /// values beyond the int range survive a save.
    /// </summary>
    public long[] num_item = new long[63];

    /// <summary>
    /// Saved under "flag_0" to "flag_99"; flag[1] chooses the rank name shown in the left header,
    /// and ExecMOther resets flags 2 to 17.
    /// </summary>
    public int flag_max = 100;
    public int[] flag = new int[100];

    /// <summary>
    /// Current floor and distance, restored by LoadPlayerPrefs and overwritten from next_floor in
    /// EndBlackFadeIn.
    /// </summary>
    [NonSerialized]
    public string floor_code = "A";

    [NonSerialized]
    public int distance = 1;

    /// <summary>
    /// Destination in "floor-distance" form, such as "A-1", which EndBlackFadeIn splits on '-'.
    /// MoveSlow, MoveSlow2 and MoveSlow3 set it, while Move and MoveWarp use whatever value it
    /// already holds.
    /// </summary>
    [NonSerialized]
    public string next_floor = string.Empty;

    /// <summary>
    /// Fallback text for ShowHeadRightBase whenever it is called with empty strings.
    /// </summary>
    public string base_title = string.Empty;
    public string base_message = string.Empty;
    public string bgmKind = string.Empty;

    /// <summary>
    /// Components located by type in Awake; each lookup takes the first instance found, so the
    /// scene is expected to hold one of each.
    /// </summary>
    private MenuBtnMain menuBtnMain;
    private MenuBtnItem menuBtnItem;
    private MenuBtnSkill menuBtnSkill;
    private MenuBtnOther menuBtnOther;
    private MenuBtnSetting menuBtnSetting;
    private Player player;
    private Black black;
    private AllBlack allBlack;
    private AllWhite allWhite;
    private White white;
    private Stage stage;
    private AdMob adMob;

    /// <summary>
    /// Countdown in FixedUpdate steps; the common and enemy headers set it to 600, which is 12
    /// seconds at Unity's default 0.02 s fixed step, and 0 means no pending return to the base
    /// header.
    /// </summary>
    private int timerHeadRightHide;

    /// <summary>
    /// isSound is applied to AudioListener.volume by changeVolume; isMoveFade decides whether a
    /// move animates or completes at once.
    /// </summary>
    public bool isSound = true;
    public bool isMoveFade = true;

    /// <summary>
    /// isActive gates play: it is cleared while a move or a menu is in progress and set again by
    /// EndBlackFadeOut, EndWhiteFlash and ShowMMain.
    /// </summary>
    public bool isActive;
    public bool isBattle;

    /// <summary>
    /// Either "front" or "back"; it picks ScaleFront or ScaleBack for both the start and the end of
    /// a move.
    /// </summary>
    private string move_mode = "front";

    /// <summary>
    /// Forces the fade for a single move even when isMoveFade is off; EndBlackFadeOut clears it
    /// again.
    /// </summary>
    [NonSerialized]
    public bool isForcedMoveFade;

    /// <summary>
    /// Set while a dialog is open and cleared by the dialog's callback.
    /// </summary>
    private bool isDialog;

    private bool unityads_isPause = true;
    private string unityads_gameID_iOS = "YOUR_UNITY_ADS_GAME_ID_IOS";
    private string unityads_gameID_Android = "YOUR_UNITY_ADS_GAME_ID_ANDROID";
    /// <summary>
    /// Tells HandleShowResult which reward a finished video earns; only "treasure" is handled, and
    /// it is never reset after use.
    /// </summary>
    private string unityAdsMode = string.Empty;
	
    [NonSerialized]
    public bool isEnemyNone;
    public bool isAutoEnemyTreasure;
	
    private bool unityads_isTestMode = false;
    /// <summary>
    /// When set, the next EndBlackFadeIn shows one interstitial and clears the flag, so each set
    /// produces at most one ad.
    /// </summary>
    public bool isAdMob;

    /// <summary>
    /// The sound preference is read and applied first so that the volume is right before anything
    /// plays. GameObject.Find returns only active objects, so these panels must be active when the
    /// scene starts; the cached references stay valid after HideHeadRight later deactivates them.
    /// </summary>
    void Awake () {
        isSound = PlayerPrefs.GetInt("is_sound", 1) == 1;
        changeVolume();

        ObjHeadLeft = GameObject.Find("HeadLeft");
        ObjCPHeadLeft = GameObject.Find("Canvas/Panel/CPHeadLeft");
        ObjHeadRightEnemy = GameObject.Find("HeadRightEnemy");
        ObjCPHeadRightEnemy = GameObject.Find("Canvas/Panel/CPHeadRightEnemy");
        ObjHeadRightBase = GameObject.Find("HeadRightBase");
        ObjCPHeadRightBase = GameObject.Find("Canvas/Panel/CPHeadRightBase");
        ObjHeadRightCommon = GameObject.Find("HeadRightCommon");
        ObjCPHeadRightCommon = GameObject.Find("Canvas/Panel/CPHeadRightCommon");
        ObjCPMItem = GameObject.Find("Canvas/Panel/CPMItem");
        ObjCPMSkill = GameObject.Find("Canvas/Panel/CPMSkill");
        ObjCPMOther = GameObject.Find("Canvas/Panel/CPMOther");
        ObjCPMSetting = GameObject.Find("Canvas/Panel/CPMSetting");
        ObjCPMAdstreasure = GameObject.Find("Canvas/Panel/CPMAdstreasure");

        // FindObjectOfType searches the whole scene, so these lookups run once here and the
        // results are reused everywhere else.
        menuBtnMain = GameObject.FindObjectOfType<MenuBtnMain>();
        menuBtnItem = GameObject.FindObjectOfType<MenuBtnItem>();
        menuBtnSkill = GameObject.FindObjectOfType<MenuBtnSkill>();
        menuBtnOther = GameObject.FindObjectOfType<MenuBtnOther>();
        menuBtnSetting = GameObject.FindObjectOfType<MenuBtnSetting>();
        black = GameObject.FindObjectOfType<Black>();
        white = GameObject.FindObjectOfType<White>();
        allBlack = GameObject.FindObjectOfType<AllBlack>();
        allWhite = GameObject.FindObjectOfType<AllWhite>();
        stage = GameObject.FindObjectOfType<Stage>();
        player = GameObject.FindObjectOfType<Player>();
        adMob = GameObject.FindObjectOfType<AdMob>();

        // Each clip is registered under a key equal to its resource name, and Sound.PlaySe calls
        // elsewhere in this class use those keys.
        Sound.LoadSe("se_attack", "se_attack");
        Sound.LoadSe("se_attack_dead", "se_attack_dead");
        Sound.LoadSe("se_buy", "se_buy");
        Sound.LoadSe("se_clear", "se_clear");
        Sound.LoadSe("se_continue", "se_continue");
        Sound.LoadSe("se_damage", "se_damage");
        Sound.LoadSe("se_damage_dead", "se_damage_dead");
        Sound.LoadSe("se_decision", "se_decision");
        Sound.LoadSe("se_levelup", "se_levelup");
        Sound.LoadSe("se_select", "se_select");
        Sound.LoadSe("se_cat", "se_cat");
        Sound.LoadSe("se_treasure_get", "se_treasure_get");
        Sound.LoadSe("se_refresh", "se_refresh");
        Sound.LoadSe("se_treasure", "se_treasure");
        Sound.LoadSe("se_mheal", "se_mheal");
        Sound.LoadSe("se_mattack", "se_mattack");
        Sound.LoadSe("se_mwarp", "se_mwarp");
        Sound.LoadSe("se_msammons", "se_msammons");
        Sound.LoadSe("se_mescape", "se_mescape");
        Sound.LoadSe("se_move", "se_move");
        Sound.LoadSe("se_back", "se_back");

        Sound.LoadBgm("bgm_main", "bgm_main");
        Sound.LoadBgm("bgm_boss", "bgm_boss");
    }

    /// <summary>
    /// Start runs after every Awake, so the cached player and stage exist here. The order matters:
    /// common parameters are set up first, LoadPlayerPrefs then fills the player's fields, and only
    /// after that can RefreshTextParams display them.
    /// </summary>
    void Start () {

        // 共通変数初期化
        Tool.SetCommonParams();

        // PlayerPrefs読み込み
        LoadPlayerPrefs();

        // プレイヤー情報
        player.RefreshTextParams();
		
        // Enables play, highlights the main menu and builds the stage for the restored floor and
        // distance before the base header is shown.
        isActive = true;
        MenuSelected("main");
        stage.SetStage(floor_code, distance);
        ShowHeadRightBase(string.Empty, string.Empty);
    }

    void Update () {
        if(isActive) {
        }
    }

    /// <summary>
    /// Counts the right-header timer down once per fixed step; when it reaches 0 the header falls
    /// back to the base panel. Example: a value of 600 reaches 0 on the 600th step, while a value
    /// of 0 is left alone.
    /// </summary>
    void FixedUpdate() {
        // 右上ヘッダーを基本表示に戻す
        if(timerHeadRightHide > 0) {
            timerHeadRightHide--;
            if(timerHeadRightHide <= 0) {
                ShowHeadRightBase(string.Empty, string.Empty);
            }
        }
    }

    // 音量変更
    public void changeVolume() {
        // Mutes or unmutes all audio at once through the global listener volume instead of
        // stopping individual sounds.
        if(isSound) {
            AudioListener.volume = 1;
        } else {
            AudioListener.volume = 0;
        }
    }

    /// <summary>
    /// PlayerPrefs has no long type, so large values are stored as strings and parsed with
    /// long.Parse; a stored value that is not a number would throw FormatException. The defaults
    /// describe a new game: level 1, hp 10, stats of 5, no crystals.
    /// </summary>
    public void LoadPlayerPrefs() {
        isSound =  PlayerPrefs.GetInt("is_sound", 1) == 1;
        isMoveFade =  PlayerPrefs.GetInt("is_move_fade", 1) == 1;
		// Flags are stored as 1 or 0, and anything other than 1 reads as false.
		isAutoEnemyTreasure =  PlayerPrefs.GetInt("is_auto_enemy_treasure", 0) == 1;
        floor_code =  PlayerPrefs.GetString("floor_code", "A");
        distance =  PlayerPrefs.GetInt("distance", 1);
        player.level =  long.Parse(PlayerPrefs.GetString("player_level", "1"));
        player.exp =  long.Parse(PlayerPrefs.GetString("player_exp", "10"));
        player.hp =  long.Parse(PlayerPrefs.GetString("player_hp", "10"));
        player.hp_max =  long.Parse(PlayerPrefs.GetString("player_hp_max", "10"));
        player.hp_max_base =  long.Parse(PlayerPrefs.GetString("player_hp_max_base", "10"));
        player.str =  long.Parse(PlayerPrefs.GetString("player_str", "5"));
        player.str_base =  long.Parse(PlayerPrefs.GetString("player_str_base", "5"));
        player.def =  long.Parse(PlayerPrefs.GetString("player_def", "5"));
        player.def_base =  long.Parse(PlayerPrefs.GetString("player_def_base", "5"));
        player.speed =  long.Parse(PlayerPrefs.GetString("player_speed", "5"));
        player.speed_base =  long.Parse(PlayerPrefs.GetString("player_speed_base", "5"));
        player.luck =  long.Parse(PlayerPrefs.GetString("player_luck", "5"));
        player.luck_base =  long.Parse(PlayerPrefs.GetString("player_luck_base", "5"));
        player.crystal =  long.Parse(PlayerPrefs.GetString("player_crystal", "0"));
        player.reborn_num =  long.Parse(PlayerPrefs.GetString("player_reborn_num", "0"));
        // Reads every item slot and flag by index key; a key that was never saved reads as 0.
        for(int i = 0; i < num_item_max; i++) {
            num_item[i] =  long.Parse(PlayerPrefs.GetString("num_item_" + i.ToString(), "0"));
        }
        for(int i = 0; i < flag_max; i++) {
            flag[i] =  PlayerPrefs.GetInt("flag_" + i.ToString(), 0);
        }
        // Five skill slots, so player.skill must hold at least five entries.
        for(int i = 0; i < 5; i++) {
            player.skill[i] =  PlayerPrefs.GetInt("player_skill_" + i.ToString(), 0);
        }
    }

    /// <summary>
    /// Writes back the same keys LoadPlayerPrefs reads. Convert.ToInt32 turns true into 1 and false
    /// into 0, which matches the == 1 checks on load, and PlayerPrefs.Save writes everything to
    /// disk at once.
    /// </summary>
    public void SavePlayerPrefs() {
        PlayerPrefs.SetInt("is_sound", Convert.ToInt32(isSound));
        PlayerPrefs.SetInt("is_move_fade", Convert.ToInt32(isMoveFade));
		PlayerPrefs.SetInt("is_auto_enemy_treasure", Convert.ToInt32(isAutoEnemyTreasure));
        PlayerPrefs.SetString("floor_code", floor_code);
        PlayerPrefs.SetInt("distance", distance);
        PlayerPrefs.SetString("player_level", player.level.ToString());
        PlayerPrefs.SetString("player_exp", player.exp.ToString());
        PlayerPrefs.SetString("player_hp", player.hp.ToString());
        PlayerPrefs.SetString("player_hp_max", player.hp_max.ToString());
        PlayerPrefs.SetString("player_hp_max_base", player.hp_max_base.ToString());
        PlayerPrefs.SetString("player_str", player.str.ToString());
        PlayerPrefs.SetString("player_str_base", player.str_base.ToString());
        PlayerPrefs.SetString("player_def", player.def.ToString());
        PlayerPrefs.SetString("player_def_base", player.def_base.ToString());
        PlayerPrefs.SetString("player_speed", player.speed.ToString());
        PlayerPrefs.SetString("player_speed_base", player.speed_base.ToString());
        PlayerPrefs.SetString("player_luck", player.luck.ToString());
        PlayerPrefs.SetString("player_luck_base", player.luck_base.ToString());
        PlayerPrefs.SetString("player_crystal", player.crystal.ToString());
        PlayerPrefs.SetString("player_reborn_num", player.reborn_num.ToString());
        for(int i = 0; i < num_item_max; i++) {
            PlayerPrefs.SetString("num_item_" + i.ToString(), num_item[i].ToString());
        }
        for(int i = 0; i < flag_max; i++) {
            PlayerPrefs.SetInt("flag_" + i.ToString(), flag[i]);
        }
        for(int i = 0; i < 5; i++) {
            PlayerPrefs.SetInt("player_skill_" + i.ToString(), player.skill[i]);
        }
        PlayerPrefs.Save();
    }

    // 左側のヘッダーを更新
    public void RefreshHeadLeft(long level = -1, long exp = -1, long hp = -1, long str = -1, long def = -1, long speed = -1, long luck = -1, long crystal = -1, long hp_max = -1, string message = null) {
        if(level == -1) {
            level = player.level;
        }
        if(exp == -1) {
            exp = player.exp;
        }
        if(hp == -1) {
            hp = player.hp;
        }
        if(str == -1) {
            str = player.str;
        }
        if(def == -1) {
            def = player.def;
        }
        if(speed == -1) {
            speed = player.speed;
        }
        if(luck == -1) {
            luck = player.luck;
        }
        if(crystal == -1) {
            crystal = player.crystal;
        }
        if(hp_max == -1) {
            hp_max = player.hp_max;
        }
        if(message == null) {
            message = head_left_message;
        } else {
            head_left_message = message;
        }
        HeadLeftLevel.text = Tool.GetLongToDispString(level);
        HeadLeftExp.text = Tool.GetLongToDispString(exp);
        HeadLeftHp.text = Tool.GetLongToDispString(hp);
        HeadLeftStr.text = Tool.GetLongToDispString(str);
        HeadLeftDef.text = Tool.GetLongToDispString(def);
        HeadLeftSpeed.text = Tool.GetLongToDispString(speed);
        HeadLeftLuck.text = Tool.GetLongToDispString(luck);
        HeadLeftCrystal.text = Tool.GetLongToDispString(crystal);
        // The rank label is derived from flag[1] and not from any parameter, so it cannot be
        // previewed.
        HeadLeftRank.text = Tool.GetRankName(flag[1]);
        HeadLeftMessage.text = message;
        GameObject obj;
        float rate;
        // The HP bar scales on x by hp / hp_max, computed in decimal so that large long values
        // keep their precision. Example: hp 25 with hp_max 100 gives 0.25. hp_max must not be 0,
        // because decimal division by zero throws.
        rate = (float)((decimal)hp / (decimal)hp_max);
        obj = GameObject.Find("HeadLeft/HpBar");
        obj.transform.localScale = new Vector3(rate, obj.transform.localScale.y, obj.transform.localScale.z);
    }

    // 左側のヘッダーのメッセージを更新
    public void RefreshHeadLeftMessage(string message = null) {
        if(message == null) {
            message = head_left_message;
        } else {
            head_left_message = message;
        }
        HeadLeftMessage.text = message;
    }

    // 左上のヘッダーの非表示
    public void HideHeadLeft() {
        ObjCPHeadLeft.SetActive(false);
        Vector3 position = ObjHeadLeft.transform.position;
        position.y = position.y + 9999;
        ObjHeadLeft.transform.position = position;
    }

    // 左上のヘッダーの表示
    public void ShowHeadLeft() {
        ObjCPHeadLeft.SetActive(true);
        Vector3 position = ObjHeadLeft.transform.position;
        position.y = position.y - 9999;
        ObjHeadLeft.transform.position = position;
        // The texts are refreshed on show so that changes made while the header was hidden appear.
        player.RefreshTextParams();
    }

    // 右上のヘッダーをすべて非表示
    public void HideHeadRight() {
        ObjHeadRightEnemy.SetActive(false);
        ObjCPHeadRightEnemy.SetActive(false);
        ObjHeadRightBase.SetActive(false);
        ObjCPHeadRightBase.SetActive(false);
        ObjHeadRightCommon.SetActive(false);
        ObjCPHeadRightCommon.SetActive(false);
        ObjCPMItem.SetActive(false);
        ObjCPMSkill.SetActive(false);
        ObjCPMOther.SetActive(false);
        ObjCPMSetting.SetActive(false);
        ObjCPMAdstreasure.SetActive(false);
        kind_headRight = string.Empty;
        now_enemy_code = string.Empty;
        timerHeadRightHide = 0;
    }

    /// <summary>
    /// Takes a count of FixedUpdate steps; a value of 0 or less turns off the automatic return to
    /// the base header.
    /// </summary>
    public void SetTimerHeadRightHide(int t) {
        timerHeadRightHide = t;
    }

    // 右上の基本ヘッダーを表示
    public void ShowHeadRightBase(string title = "", string message = "") {
        if(title == string.Empty) {
            title = base_title;
        }
        if(message == string.Empty) {
            message = base_message;
        }
        if(kind_headRight != "base") {
            HideHeadRight();
            ObjHeadRightBase.SetActive(true);
            ObjCPHeadRightBase.SetActive(true);
            kind_headRight = "base";
        }
        HeadRightBaseTitle.text = title;
        HeadRightBaseMessage.text = message;
    }

    // 右上のヘッダーを表示
    public void ShowHeadRightCommon(string code, string name = "", string message = "", float z = 0, bool flipX = false, bool flipY = false, bool isAnimator = true) {
        // Switches to the common panel, restarts the 600-step timer and replaces the "Parts" child
        // with the prefab at "Prefabs/" + code. If that prefab does not exist, the old child is
        // still removed and no picture is shown.
        if(kind_headRight != "common") {
            HideHeadRight();
            ObjHeadRightCommon.SetActive(true);
            ObjCPHeadRightCommon.SetActive(true);
            kind_headRight = "common";
        }
        SetTimerHeadRightHide(600);
        HeadRightCommonName.text = name;
        HeadRightCommonMessage.text = message;
        GameObject prev = GameObject.Find("HeadRightCommon/Parts");
        if(prev) {
            Destroy(prev);
        }
        GameObject prefabs = (GameObject)Resources.Load ("Prefabs/" + code);
        Debug.Log("code = " + code);
        if(prefabs) {
            Debug.Log("あったよ");
            GameObject obj = Instantiate (prefabs);
            obj.name = "Parts";
            obj.transform.parent = ObjHeadRightCommon.transform;
            // Places the picture 0.94 units left of and above the panel's origin.
            Vector3 position = ObjHeadRightCommon.transform.position;
            position.x -= 0.94f;
            position.y += 0.94f;
            obj.transform.position = position;
            // The prefab must carry a Chara component, because every line below uses it.
            Chara chara = obj.GetComponent<Chara>();
            chara.SetImitation();
            chara.SortingLayerChange("HeaderParts");

            // z is a rotation in degrees about the z axis; 0 skips the rotation.
            if(z != 0) {
                obj.transform.Rotate (new Vector3 (0.0f, 0.0f, 1.0f), z);
            }
            if(flipX) {
                chara.SetFlipX(true);
            }
            if(flipY) {
                chara.SetFlipY(true);
            }
            if(!isAnimator) {
                chara.DestroyAnimator();
            }
        }
    }

    // 右上の敵ヘッダーを表示
    public void ShowHeadRightEnemy (string enemy_code, string enemy_name, string enemy_message, long hp, long hp_max, int damage_num, int clitical_num, float z = 0.0f, bool flipX = false, bool flipY = false, bool isAnimator = true) {
        // Switches to the enemy panel and restarts the timer. A new enemy code destroys the old
        // picture and instantiates "Prefabs/Enemy/" + code; the same code reuses the existing
        // instance and only plays the damage or critical effects. hp and hp_max drive the label
        // and bar in both cases.
        if(kind_headRight != "enemy") {
            HideHeadRight();
            ObjHeadRightEnemy.SetActive(true);
            ObjCPHeadRightEnemy.SetActive(true);
            kind_headRight = "enemy";
        }
        SetTimerHeadRightHide(600);

        Debug.Log("now_enemy_code = " + now_enemy_code);
        Debug.Log("enemy_code = " + enemy_code);
        GameObject prev;
        if(enemy_code != now_enemy_code) {
            prev = GameObject.Find("HeadRightEnemy/Enemy");
            if(prev) {
                Destroy(prev);
            }
            Debug.Log("prefabs = Prefabs/Enemy/" + enemy_code);
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/Enemy/" + enemy_code);
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "Enemy";
                obj.transform.parent = ObjHeadRightEnemy.transform;
                Vector3 position = ObjHeadRightEnemy.transform.position;
                position.x -= 0.94f;
                position.y += 0.94f;
                Debug.Log("こどもposition.x = " + position.x);
                obj.transform.position = position;
                Enemy enemy = obj.GetComponent<Enemy>();
                enemy.SetImitation();
                enemy.ResetPositionOrg();
                enemy.SortingLayerChange("HeaderParts");
                // A newly created picture for an enemy with hp at or below 0 plays its death state
                // right away.
                if(hp <= 0) {
                    enemy.ExecDead();
                }
                Debug.Log("bbb");
                // A count of 0 or less for critical or damage skips that effect.
                if(clitical_num > 0) {
                    enemy.SetClitical(clitical_num);
                }
                if(damage_num > 0) {
                    enemy.SetDamage(damage_num);
                }

                if(z != 0) {
                    obj.transform.Rotate (new Vector3 (0.0f, 0.0f, 1.0f), z);
                }
                if(flipX) {
                    enemy.SetFlipX(true);
                }
                if(flipY) {
                    enemy.SetFlipY(true);
                }
                if(!isAnimator) {
                    enemy.DestroyAnimator();
                }
            }
            Debug.Log("bbb");

            // The code is recorded even when no prefab was found, so a later call with the same
            // code takes the reuse branch.
            now_enemy_code = enemy_code;
        } else {
            Debug.Log("ccc");
            // The reuse branch expects the "HeadRightEnemy/Enemy" child from the earlier call to
            // exist.
            if(clitical_num > 0 || damage_num > 0) {
                GameObject obj = GameObject.Find("HeadRightEnemy/Enemy");
                Enemy enemy = obj.GetComponent<Enemy>();
                if(clitical_num > 0) {
                    enemy.SetClitical(clitical_num);
                }
                if(damage_num > 0) {
                    enemy.SetDamage(damage_num);
                }
            }
        }
        HeadRightEnemyHp.text = Tool.GetLongToDispString(hp);
        HeadRightEnemyName.text = enemy_name;
        HeadRightEnemyMessage.text = enemy_message;
        float rate;
        // Same ratio as the left HP bar: hp 0 gives an empty bar, and hp_max must not be 0.
        rate = (float)((decimal)hp / (decimal)hp_max);
        prev = GameObject.Find("HeadRightEnemy/HpBar");
        prev.transform.localScale = new Vector3(rate, prev.transform.localScale.y, prev.transform.localScale.z);
    }

    // アイコンを表示
    public void DispIcon(string name) {
        GameObject prefabs = (GameObject)Resources.Load ("Prefabs/Icon/" + name);
        if(prefabs) {
            Instantiate (prefabs);
        }
    }

    // 宝箱設置
    public void DropItem(int item_id) {
        GameObject prefabs = (GameObject)Resources.Load ("Prefabs/Parts/PartsTreasure");
        if(prefabs) {
            GameObject obj = Instantiate (prefabs);
            PartsTreasure treasure = obj.GetComponent<PartsTreasure>();
            treasure.item_id = item_id; 
            obj.transform.localScale = new Vector3(2f, 2f, 1f);
            obj.tag = "Stage";
            obj.transform.parent = stage.transform;
            treasure.StartDisp();
        }
    }

    // 移動
    public void Move(string mmode) {
        move_mode = mmode;
        head_left_message = string.Empty;
        player.RefreshTextParams();
        isActive = false;
        isBattle = false;
        if(isMoveFade || isForcedMoveFade) {
            black.FadeIn();
            if(move_mode == "front") {
                stage.ScaleFrontStart(10);
            } else {
                stage.ScaleBackStart(10);
            }
        } else {
            EndBlackFadeIn();
        }
    }
    // 移動その2
    public void MoveSlow(string mmode, int cnt) {
        for(int i = 0; i < cnt; i++) {
            bool isMove = false;
            // Single quotes in floor_code are doubled so the value stays inside the SQL string
            // literal; when several rows carry move_back, the last one read wins.
            DataTable table = Tool.mainDB.ExecuteQuery("SELECT * FROM event WHERE floor_code = '" + floor_code.Replace("'", "''") + "' AND distance = " + distance.ToString());
            foreach(DataRow row in table.Rows) {
                if(row["move_back"] != null && (string)row["move_back"] != string.Empty && (string)row["move_back"] != "none") {
                    string move_back = (string)row["move_back"];
                    string[] arr = move_back.Split('-');
                    floor_code = arr[0];
                    distance = int.Parse(arr[1]);
                    isMove = true;
                }
            }
            if(!isMove) {
                distance--;
                if(floor_code == "A" && distance < 1) {
                    distance = 1;
                    break;
                }
            }
        }
        // Builds next_floor for EndBlackFadeIn, which repeats the split in reverse.
        next_floor = floor_code + "-" + distance.ToString();
        move_mode = mmode;
        head_left_message = string.Empty;
        player.RefreshTextParams();
        isActive = false;
        isBattle = false;
        // Uses the slower fade and a scale speed of 25.
        if(isMoveFade || isForcedMoveFade) {
            black.FadeInSlow();
            if(move_mode == "front") {
                stage.ScaleFrontStart(25);
            } else {
                stage.ScaleBackStart(25);
            }
        } else {
            EndBlackFadeIn();
        }
    }
    // 移動その3
    public void MoveSlow2() {
        next_floor = "A-1";
        move_mode = "back";
        head_left_message = string.Empty;
        player.RefreshTextParams();
        isActive = false;
        isBattle = false;
        if(isMoveFade || isForcedMoveFade) {
            black.FadeInSlow();
            if(move_mode == "front") {
                stage.ScaleFrontStart(50);
            } else {
                stage.ScaleBackStart(50);
            }
        } else {
            EndBlackFadeIn();
        }
    }
    // 移動その4
    public void MoveSlow3() {
        next_floor = floor_code + "-1";
        move_mode = "back";
        head_left_message = string.Empty;
        player.RefreshTextParams();
        isActive = false;
        isBattle = false;
        if(isMoveFade || isForcedMoveFade) {
            black.FadeInSlow();
            if(move_mode == "front") {
                stage.ScaleFrontStart(25);
            } else {
                stage.ScaleBackStart(25);
            }
        } else {
            EndBlackFadeIn();
        }
    }
    // ワープ移動
    public void MoveWarp() {
        move_mode = "front";
        head_left_message = string.Empty;
        player.RefreshTextParams();
        isActive = false;
        isBattle = false;
        if(isMoveFade || isForcedMoveFade) {
            black.FadeInSlow();
            if(move_mode == "front") {
                stage.ScaleFrontStart(25);
            } else {
                stage.ScaleBackStart(25);
            }
        } else {
            EndBlackFadeIn();
        }
    }

    /// <summary>
    /// Second half of every move. It shows a pending interstitial, parses next_floor, rebuilds the
    /// stage, resets the right header, revives a dead player at full HP, saves, and then fades out.
    /// Saving after the floor change means a restart resumes at the new floor.
    /// </summary>
    public void EndBlackFadeIn() {
        if(isAdMob) {
            adMob.ShowInterstitial();
            isAdMob = false;
        }

        // next_floor must look like "code-number", or int.Parse throws. Example: "B-12" gives
        // floor "B" and distance 12.
        string[] arr = next_floor.Split('-');
        floor_code = arr[0];
        distance = int.Parse(arr[1]);
        stage.SetStage(floor_code, distance);
        ShowHeadRightBase(string.Empty, string.Empty);
        // Death is resolved here: the flag is cleared, HP is set to hp_max and the player is made
        // visible again.
        if(player.isDead) {
            player.isDead = false;
            player.hp = player.hp_max;
            player.rendererEnable(true);
            player.RefreshTextParams();
        }

        SavePlayerPrefs();

        // move_mode is read again so that the fade-out scales in the same direction as the
        // fade-in, always at speed 10.
        if(isMoveFade || isForcedMoveFade) {
            black.FadeOut();
            if(move_mode == "front") {
                stage.ScaleFrontEnd(10);
            } else {
                stage.ScaleBackEnd(10);
            }
        } else {
            EndBlackFadeOut();
        }
    }

    /// <summary>
    /// Last step of a move: play resumes, and the forced fade is dropped so the next move follows
    /// isMoveFade again.
    /// </summary>
    public void EndBlackFadeOut() {
        isActive = true;
        isForcedMoveFade = false;
    }

    public void EndWhiteFlash() {
        isActive = true;
    }

    /// <summary>
    /// Stops play and starts the full-screen black fade; EndAllBlackFadeIn then loads the
    /// "Endingbad" scene.
    /// </summary>
    public void StartAllBlackFadeIn() {
        isActive = false;
        allBlack.FadeIn();
    }

    public void EndAllBlackFadeIn() {
        SceneManager.LoadScene("Endingbad");
    }

    /// <summary>
    /// Stops play and starts the full-screen white fade; EndAllWhiteFadeIn then loads the
    /// "Endingtrue" scene.
    /// </summary>
    public void StartAllWhiteFadeIn() {
        isActive = false;
        allWhite.FadeIn();
    }

    public void EndAllWhiteFadeIn() {
        SceneManager.LoadScene("Endingtrue");
    }

    // メニューボタンの選択状態を切り替え
    private void MenuSelected(string kind = "main") {
        selectedMenu = kind;
        if(selectedMenu == "main") {
            menuBtnMain.Selected(true);
            menuBtnItem.Selected(false);
            menuBtnSkill.Selected(false);
            menuBtnOther.Selected(false);
            menuBtnSetting.Selected(false);
        } else if(selectedMenu == "item") {
            menuBtnMain.Selected(false);
            menuBtnItem.Selected(true);
            menuBtnSkill.Selected(false);
            menuBtnOther.Selected(false);
            menuBtnSetting.Selected(false);
            ObjCPMItem.SetActive(true);
        } else if(selectedMenu == "skill") {
            menuBtnMain.Selected(false);
            menuBtnItem.Selected(false);
            menuBtnSkill.Selected(true);
            menuBtnOther.Selected(false);
            menuBtnSetting.Selected(false);
            ObjCPMSkill.SetActive(true);
        } else if(selectedMenu == "other") {
            menuBtnMain.Selected(false);
            menuBtnItem.Selected(false);
            menuBtnSkill.Selected(false);
            menuBtnOther.Selected(true);
            menuBtnSetting.Selected(false);
            ObjCPMOther.SetActive(true);
        } else if(selectedMenu == "setting") {
            menuBtnMain.Selected(false);
            menuBtnItem.Selected(false);
            menuBtnSkill.Selected(false);
            menuBtnOther.Selected(false);
            menuBtnSetting.Selected(true);
            ObjCPMSetting.SetActive(true);
        } else if(selectedMenu == "adstreasure") {
            menuBtnMain.Selected(false);
            menuBtnItem.Selected(false);
            menuBtnSkill.Selected(false);
            menuBtnOther.Selected(false);
            menuBtnSetting.Selected(false);
            ObjCPMAdstreasure.SetActive(true);
        } else if(selectedMenu == "map") {
            menuBtnMain.Selected(false);
            menuBtnItem.Selected(false);
            menuBtnSkill.Selected(false);
            menuBtnOther.Selected(false);
            menuBtnSetting.Selected(false);
        }
    }

    /// <summary>
    /// Destroys any open menu prefab, found by the name it was given when created, and hides every
    /// menu canvas. Destroy takes effect at the end of the frame, so MItemSelectClear can still
    /// find and move the old selector here.
    /// </summary>
    public void ClearMenu() {
        GameObject prev = GameObject.Find("MItem");
        if(prev) {
            Destroy(prev);
        }
        ObjCPMItem.SetActive(false);

        prev = GameObject.Find("MSkill");
        if(prev) {
            Destroy(prev);
        }
        ObjCPMSkill.SetActive(false);

        prev = GameObject.Find("MOther");
        if(prev) {
            Destroy(prev);
        }
        ObjCPMOther.SetActive(false);

        prev = GameObject.Find("MSetting");
        ObjCPMSetting.SetActive(false);
        if(prev) {
            Destroy(prev);
        }
        MItemSelectClear();

        prev = GameObject.Find("MAdstreasure");
        if(prev) {
            Destroy(prev);
        }
        ObjCPMAdstreasure.SetActive(false);

        prev = GameObject.Find("Map");
        if(prev) {
            Destroy(prev);
        }
    }

    /// <summary>
    /// Returns to the main view only while play is stopped and the player is alive, which is the
    /// state while a menu is open. It restores the base header and turns play back on.
    /// </summary>
    public void ShowMMain() {
        if(!isActive && !player.isDead) {
            ClearMenu();
            Sound.PlaySe("se_decision", 8);
            ShowHeadRightBase(string.Empty, string.Empty);
            MenuSelected("main");
            isActive = true;
        }
    }

    // 右上アイテムメニューを表示
    public void ShowMItem() {
        if(selectedMenu != "item" || (isActive && !player.isDead)) {
            ClearMenu();
            isActive = false; 
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/MItem");
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "MItem";
            }
            ObjCPMItem.SetActive(true);
            // English by default, replaced with Japanese text when the system language is
            // Japanese; the other menus follow the same rule.
            string message = "You can check the effect and number of items you possess.";
            if(Application.systemLanguage == SystemLanguage.Japanese) {
                message = "所持しているアイテムの効果と個数を確認することができます。";
            }
            ShowHeadRightBase("ITEM", message);
            MenuSelected("item");
            Sound.PlaySe("se_decision", 8);
            // Keeps the selector off screen until an item is chosen.
            MItemSelectClear();
        }
    }

    /// <summary>
    /// Shows the first item row that matches item_id, with its localized name, description and held
    /// count. A stored count above max_qty is cut down to max_qty in num_item itself and marked as
    /// the maximum. Example: 12 held with max_qty 10 shows "(10)(MAX)" and keeps 10.
    /// </summary>
    public void HeadRightItem(int item_id) {
        DataTable table = Tool.mainDB.ExecuteQuery("SELECT * FROM item WHERE item_id = " + item_id.ToString());
        foreach(DataRow row in table.Rows) {
            string item_code =  "Item/" + (string)row["item_code"];
            string name;
            string message;
            int max_qty;
            name = (string)row["name_en"];
            message = (string)row["description_en"];
            if(Application.systemLanguage == SystemLanguage.Japanese) {
                name = (string)row["name"];
                message = (string)row["description"];
            }
            // The cast needs the column to hold an int in the DataTable; any other stored type
            // throws InvalidCastException.
            max_qty = (int)row["max_qty"];
            bool isMax = false;
            if(num_item[item_id] > max_qty) {
                num_item[item_id] = max_qty;
                isMax = true;
            }
            if(Application.systemLanguage == SystemLanguage.Japanese) {
                message += "(" + num_item[item_id] + "個)";
                if(isMax) {
                    message += "(最大)";
                }
            } else {
                message += "(" + num_item[item_id] + ")";
                if(isMax) {
                    message += "(MAX)";
                }
            }
            ShowHeadRightCommon(item_code, name, message, 0f);
            Sound.PlaySe("se_select", 10);
            break;
        }
    }

    /// <summary>
    /// Shows the item's details and moves the selector to the touched slot; the MItem menu must be
    /// open, or Find returns null.
    /// </summary>
    public void MItemSelect(int item_id, Vector3 position) {
        HeadRightItem(item_id);
        GameObject obj = GameObject.Find("MItem/MItemSelector");
        obj.transform.position = position;
    }

    /// <summary>
    /// Moves the selector to y 999, outside the view, instead of destroying it, so MItemSelect can
    /// reuse it.
    /// </summary>
    public void MItemSelectClear() {
        GameObject obj = GameObject.Find("MItem/MItemSelector");
        if(obj) {
            obj.transform.position = new Vector3 (0.0f, 999.0f, 0.0f);
        }
    }

    // 右上スキルメニューを表示
    public void ShowMSkill() {
        if(selectedMenu != "skill" || (isActive && !player.isDead)) {
            ClearMenu();
            isActive = false; 
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/MSkill");
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "MSkill";
            }
            ObjCPMSkill.SetActive(true);
            string message = "By using crystal obtained by ascension, you can raise the level of skill.";
            if(Application.systemLanguage == SystemLanguage.Japanese) {
                message = "転生で得られるクリスタルを使うことで、スキルのレベルをアップさせることができます。";
            }
            ShowHeadRightBase("SKILL", message);
            MenuSelected("skill");
            Sound.PlaySe("se_decision", 8);
        }
    }
    /// <summary>
    /// Each setter writes one skill's level and cost text, already formatted by the caller.
    /// </summary>
    public void SetMSkillValue0(string str_level, string str_crystal) {
        MSkillLevel0.text = str_level;
        MSkillCrystal0.text = str_crystal;
    }
    public void SetMSkillValue1(string str_level, string str_crystal) {
        MSkillLevel1.text = str_level;
        MSkillCrystal1.text = str_crystal;
    }
    public void SetMSkillValue2(string str_level, string str_crystal) {
        MSkillLevel2.text = str_level;
        MSkillCrystal2.text = str_crystal;
    }
    public void SetMSkillValue3(string str_level, string str_crystal) {
        MSkillLevel3.text = str_level;
        MSkillCrystal3.text = str_crystal;
    }
    public void SetMSkillValue4(string str_level, string str_crystal) {
        MSkillLevel4.text = str_level;
        MSkillCrystal4.text = str_crystal;
    }

    // 右上その他メニューを表示
    public void ShowMOther() {
        if(selectedMenu != "other" || (isActive && !player.isDead)) {
            ClearMenu();
            isActive = false; 
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/MOther");
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "MOther";
            }
            ObjCPMOther.SetActive(true);
            string message = "By carrying out ascension you can acquire the crystal corresponding to the level.";
            if(Application.systemLanguage == SystemLanguage.Japanese) {
                message = "転生を行うことでレベルに応じたクリスタルが取得できます。";
            }
            ShowHeadRightBase("OTHER", message);
            MenuSelected("other");
            Sound.PlaySe("se_decision", 8);
            RefreshMOther();
        }
    }

    /// <summary>
    /// Clears all six labels and then fills them by level. At level 100 or more it shows the
    /// crystals an ascension would give and the ascension count; below that only the first label
    /// tells the requirement. "{0:#,0}" adds group separators, so 1234567 becomes "1,234,567" in an
    /// English locale, and the Japanese text adds unit suffixes.
    /// </summary>
    public void RefreshMOther() {
        player.RefreshTextParams();
        MOtherLabelReborn1.text = string.Empty;
        MOtherLabelReborn2.text = string.Empty;
        MOtherLabelReborn3.text = string.Empty;
        MOtherLabelReborn4.text = string.Empty;
        MOtherLabelReborn5.text = string.Empty;
        MOtherLabelReborn6.text = string.Empty;
        if(Application.systemLanguage == SystemLanguage.Japanese) {
            if(player.level >= 100) {
                long get_crystal = player.CalcGetCrystal();
                string get_crystal_str = string.Format("{0:#,0}個", get_crystal);
                long reborn_num = player.reborn_num;
                string reborn_num_str = string.Format("{0:#,0}回", reborn_num);

                MOtherLabelReborn1.text = "現在、転生可能です！";
                MOtherLabelReborn2.text = "・転生するとレベルが1に戻ります\n・取得したアイテムはそのままです\n・レベルに応じたクリスタルが得られます\n・クリスタル1個で基礎能力が1割上がります";
                MOtherLabelReborn3.text = "転生で得られるクリスタル";
                MOtherLabelReborn4.text = get_crystal_str;
                MOtherLabelReborn5.text = "現在の転生回数";
                MOtherLabelReborn6.text = reborn_num_str;
            } else {
                MOtherLabelReborn1.text = "LEVEL100で転生可能になります！";
            }
        } else {
            if(player.level >= 100) {
                long get_crystal = player.CalcGetCrystal();
                string get_crystal_str = string.Format("{0:#,0}", get_crystal);
                long reborn_num = player.reborn_num;
                string reborn_num_str = string.Format("{0:#,0}", reborn_num);

                MOtherLabelReborn1.text = "Ascension is possible!";
                MOtherLabelReborn2.text = "Level will return to 1 after ascension.\nThe acquired item is intact.\nYou can obtain crystals according to the level.\nThe basic ability is raised with crystal.";
                MOtherLabelReborn3.text = "Crystal obtained by ascension";
                MOtherLabelReborn4.text = get_crystal_str;
                MOtherLabelReborn5.text = "Number of Ascension";
                MOtherLabelReborn6.text = reborn_num_str;
            } else {
                MOtherLabelReborn1.text = "LEVEL 100 makes it possible to ascension!";
            }
        }
    }

    /// <summary>
    /// Performs the ascension: shows its icon, resets the player, clears flags 2 to 17 (sixteen
    /// flags), returns to the main view and forces the fade for the move back to A-1.
    /// </summary>
    public void ExecMOther() {
        DispIcon("IconReborn");
        player.ExecReborn();
        for(int i = 2; i <= 17; i++) {
            flag[i] = 0;
        }
        ShowMMain();
        isForcedMoveFade = true;
        MoveSlow2();
    }

    /// <summary>
    /// Plays the back sound and icon, then forces a fade back to distance 1 of the current floor.
    /// </summary>
    public void ExecMOther2() {
        Sound.PlaySe("se_back", 22);
        DispIcon("IconBack");
        ShowMMain();
        isForcedMoveFade = true;
        MoveSlow3();
    }

    // 右上設定メニューを表示
    public void ShowMSetting() {
        if(selectedMenu != "setting" || (isActive && !player.isDead)) {
            ClearMenu();
            isActive = false; 
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/MSetting");
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "MSetting";
            }
            ShowHeadRightBase("SETTING", " ");
            MenuSelected("setting");
            Sound.PlaySe("se_decision", 8);
        }
    }

    // 右上マップを表示
    public void ShowMap() {
        if(selectedMenu != "map" || (isActive && !player.isDead)) {
            ClearMenu();
            isActive = false; 
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/Map");
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "Map";
            }
            ShowHeadRightBase("MAP", " ");
            MenuSelected("map");
            Sound.PlaySe("se_decision", 8);
        }
    }

    // 右上広告／宝箱メニューを表示
    public void ShowMAdstreasure() {
        if(selectedMenu != "adstreasure" || (isActive && !player.isDead)) {
            ClearMenu();
            isActive = false; 
            GameObject prefabs = (GameObject)Resources.Load ("Prefabs/MAdstreasure");
            if(prefabs) {
                GameObject obj = Instantiate (prefabs);
                obj.name = "MAdstreasure";
            }
            ShowHeadRightBase("TREASURE BOX", " ");
            MenuSelected("adstreasure");
            Sound.PlaySe("se_decision", 8);
            RefreshMAdstreasure();
        }
    }
    /// <summary>
    /// Shows the same reward CompleteMAdstreasure grants: the larger of 1 + reborn_num / 10 and
    /// 0.5% of held crystals. Example: 25 ascensions and 1000 crystals give 3 against 5, so 5 is
    /// shown.
    /// </summary>
    public void RefreshMAdstreasure() {
        player.RefreshTextParams();
        MAdstreasureLabel1.text = string.Empty;
        MAdstreasureLabel2.text = string.Empty;
        MAdstreasureLabel3.text = string.Empty;
        // Integer division truncates before adding, so reborn counts 0 to 9 all give 1.
        long get_crystal = 1 + (int)(player.reborn_num / 10);
        // The double product is truncated toward zero, so fewer than 200 crystals adds nothing.
        long get_crystal_rate = (long)(player.crystal * 0.005);
        if(get_crystal < get_crystal_rate) {
            get_crystal = get_crystal_rate;
        }
        if(Application.systemLanguage == SystemLanguage.Japanese) {
            string ps = string.Format("{0:#,0}個", get_crystal);
            Debug.Log("ps = " + ps);
            MAdstreasureLabel1.text = "広告動画を視聴することで\nクリスタルが得られます。";
            MAdstreasureLabel2.text = "広告視聴で得られるクリスタル";
            MAdstreasureLabel3.text = ps;
        } else {
            string ps = string.Format("{0:#,0}", get_crystal);
            MAdstreasureLabel1.text = "You can obtain crystals\nby watching advertisement videos.";
            MAdstreasureLabel2.text = "Crystal obtained by watching";
            MAdstreasureLabel3.text = ps;
        }
    }

    /// <summary>
    /// Records the mode before the video starts so that HandleShowResult knows a finished video
    /// earns crystals.
    /// </summary>
    public void ExecMAdstreasure() {
        unityAdsMode = "treasure";
        StartUnityAds();
    }

    public void FailureMAdstreasure() {
    }

    /// <summary>
    /// Grants the reward with the same formula as RefreshMAdstreasure, caps the total at Tool.max,
    /// saves at once so the reward persists, and opens a confirmation dialog.
    /// </summary>
    public void CompleteMAdstreasure() {
        long get_crystal = 1 + (int)(player.reborn_num / 10);
        long get_crystal_rate = (long)(player.crystal * 0.005);
        if(get_crystal < get_crystal_rate) {
            get_crystal = get_crystal_rate;
        }
        player.crystal += get_crystal;
        if(player.crystal > Tool.max) {
            player.crystal = Tool.max;
        }
        player.RefreshTextParams();
        SavePlayerPrefs();
        string mess = "I got a crystal.";
        if(Application.systemLanguage == SystemLanguage.Japanese) {
            mess = "クリスタルを取得しました。";
        }
        isDialog = true;
        DialogManager.Instance.SetLabel("Yes", "No", "Close");
        // Every button closes the dialog the same way, by clearing isDialog.
        DialogManager.Instance.ShowSubmitDialog(mess, (res) =>
            {
                isDialog = false;
            }
        );
    }

    // UnityAds
    public void StartUnityAds() {
        Debug.Log("start unity ads");
        if(Advertisement.IsReady("rewardedVideo")) {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        } else {
            // エラー
            isDialog = true;
            DialogManager.Instance.SetLabel("Yes", "No", "Close");
            string mess = "It could not be started.";
            if(Application.systemLanguage == SystemLanguage.Japanese) {
                mess = "起動できませんでした。時間を空けるかアプリを再起動する必要があります。";
            }
            DialogManager.Instance.ShowSubmitDialog(mess, (res) =>
                {
                    isDialog = false;
                }
            );
        }
        ShowMMain();
    }

    // 動画再生が終了した時の処理
    void HandleShowResult (ShowResult result) {
        switch (result) {
            // 動画の再生が完了した場合の処理
            case ShowResult.Finished:
                isDialog = true;
                DialogManager.Instance.SetLabel("Yes", "No", "Close");
                Debug.Log("complete");
                if(unityAdsMode == "treasure") {
                    CompleteMAdstreasure();
                }
                break;

            // 動画の再生がスキップされた場合の処理
            case ShowResult.Skipped:
                string message = "Skip...";
                if(Application.systemLanguage == SystemLanguage.Japanese) {
                    message = "動画がスキップされました。";
                }
                isDialog = true;
                DialogManager.Instance.SetLabel("Yes", "No", "Close");
                DialogManager.Instance.ShowSubmitDialog(message, (res) =>
                    {
                        isDialog = false;
                    }
                );
                break;

            // なんらかの原因で動画の再生に失敗した場合の処理
            case ShowResult.Failed:
                message = "Error...";
                if(Application.systemLanguage == SystemLanguage.Japanese) {
                    message = "動画が読み込めませんでした。時間を空けるかアプリを再起動する必要があります。";
                }
                isDialog = true;
                DialogManager.Instance.SetLabel("Yes", "No", "Close");
                DialogManager.Instance.ShowSubmitDialog(message, (res) =>
                    {
                        isDialog = false;
                    }
                );
                break;
        }
    }

}
