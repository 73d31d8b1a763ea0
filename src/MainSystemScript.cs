/*
 * Runs the game's top-level loop from one MonoBehaviour. On the first frame it builds empty ally,
 * character and field-object records, loads or creates the encrypted save file, and builds the
 * status and sprite tables. On each later frame it dispatches on public mode flags to the title
 * menu or to the battle and field handlers reached through mgs, using input from inps and events
 * from eves. Map changes and returns to the title run as frame-counted fades that share lPhase and
 * mlTime, so the two must not overlap. Music crossfades between two AudioSources. Save, Load and
 * DataToSaveData move allies, event flags, volumes and key settings between the live game and a
 * file of one encrypted JSON line per record.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MainSystemScript : MonoBehaviour
{
    /// <summary>
    /// Name of the save file, which FirstDataLoding places under Application.dataPath/SaveFolder/;
    /// serialized, so the Inspector value wins over this default.
    /// </summary>
    [SerializeField] private string fileName = "Theシーフ_体験版_セーブデータ.json";
    /// <summary>
    /// One save record per ally slot. Load, Save and DataToSaveData all walk these 20 entries, and
    /// DataToSaveData indexes allyClass with the same index, so allyClass needs at least 20 slots.
    /// </summary>
    public StatusSaveData[] ssd = new StatusSaveData[20];
    /// <summary>
    /// Saved event flags; the title's load option copies 500 of them into eventFlag, and
    /// DataToSaveData copies them back out.
    /// </summary>
    public EventFlagSaveData efsd = new EventFlagSaveData();
    /// <summary>
    /// Two music sources used in turn: adoSNo names the one now playing, and BGMChange fades it out
    /// while the other fades in with the new clip.
    /// </summary>
    public AudioSource[] bgmSuc = new AudioSource[2];
    int[,] item = new int[200, 3];
    private string filepath;
    /// <summary>
    /// Main save record: the saveData marker, both volumes, map number, tile position and money.
    /// </summary>
    public MainSystemSaveData mssd;
    /// <summary>
    /// Saved key assignments, copied to and from inps.xDirect one entry per row.
    /// </summary>
    public ConfigSaveData cssd;

    public GUIScript guis;
    public SpriteScript sprs;
    public StatusScript stas;
    public InputScript inps;
    public BGMSEScript bgmses;
    public MapScript maps;
    public MainGameScript mgs;
    public EventScript eves;

    public Transform spritePrefab;
    public Transform mCamera;

    /// <summary>
    /// Handle of the running BGMSet fade, kept so the next BGMChange can stop a fade still in
    /// progress.
    /// </summary>
    Coroutine bgm;
    /// <summary>
    /// During a map load, BGMChange runs only when bgmNo differs from bgmBNo.
    /// </summary>
    public int bgmBNo;
    public int bgmNo;
    /// <summary>
    /// Index into bgmSuc of the current music source; BGMChange wraps it with Mathf.Repeat over the
    /// source count.
    /// </summary>
    public int adoSNo;
    public AudioSource seSuc;

    /// <summary>
    /// Set in Start and consumed by the first Update, which runs FirstDataLoding exactly once.
    /// </summary>
    bool firstDataLodeF;
    /// <summary>
    /// While true, Update skips every mode handler and only advances the fade phases.
    /// </summary>
    public bool mapLoad;
    /// <summary>
    /// Frames per half of a fade: the overlay darkens while mlTime goes 0 to 5 and clears while it
    /// goes 5 to 10.
    /// </summary>
    int mlLag = 5;
    /// <summary>
    /// Fade frame counter. It rises in phases 0 and 5 and returns to 0 when a fade ends.
    /// </summary>
    int mlTime;
    /// <summary>
    /// Step of the current fade, 0 to 6, shared by the map load in Update and by TitleLoad.
    /// </summary>
    public int lPhase;
    public bool endingF;

    /// <summary>
    /// Update tests titleLoadF, titleF, battleF and fieldF in that order, so an earlier set flag
    /// wins; eventF, itemF, shopF, commandF, prepF, dacaF and endPhF then choose the handler within
    /// battle or field.
    /// </summary>
    public bool titleLoadF;
    public bool titleF;
    public bool eventF;
    public bool shopF;
    public bool shopNo;
    public bool battleF;
    public bool prepF;
    public bool itemF;
    public bool dacaF;
    public bool endPhF;
    public bool fieldF;
    public bool commandF;

    /// <summary>
    /// A new game clears all 500 flags, ResetStart clears 0 to 198, the end of each map load clears
    /// 31 to 37, and loading copies them from efsd.
    /// </summary>
    public bool[] eventFlag = new bool[500];
    /// <summary>
    /// The three arguments passed to eves.MainEvent while eventF is set; starting from the title
    /// fills [0] from EventCheck and zeroes the other two.
    /// </summary>
    public int[] eventNo = new int[3];
    public Character[] battleCha = new Character[2];
    /// <summary>
    /// Page of the title screen: 0 is the main menu, 1 the options, 2 the key config.
    /// </summary>
    int tMode;
    /// <summary>
    /// Only index 1 is used here, as the row cursor of whichever title page is open.
    /// </summary>
    int[] tCursor = new int[2];
    /// <summary>
    /// Key config row, kept in 0 to 11.
    /// </summary>
    int cCursor;
    /// <summary>
    /// [0] is music and [1] is effects, each a step from 0 to 10 after the options clamp; music
    /// maps to 0.05 volume per step and effects to 0.1.
    /// </summary>
    public int[] bgmseVolume = new int[2] { 5, 5 };
    /// <summary>
    /// Sound test digits: the first two form a bgmList index and the last two a seList index.
    /// </summary>
    int[] bgmseTest = new int[4];
    /// <summary>
    /// Which of the four test digits is selected, clamped to 0 to 3.
    /// </summary>
    int testCursor;
    int bgmBackup;
    int seBackup;
    int cursorBackup;

    /// <summary>
    /// Fixes a 1280x720 windowed screen and a 60 fps target; data loading waits for the first
    /// Update.
    /// </summary>
    void Start()
    {
        Screen.SetResolution(1280, 720, false);
        Application.targetFrameRate = 60;
        firstDataLodeF = true;
    }

    void Update()
    {
        // Loading in the first Update rather than in Start means every Start of objects present at
        // scene load has already run before guis, stas and sprs are called.
        if (firstDataLodeF)
        {
            FirstDataLoding();
            firstDataLodeF = false;
        }
        else if (!mapLoad)
        {
            // Restarts the current music source whenever it has stopped, so a finished clip plays
            // again from its start.
            if (!bgmSuc[adoSNo].isPlaying)
            {
                bgmSuc[adoSNo].Play();
            }
            // titleLoadF is tested before titleF, so TitleLoad's fade finishes before any title
            // input is read.
            if (titleLoadF)
            {
                TitleLoad();
            }
            else if (titleF)
            {
                guis.GUIReset();
                inps.KeyInput();
                TitleMode();
            }
            else if (battleF)
            {
                // Input is read before the handlers each frame. Within battle, the first set flag
                // of eventF, itemF, endPhF, prepF and dacaF picks a single handler; with none set,
                // the normal battle turn runs.
                guis.GUIReset();
                inps.KeyInput();
                if (eventF)
                {
                    eves.MainEvent(eventNo[0], eventNo[1], eventNo[2]);
                }
                else if (itemF)
                {
                    // During preparation the item acts on the ally chosen by cAcseesNo[0], passed
                    // by ref; otherwise it acts on cho[0].
                    if (prepF)
                    {
                        mgs.bms.ItemUsed(ref mgs.allyClass[MainGameScript.cAcseesNo[0]], MainGameScript.cNo[1]);
                    }
                    else
                    {
                        mgs.bms.ItemUsed(mgs.cho[0], MainGameScript.cNo[1]);
                    }
                }
                else if (endPhF)
                {
                    mgs.bms.EndPhase(ref MainGameScript.cNo[0]);
                }
                else if (prepF)
                {
                    mgs.bms.BattlePreparation();
                    mgs.bms.BattleModeMapUpdate();
                }
                else if (dacaF)
                {
                    mgs.bms.DamageCalculation();
                }
                else
                {
                    mgs.bms.FieldRangeReset();
                    mgs.bms.BattleMode();
                    mgs.bms.BattleModeMapUpdate();
                }
                // Whatever handler ran, flags are updated and then the range of each enabled,
                // displayed character is laid on the field again.
                mgs.FlagUpdate();
                for (int i = 0; i < mgs.cClass.Count; i++)
                {
                    if (mgs.cClass[i].cEnable && mgs.cClass[i].cDisplay)
                    {
                        mgs.bms.FieldRangeSet(mgs.cClass[i]);
                    }
                }
            }
            else if (fieldF)
            {
                // Field priority is eventF, then itemF, shopF and commandF; with none set, player
                // input and mob movement both run.
                guis.GUIReset();
                inps.KeyInput();
                if (eventF)
                {
                    eves.MainEvent(eventNo[0], eventNo[1], eventNo[2]);
                }
                else if (itemF)
                {
                    mgs.bms.ItemUsed(ref mgs.allyClass[MainGameScript.cAcseesNo[0]], MainGameScript.cNo[1]);
                }
                else if (shopF)
                {
                    mgs.fms.FieldShopInput();
                }
                else if (commandF)
                {
                    mgs.fms.FieldCommandInput();
                }
                else
                {
                    mgs.fms.FieldInput();
                    mgs.fms.FieldMobMove();
                }
                // The map and icons are refreshed every field frame, whichever handler ran.
                mgs.fms.FieldModeMapUpdate();
                mgs.FieldIconReset();
            }
        }
        if (mapLoad)
        {
            try
            {
                // PingPong darkens the overlay as mlTime goes 0 to 5 and clears it as mlTime goes
                // 5 to 10. At 2 the alpha is 255*2/5 = 102, at 5 it is 255, at 6 it is 255*4/5 =
                // 204 and at 10 it is 0.
                int alpha = (int)(255 * Mathf.PingPong(mlTime, mlLag) / mlLag);
                guis.blackOut.color = new Color32(0, 0, 0, (byte)alpha);
            }
            catch { }
            // The phase blocks are separate ifs, not else-ifs, so one frame can pass through
            // several. In the frame where mlTime is 5, phases 0, 1 and 2 all run, mlTime becomes
            // 6, and the frame ends in phase 3.
            if (lPhase == 0)
            {
                if (mlTime >= mlLag)
                {
                    lPhase = 1;
                }
                mlTime++;
            }
            if (lPhase == 1)
            {
                // Phase 1 clears the field and the three lock flags on every ally, then recomputes
                // each ally's status.
                mgs.FieldReset();
                for (int i = 0; i < mgs.allyClass.Length; i++)
                {
                    mgs.allyClass[i].cBLock = false;
                    mgs.allyClass[i].cJTB = false;
                    mgs.allyClass[i].cCNJ = false;
                    mgs.StatusUpdate(ref mgs.allyClass[i]);
                }
                lPhase = 2;
            }
            if (lPhase == 2)
            {
                lPhase = 3;
                // lPhase is set to 3 before the coroutine starts, so phase 2 and its map load
                // never repeat on later frames.
                StartCoroutine(mgs.ColMapLoad(mgs.mapNo));
                guis.blackOut.color = new Color32(0, 0, 0, 255);
                if (bgmBNo != bgmNo)
                {
                    BGMChange(bgmNo);
                }
            }
            // Phase 3 only holds the screen black. No code in this class moves lPhase from 3 to 4,
            // so the load waits here until lPhase is set to 4 from elsewhere.
            if (lPhase == 3)
            {
                guis.blackOut.color = new Color32(0, 0, 0, 255);
            }
            // Phase 4 readies the mode that is starting and passes to phase 5 in the same frame.
            if (lPhase == 4)
            {
                guis.GUIReset();
                mgs.bms.BattleModeReset();
                if (battleF)
                {
                    // If cClass is empty, the index throws and the catch leaves the cursor where
                    // it was.
                    try
                    {
                        mgs.curPosX = mgs.cClass[0].cPosX;
                        mgs.curPosY = mgs.cClass[0].cPosY;
                    }
                    catch { }
                    mgs.mainCursor.gameObject.SetActive(true);
                    mgs.bms.BattleModeMapUpdate();
                }
                else if (fieldF)
                {
                    // The field character goes onto the stored player tile with its previous
                    // position equal to that tile, so it starts standing still; cRPosX and cRPosY
                    // take the tile plus 0.5.
                    mgs.fmc.cPosX = mgs.pPosX;
                    mgs.fmc.cPosY = mgs.pPosY;
                    mgs.fmc.cDirection = mgs.pDirection;
                    mgs.fmc.cBPosX = mgs.fmc.cPosX;
                    mgs.fmc.cBPosY = mgs.fmc.cPosY;
                    mgs.fmc.cRPosX = mgs.fmc.cPosX + 0.5f;
                    mgs.fmc.cRPosY = mgs.fmc.cPosY + 0.5f;
                    mgs.fms.FieldModeMapUpdate();
                }
                mgs.FieldIconReset();
                lPhase = 5;
                guis.blackOut.color = new Color32(0, 0, 0, 255);
            }
            // Phase 5 keeps counting from where phase 0 stopped (6 in its first frame) until
            // mlTime reaches 10, and the PingPong alpha fades back out of black meanwhile.
            if (lPhase == 5)
            {
                if (mlTime >= mlLag * 2)
                {
                    lPhase = 6;
                }
                mlTime++;
            }
            // Phase 6 runs in the same frame phase 5 sees mlTime 10. It clears the overlay and
            // resets lPhase and mlTime so the next load starts from phase 0, and it clears event
            // flags 31 to 37.
            if (lPhase == 6)
            {
                mapLoad = false;
                guis.blackOut.color = new Color32(0, 0, 0, 0);
                lPhase = 0;
                mlTime = 0;
                for (int i = 31; i < 38; i++)
                {
                    eventFlag[i] = false;
                }
            }
        }
        // Money is held to 0 to 99,999,999 every frame, during loads as well.
        mgs.money = Mathf.Clamp(mgs.money, 0, 99999999);
    }

    /// <summary>
    /// Runs one frame of the title screen. tMode picks the page, and each page moves its own
    /// cursor, redraws it and acts when a key confirms.
    /// </summary>
    public void TitleMode()
    {
        if (tMode == 0)
        {
            guis.titleGUI.gameObject.SetActive(true);
            // A fresh press steps once. While the key is held, once inps.upKey reaches 60 each
            // step takes 15 off it, so the next step waits until it climbs back to 60. Up and down
            // are checked separately, so both can step in one frame.
            if (inps.upKeyDown)
            {
                tCursor[1]--;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.upKey >= 60)
            {
                tCursor[1]--;
                inps.upKey -= 15;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }

            if (inps.downKeyDown)
            {
                tCursor[1]++;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.downKey >= 60)
            {
                tCursor[1]++;
                inps.downKey -= 15;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            // Adding 3 before % 3 wraps -1 to 2 and 3 to 0; the marker then sits at y 50, 0 or
            // -50.
            tCursor[1] = (tCursor[1] + 3) % 3;
            guis.titleChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 50 - 50 * tCursor[1]);
            // Only keyDown[1] confirms on this page, while the options and key config pages accept
            // any key.
            if (inps.keyDown[1])
            {
                // Row 0 starts a new game: music stops, all flags and allies are cleared, and
                // ResetStart builds the starting party.
                if (tCursor[1] == 0)
                {
                    bgmSuc[adoSNo].Stop();
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CommandMenu], bgmses.seVol[(int)MainGameScript.SEList.CommandMenu]);
                    for (int i = 0; i < eventFlag.Length; i++)
                    {
                        eventFlag[i] = false;
                    }
                    for (int i = 0; i < mgs.allyClass.GetLength(0); i++)
                    {
                        mgs.allyClass[i].cEnable = false;
                        mgs.allyClass[i].cDeath = false;
                        mgs.allyClass[i].cSP = 0;
                        mgs.allyClass[i].cExp = 0;

                        // Every ally's item rows are counted from allyClass[0].cpItem, so each
                        // ally must hold at least as many rows. Each row becomes 0, 0, -1, 0.
                        for (int j = 0; j < mgs.allyClass[0].cpItem.GetLength(0); j++)
                        {
                            mgs.allyClass[i].cpItem[j, 0] = 0;
                            mgs.allyClass[i].cpItem[j, 1] = 0;
                            mgs.allyClass[i].cpItem[j, 2] = -1;
                            mgs.allyClass[i].cpItem[j, 3] = 0;
                        }
                    }
                    mgs.money = 0;
                    // The money of 0 set above is replaced by ResetStart's 1000.
                    ResetStart();
                    // The new game starts on map 2 at tile (13, 5) facing 0. Setting mapLoad hands
                    // the move to Update's fade phases from the next frame.
                    mgs.mapNo = 2;
                    mgs.pPosX = 13;
                    mgs.pPosY = 5;
                    mgs.pDirection = 0;
                    mapLoad = true;
                    titleF = false;
                    // If EventCheck's first value is true, its second becomes the event that runs
                    // as soon as field mode starts.
                    var returnV = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 0);
                    if (returnV.Item1)
                    {
                        mgs.mss.eventF = true;
                        mgs.mss.eventNo[0] = returnV.Item2;
                        mgs.mss.eventNo[1] = 0;
                        mgs.mss.eventNo[2] = 0;
                    }
                    // return skips the rest of this frame's menu code.
                    fieldF = true;
                    return;
                }
                else if (tCursor[1] == 1)
                {
                    // Loading works only once DataToSaveData has set saveData in the loaded
                    // record; otherwise the refusal sound plays and nothing changes.
                    if (mssd.saveData)
                    {
                        bgmSuc[adoSNo].Stop();
                        seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CommandMenu], bgmses.seVol[(int)MainGameScript.SEList.CommandMenu]);
                        // Copies 500 flags from efsd, so efsd.eFlag must hold at least that many.
                        for (int i = 0; i < eventFlag.Length; i++)
                        {
                            eventFlag[i] = efsd.eFlag[i];
                        }
                        // Each ally is rebuilt with the default array sizes before the saved
                        // values are written over it.
                        for (int i = 0; i < mgs.allyClass.GetLength(0); i++)
                        {
                            mgs.allyClass[i] = new AllyCharacter();
                            mgs.allyClass[i].cItemType = new int[6];
                            mgs.allyClass[i].cpItem = new int[10, 4];
                            mgs.allyClass[i].ceItem = new int[1];
                            mgs.allyClass[i].ceMagic = new int[0];
                            mgs.allyClass[i].cSkill = new int[6];
                            mgs.allyClass[i].moveCost = new int[20];
                        }
                        // Records go to allyClass[ssd[i].aNo], not allyClass[i]. DataToSaveData
                        // stores aNo = i, so a file it wrote puts each ally back in its own slot.
                        for (int i = 0; i < mgs.allyClass.GetLength(0); i++)
                        {
                            mgs.allyClass[ssd[i].aNo].cEnable = ssd[i].cEnable;
                            mgs.allyClass[ssd[i].aNo].cName = ssd[i].cName;
                            mgs.allyClass[ssd[i].aNo].cNo = ssd[i].cNo;
                            mgs.allyClass[ssd[i].aNo].cEventNo = ssd[i].cEventNo;
                            mgs.allyClass[ssd[i].aNo].cSNo = ssd[i].cSNo;
                            mgs.allyClass[ssd[i].aNo].cDeath = ssd[i].cDeath;
                            mgs.allyClass[ssd[i].aNo].cAlly = ssd[i].cAlly;
                            mgs.allyClass[ssd[i].aNo].cTeam = ssd[i].cTeam;
                            mgs.allyClass[ssd[i].aNo].cItemType = new int[ssd[i].cItemType.Length];
                            for (int j = 0; j < ssd[i].cItemType.Length; j++)
                            {
                                mgs.allyClass[ssd[i].aNo].cItemType[j] = ssd[i].cItemType[j];
                            }

                            // The item grid is rebuilt with one row per cpItem0 entry and 4
                            // columns, one filled from each of cpItem0 to cpItem3.
                            mgs.allyClass[ssd[i].aNo].cpItem = new int[ssd[i].cpItem0.Length, 4];
                            for (int j = 0; j < mgs.allyClass[ssd[i].aNo].cpItem.GetLength(0); j++)
                            {
                                mgs.allyClass[ssd[i].aNo].cpItem[j, 0] = ssd[i].cpItem0[j];
                                mgs.allyClass[ssd[i].aNo].cpItem[j, 1] = ssd[i].cpItem1[j];
                                mgs.allyClass[ssd[i].aNo].cpItem[j, 2] = ssd[i].cpItem2[j];
                                mgs.allyClass[ssd[i].aNo].cpItem[j, 3] = ssd[i].cpItem3[j];
                            }
                            mgs.allyClass[ssd[i].aNo].ceItem = new int[ssd[i].ceItem.Length];
                            for (int j = 0; j < ssd[i].ceItem.Length; j++)
                            {
                                mgs.allyClass[ssd[i].aNo].ceItem[j] = ssd[i].ceItem[j];
                            }
                            mgs.allyClass[ssd[i].aNo].cItemMass = ssd[i].cItemMass;
                            mgs.allyClass[ssd[i].aNo].cSkill = new int[ssd[i].cSkill.Length];
                            for (int j = 0; j < ssd[i].cSkill.Length; j++)
                            {
                                mgs.allyClass[ssd[i].aNo].cSkill[j] = ssd[i].cSkill[j];
                            }
                            // On load, ceMagic and moveCost are taken from the record by
                            // reference, not copied element by element.
                            mgs.allyClass[ssd[i].aNo].ceMagic = ssd[i].ceMagic;
                            mgs.allyClass[ssd[i].aNo].cMagicMass = ssd[i].cMagicMass;
                            mgs.allyClass[ssd[i].aNo].moveCost = ssd[i].moveCost;
                            mgs.allyClass[ssd[i].aNo].cLv = ssd[i].cLv;
                            mgs.allyClass[ssd[i].aNo].cLLv = ssd[i].cLLv;
                            mgs.allyClass[ssd[i].aNo].cGender = ssd[i].cGender;
                            mgs.allyClass[ssd[i].aNo].cJob = ssd[i].cJob;
                            mgs.allyClass[ssd[i].aNo].cExp = ssd[i].cExp;
                            mgs.allyClass[ssd[i].aNo].cNLUE = ssd[i].cNLUE;
                            mgs.allyClass[ssd[i].aNo].cDPer = ssd[i].cDPer;
                            mgs.allyClass[ssd[i].aNo].cNPer = ssd[i].cNPer;
                            mgs.allyClass[ssd[i].aNo].cMHP = ssd[i].cMHP;
                            mgs.allyClass[ssd[i].aNo].cMAP = ssd[i].cMAP;
                            mgs.allyClass[ssd[i].aNo].cHP = ssd[i].cHP;
                            mgs.allyClass[ssd[i].aNo].cAP = ssd[i].cAP;
                            mgs.allyClass[ssd[i].aNo].cSP = ssd[i].cSP;
                            mgs.allyClass[ssd[i].aNo].cATK = ssd[i].cATK;
                            mgs.allyClass[ssd[i].aNo].cDFE = ssd[i].cDFE;
                            mgs.allyClass[ssd[i].aNo].cSPD = ssd[i].cSPD;
                            mgs.allyClass[ssd[i].aNo].cTEC = ssd[i].cTEC;
                            mgs.allyClass[ssd[i].aNo].cMAT = ssd[i].cMAT;
                            mgs.allyClass[ssd[i].aNo].cMDF = ssd[i].cMDF;
                            mgs.allyClass[ssd[i].aNo].cMo = ssd[i].cMo;
                            // Status is recomputed only after every saved field of the ally is in
                            // place.
                            mgs.StatusUpdate(ref mgs.allyClass[ssd[i].aNo]);
                        }
                        // Money, map and tile come from mssd; mapLoad then runs the same fade and
                        // map start as a new game.
                        mgs.money = mssd.money;
                        mgs.mapNo = mssd.mapNo;
                        mgs.pPosX = mssd.posX;
                        mgs.pPosY = mssd.posY;
                        mapLoad = true;
                        titleF = false;
                        var returnV = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 0);
                        if (returnV.Item1)
                        {
                            mgs.mss.eventF = true;
                            mgs.mss.eventNo[0] = returnV.Item2;
                            mgs.mss.eventNo[1] = 0;
                            mgs.mss.eventNo[2] = 0;
                        }
                        fieldF = true;
                        return;
                    }
                    else
                    {
                        seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    }
                }
                else if (tCursor[1] == 2)
                {
                    // Row 2 opens the options page.
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
                    tMode = 1;
                    bgmBackup = bgmseVolume[0];
                    seBackup = bgmseVolume[1];
                    // Before entering options, the volumes and the cursor are stashed in bgmBackup,
                    // seBackup and cursorBackup.
                    cursorBackup = tCursor[1];
                    // tCursor[1] is reused as the options row, starting at 0.
                    tCursor[1] = 0;
                }
            }
        }
        else if (tMode == 1)
        {
            // The title menu stays shown under the options page.
            guis.titleGUI.gameObject.SetActive(true);
            guis.optionGUI.gameObject.SetActive(true);

            // Up and down repeat faster here than on the main menu: the threshold is 30 and each
            // repeat takes 10 off the held count.
            if (inps.upKeyDown)
            {
                tCursor[1]--;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.upKey >= 30)
            {
                tCursor[1]--;
                inps.upKey -= 10;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }

            if (inps.downKeyDown)
            {
                tCursor[1]++;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.downKey >= 30)
            {
                tCursor[1]++;
                inps.downKey -= 10;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            // On rows 0 and 1 the row number is also the index into bgmseVolume, so left and right
            // change that volume; on rows 2 and 3 they move the test digit cursor.
            if (tCursor[1] <= 1)
            {
                if (inps.leftKeyDown)
                {
                    bgmseVolume[tCursor[1]]--;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
                else if (inps.leftKey >= 60)
                {
                    bgmseVolume[tCursor[1]]--;
                    inps.leftKey -= 15;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }

                if (inps.rightKeyDown)
                {
                    bgmseVolume[tCursor[1]]++;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
                else if (inps.rightKey >= 60)
                {
                    bgmseVolume[tCursor[1]]++;
                    inps.rightKey -= 15;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
            }
            else if (tCursor[1] <= 3)
            {
                if (inps.leftKeyDown)
                {
                    testCursor--;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
                else if (inps.leftKey >= 60)
                {
                    testCursor--;
                    inps.leftKey -= 15;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }

                if (inps.rightKeyDown)
                {
                    testCursor++;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
                else if (inps.rightKey >= 60)
                {
                    testCursor++;
                    inps.rightKey -= 15;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
            }
            // Six rows wrap: -1 becomes 5 and 6 becomes 0. This runs after the row-dependent left
            // and right handling above.
            tCursor[1] = (tCursor[1] + 6) % 6;
            for (int i = 0; i < bgmseVolume.Length; i++)
            {
                // Each volume is clamped to 0 to 10 and its slider placed at x = -360 + 72 *
                // volume, so 0 gives -360, 5 gives 0 and 10 gives 360.
                bgmseVolume[i] = Mathf.Clamp(bgmseVolume[i], 0, 10);
                guis.bgmseVolume[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-360 + bgmseVolume[i] * 72, 0);
            }
            testCursor = Mathf.Clamp(testCursor, 0, 3);
            if (tCursor[1] == 2)
            {
                // The integer division testCursor / 2 adds a 106 gap between the music pair and
                // the effects pair, so digits 0 to 3 sit at x -113, -73, 73 and 113.
                guis.bgmseVolume[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-113 + testCursor * 40 + 106 * (testCursor / 2), 50);
            }
            else if (tCursor[1] == 3)
            {
                guis.bgmseVolume[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-113 + testCursor * 40 + 106 * (testCursor / 2), -50);
            }
            // Rows 0 and 1 put the marker at y 297 and 157, and rows 2 and 3 share y 7.
            if (tCursor[1] == 5)
            {
                guis.optionChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, -293);
            }
            else if (tCursor[1] == 4)
            {
                guis.optionChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-105, -213);
            }
            else if (tCursor[1] >= 2)
            {
                guis.optionChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-155, 7);
            }
            else
            {
                guis.optionChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-155, 297 - 140 * tCursor[1]);
            }
            // Any key in inps.keyDown counts as confirm on this page.
            bool ch = false;
            for (int i = 0; i < inps.keyDown.Length; i++)
            {
                if (inps.keyDown[i]) { ch = true; }
            }
            if (ch)
            {
                // Row 5 returns to the main menu with the cursor on the options item and puts the
                // title clip back on the current source. It writes the volumes to disk through
                // Save, which rewrites the whole file from the current mssd, cssd, ssd and efsd.
                if (tCursor[1] == 5)
                {
                    bgmSuc[adoSNo].clip = bgmses.bgmList[0];
                    if (!bgmSuc[adoSNo].isPlaying)
                    {
                        bgmSuc[adoSNo].Play();
                    }
                    tMode = 0;
                    tCursor[1] = 2;
                    mssd.bgm = bgmseVolume[0];
                    mssd.se = bgmseVolume[1];
                    Save();
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
                    // After the loop every digit is 0 and the text reads 00, a gap, then 00.
                    for (int i = 0; i < bgmseTest.Length; i++)
                    {
                        bgmseTest[i] = 0;
                        guis.bgmseTestText.text = bgmseTest[0].ToString("0") + bgmseTest[1].ToString("0") + "　 " + bgmseTest[2].ToString("0") + bgmseTest[3].ToString("0");
                    }
                    testCursor = 0;
                    guis.bgmseVolume[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-113, 50);
                }
                else if (tCursor[1] == 4)
                {
                    // Row 4 opens the key config page.
                    tMode = 2;
                    seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
                }
                else if (tCursor[1] == 3)
                {
                    // Row 3 lowers the selected digit with wrap (0 becomes 9) and row 2 raises it
                    // (9 becomes 0).
                    bgmseTest[testCursor] = (int)Mathf.Repeat(bgmseTest[testCursor] - 1, 10);
                    guis.bgmseTestText.text = bgmseTest[0].ToString("0") + bgmseTest[1].ToString("0") + "　 " + bgmseTest[2].ToString("0") + bgmseTest[3].ToString("0");
                    // Digits 0 and 1 form the music index: 1 and 2 play bgmList[12] on the current
                    // source. The catch absorbs any error, such as an index past the list, before
                    // the clip is replaced.
                    if (testCursor < 2)
                    {
                        try
                        {
                            bgmSuc[adoSNo].clip = bgmses.bgmList[bgmseTest[0] * 10 + bgmseTest[1]];
                            bgmSuc[adoSNo].Play();
                        }
                        catch { }
                    }
                    else
                    {
                        // Digits 2 and 3 pick an effect the same way and play it once at its own
                        // seVol entry.
                        try
                        {
                            seSuc.PlayOneShot(bgmses.seList[bgmseTest[2] * 10 + bgmseTest[3]], bgmses.seVol[bgmseTest[2] * 10 + bgmseTest[3]]);
                        }
                        catch { }
                    }
                }
                else if (tCursor[1] == 2)
                {
                    bgmseTest[testCursor] = (int)Mathf.Repeat(bgmseTest[testCursor] + 1, 10);
                    guis.bgmseTestText.text = bgmseTest[0].ToString("0") + bgmseTest[1].ToString("0") + "　 " + bgmseTest[2].ToString("0") + bgmseTest[3].ToString("0");
                    if (testCursor < 2)
                    {
                        try
                        {
                            bgmSuc[adoSNo].clip = bgmses.bgmList[bgmseTest[0] * 10 + bgmseTest[1]];
                            bgmSuc[adoSNo].Play();
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            seSuc.PlayOneShot(bgmses.seList[bgmseTest[2] * 10 + bgmseTest[3]], bgmses.seVol[bgmseTest[2] * 10 + bgmseTest[3]]);
                        }
                        catch { }
                    }
                }
            }
            // Volumes apply live on every options frame: music at 0.05 per step, so 5 gives 0.25,
            // and effects at 0.1 per step, so 5 gives 0.5.
            bgmSuc[adoSNo].volume = bgmseVolume[0] * 0.05f;
            seSuc.volume = bgmseVolume[1] * 0.1f;
        }
        else if (tMode == 2)
        {
            // The key config page has twelve rows, one per inps.xDirect entry, and each row takes
            // one of five actions.
            guis.configGUI.gameObject.SetActive(true);
            if (inps.upKeyDown)
            {
                cCursor--;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.upKey >= 60)
            {
                cCursor--;
                inps.upKey -= 15;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            if (inps.downKeyDown)
            {
                cCursor++;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.downKey >= 60)
            {
                cCursor++;
                inps.downKey -= 15;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            // The twelve rows wrap, and the button sprite shown follows the selected row.
            cCursor = (cCursor + 12) % 12;
            guis.configButtonGUI.sprite = sprs.button[cCursor];
            if (inps.leftKeyDown)
            {
                // Left and right cycle the selected row's action; the wrap to 0 to 4 comes further
                // down.
                inps.xDirect[cCursor] -= 1;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.leftKey >= 60)
            {
                inps.xDirect[cCursor] -= 1;
                inps.leftKey -= 15;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            if (inps.rightKeyDown)
            {
                inps.xDirect[cCursor] += 1;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (inps.rightKey >= 60)
            {
                inps.xDirect[cCursor] += 1;
                inps.rightKey -= 15;
                seSuc.PlayOneShot(bgmses.seList[(int)MainGameScript.SEList.CursuerMove], bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            guis.configChoiceGUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, 275 - 50 * cCursor);
            bool ch = false;
            for (int i = 0; i < inps.keyDown.Length; i++)
            {
                if (inps.keyDown[i]) { ch = true; }
            }
            // Any key returns to options and copies the assignments into cssd.configNo. They reach
            // the file only when the options back row calls Save.
            if (ch)
            {
                tMode = 1;
                cCursor = 0;
                for (int i = 0; i < cssd.configNo.Length; i++)
                {
                    cssd.configNo[i] = inps.xDirect[i];
                }
                bgmSuc[adoSNo].clip = bgmses.bgmList[0];
            }
            // Mathf.Repeat wraps -1 to 4 and 5 to 0. The labels for 0 to 4 read none, confirm,
            // cancel, menu and easy cursor.
            for (int i = 0; i < inps.xDirect.Length; i++)
            {
                inps.xDirect[i] = (int)Mathf.Repeat(inps.xDirect[i], 5);
                if (inps.xDirect[i] == 0)
                {
                    guis.configTextGUI[i].text = "なし";
                }
                else if (inps.xDirect[i] == 1)
                {
                    guis.configTextGUI[i].text = "決定";
                }
                else if (inps.xDirect[i] == 2)
                {
                    guis.configTextGUI[i].text = "キャンセル";
                }
                else if (inps.xDirect[i] == 3)
                {
                    guis.configTextGUI[i].text = "メニュー";
                }
                else if (inps.xDirect[i] == 4)
                {
                    guis.configTextGUI[i].text = "楽々カーソル";
                }
            }
        }
    }

    /// <summary>
    /// Sets up a new game's party: clears event flags 0 to 198, disables every ally and zeroes its
    /// experience, sets money to 1000, then builds ally 0 from character entry 7 and job 5 in stas.
    /// </summary>
    public void ResetStart()
    {
        for (int i = 0; i < 199; i++)
        {
            eventFlag[i] = false;
        }

        for (int i = 0; i < mgs.allyClass.GetLength(0); i++)
        {
            mgs.allyClass[i].cEnable = false;
            mgs.allyClass[i].cDeath = false;
            mgs.allyClass[i].cExp = 0;
        }
        mgs.money = 1000;

        mgs.allyClass[0].cEnable = true;
        mgs.allyClass[0].cLv = 1;
        mgs.allyClass[0].cNo = 7;
        mgs.allyClass[0].cEventNo = 4;
        mgs.allyClass[0].cName = stas.charaS[mgs.allyClass[0].cNo].cName;
        mgs.allyClass[0].cJob = 5;
        // An empty character name falls back to the job's name, and a negative sprite number falls
        // back to the job's sprite.
        if (mgs.allyClass[0].cName == "")
        {
            mgs.allyClass[0].cName = stas.jobS[mgs.allyClass[0].cJob].jName;
        }
        mgs.allyClass[0].cSNo = stas.charaS[mgs.allyClass[0].cNo].cSprite;
        if (mgs.allyClass[0].cSNo < 0)
        {
            mgs.allyClass[0].cSNo = stas.jobS[mgs.allyClass[0].cJob].jSprite;
        }
        // Each base stat is a fixed number minus the job's jd value for it; a jdMHP of 4, for
        // instance, gives cMHP 20.
        mgs.allyClass[0].cMHP = 24 - stas.jobS[mgs.allyClass[0].cJob].jdMHP;
        mgs.allyClass[0].cMAP = 24 - stas.jobS[mgs.allyClass[0].cJob].jdMAP;
        mgs.allyClass[0].cATK = 9 - stas.jobS[mgs.allyClass[0].cJob].jdATK;
        mgs.allyClass[0].cDFE = 2 - stas.jobS[mgs.allyClass[0].cJob].jdDFE;
        mgs.allyClass[0].cSPD = 11 - stas.jobS[mgs.allyClass[0].cJob].jdSPD;
        mgs.allyClass[0].cTEC = 6 - stas.jobS[mgs.allyClass[0].cJob].jdTEC;
        mgs.allyClass[0].cMAT = 7 - stas.jobS[mgs.allyClass[0].cJob].jdMAT;
        mgs.allyClass[0].cMDF = 4 - stas.jobS[mgs.allyClass[0].cJob].jdMDF;
        mgs.allyClass[0].cMo = 0;
        // Copies as many skills as cSkill holds (6 after FirstDataLoding) from character entry 7,
        // whose skill list must be at least that long.
        for (int i = 0; i < mgs.allyClass[0].cSkill.Length; i++)
        {
            mgs.allyClass[0].cSkill[i] = stas.charaS[mgs.allyClass[0].cNo].cSkill[i];
        }
        // HP and AP are set to 999 before StatusUpdate runs on the finished ally.
        mgs.allyClass[0].cHP = 999;
        mgs.allyClass[0].cAP = 999;
        mgs.StatusUpdate(ref mgs.allyClass[0]);
    }

    /// <summary>
    /// Fades to black and back like the map load in Update, with the same lPhase and mlTime, but
    /// ends on the title instead of a map.
    /// </summary>
    public void TitleLoad()
    {
        try
        {
            int alpha = (int)(255 * Mathf.PingPong(mlTime, mlLag) / mlLag);
            guis.blackOut.color = new Color32(0, 0, 0, (byte)alpha);
        }
        catch { }
        if (lPhase == 0)
        {
            if (mlTime >= mlLag)
            {
                lPhase = 1;
            }
            mlTime++;
        }
        // Phase 1 sets titleF and clears the other mode flags. Update keeps calling this method,
        // not TitleMode, until titleLoadF clears in phase 6, so title input waits for the fade.
        if (lPhase == 1)
        {
            titleF = true;
            eventF = false;
            shopF = false;
            battleF = false;
            prepF = false;
            dacaF = false;
            fieldF = false;
            commandF = false;
            mgs.bms.BattleModeReset();
            mgs.FieldReset();
            for (int i = 0; i < mgs.allyClass.Length; i++)
            {
                mgs.allyClass[i].cBLock = false;
                mgs.allyClass[i].cJTB = false;
                mgs.allyClass[i].cCNJ = false;
                mgs.StatusUpdate(ref mgs.allyClass[i]);
            }
            // The scope and flag object arrays are replaced with empty three-dimensional arrays.
            mgs.eScopeObject = new Transform[0, 0, 0];
            mgs.pScopeObject = new Transform[0, 0, 0];
            mgs.flagObject = new Transform[0, 0, 0];
            tCursor[1] = 0;
            guis.titleChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 50 - 50 * tCursor[1]);
            lPhase = 2;
        }
        // Phases 2, 3 and 4 each pass straight to the next, so the frame that finishes phase 1
        // reaches phase 5.
        if (lPhase == 2)
        {
            lPhase = 3;
            guis.blackOut.color = new Color32(0, 0, 0, 255);

        }

        if (lPhase == 3)
        {
            lPhase = 4;

        }
        if (lPhase == 4)
        {
            guis.GUIReset();
            lPhase = 5;
            guis.blackOut.color = new Color32(0, 0, 0, 255);
        }
        // Phase 5 shows the title and puts the title clip on the current source each frame until
        // mlTime reaches 10; Update's Play call starts it while that source is stopped.
        if (lPhase == 5)
        {
            guis.titleGUI.gameObject.SetActive(true);
            if (mlTime >= mlLag * 2)
            {
                lPhase = 6;
            }
            mlTime++;
            bgmSuc[adoSNo].clip = bgmses.bgmList[0];
        }
        if (lPhase == 6)
        {
            guis.titleGUI.gameObject.SetActive(true);
            titleLoadF = false;
            guis.blackOut.color = new Color32(0, 0, 0, 0);
            lPhase = 0;
            mlTime = 0;
        }
    }

    /// <summary>
    /// Switches music by crossfade. It moves adoSNo to the other source (with two sources, 0
    /// becomes 1 and 1 becomes 0), starts the new clip at volume 0, and replaces any running fade
    /// with a new BGMSet.
    /// </summary>
    public void BGMChange(int bNo)
    {
        adoSNo++;
        adoSNo = (int)Mathf.Repeat(adoSNo, bgmSuc.Length);
        bgmSuc[adoSNo].clip = bgmses.bgmList[bNo];
        bgmSuc[adoSNo].volume = 0;
        bgmSuc[adoSNo].Play();
        // Stopping the earlier fade first keeps two coroutines from pushing the same sources at
        // once.
        if (bgm != null)
        {
            StopCoroutine(bgm);
            bgm = null;
        }
        bgm = StartCoroutine(BGMSet());
    }
    /// <summary>
    /// Over 120 frames, raises the current source and lowers the other by bgmseVolume[0] * 0.05 /
    /// 120 each frame. At a setting of 5 that is 0.25 / 120, about 0.0021 a frame, so the new track
    /// ends at 0.25.
    /// </summary>
    public IEnumerator BGMSet()
    {
        int lag = 120;
        for (int i = 0; i < lag; i++)
        {
            bgmSuc[adoSNo].volume += bgmseVolume[0] * 0.05f / lag;
            // adoSNo + 1 wrapped by the source count is the source that was playing before, since
            // there are two.
            bgmSuc[(int)Mathf.Repeat(adoSNo + 1, bgmSuc.Length)].volume -= bgmseVolume[0] * 0.05f / lag;
            yield return null;
        }
    }

    /// <summary>
    /// Runs once from the first Update. It creates empty records, makes sure a save file exists and
    /// reads it, applies the saved volumes and keys, builds the tables, then opens the title.
    /// </summary>
    void FirstDataLoding()
    {
        // Default array sizes: 6 item types, 10 item rows of 4, 1 equipped item, no magic, 6
        // skills and 20 move costs.
        for (int i = 0; i < mgs.allyClass.Length; i++)
        {
            mgs.allyClass[i] = new AllyCharacter();
            mgs.allyClass[i].cItemType = new int[6];
            mgs.allyClass[i].cpItem = new int[10, 4];
            mgs.allyClass[i].ceItem = new int[1];
            mgs.allyClass[i].ceMagic = new int[0];
            mgs.allyClass[i].cSkill = new int[6];
            mgs.allyClass[i].moveCost = new int[20];
        }

        // Every slot of cClass and foClass gets a new object; the list lengths stay as they are.
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            mgs.cClass[i] = new Character();
        }
        for (int i = 0; i < mgs.foClass.Count; i++)
        {
            mgs.foClass[i] = new FieldObject();
        }

        // With no save file yet, the folder is created if needed and Save writes the current
        // default records, so the Load below always has a file to read.
        filepath = Application.dataPath + "/SaveFolder/" + fileName;
        if (!File.Exists(filepath))
        {
            if (!Directory.Exists(Application.dataPath + "/SaveFolder/"))
            {
                Directory.CreateDirectory(Application.dataPath + "/SaveFolder/");
            }
            Save();
        }
        Load(filepath);
        // Saved volumes go to the current music source and to the effects source with the same
        // 0.05 and 0.1 per-step scale the options page uses.
        bgmseVolume[0] = mssd.bgm;
        bgmseVolume[1] = mssd.se;
        bgmSuc[adoSNo].volume = bgmseVolume[0] * 0.05f;
        seSuc.volume = bgmseVolume[1] * 0.1f;
        // cssd.configNo must hold at least as many entries as inps.xDirect.
        for (int i = 0; i < inps.xDirect.Length; i++)
        {
            inps.xDirect[i] = cssd.configNo[i];
        }

        // Table and sprite setup runs after the load, and setting titleF last switches Update to
        // the title menu.
        guis.StartItemList();
        guis.BAC();
        guis.GUIReset();
        stas.CharaStatus();
        stas.ItemStatus();
        stas.JobStatus();
        stas.SkillStatus();
        sprs.FDC();
        bgmses.VolSet();
        titleF = true;
    }
    /// <summary>
    /// Reads one encrypted line per record, in the order Save writes them: mssd, cssd, the 20 ssd
    /// entries, then efsd. Each line is decrypted with AesExample.Decrypt and parsed with
    /// JsonUtility.
    /// </summary>
    void Load(string path)
    {
        StreamReader reader = new StreamReader(path);
        string str = "";
        str = AesExample.Decrypt(reader.ReadLine());
        mssd = JsonUtility.FromJson<MainSystemSaveData>(str);
        str = AesExample.Decrypt(reader.ReadLine());
        cssd = JsonUtility.FromJson<ConfigSaveData>(str);
        for (int i = 0; i < ssd.Length; i++)
        {
            str = AesExample.Decrypt(reader.ReadLine());
            ssd[i] = JsonUtility.FromJson<StatusSaveData>(str);
        }

        str = AesExample.Decrypt(reader.ReadLine());
        efsd = JsonUtility.FromJson<EventFlagSaveData>(str);
        reader.Close();
    }
    /// <summary>
    /// Overwrites the file at filepath (append is false), turning each record into JSON and
    /// encrypting it onto one line. filepath is set in FirstDataLoding, and any change to the order
    /// or count here needs the same change in Load.
    /// </summary>
    public void Save()
    {
        StreamWriter writer = new StreamWriter(filepath, false);
        string str = "";
        str = AesExample.EncryptStringToBytes_Aes(JsonUtility.ToJson(mssd));
        writer.WriteLine(str);
        str = AesExample.EncryptStringToBytes_Aes(JsonUtility.ToJson(cssd));
        writer.WriteLine(str);
        for (int i = 0; i < ssd.Length; i++)
        {
            str = AesExample.EncryptStringToBytes_Aes(JsonUtility.ToJson(ssd[i]));
            writer.WriteLine(str);
        }
        str = AesExample.EncryptStringToBytes_Aes(JsonUtility.ToJson(efsd));
        writer.WriteLine(str);

        writer.Close();
    }

    /// <summary>
    /// Copies the live game into the save records in memory and marks them as a real save. It does
    /// not write the file; that happens only when Save is called.
    /// </summary>
    public void DataToSaveData()
    {
        mgs.money = Mathf.Clamp(mgs.money, 0, 99999999);
        // saveData true is what lets the title's second row load this data.
        mssd.saveData = true;
        mssd.bgm = bgmseVolume[0];
        mssd.se = bgmseVolume[1];
        mssd.mapNo = mgs.mapNo;
        // The position comes from the field character fmc, not from pPosX and pPosY.
        mssd.posX = mgs.fmc.cPosX;
        mssd.posY = mgs.fmc.cPosY;
        mssd.money = mgs.money;
        for (int i = 0; i < inps.xDirect.Length; i++)
        {
            cssd.configNo[i] = inps.xDirect[i];
        }
        for (int i = 0; i < ssd.Length; i++)
        {
            // aNo = i makes a later load put each record back in the same ally slot.
            ssd[i].aNo = i;
            ssd[i].cEnable = mgs.allyClass[i].cEnable;
            ssd[i].cName = mgs.allyClass[i].cName;
            ssd[i].cNo = mgs.allyClass[i].cNo;
            ssd[i].cEventNo = mgs.allyClass[i].cEventNo;
            ssd[i].cSNo = mgs.allyClass[i].cSNo;
            ssd[i].cDeath = mgs.allyClass[i].cDeath;
            ssd[i].cAlly = mgs.allyClass[i].cAlly;
            ssd[i].cTeam = mgs.allyClass[i].cTeam;
            // cItemType, ceMagic and moveCost are shared with the ally, which only replaces them
            // whole; ceItem and cSkill, which the menus change in place, are copied.
            ssd[i].cItemType = mgs.allyClass[i].cItemType;
            // The 4-column item grid is split into four arrays, one per column; each cpItem array
            // must have at least as many entries as the ally has rows.
            for (int j = 0; j < mgs.allyClass[i].cpItem.GetLength(0); j++)
            {
                ssd[i].cpItem0[j] = mgs.allyClass[i].cpItem[j, 0];
            }
            for (int j = 0; j < mgs.allyClass[i].cpItem.GetLength(0); j++)
            {
                ssd[i].cpItem1[j] = mgs.allyClass[i].cpItem[j, 1];
            }
            for (int j = 0; j < mgs.allyClass[i].cpItem.GetLength(0); j++)
            {
                ssd[i].cpItem2[j] = mgs.allyClass[i].cpItem[j, 2];
            }
            for (int j = 0; j < mgs.allyClass[i].cpItem.GetLength(0); j++)
            {
                ssd[i].cpItem3[j] = mgs.allyClass[i].cpItem[j, 3];
            }
            ssd[i].ceItem = (int[])mgs.allyClass[i].ceItem.Clone();
            ssd[i].cItemMass = mgs.allyClass[i].cItemMass;
            ssd[i].cSkill = (int[])mgs.allyClass[i].cSkill.Clone();
            ssd[i].ceMagic = mgs.allyClass[i].ceMagic;
            ssd[i].cMagicMass = mgs.allyClass[i].cMagicMass;
            ssd[i].moveCost = mgs.allyClass[i].moveCost;
            ssd[i].cLv = mgs.allyClass[i].cLv;
            ssd[i].cLLv = mgs.allyClass[i].cLLv;
            ssd[i].cGender = mgs.allyClass[i].cGender;
            ssd[i].cJob = mgs.allyClass[i].cJob;
            ssd[i].cExp = mgs.allyClass[i].cExp;
            ssd[i].cNLUE = mgs.allyClass[i].cNLUE;
            ssd[i].cDPer = mgs.allyClass[i].cDPer;
            ssd[i].cNPer = mgs.allyClass[i].cNPer;
            ssd[i].cMHP = mgs.allyClass[i].cMHP;
            ssd[i].cMAP = mgs.allyClass[i].cMAP;
            ssd[i].cHP = mgs.allyClass[i].cHP;
            ssd[i].cAP = mgs.allyClass[i].cAP;
            ssd[i].cSP = mgs.allyClass[i].cSP;
            ssd[i].cATK = mgs.allyClass[i].cATK;
            ssd[i].cDFE = mgs.allyClass[i].cDFE;
            ssd[i].cSPD = mgs.allyClass[i].cSPD;
            ssd[i].cTEC = mgs.allyClass[i].cTEC;
            ssd[i].cMAT = mgs.allyClass[i].cMAT;
            ssd[i].cMDF = mgs.allyClass[i].cMDF;
            ssd[i].cMo = mgs.allyClass[i].cMo;
        }

        // Copies over the length of efsd.eFlag, which must not exceed the 500 entries of
        // eventFlag.
        for (int i = 0; i < efsd.eFlag.Length; i++)
        {
            efsd.eFlag[i] = eventFlag[i];
        }
    }
}
