/*
 * Builds the game scene from code: each game class is added to a new object and its fields are set
 * as the scene would link them, with templates parked under an inactive Prefabs root. Build resets
 * the window list and the album report and increments World.MainBuilds, which Commands compares to
 * notice a new scene. Make creates cameras and the data manager first, then the sounds, board,
 * HUD, popups and debug tools, and fills Data_Manager's references last. The steps share state
 * through the builder's fields: Board stores the managers and the panel template that Make, Popups
 * and DebugTools use later, and all of them write into the Button_Manager made before Board. Every
 * popup made through Window is listed in World.Windows, which Commands.Swipe checks for an open
 * one.
 */
using System;
using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // "New_UI": the game's own classes on objects, linked as the scene links them. Plain art and
    // labels are left to the engine's placeholders; what two scripts share, or what a script finds
    // by name or path, is made here.
    public sealed class MainSceneBuilder
    {
        /// <summary>
        /// One debug button is made per entry, named by it; clicking one calls Test_Script.SetBlock
        /// with that button's object.
        /// </summary>
        public static readonly string[] DebugButtons = { "64", "128", "256", "2048" };

        // The album the album list last reported to its caller (-1: none since the build).
        public static int AlbumListReported;

        /// <summary>
        /// Parent of all templates; being inactive, the templates under it neither show nor run
        /// until copies are made.
        /// </summary>
        Transform m_Prefabs;
        Transform m_Popups;
        Transform m_Hud;
        Data_Manager m_Data;
        /// <summary>
        /// Made in Make before Board, Hud and Popups, since each of them stores references in it.
        /// </summary>
        Button_Manager m_Buttons;
        Sound_Manager m_Sound;
        BlockCreate_Manager m_Blocks;
        BGPanel_Manager m_Tiles;
        Particle_Manager m_Particles;
        /// <summary>
        /// The panel template is shared by the pooler's CHARACTER slot and Test_Script.
        /// </summary>
        GameObject m_PanelTemplate;
        /// <summary>
        /// The debug panel, kept so Make can hide it in the lobby.
        /// </summary>
        GameObject m_Debug;
        /// <summary>
        /// Built before Sounds, which gives SFXManager these clips; Make later hands the same array
        /// to Data_Manager.SFX.
        /// </summary>
        AudioClip[] m_SfxClips;

        public static void Build()
        {
            // Each build starts the window list over, so it begins with only this scene's popups.
            World.Windows.Clear();
            // Commands reads this count before an action and treats a higher one afterwards as a
            // newly built scene.
            World.MainBuilds++;
            AlbumListReported = -1;
            // A fresh builder per build keeps objects of an earlier scene out of its fields.
            new MainSceneBuilder().Make();
        }

        void Make()
        {
            // Awake runs in this order: cameras, the data, the rest.
            Camera camGame = Kit.Add<Camera>("Main Camera", null);
            GameObject uiRoot = Kit.Obj("UI Root", null);
            Camera camUI = Kit.Add<Camera>("Camera", uiRoot.transform);
            m_Data = Kit.Add<Data_Manager>("Data_Manager", null);
            MainSceneScript main = Kit.Add<MainSceneScript>("MainSceneScript", null);
            main.camGame = camGame;
            main.camUI = camUI;
            // Button_Manager receives this EventSystem in Make once it exists.
            EventSystem eventSystem = Kit.Add<EventSystem>("EventSystem", null);

            // Templates live under an inactive root, as prefabs outside the scene.
            m_Prefabs = Kit.Obj("Prefabs", null, false).transform;
            // HUD is added before Popups under the same canvas, so the popups are later siblings
            // and draw over the HUD.
            GameObject canvas = Kit.UI("Canvas", null);
            m_Hud = Kit.UI("HUD", canvas.transform).transform;
            m_Popups = Kit.UI("Popups", canvas.transform).transform;

            m_SfxClips = SfxClips();
            Sounds();
            m_Buttons = Kit.Add<Button_Manager>("Button_Manager", null);
            m_Buttons.m_EventSystem = eventSystem;
            Mission_Manager mission = Kit.Add<Mission_Manager>("Mission_Manager", null);
            // Board needs m_Buttons and m_Prefabs; Hud and Popups rely on m_Buttons and m_Data as
            // well, so this order matters.
            Board();
            Hud();
            Popups();
            DebugTools();
            // The lobby shows no board and none of the game's own buttons.
            if (MainSceneScript.mode == GameMode.StageSelect)
            {
                m_Blocks.transform.parent.gameObject.SetActive(false);
                m_Debug.SetActive(false);
            }

            // Data_Manager's references are set last, when everything they point to exists.
            Data_Manager dm = m_Data;
            dm.gamedata = Resources.Load<GameDataObject>("GameData");
            dm.SFX = m_SfxClips;
            dm.Audio = Kit.Add<AudioSource>("SFX", dm.transform);
            dm.AudioBGM = m_Sound.m_MainBGM;
            dm.SoundManagerParent = m_Sound.transform;
            dm.m_BGPanel_Manager = m_Tiles;
            dm.m_BlockCreate_Manager = m_Blocks;
            // The Touch_Manager is taken from Button_Manager, where Board stored it.
            dm.m_Touch_Manager = m_Buttons.m_Touch_Manager;
            dm.m_Button_Manager = m_Buttons;
            dm.m_Sound_Manager = m_Sound;
            dm.m_Mission_Manager = mission;
            dm.m_Particle_Manager = m_Particles;
            dm.NGUI_Camera = camUI;
        }

        // One clip per SFX value, named after it (Data_Manager.SFX and the SFXClips share them).
        AudioClip[] SfxClips()
        {
            // Each clip is placed at its enum value's index rather than by name order, so
            // Data_Manager.SFX[(int)x] is the clip named after x.
            string[] names = Enum.GetNames(typeof(SFX));
            AudioClip[] clips = new AudioClip[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                clips[(int)Enum.Parse(typeof(SFX), names[i])] = new AudioClip { name = names[i] };
            }
            return clips;
        }

        // The beat stems (children of Sound_Manager, 2 .. 4096 in order, the main BGM last, as
        // Data_Manager.SetBeatSound counts them) and the SFXManager with its clips and mixer.
        void Sounds()
        {
            m_Sound = Kit.Add<Sound_Manager>("Sound_Manager", null);
            m_Sound.m_AudioList = new List<AudioSource>();
            // 2 << i runs 2, 4, 8 ... 4096 for i from 0 to 11, giving stems Beat_2 through
            // Beat_4096 in that order.
            for (int i = 0; i < 12; i++)
            {
                m_Sound.m_AudioList.Add(Kit.Add<AudioSource>("Beat_" + (2 << i), m_Sound.transform));
            }
            // Added after the twelve stems, so MainBGM is the thirteenth and last child.
            m_Sound.m_MainBGM = Kit.Add<AudioSource>("MainBGM", m_Sound.transform);
            m_Sound.m_MainBGM.clip = new AudioClip { name = "MainBGM" };

            SFXManager sfx = Kit.Add<SFXManager>("SFXManager", null);
            sfx.mixer = new AudioMixer { name = "Mixer" };
            sfx.mixer.AddGroup("Master/SFX");
            foreach (AudioClip clip in m_SfxClips)
            {
                // One SFXClip component per clip on the same object, in the array's index order.
                sfx.gameObject.AddComponent<SFXClip>().SFXClipFile = clip;
            }
        }

        // The board managers and their templates (tile, panel, score, smoke, bonus time).
        void Board()
        {
            Transform board = Kit.Obj("Board", null).transform;

            // Every board manager is a child of "Board", the object Make hides in the lobby.
            m_Tiles = Kit.Add<BGPanel_Manager>("BGPanel_Manager", board);
            m_Tiles.m_BGPanel_Prefab = TileTemplate();

            m_Blocks = Kit.Add<BlockCreate_Manager>("BlockCreate_Manager", board);
            GameObject bonus = Kit.Obj("BonusTime", m_Prefabs);
            bonus.AddComponent<Prasing_Script>();
            bonus.AddComponent<AudioSource>();
            m_Blocks.m_Prasing_BonusTime = bonus;

            GameObject smoke = Kit.Obj("Smoke", m_Prefabs);
            smoke.AddComponent<SmokeEffect_Script>();
            smoke.AddComponent<SpriteRenderer>();

            ObjectPooler pooler = Kit.Add<ObjectPooler>("ObjectPooler", board);
            // Three slots, indexed by the OBJECTPOOL values CHARACTER, SCORE and BLACKSMOKE.
            pooler.m_Templates = new GameObject[3];
            m_PanelTemplate = PanelTemplate(smoke);
            pooler.m_Templates[(int)OBJECTPOOL.CHARACTER] = m_PanelTemplate;
            pooler.m_Templates[(int)OBJECTPOOL.SCORE] = ScoreTemplate();
            GameObject blackSmoke = Kit.Obj("BlackSmoke", m_Prefabs);
            blackSmoke.AddComponent<ParticleSystem>();
            pooler.m_Templates[(int)OBJECTPOOL.BLACKSMOKE] = blackSmoke;

            m_Particles = Kit.Add<Particle_Manager>("Particle_Manager", board);
            // Sized to the number of PARTICLEEFFECT values; the entries stay null.
            m_Particles.m_Effects = new GameObject[Enum.GetValues(typeof(PARTICLEEFFECT)).Length];
            Kit.Add<Sprite_Manager>("Sprite_Manager", board);

            m_Buttons.m_BlockCreateManager = m_Blocks;
            m_Buttons.m_BGPanel_Manager = m_Tiles;
            m_Buttons.m_Touch_Manager = Kit.Add<Touch_Manager>("Touch_Manager", board);
            m_Buttons.m_WarningEffect_Script = Kit.Add<WarningEffect_Script>("WarningEffect", board);
            m_Buttons.m_SmokeEffect = smoke;
        }

        GameObject TileTemplate()
        {
            GameObject tile = Kit.Obj("BGPanel", m_Prefabs);
            BGPanel_Script script = tile.AddComponent<BGPanel_Script>();
            script.thisSpriteRenderer = tile.AddComponent<SpriteRenderer>();
            // Floor types 1..3, each with floor levels 1..3.
            script.floorType = new List<FloorSet>();
            // Stored as floorType[t - 1].set[level - 1]: "Floor2_3" lands at floorType[1].set[2].
            for (int t = 1; t <= 3; t++)
            {
                FloorSet set = new FloorSet { set = new GameObject[3] };
                for (int level = 1; level <= 3; level++)
                {
                    set.set[level - 1] = Kit.Obj("Floor" + t + "_" + level, tile.transform, false);
                }
                script.floorType.Add(set);
            }
            script.targetNumGo = Kit.Obj("Target", tile.transform, false);
            script.targetNum = Kit.Add<TextMeshPro>("TargetNum", script.targetNumGo.transform);
            return tile;
        }

        GameObject PanelTemplate(GameObject smoke)
        {
            GameObject panel = Kit.Obj("Panel", m_Prefabs);
            panel.AddComponent<Animator>();
            Panel_Script script = panel.AddComponent<Panel_Script>();
            script.AnimScript = Kit.Add<Cell_Anim_Script>("Anim", panel.transform);
            script.m_BlockNumText = Kit.Add<TextMeshPro>("Num", panel.transform);
            script.m_BlockNumText.gameObject.AddComponent<MeshRenderer>();
            script.timeBombCountTxt = Kit.Add<TextMeshPro>("TimeBombCount", panel.transform);
            script.timeBombCountTxt.gameObject.AddComponent<MeshRenderer>();
            // By (int)cellType - Stone, and by attribute value - 1.
            script.blockTypeObject = new GameObject[BlockType.Bush4 - BlockType.Stone + 1];
            // Each attribute array's length is the value of the member named, so values 1 through
            // that value map to indices 0 through value - 1; TimeBomb therefore sits at the last
            // index of its array.
            script.attr1TypeObject = new GameObject[(int)CellType1.TimeBomb];
            script.attr2TypeObject = new GameObject[(int)CellType2.Vine];
            script.attr3TypeObject = new GameObject[(int)CellType3.Leave4];
            GameObject timeBomb = Kit.Obj("TimeBomb", panel.transform);
            timeBomb.AddComponent<Animator>();
            script.attr1TypeObject[(int)CellType1.TimeBomb - 1] = timeBomb;

            // Data_Manager waits while "GameOverAddNum(Clone)" objects fly.
            GameObject gameOverScore = Kit.Obj("GameOverAddNum", m_Prefabs);
            gameOverScore.AddComponent<SpriteRenderer>();
            script.m_GameOverScore = gameOverScore;
            script.m_SmokeEffect = smoke;
            return panel;
        }

        GameObject ScoreTemplate()
        {
            GameObject score = Kit.Obj("Score", m_Prefabs);
            Animator animator = score.AddComponent<Animator>();
            // SetTmpText and AnimationEndDespawn both point at components on this same object; the
            // despawner is told it belongs to the SCORE pool.
            score.AddComponent<SetTmpText>().tmpComponent = score.AddComponent<TextMeshPro>();
            AnimationEndDespawn despawn = score.AddComponent<AnimationEndDespawn>();
            despawn.animator = animator;
            despawn.poolType = OBJECTPOOL.SCORE;
            return score;
        }

        // The top bars (Classic and Stage), the coin label and the free-coin button.
        void Hud()
        {
            UIClassicInfo classic = Kit.Add<UIClassicInfo>("TopInfo_Classic", m_Hud);
            UIStageInfo stage = Kit.Add<UIStageInfo>("TopInfo_Stage", m_Hud);
            stage.stageMissionInfo = Kit.Add<UIStageMissionInfo>("MissionInfo", stage.transform);
            m_Data.m_TopInfo_Classic = classic;
            m_Data.m_TopInfo_Stage = stage;
            m_Buttons.m_FreeCoin_Obj = Kit.UI("FreeCoin", m_Hud);
            // The HUD's free-coin button calls the same handler as the store's.
            m_Buttons.m_FreeCoin_Obj.AddComponent<Button>().onClick.AddListener(m_Buttons.GetFreeCoin);
        }

        GameObject Window(string name)
        {
            GameObject go = Kit.UI(name, m_Popups, false);
            go.AddComponent<Animator>();
            // Registered so Commands.Swipe refuses while this window is active.
            World.Windows.Add(go);
            return go;
        }

        T Window<T>(string name) where T : Component
        {
            return Window(name).AddComponent<T>();
        }

        PopupClose Closer(GameObject go)
        {
            PopupClose closer = go.AddComponent<PopupClose>();
            // The closer animates the window's own Animator, the one Window added.
            closer.m_Animator = go.GetComponent<Animator>();
            return closer;
        }

        // The popups, siblings under one parent: the later one is drawn on top (PopupHelper).
        void Popups()
        {
            Button_Manager bm = m_Buttons;
            Data_Manager dm = m_Data;

            // Creation order is sibling order, so each window made below draws over the ones made
            // before it.
            bm.m_Menu_Obj = Window("setting_popup");
            bm.m_Language_Obj = Window("LanguagePopup");
            bm.m_Help = Window("HelpPopup");
            bm.m_Item_Help = Window("ItemHelp");
            bm.m_GooglePlay_Obj = Window("GooglePlayPopup");
            bm.m_Mission_Obj = Window("MissionPopup");
            dm.m_Label_DailyMissionCoin = Kit.Add<TextMeshProUGUI>("Coin", bm.m_Mission_Obj.transform);
            bm.m_MissionStage_Obj = Window<MissionStagePopup>("MissionStagePopup").gameObject;
            bm.m_MyBGMSetting_Obj = Window("MyBGMSetting");
            bm.m_MyBGMIngame_Obj = Window("MyBGMIngame");
            bm.m_PausePopup = Window("PausePopup");
            bm.m_ItemUsePopup = Window("ItemUsePopup");

            StatsPopup stats = Window<StatsPopup>("StatsPopup");
            bm.m_Stats_Obj = stats.gameObject;
            // Twelve characters whose default numbers run 2, 4 ... 4096 (2 << i), matching the
            // beat stems.
            stats.CellObjects = new UICharacter[12];
            for (int i = 0; i < 12; i++)
            {
                stats.CellObjects[i] = Kit.Add<UICharacter>("Character_" + (2 << i), stats.transform);
                stats.CellObjects[i].defaultNum = 2 << i;
            }
            stats.CellCountObjects = new GameObject[12];
            stats.CellCountTexts = new TextMeshProUGUI[12];
            // The description window is made through Window too, so it is registered and drawn as
            // a popup.
            stats.m_DescScript = Window<AnimalPopup>("DescriptionWindow");
            stats.m_DescWindow = stats.m_DescScript.gameObject;

            CollectionPopup collection = Window<CollectionPopup>("CollectionPopup");
            bm.m_MusicCollect_Obj = collection.gameObject;
            // The collection row template, with its reward view and button, lives under Prefabs.
            GameObject item = Kit.UI("CollectionItem", m_Prefabs);
            CollectionItem row = item.AddComponent<CollectionItem>();
            row.viewReward = Kit.UI("viewReward", item.transform);
            row.btnReward = Kit.Add<Button>("btnReward", row.viewReward.transform);
            collection.collectionPrefab = item;
            CollectionPreviewPopup preview = Window<CollectionPreviewPopup>("CollectionPreviewPopup");
            preview.pupopClose = Closer(preview.gameObject);
            preview.animals = new GameObject[12];
            dm.m_CollectionPreviewPopup = preview;
            CollectionGetPopup get = Window<CollectionGetPopup>("CollectionGetPopup");
            get.popupAnimator = get.GetComponent<Animator>();
            // The animator and image arrays are sized to four with empty entries.
            get.itemAnimator = new Animator[4];
            get.items = new Image[4];
            get.items_off = new Image[4];
            dm.m_CollectionGetPopup = get;

            BeatSelect();

            DailyRewardPopup daily = Window<DailyRewardPopup>("DailyRewardPopup");
            daily.dailyItems = new UIDailyItem[7];
            for (int i = 0; i < 7; i++)
            {
                daily.dailyItems[i] = Kit.Add<UIDailyItem>("Day" + (i + 1), daily.transform);
            }
            dm.m_DailyRewardWindow = daily.gameObject;

            EndingPopup ending = Window<EndingPopup>("EndingPopup");
            ending.animator = ending.GetComponent<Animator>();
            GameObject eli = Kit.UI("cellEli", ending.transform);
            eli.AddComponent<UICharacter>();
            ending.cellEli = (RectTransform)eli.transform;
            dm.m_EndingPopUp = ending.gameObject;
            EndingCell();

            // The Classic result has no script of its own; SaveGameData looks for "result_popup".
            GameObject result = Window("Result");
            Kit.UI("result_popup", result.transform);
            // Button_Manager and Data_Manager hold the same result object.
            bm.m_Result_Obj = dm.m_Result_Window = result;

            ResultStagePopup resultStage = Window<ResultStagePopup>("ResultStagePopup");
            bm.m_ResultStage_Obj = dm.m_ResultStage_Window = resultStage.gameObject;
            resultStage.m_Sound_Manager = m_Sound;
            resultStage.m_star = new Image[3];
            resultStage.moveStar = new Image[3];
            resultStage.moveStarAnim = new Animator[3];
            resultStage.rewardStars = new Image[9];
            resultStage.rewardIcons = new GameObject[9];
            // Nine reward icons, each with an Image and a child Text.
            for (int i = 0; i < 9; i++)
            {
                GameObject icon = Kit.UI("RewardIcon" + i, resultStage.transform);
                icon.AddComponent<Image>();
                Kit.Add<Text>("Text", icon.transform);
                resultStage.rewardIcons[i] = icon;
            }
            resultStage.m_Rate_Window = Window<RatePopup>("RatePopup");

            bm.m_StageFailed = Window("StageFailed");

            ChancePopup chance = Window<ChancePopup>("GameOverPopup");
            dm.m_GameOver_Window = chance.gameObject;
            chance.btnGiveUp = Kit.Add<Button>("btnGiveUp", chance.transform);
            // The lambdas pass the popup's own object to the give-up and continue handlers.
            chance.btnGiveUp.onClick.AddListener(() => bm.GameOver_GiveUp2(chance.gameObject));
            chance.btnContinue = Kit.Add<Button>("btnContinue", chance.transform);
            chance.btnContinue.onClick.AddListener(() => bm.GameOver_Continue2(chance.gameObject));

            bm.m_FreeCoin_Window = Window("FreeCoinWindow");

            ItemStorePopup itemStore = Window<ItemStorePopup>("ItemStorePopup");
            dm.m_ItemStorePopup = itemStore.gameObject;
            dm.m_Label_ItemStoreCoin = Kit.Add<TextMeshProUGUI>("Coin", itemStore.transform);

            StorePopup store = Window<StorePopup>("StorePopup");
            bm.m_Store_Obj = dm.m_StorePopup = store.gameObject;
            bm.m_FreeCoinStore_Obj = Kit.UI("FreeCoin", store.transform);
            bm.m_FreeCoinStore_Obj.AddComponent<Button>().onClick.AddListener(bm.GetFreeCoin);

            BasicPopup basic = Window<BasicPopup>("BasicPopup");
            basic.popupCloser = Closer(basic.gameObject);
            bm.m_BasicPopup = basic;

            GameObject loading = Window("LoadingScreen");
            // The closer is added without being kept; the component stays on the loading window.
            Closer(loading);
            dm.m_LoadingScreen = loading;
        }

        // The album picker: its scroll snaps between the five albums.
        void BeatSelect()
        {
            BeatSelectPopup beat = Window<BeatSelectPopup>("BeatSelectPopup");
            m_Buttons.m_BeatSelect_Obj = beat.gameObject;
            beat.animator = beat.GetComponent<Animator>();
            beat.m_SoundManager = m_Sound;
            // Five covers for the five album pages made below.
            beat.albumCover = new Sprite[5];
            GameObject view = Kit.UI("ScrollView", beat.transform);
            beat.scrollView = view;
            beat.scrollSnap = view.AddComponent<ScrollUtil.ScrollSnap>();
            beat.scrollSnap.content = Kit.UI("Content", view.transform).transform;
            // Pages Album_1 through Album_5 under the snap's content.
            for (int i = 1; i <= 5; i++)
            {
                Kit.UI("Album_" + i, beat.scrollSnap.content);
            }

            BeatSelectScrollManager list = Kit.Add<BeatSelectScrollManager>("AlbumList", beat.transform);
            list.albumImages = new Sprite[5];
            GameObject cell = Kit.UI("AlbumCell", m_Prefabs);
            list.prefab = cell.AddComponent<BoxMusicCellView>();
            // The host plays the list's caller: it gives the titles and hears the album reported.
            list.SetData(Array.ConvertAll(new[] { "MUSIC_03", "MUSIC_04", "MUSIC_05", "MUSIC_06", "MUSIC_07" }, LeanLocalization.GetTranslationText), list.albumImages);
            list.onSelected = album => AlbumListReported = album;
        }

        // The 2048 ending character (EndingCellScript finds "UI Root/Camera").
        void EndingCell()
        {
            GameObject cell = Kit.Obj("EndingCell", null, false);
            cell.AddComponent<EndingCellScript>();
            m_Data.m_EndingCell = cell;
        }

        // Test_Script and its debug buttons, named by the number they fill the board below.
        void DebugTools()
        {
            // Placed under the HUD; Make hides it in the lobby.
            m_Debug = Kit.UI("Debug", m_Hud);
            Transform debug = m_Debug.transform;
            Test_Script test = Kit.Add<Test_Script>("Test_Script", debug);
            test.m_BG_Creater_Manager = m_Blocks;
            test.m_BGPanel_Manager = m_Tiles;
            test.m_Panel_Prefab = m_PanelTemplate;
            test.m_Root = m_Blocks.gameObject;
            foreach (string number in DebugButtons)
            {
                Button button = Kit.Add<Button>(number, debug);
                GameObject go = button.gameObject;
                // go is declared inside the loop, so each lambda captures its own button's object.
                button.onClick.AddListener(() => test.SetBlock(go));
            }
        }
    }
}
