/*
 * Holds the game-wide state that the other scripts reach through mgs: map grids, characters, field
 * objects, money and the static menu arrays that are passed by ref. ColMapLoad is a coroutine: it
 * picks the map's music before its first yield, then sizes every grid to the map, builds the field
 * objects and characters (battle or field), and sets lPhase to 4 when it ends. ColMapLoad only
 * appends to cClass and foClass, so FieldReset has to clear the previous map first. StatusUpdate
 * turns base, job, weapon and skill values into the ct* totals. The menu and status methods draw
 * through mss.guis, read mss.inps and play sounds through mss.seSuc; the movement helpers slide
 * display positions over fms.moveLag frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// ゲーム全体の状態をまとめるスクリプト．各スクリプトは mgs / mss.mgs からここへ集まる．
/// </summary>
public class MainGameScript : MonoBehaviour
{
    //メニュー共通(ref で渡すので static フィールド)
    public static int[] cNo = new int[5];              //選択番号・カーソル
    /// <summary>
    /// Menu depth flags; ChoiceReset clears every one of them.
    /// </summary>
    public static bool[] cCheck = new bool[4];         //メニューの深さ
    public static int inputlag;                        //画面のフレーム数(0 = 最初のフレーム、-1 = 描画のみ)
    /// <summary>
    /// MenuCursor keeps menuCursor[0] + menuCursor[1] equal to the index of the selected command.
    /// </summary>
    public static int[] menuCursor = new int[2];       //メニューのカーソルとスクロール
    public static int[] cAcseesNo = new int[2];        //[0] = アイテムを使うキャラ

    /// <summary>
    /// bgmses.seList の番号．
    /// </summary>
    public enum SEList
    {
        CursuerDecision = 0,
        CursuerCancel = 1,
        CursuerMove = 2,
        CommandMenu = 3,
        CommandInabilitable = 5,
        SP = 8,
        Gold = 10,
        CommandEnable = 12,
        CommandEnableCYesZNo = 14,
        Key = 17,
    }

    /// <summary>
    /// iType が Core 以下なら武器．
    /// </summary>
    public enum ItemList
    {
        /// <summary>
        /// Types 0 to 5 are the six weapon kinds in weaponKind; cItemType is indexed by the same
        /// iType.
        /// </summary>
        Core = 5,
    }

    //参照
    public MainSystemScript mss;
    public BattleModeScript bms;
    public FieldModeScript fms;
    public ShopScript shs;

    //キャラクター
    public AllyCharacter[] allyClass = new AllyCharacter[20];
    /// <summary>
    /// In battle, the order is the sortie slots, then the enemies, then the fixed members; an index
    /// into this list is what CharactorMove2 writes into cFieldChaMap.
    /// </summary>
    public List<Character> cClass = new List<Character>();
    /// <summary>
    /// The fixed members are also in cClass; this list only holds them in pLockMap order for
    /// BlockToC.
    /// </summary>
    public List<Character> mplcClass = new List<Character>();
    public Character[] cho = new Character[2];
    /// <summary>
    /// In a field map this is the same object as cClass[0].
    /// </summary>
    public Character fmc;
    /// <summary>
    /// Indexed by the values stored in cFieldObjectMap.
    /// </summary>
    public List<FieldObject> foClass = new List<FieldObject>();

    //マップ
    public int mapNo;
    public int mapLengthX;
    public int mapLengthY;
    public bool[] mapLoop = new bool[2];
    /// <summary>
    /// Grids are indexed [x, y] and start empty; ColMapLoad replaces them with arrays the size of
    /// the map.
    /// </summary>
    public int[,] fieldType = new int[0, 0];
    /// <summary>
    /// -1 marks a cell with no character, and in cFieldObjectMap a cell with no object.
    /// </summary>
    public int[,] cFieldChaMap = new int[0, 0];
    public int[,] cFieldObjectMap = new int[0, 0];
    public bool[,] cMoveOkMap = new bool[0, 0];
    public bool[,] flag = new bool[0, 0];
    public int[,] cMoveEndRange = new int[0, 0];
    /// <summary>
    /// [x, y, copy]: nine copies per cell, for the 3×3 tiling that IconMake builds.
    /// </summary>
    public Transform[,,] pScopeObject = new Transform[0, 0, 0];
    public Transform[,,] eScopeObject = new Transform[0, 0, 0];
    public Transform[,,] flagObject = new Transform[0, 0, 0];
    public Transform[] mapSprite = new Transform[9];
    public Transform mainCursor;
    /// <summary>
    /// ColMapLoad overwrites these with copies of fieldNames and fieldInvs; fInv is the evasion
    /// bonus per terrain number.
    /// </summary>
    public string[] fName = new string[10];
    public int[] fInv = new int[10];
    public int rangMax = 999;
    public bool playerMoved;
    public int viCo;
    public string viExp;

    //カーソルとカメラ
    public int curPosX, curPosY;
    public float curRPosX, curRPosY;
    public float camPosX, camPosY;
    public int disLimX = 16;
    public int disLimY = 9;

    //移動経路(ゴールが先頭)
    public List<int[]> cBMoved = new List<int[]>();
    public List<int> cBDirection = new List<int>();
    public int cBM;

    //次のマップでの位置
    public int pPosX, pPosY, pDirection;

    public int money;

    //---ステータス---
    /// <summary>
    /// ct* = 基礎 + ジョブ + 装備武器 + スキル．HP/APは最大値に収める．
    /// </summary>
    public void StatusUpdate(Character c)
    {
        // itemS[0] serves as an all-zero weapon when nothing is equipped or the equipped row is
        // empty.
        JobStatus j = mss.stas.jobS[c.cJob];
        ItemStatus w = mss.stas.itemS[0];
        if (c.ceItem[0] >= 0 && c.cpItem[c.ceItem[0], 0] > 0)
        {
            w = mss.stas.itemS[c.cpItem[c.ceItem[0], 0]];
        }
        // The result has 13 entries in skillPow order, matched index by index in the sums below.
        int[] sb = SkillBonus(c.cSkill);
        c.ctMHP = c.cMHP + j.jlMHP + w.iMHP + sb[0];
        c.ctMAP = c.cMAP + j.jlMAP + w.iMAP + sb[1];
        c.ctATK = c.cATK + j.jlATK + w.iATK + sb[2];
        c.ctDFE = c.cDFE + j.jlDFE + w.iDFE + sb[3];
        c.ctSPD = c.cSPD + j.jlSPD + w.iSPD + sb[4];
        c.ctTEC = c.cTEC + j.jlTEC + w.iTEC + sb[5];
        c.ctMAT = c.cMAT + j.jlMAT + w.iMAT + sb[6];
        c.ctMDF = c.cMDF + j.jlMDF + w.iMDF + sb[7];
        c.ctMo = c.cMo + j.jlMo + w.iMo + sb[8];
        // The derived rates use ctTEC and ctSPD, so the totals above must be computed first.
        // Example: ctTEC 10, iHIR 70, no skill → ctHIR = 70 + 20 = 90 and ctCRR = iCRR + 5.
        c.ctHIR = w.iHIR + c.ctTEC * 2 + sb[9];
        c.ctEVR = w.iEVR + c.ctSPD * 2 + sb[10];
        c.ctCRR = w.iCRR + c.ctTEC / 2 + sb[11];
        c.ctCER = w.iCER + c.ctTEC / 2 + sb[12];
        // Only as many entries as the character's cItemType are copied, so the job's array must be
        // at least that long.
        if (j.jItemType != null)
        {
            for (int i = 0; i < c.cItemType.Length; i++) { c.cItemType[i] = j.jItemType[i]; }
        }
        if (j.jMoveCost != null)
        {
            // Clone keeps the character from sharing the job's array.
            c.moveCost = (int[])j.jMoveCost.Clone();
        }
        //攻撃範囲(装備武器と使える武器の最大)
        c.cARange = c.ceItem[0] >= 0 ? w.iRange : 0;
        c.cATKMaxRange = 0;
        for (int i = 0; i < c.cpItem.GetLength(0); i++)
        {
            ItemStatus it = mss.stas.itemS[c.cpItem[i, 0]];
            if (c.cpItem[i, 0] > 0 && it.iType >= 0 && it.iType <= (int)ItemList.Core && c.cItemType[it.iType] > 0)
            {
                // Clamping the running value to at least iRange keeps the maximum: ranges 1, 2, 1
                // give 1, 2, 2.
                c.cATKMaxRange = Mathf.Clamp(c.cATKMaxRange, it.iRange, 999);
            }
        }
        //HPが0以下なら上げない
        if (c.cHP > c.ctMHP) { c.cHP = c.ctMHP; }
        if (c.cAP > c.ctMAP) { c.cAP = c.ctMAP; }
    }

    //スキルの能力補正(1段階ごと) {HP, AP, 攻撃, 防御, 素早さ, 技術, 魔攻, 魔防, 移動, 命中, 回避, 急所, 急所回避}
    static readonly int[] skillPow = { 3, 3, 1, 1, 1, 1, 1, 1, 1, 5, 5, 3, 3 };

    //スキル1~24は3段階ずつ、25~26は健脚、27~38は3段階ずつ
    int[] SkillBonus(int[] cSkill)
    {
        // Skill ids outside 1..38 are skipped, including 0 for an empty slot. The level comes from
        // the shared skillS table, not from the character.
        int[] b = new int[skillPow.Length];
        foreach (int s in cSkill)
        {
            if (s < 1 || s > 38)
            {
                continue;
            }
            // Example: skill 5 → (5-1)/3 = 1, AP; skill 25 → 8, move; skill 30 → 9 + 3/3 = 10,
            // evasion, adding 5 × sLv.
            int k = s <= 24 ? (s - 1) / 3 : s <= 26 ? 8 : 9 + (s - 27) / 3;
            b[k] += skillPow[k] * mss.stas.skillS[s].sLv;
        }
        return b;
    }

    /// <summary>
    /// Returns without change when cpItem is null. Unlike the Character version, it leaves cARange
    /// and cATKMaxRange as they are.
    /// </summary>
    public void StatusUpdate(ref AllyCharacter a)
    {
        if (a.cpItem == null) { return; }
        JobStatus j = mss.stas.jobS[a.cJob];
        ItemStatus w = mss.stas.itemS[0];
        if (a.ceItem[0] >= 0 && a.cpItem[a.ceItem[0], 0] > 0)
        {
            w = mss.stas.itemS[a.cpItem[a.ceItem[0], 0]];
        }
        int[] sb = SkillBonus(a.cSkill);
        a.ctMHP = a.cMHP + j.jlMHP + w.iMHP + sb[0];
        a.ctMAP = a.cMAP + j.jlMAP + w.iMAP + sb[1];
        a.ctATK = a.cATK + j.jlATK + w.iATK + sb[2];
        a.ctDFE = a.cDFE + j.jlDFE + w.iDFE + sb[3];
        a.ctSPD = a.cSPD + j.jlSPD + w.iSPD + sb[4];
        a.ctTEC = a.cTEC + j.jlTEC + w.iTEC + sb[5];
        a.ctMAT = a.cMAT + j.jlMAT + w.iMAT + sb[6];
        a.ctMDF = a.cMDF + j.jlMDF + w.iMDF + sb[7];
        a.ctMo = a.cMo + j.jlMo + w.iMo + sb[8];
        a.ctHIR = w.iHIR + a.ctTEC * 2 + sb[9];
        a.ctEVR = w.iEVR + a.ctSPD * 2 + sb[10];
        a.ctCRR = w.iCRR + a.ctTEC / 2 + sb[11];
        a.ctCER = w.iCER + a.ctTEC / 2 + sb[12];
        if (j.jItemType != null)
        {
            for (int i = 0; i < a.cItemType.Length; i++) { a.cItemType[i] = j.jItemType[i]; }
        }
        if (j.jMoveCost != null)
        {
            a.moveCost = (int[])j.jMoveCost.Clone();
        }
        if (a.cHP > a.ctMHP) { a.cHP = a.ctMHP; }
        if (a.cAP > a.ctMAP) { a.cAP = a.ctMAP; }
    }

    //---アイテム---
    /// <summary>
    /// 持ち物を詰める．9行目は新しいアイテムの置き場．使用回数0の行は消え、装備品は0行目へ．
    /// </summary>
    public void ItemSort(Character c)
    {
        // cItemMass becomes the number of rows left after packing.
        c.cItemMass = ItemPack(c.cpItem, c.ceItem);
    }

    public void ItemSort(ref AllyCharacter a)
    {
        a.cItemMass = ItemPack(a.cpItem, a.ceItem);
    }

    /// <summary>
    /// Keeps the rows whose item id and uses are both positive, in their order, with column 2 reset
    /// to -1 and column 3 kept. The equipped row moves to row 0. Example: ids 7, 0, 4, 9 with row 3
    /// equipped → rows 9, 7, 4, ceItem[0] = 0, and 3 is returned.
    /// </summary>
    int ItemPack(int[,] cpItem, int[] ceItem)
    {
        List<int[]> rows = new List<int[]>();
        int e = -1;
        for (int i = 0; i < cpItem.GetLength(0); i++)
        {
            if (cpItem[i, 0] > 0 && cpItem[i, 1] > 0)
            {
                int[] r = new int[] { cpItem[i, 0], cpItem[i, 1], -1, cpItem[i, 3] };
                // An equipped row with 0 uses is dropped, so e stays -1 and the character ends up
                // unequipped.
                if (ceItem[0] == i)
                {
                    e = rows.Count;
                }
                rows.Add(r);
            }
        }
        //装備品を先頭へ
        if (e > 0)
        {
            int[] r = rows[e];
            rows.RemoveAt(e);
            rows.Insert(0, r);
        }
        ceItem[0] = e >= 0 ? 0 : -1;
        for (int i = 0; i < cpItem.GetLength(0); i++)
        {
            // Rows past the kept ones become empty {0, 0, -1, 0}.
            int[] r = i < rows.Count ? rows[i] : new int[] { 0, 0, -1, 0 };
            for (int k = 0; k < 4; k++) { cpItem[i, k] = r[k]; }
        }
        // Column 2 of the equipped row becomes 0 and stays -1 on every other row.
        if (e >= 0) { cpItem[0, 2] = 0; }
        return rows.Count;
    }

    //---マップ---
    //地形の名前と回避(fieldType の番号)
    static readonly string[] fieldNames = { "壁", "平地", "森", "丘", "砂地", "浅瀬", "道", "回復床", "毒床", "カウンター" };
    static readonly int[] fieldInvs = { 0, 0, 20, 10, 5, -10, 0, 0, 0, 0 };
    /// <summary>
    /// Indexed by oType; the name plus the object's index becomes its sprite object's name.
    /// </summary>
    static readonly string[] objectNames = { "ワープ", "イベント", "宝箱", "鍵", "看板", "", "", "", "", "カウンター" };

    /// <summary>
    /// マップを読み込む．最初の yield までに曲を決め、最後に lPhase を 4 にする．
    /// </summary>
    public IEnumerator ColMapLoad(int mapNo)
    {
        //今流れている曲を覚えて、マップの曲に切り替える
        mss.bgmBNo = System.Array.IndexOf(mss.bgmses.bgmList, mss.bgmSuc[mss.adoSNo].clip);
        mss.maps.MapSet(mapNo);
        MapStatus ms = mss.maps.ms;
        mss.bgmNo = ms.bgmNo;
        yield return null;

        //地形
        mapLengthX = ms.terrianMap.GetLength(0);
        mapLengthY = ms.terrianMap.GetLength(1);
        mapLoop[0] = ms.mapLoopX;
        mapLoop[1] = ms.mapLoopY;
        // Clone keeps map changes out of the MapStatus data.
        fieldType = (int[,])ms.terrianMap.Clone();
        cFieldChaMap = new int[mapLengthX, mapLengthY];
        cFieldObjectMap = new int[mapLengthX, mapLengthY];
        cMoveOkMap = new bool[mapLengthX, mapLengthY];
        flag = new bool[mapLengthX, mapLengthY];
        cMoveEndRange = new int[mapLengthX, mapLengthY];
        for (int i = 0; i < mapLengthX; i++)
        {
            for (int j = 0; j < mapLengthY; j++)
            {
                cFieldChaMap[i, j] = -1;
                cFieldObjectMap[i, j] = -1;
            }
        }
        fName = (string[])fieldNames.Clone();
        fInv = (int[])fieldInvs.Clone();
        viCo = ms.viCo;
        viExp = ms.viExp;

        //オブジェクト
        for (int i = 0; i < ms.buildingMap.Count; i++)
        {
            // Row layout: {type, sprite, x, y, then oExNo.Length extra values from index 4}.
            int[] b = ms.buildingMap[i];
            FieldObject fo = new FieldObject();
            fo.oType = b[0];
            fo.oSprite = b[1];
            fo.oPosX = b[2];
            fo.oPosY = b[3];
            for (int k = 0; k < fo.oExNo.Length; k++) { fo.oExNo[k] = b[4 + k]; }
            //開けた宝箱は開いたまま
            fo.oEnable = !(fo.oType == 2 && fo.oExNo[2] >= 0 && mss.eventFlag[fo.oExNo[2]]);
            for (int j = 0; j < fo.oObject.Length; j++)
            {
                // One sprite per copy in oObject; each starts inactive because it has no parent.
                fo.oObject[j] = SpriteMake(objectNames[fo.oType] + i, null);
                fo.oObject[j].GetComponent<SpriteRenderer>().sprite = mss.sprs.fieldObject[fo.oSprite];
            }
            foClass.Add(fo);
        }

        if (ms.mapBattle)
        {
            BattleMapLoad(ms);
        }
        else
        {
            //キャラクター(フィールドでは0番が自分)
            Character c = new Character();
            // The player is built first, so in field maps cClass[0] is always the player.
            bms.AllyToC(ref allyClass[0], c, 0);
            c.cEnable = true;
            c.cDisplay = true;
            StatusUpdate(c);
            CharactorMake(c);
            fmc = c;
            for (int i = 0; i < ms.charaMap1.Count; i++)
            {
                CharactorMake(MapCharactor(ms.charaMap1[i]));
            }
        }

        // The mode flags and lPhase 4 are set last, as the signal that loading finished.
        mss.fieldF = !ms.mapBattle;
        mss.battleF = ms.mapBattle;
        mss.prepF = ms.mapBattle;
        mss.lPhase = 4;
    }

    /// <summary>
    /// マップの人 {cNo, cJob, x, y, 向き, sENo} を作る．
    /// </summary>
    Character MapCharactor(int[] m)
    {
        Character c = new Character();
        c.cEnable = true;
        c.cDisplay = true;
        c.cNo = m[0];
        c.cJob = m[1];
        SlotSet(c, m[2], m[3]);
        c.cDirection = m[4];
        c.cEventNo = m[5];
        c.cName = mss.stas.charaS[c.cNo].cName;
        if (c.cName == "")
        {
            c.cName = mss.stas.jobS[c.cJob].jName;
        }
        c.cSNo = mss.stas.charaS[c.cNo].cSprite;
        if (c.cSNo < 0)
        {
            c.cSNo = mss.stas.jobS[c.cJob].jSprite;
        }
        c.ceItem[0] = -1;
        StatusUpdate(c);
        return c;
    }

    //スプライトの元から1つ作る
    Transform SpriteMake(string name, Transform parent)
    {
        Transform t = Instantiate(mss.spritePrefab);
        t.name = name;
        t.SetParent(parent);
        t.gameObject.SetActive(parent != null);
        return t;
    }

    //キャラクターのスプライトを作って cClass に加える
    void CharactorMake(Character c)
    {
        c.cMoveRange = new int[mapLengthX, mapLengthY];
        c.cActionRange = new int[mapLengthX, mapLengthY];
        c.eTotalRange = new int[mapLengthX, mapLengthY];
        c.enemyList = new List<Character>();
        c.enemyRangeList = new List<int>();
        for (int j = 0; j < c.cSTObject.Length; j++)
        {
            c.cSTObject[j] = SpriteMake(c.cName + j, null);
            c.cSObject[j] = SpriteMake("影", c.cSTObject[j]);
            c.cSObject[j].GetComponent<SpriteRenderer>().sprite = mss.sprs.shadow;
            c.cSObject[j].gameObject.SetActive(false);
            c.cCObject[j] = SpriteMake(c.cName, c.cSTObject[j]);
            c.cTObject[j] = SpriteMake("チーム", c.cSTObject[j]);
            c.cTObject[j].GetComponent<SpriteRenderer>().sprite = mss.sprs.team;
            c.cTObject[j].gameObject.SetActive(false);
            c.cEObject[j] = SpriteMake("行動済み", c.cSTObject[j]);
            c.cEObject[j].GetComponent<SpriteRenderer>().sprite = mss.sprs.end;
            c.cEObject[j].gameObject.SetActive(false);
        }
        cClass.Add(c);
    }

    /// <summary>
    /// 前のマップのキャラクター・オブジェクト・スプライトを消す．
    /// </summary>
    public void FieldReset()
    {
        foreach (Character c in cClass)
        {
            foreach (Transform t in c.cSTObject) { if (t != null) { Destroy(t.gameObject); } }
        }
        foreach (FieldObject fo in foClass)
        {
            foreach (Transform t in fo.oObject) { if (t != null) { Destroy(t.gameObject); } }
        }
        foreach (Transform t in pScopeObject) { if (t != null) { Destroy(t.gameObject); } }
        foreach (Transform t in eScopeObject) { if (t != null) { Destroy(t.gameObject); } }
        foreach (Transform t in flagObject) { if (t != null) { Destroy(t.gameObject); } }
        pScopeObject = new Transform[0, 0, 0];
        eScopeObject = new Transform[0, 0, 0];
        flagObject = new Transform[0, 0, 0];
        cClass.Clear();
        mplcClass.Clear();
        foClass.Clear();
    }

    /// <summary>
    /// 範囲アイコンを隠す．
    /// </summary>
    public void FieldIconReset()
    {
        foreach (Transform t in pScopeObject) { t.gameObject.SetActive(false); }
        foreach (Transform t in eScopeObject) { t.gameObject.SetActive(false); }
    }


    /// <summary>
    /// 戦闘マップの読み込み(ColMapLoad から)．
    /// cClass の並びは 出撃枠(playerMap の数) → 敵(charaMap1) → 固定メンバー(mplcClass)．
    /// 出撃枠は AllAToC が出撃する味方で埋め、空きは cNo -1 のまま．
    /// </summary>
    void BattleMapLoad(MapStatus ms)
    {
        //出撃枠
        for (int i = 0; i < ms.playerMap.Count; i++)
        {
            Character c = new Character();
            c.cEnable = true;
            c.cDisplay = true;
            c.cName = "出撃枠" + (i + 1);
            // cNo -1 marks a sortie slot that no ally fills yet.
            c.cNo = -1;
            c.cSNo = -1;
            c.ceItem[0] = -1;
            SlotSet(c, ms.playerMap[i][0], ms.playerMap[i][1]);
            CharactorMake(c);
        }
        //敵
        for (int i = 0; i < ms.charaMap1.Count; i++)
        {
            CharactorMake(EnemyMake(ms.charaMap1[i]));
        }
        //固定メンバー(中身は BlockToC が入れる)
        for (int i = 0; i < ms.pLockMap.Count; i++)
        {
            Character c = new Character();
            // Only the name is taken here, from allyClass at index pLockMap[i][0].
            c.cName = allyClass[ms.pLockMap[i][0]].cName;
            c.ceItem[0] = -1;
            CharactorMake(c);
            mplcClass.Add(c);
        }
        for (int i = 0; i < mplcClass.Count; i++)
        {
            // BlockToC runs after every fixed member has been added, and AllAToC after that, so
            // all of them exist when the slots are filled.
            bms.BlockToC(i);
        }
        bms.AllAToC();
        //戦闘では陣営の印を出す
        foreach (Character c in cClass)
        {
            // Team marks are turned on only after every character in the battle has been created.
            foreach (Transform t in c.cTObject) { t.gameObject.SetActive(true); }
        }

        //範囲と旗のアイコン
        pScopeObject = IconMake("移動範囲", mss.sprs.moveSpr);
        eScopeObject = IconMake("敵範囲", mss.sprs.team);
        flagObject = IconMake("旗", mss.sprs.flag);

        // The cursor starts on the first sortie slot, or at (0, 0) when the map has no characters.
        curPosX = cClass.Count > 0 ? cClass[0].cPosX : 0;
        curPosY = cClass.Count > 0 ? cClass[0].cPosY : 0;
        //最初はプレイヤーの1ターン目(開始の表示から)
        bms.turn = 1;
        bms.doTeamFirst = true;
        bms.doTeamEnd = false;
        bms.cpuCount = 0;
    }

    //位置(動く前・目的地・表示も同じマス)
    void SlotSet(Character c, int x, int y)
    {
        // Current, before-move and destination cells are the same, and the display position is the
        // centre of the cell.
        c.cPosX = c.cBPosX = c.cDPosX = x;
        c.cPosY = c.cBPosY = c.cDPosY = y;
        c.cRPosX = x + 0.5f;
        c.cRPosY = y + 0.5f;
    }

    /// <summary>
    /// 敵 {cNo, cJob, x, y, 向き, sENo, cAlly, cLv, cNPer, cBoss, アイテム, 回数, ...} を作る．
    /// 能力は charaS の基礎値 + 成長率 × (cLv - 1) / 100、最初のアイテムが使える武器なら装備する．
    /// </summary>
    Character EnemyMake(int[] m)
    {
        // MapCharactor runs StatusUpdate, which copies the job's cItemType that the weapon check
        // below needs.
        Character c = MapCharactor(m);
        CharaStatus cs = mss.stas.charaS[c.cNo];
        c.cAlly = m[6];
        c.cLv = m[7];
        c.cNPer = m[8];
        c.cBoss = m[9];
        int lv = c.cLv - 1;
        c.clMHP = cs.clMHP; c.clMAP = cs.clMAP; c.clATK = cs.clATK; c.clDFE = cs.clDFE; c.clSPD = cs.clSPD;
        c.clTEC = cs.clTEC; c.clMAT = cs.clMAT; c.clMDF = cs.clMDF; c.clMo = cs.clMo;
        c.cgMHP = cs.cgMHP; c.cgMAP = cs.cgMAP; c.cgATK = cs.cgATK; c.cgDFE = cs.cgDFE; c.cgSPD = cs.cgSPD;
        c.cgTEC = cs.cgTEC; c.cgMAT = cs.cgMAT; c.cgMDF = cs.cgMDF; c.cgMo = cs.cgMo;
        // Integer division: clATK 5, cgATK 50 and cLv 5 give lv 4 and 5 + 200/100 = 7.
        c.cMHP = cs.clMHP + cs.cgMHP * lv / 100;
        c.cMAP = cs.clMAP + cs.cgMAP * lv / 100;
        c.cATK = cs.clATK + cs.cgATK * lv / 100;
        c.cDFE = cs.clDFE + cs.cgDFE * lv / 100;
        c.cSPD = cs.clSPD + cs.cgSPD * lv / 100;
        c.cTEC = cs.clTEC + cs.cgTEC * lv / 100;
        c.cMAT = cs.clMAT + cs.cgMAT * lv / 100;
        c.cMDF = cs.clMDF + cs.cgMDF * lv / 100;
        c.cMo = cs.clMo + cs.cgMo * lv / 100;
        for (int i = 0; i < c.cSkill.Length; i++)
        {
            c.cSkill[i] = cs.cSkill[i];
        }
        //持ち物(9行目は新しいアイテムの置き場なので使わない)
        for (int i = 10, r = 0; i + 1 < m.Length && r < c.cpItem.GetLength(0) - 1; i += 2, r++)
        {
            c.cpItem[r, 0] = m[i];
            c.cpItem[r, 1] = m[i + 1];
            c.cpItem[r, 2] = -1;
        }
        // Row 0 is equipped only if its item is a weapon kind the job can use; an empty row 0 is
        // checked as itemS[0].
        ItemStatus it = mss.stas.itemS[c.cpItem[0, 0]];
        c.ceItem[0] = it.iType >= 0 && it.iType <= (int)ItemList.Core && c.cItemType[it.iType] > 0 ? 0 : -1;
        // Packing drops rows with 0 uses and can leave the enemy unequipped.
        ItemSort(c);
        //満タンから(StatusUpdate が最大値に収める)
        c.cHP = 999;
        c.cAP = 999;
        StatusUpdate(c);
        return c;
    }

    //マス [x, y] に1つずつ、3×3の写し9枚ぶんのアイコン(ループしない軸は真ん中だけ使う)
    Transform[,,] IconMake(string name, Sprite s)
    {
        Transform[,,] t = new Transform[mapLengthX, mapLengthY, 9];
        for (int i = 0; i < mapLengthX; i++)
        {
            for (int j = 0; j < mapLengthY; j++)
            {
                for (int r = 0; r < t.GetLength(2); r++)
                {
                    t[i, j, r] = SpriteMake(name, null);
                    t[i, j, r].GetComponent<SpriteRenderer>().sprite = s;
                    t[i, j, r].position = new Vector2(-mapLengthX + (r % 3) * mapLengthX + i + 0.5f, -mapLengthY + (r / 3) * mapLengthY + j + 0.5f);
                }
            }
        }
        return t;
    }

    /// <summary>
    /// 戦闘中の毎フレーム: flag の立っているマスに旗を出す．
    /// </summary>
    public void FlagUpdate()
    {
        for (int i = 0; i < flagObject.GetLength(0); i++)
        {
            for (int j = 0; j < flagObject.GetLength(1); j++)
            {
                for (int r = 0; r < flagObject.GetLength(2); r++)
                {
                    flagObject[i, j, r].gameObject.SetActive(flag[i, j] && (mapLoop[0] || r % 3 == 1) && (mapLoop[1] || r / 3 == 1));
                }
            }
        }
    }

    /// <summary>
    /// 戦闘の行動が終わった時: メニューの深さとカーソルを戻す．cho[0], cho[1] はそのまま．
    /// cNo[1]~ は残す(CPUのアイテム使用は次のフレームで cNo[1] の行を使う)．
    /// </summary>
    public void ChoiceReset()
    {
        for (int i = 0; i < cCheck.Length; i++)
        {
            cCheck[i] = false;
        }
        cNo[0] = 0;
        inputlag = 0;
        menuCursor[0] = 0;
        menuCursor[1] = 0;
    }

    //ループする軸では端をまたぐ
    int LoopX(int x) { return mapLoop[0] ? (x + mapLengthX) % mapLengthX : x; }
    int LoopY(int y) { return mapLoop[1] ? (y + mapLengthY) % mapLengthY : y; }

    /// <summary>
    /// フィールドの歩行．cPos は移動済み．cBPos から moveLag フレームで滑らせ、着いたら true．
    /// </summary>
    public bool CharactorMove(Character c, bool f)
    {
        fms.movingTime++;
        int dx = c.cPosX - c.cBPosX;
        int dy = c.cPosY - c.cBPosY;
        //端をまたいだ時は1マスに直す
        if (dx > 1) { dx -= mapLengthX; } else if (dx < -1) { dx += mapLengthX; }
        if (dy > 1) { dy -= mapLengthY; } else if (dy < -1) { dy += mapLengthY; }
        // After a wrap the start cell (cPos - dx) lies off the map, for example x -1, so the
        // sprite slides in across the edge.
        return Slide(c, c.cPosX - dx, c.cPosY - dy, dx, dy, ref fms.movingTime);
    }

    /// <summary>
    /// イベントと戦闘の歩行．cMPow の方向へ1マス進み、終わったら true．f なら動き始めに行き先を埋める．
    /// </summary>
    public bool CharactorMove2(Character c, bool f)
    {
        // The cell advances on the first frame, so cPos is already the destination while the
        // sprite slides; the old cell's cFieldChaMap entry is not cleared here.
        if (c.movingTime == 0)
        {
            c.cPosX = LoopX(c.cPosX + c.cMPowX);
            c.cPosY = LoopY(c.cPosY + c.cMPowY);
            if (f)
            {
                cFieldChaMap[c.cPosX, c.cPosY] = cClass.IndexOf(c);
            }
        }
        c.movingTime++;
        return Slide(c, c.cPosX - c.cMPowX, c.cPosY - c.cMPowY, c.cMPowX, c.cMPowY, ref c.movingTime);
    }

    //(sx, sy) から (dx, dy) だけ進む途中の表示位置
    bool Slide(Character c, int sx, int sy, int dx, int dy, ref int time)
    {
        float t = (float)time / fms.moveLag;
        c.cRPosX = sx + 0.5f + dx * t;
        c.cRPosY = sy + 0.5f + dy * t;
        if (time < fms.moveLag)
        {
            return false;
        }
        time = 0;
        c.cRPosX = c.cPosX + 0.5f;
        c.cRPosY = c.cPosY + 0.5f;
        return true;
    }

    /// <summary>
    /// 後ろについて歩く．leader が歩き出したら、leader のいたマスへ follower も1マス進む．
    /// </summary>
    public void CharactorMove3(Character leader, Character follower, int n)
    {
        // The follower's target is the cell the leader just left. Its step is clamped to -1..1 and
        // its direction code is 0 for a negative y step, 1 for negative x, 2 for positive x and 3
        // otherwise.
        if (leader.movingTime == 1)
        {
            int tx = LoopX(leader.cPosX - leader.cMPowX);
            int ty = LoopY(leader.cPosY - leader.cMPowY);
            follower.cMPowX = Mathf.Clamp(tx - follower.cPosX, -1, 1);
            follower.cMPowY = Mathf.Clamp(ty - follower.cPosY, -1, 1);
            follower.cDirection = follower.cMPowY < 0 ? 0 : follower.cMPowX < 0 ? 1 : follower.cMPowX > 0 ? 2 : 3;
            follower.cPosX = tx;
            follower.cPosY = ty;
        }
        // An idle leader (movingTime 0) gives moveLag, so the follower rests on its cell; the
        // local copy leaves the leader's counter unchanged.
        int time = leader.movingTime == 0 ? fms.moveLag : leader.movingTime;
        Slide(follower, follower.cPosX - follower.cMPowX, follower.cPosY - follower.cMPowY, follower.cMPowX, follower.cMPowY, ref time);
    }

    //捨てる画面のカーソル
    int throwTop, throwRow;

    /// <summary>
    /// 持ち物がいっぱいの間、毎フレーム呼ばれる．1行選んで捨てる．
    /// </summary>
    public void ItemThrow(Character c)
    {
        // A local lag of 1 lets the cursor move on every frame.
        int lag = 1;
        ItemListUI(c, 0, ref throwTop, ref throwRow, 0, ref lag);
        if (ThrowInput())
        {
            // Setting uses to 0 makes ItemSort drop the row; choosing the last row discards the
            // new item.
            c.cpItem[throwTop + throwRow, 1] = 0;
            ItemSort(c);
            throwTop = throwRow = 0;
        }
    }

    public void ItemThrow(ref AllyCharacter a)
    {
        int lag = 1;
        ItemListUI(ref a, 0, ref throwTop, ref throwRow, 0, ref lag);
        if (ThrowInput())
        {
            a.cpItem[throwTop + throwRow, 1] = 0;
            ItemSort(ref a);
            throwTop = throwRow = 0;
        }
    }

    bool ThrowInput()
    {
        mss.guis.smallObject.gameObject.SetActive(true);
        mss.guis.smallText.text = "持ち物がいっぱいです。\n捨てるアイテムを選んでください。\nCキー:捨てる";
        // A keyDown[1] press confirms the throw.
        if (mss.inps.keyDown[1])
        {
            mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerDecision], mss.bgmses.seVol[(int)SEList.CursuerDecision]);
            return true;
        }
        return false;
    }

    //---メニュー---
    /// <summary>
    /// 持ち物リスト(名前・回数・装備マーク)．panel == active の時だけカーソルが動く(lag -1 は表示のみ)．
    /// </summary>
    public void ItemListUI(Character c, int panel, ref int top, ref int row, int active, ref int lag)
    {
        ItemRows(c.cName, c.cpItem, c.ceItem[0], panel, ref top, ref row, active, lag);
    }

    public void ItemListUI(ref AllyCharacter a, int panel, ref int top, ref int row, int active, ref int lag)
    {
        ItemRows(a.cName, a.cpItem, a.ceItem[0], panel, ref top, ref row, active, lag);
    }

    /// <summary>
    /// mass counts rows up to the first empty one. The cursor can reach at least all rows but the
    /// last: 10 rows with 3 items give mass 9, so rows 0..8.
    /// </summary>
    void ItemRows(string name, int[,] cpItem, int equip, int panel, ref int top, ref int row, int active, int lag)
    {
        int mass = 0;
        while (mass < cpItem.GetLength(0) && cpItem[mass, 0] > 0) { mass++; }
        string[] lines = new string[cpItem.GetLength(0)];
        for (int i = 0; i < lines.Length; i++)
        {
            // "E " marks the equipped row; empty rows print as blank lines.
            lines[i] = cpItem[i, 0] > 0 ? (i == equip ? "E " : "  ") + mss.stas.itemS[cpItem[i, 0]].iName + "  " + cpItem[i, 1] : "";
        }
        //カーソルは空き行にも動く(最後の行は捨てる画面の新しいアイテムだけ)
        ListUI(name, lines, Mathf.Clamp(mass, lines.Length - 1, lines.Length), panel, ref top, ref row, active, lag);
        if (panel == active)
        {
            mss.guis.descriptionObject.gameObject.SetActive(true);
            // On an empty row this shows itemS[0]'s explanation.
            mss.guis.descriptionText.text = mss.stas.itemS[cpItem[top + row, 0]].iExplanation;
        }
    }

    //5行のリストを描いて、上下で動かす(top + row は 0…mass-1)
    void ListUI(string name, string[] lines, int mass, int panel, ref int top, ref int row, int active, int lag)
    {
        GUIScript g = mss.guis;
        // Input is read only on the active panel and when lag is not -1. Up plays the move sound
        // even at the first row; Down moves only when another row exists.
        if (panel == active && lag != -1)
        {
            if (mss.inps.upKeyDown)
            {
                if (row > 0) { row--; } else if (top > 0) { top--; }
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
            }
            else if (mss.inps.downKeyDown && top + row < mass - 1)
            {
                // The row count comes from itemUI's second dimension; Down on the last visible row
                // scrolls instead.
                if (row < g.itemUI.GetLength(1) - 1) { row++; } else { top++; }
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
            }
        }
        // Example: 5 visible rows, mass 9 → top at most 4; with top 4, row at most 4.
        top = Mathf.Clamp(top, 0, Mathf.Clamp(mass - g.itemUI.GetLength(1), 0, lines.Length));
        row = Mathf.Clamp(row, 0, Mathf.Clamp(mass - 1 - top, 0, g.itemUI.GetLength(1) - 1));
        g.itemOject[panel].gameObject.SetActive(true);
        g.itemName[panel].text = name;
        for (int i = 0; i < g.itemUI.GetLength(1); i++)
        {
            g.itemUI[panel, i].gameObject.SetActive(true);
            g.itemText[panel, i].text = top + i < lines.Length ? lines[top + i] : "";
        }
        g.itemChoice[panel].gameObject.SetActive(panel == active);
        // Each row is 40 units lower, starting at y 80.
        g.itemChoice[panel].GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 80 - 40 * row);
        g.itemUpOject[panel].gameObject.SetActive(top > 0);
        // The arrows show when items are hidden above or below.
        g.itemDownOject[panel].gameObject.SetActive(top + g.itemUI.GetLength(1) < mass);
    }

    //---コマンドメニュー---
    /// <summary>
    /// 今のモードのコマンド一覧を作る．1項目は { int 番号, string 表示名, bool 選べるか }．
    /// フィールド: 0 ステータス 1 アイテム 2 装備 3 交換 4 セーブ．
    /// 戦闘準備(prepF): 0~7．戦闘中: cho[0] の状態で 0~9, 11, 20．
    /// </summary>
    public void MenuCommand(ref List<object[]> command)
    {
        // When neither battleF nor fieldF is set, the list is left empty.
        command.Clear();
        // Preparation comes before battle, since both flags are set during preparation.
        if (mss.battleF && mss.prepF)
        {
            PrepCommand(command);
        }
        else if (mss.battleF)
        {
            BattleCommand(command, cho[0]);
        }
        else if (mss.fieldF)
        {
            command.Add(new object[] { 0, "ステータス", true });
            command.Add(new object[] { 1, "アイテム", true });
            command.Add(new object[] { 2, "装備", true });
            command.Add(new object[] { 3, "交換", true });
            command.Add(new object[] { 4, "セーブ", true });
        }
    }

    //戦闘準備のコマンド(BattlePreparation の cNo[0])
    void PrepCommand(List<object[]> command)
    {
        command.Add(new object[] { 0, "マップ確認", true });
        command.Add(new object[] { 1, "出撃選択", true });
        command.Add(new object[] { 2, "配置換え", true });
        command.Add(new object[] { 3, "ステータス", true });
        command.Add(new object[] { 4, "アイテム", true });
        command.Add(new object[] { 5, "装備", true });
        command.Add(new object[] { 6, "交換", true });
        command.Add(new object[] { 7, "戦闘開始", true });
    }

    //戦闘中のコマンド(BattleMode phase 1 の cNo[0])．2 会話はまだ処理がないので出さない
    void BattleCommand(List<object[]> command, Character c)
    {
        if (c == null)
        {
            return;
        }
        //自分の番でないキャラ・行動済みは見るだけ
        if (c.cAlly != 0 || c.cActed)
        {
            command.Add(new object[] { 5, "ステータス", true });
            command.Add(new object[] { 11, "持ち物", true });
            return;
        }
        if (!c.cMoved)
        {
            command.Add(new object[] { 0, "移動", true });
        }
        // Attack is always listed, but can be chosen only when some usable weapon has range.
        command.Add(new object[] { 1, "攻撃", c.cATKMaxRange > 0 });
        //足元に宝箱
        if (ObjectAt(c.cPosX, c.cPosY, 2))
        {
            command.Add(new object[] { 3, "探索", true });
        }
        //隣に鍵
        if (ObjectAt(c.cPosX, c.cPosY - 1, 3) || ObjectAt(c.cPosX - 1, c.cPosY, 3) || ObjectAt(c.cPosX + 1, c.cPosY, 3) || ObjectAt(c.cPosX, c.cPosY + 1, 3))
        {
            command.Add(new object[] { 4, "開錠", true });
        }
        command.Add(new object[] { 5, "ステータス", true });
        command.Add(new object[] { 6, "アイテム", true });
        command.Add(new object[] { 7, "装備", true });
        if (!c.cTraded)
        {
            command.Add(new object[] { 8, "交換", true });
        }
        command.Add(new object[] { 9, "待機", true });
        //脱出(脱出マップか、まだ仲間が残る時)
        if (viCo == 2 || bms.memberMass[0] > 1)
        {
            command.Add(new object[] { 20, "脱出", true });
        }
    }

    //(x, y) に oType の見えているオブジェクトがあるか(ループする軸は端をまたぐ)
    bool ObjectAt(int x, int y, int oType)
    {
        // Wrapping comes first, so on a non-looping axis an off-map cell fails the bounds check
        // and gives false.
        x = LoopX(x);
        y = LoopY(y);
        if (x < 0 || y < 0 || x >= cFieldObjectMap.GetLength(0) || y >= cFieldObjectMap.GetLength(1) || cFieldObjectMap[x, y] < 0)
        {
            return false;
        }
        FieldObject fo = foClass[cFieldObjectMap[x, y]];
        return fo.oType == oType && fo.oEnable;
    }

    /// <summary>
    /// コマンド一覧を5行で描いて、上下で動かす(端で反対側へ回る)．選んでいる項目の番号を no に書く．
    /// menuCursor[0] = 画面上の行、menuCursor[1] = 先頭に出ている項目．
    /// </summary>
    Character menuOwner;                                    //メニューを開いているキャラ

    public void MenuCursor(ref List<object[]> command, ref int no)
    {
        GUIScript g = mss.guis;
        // The number of visible rows is the length of actName.
        int rows = g.actName.Length;
        int mass = command.Count;
        g.actObject.gameObject.SetActive(true);
        //別のキャラのメニューは先頭から
        if (mass == 0 || menuOwner != cho[0])
        {
            menuCursor[0] = menuCursor[1] = 0;
            menuOwner = cho[0];
        }
        if (mass == 0)
        {
            return;
        }
        // Clamping keeps the saved cursor valid after the command list shrinks.
        int cur = Mathf.Clamp(menuCursor[0] + menuCursor[1], 0, mass - 1);
        if (mss.inps.upKeyDown)
        {
            cur = cur > 0 ? cur - 1 : mass - 1;
            mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
        }
        else if (mss.inps.downKeyDown)
        {
            // Example: 7 commands, 5 rows. Up from 0 wraps to 6, then menuCursor[1] becomes 2 and
            // menuCursor[0] becomes 4.
            cur = cur < mass - 1 ? cur + 1 : 0;
            mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
        }
        //カーソルが見える所までスクロール
        if (cur < menuCursor[1])
        {
            menuCursor[1] = cur;
        }
        else if (cur >= menuCursor[1] + rows)
        {
            menuCursor[1] = cur - rows + 1;
        }
        menuCursor[1] = Mathf.Clamp(menuCursor[1], 0, Mathf.Clamp(mass - rows, 0, mass));
        menuCursor[0] = cur - menuCursor[1];

        for (int i = 0; i < rows; i++)
        {
            bool on = menuCursor[1] + i < mass;
            g.actName[i].gameObject.SetActive(on);
            g.actText[i].text = on ? (string)command[menuCursor[1] + i][1] : "";
            //選べない項目は灰色
            Image im = g.actName[i].GetComponent<Image>();
            if (im != null)
            {
                // Commands that can't be chosen turn grey; rows without an Image are skipped.
                im.color = on && !(bool)command[menuCursor[1] + i][2] ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
            }
        }
        g.actChoice.gameObject.SetActive(true);
        g.actChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, 80 - 40 * menuCursor[0]);
        g.actUpOject.gameObject.SetActive(menuCursor[1] > 0);
        g.actDownOject.gameObject.SetActive(menuCursor[1] + rows < mass);
        // no receives the command's id, not its position, even when that command can't be chosen.
        no = (int)command[cur][0];
    }

    //---ショップ---
    /// <summary>
    /// 店の品物リスト(名前・回数・値段)．値段は FieldShopInput が取るのと同じ iMon × iEnd × 2．
    /// </summary>
    public void ShopItemListUI(int panel, ref int top, ref int row, int active, ref int lag)
    {
        // A null item list counts as an empty shop.
        List<int> list = shs.ss.itemNo ?? new List<int>();
        string[] lines = new string[list.Count];
        for (int i = 0; i < lines.Length; i++)
        {
            ItemStatus it = mss.stas.itemS[list[i]];
            // Example: iMon 10, iEnd 20 → 10 × 20 × 2 = 400P.
            lines[i] = it.iName + "(" + it.iEnd + ")  " + ShopPrice(list[i]) + "P";
        }
        ListUI("ショップ", lines, list.Count, panel, ref top, ref row, active, lag);
        // The description appears only while the cursor is on a real item.
        if (panel == active && top + row < list.Count)
        {
            int id = list[top + row];
            mss.guis.descriptionObject.gameObject.SetActive(true);
            mss.guis.descriptionText.text = ItemInfo(id) + "\n値段 " + ShopPrice(id) + "P";
        }
    }

    //店の値段
    int ShopPrice(int id)
    {
        return mss.stas.itemS[id].iMon * mss.stas.itemS[id].iEnd * 2;
    }

    /// <summary>
    /// Indexed by iType 0..5.
    /// </summary>
    static readonly string[] weaponKind = { "短剣", "剣", "斧", "槍", "弓", "杖" };

    //アイテムの種類と数値と説明
    string ItemInfo(int id)
    {
        // An item with a negative iType gets only its name and explanation.
        ItemStatus it = mss.stas.itemS[id];
        string s = it.iName;
        if (it.iType >= 0 && it.iType <= (int)ItemList.Core)
        {
            s += " 種類:" + weaponKind[it.iType] + " 攻撃力" + it.iATK + " 命中率" + it.iHIR + " 射程" + it.iRange + " 回数" + it.iEnd;
        }
        else if (it.iType > (int)ItemList.Core)
        {
            s += " 種類:道具 回数" + it.iEnd;
        }
        return s + "\n" + it.iExplanation;
    }

    //---ステータス画面---
    //statusNo の並び: 0 HP 1 AP 2 攻撃 3 防御 4 素早さ 5 技術 6 魔攻 7 魔防 8 移動 9 命中 10 回避
    //11 急所 12 急所回避 13 Lv 14 経験値 15 SP 16 射程(装備武器) 17 装備武器
    static readonly string[] statShort = { "HP", "AP", "攻撃", "防御", "素早さ", "技術", "魔攻", "魔防", "移動", "命中", "回避", "急所", "急所回避", "Lv", "Exp", "SP", "射程", "装備" };
    static readonly string[] statLong = { "HP", "AP", "攻撃力", "防御力", "素早さ", "技術力", "魔法攻撃力", "魔法防御力", "移動力", "命中率", "回避率", "急所率", "急所回避率", "レベル", "経験値", "スキルポイント", "射程", "装備" };
    static readonly string[] statExp =
    {
        "0になると倒れる。", "武器や魔法書を使うと減る。", "与えるダメージが上がる。", "受けるダメージが減る。",
        "回避率が上がる。", "命中率・急所率・急所回避率が上がる。", "魔法のダメージが上がる。", "受ける魔法のダメージが減る。",
        "戦闘で1ターンに動ける量。", "攻撃の当たりやすさ。", "攻撃のかわしやすさ。", "急所に当てる確率。", "急所に当てられない確率。",
        "強さの目安。", "戦うとたまる。", "スキルのレベルを上げるのに使う。", "装備中の武器で攻撃できる距離。", "装備中の武器。装備画面で替えられる。",
    };

    //ステータス画面のセル(statusChoice の番号 = セル番号)
    //  y0: 0 名前 1 職業 2 Lv 3 経験値 4 SP 5 射程
    //  y1: 6 HP 7 AP 8 攻撃 9 防御 10 素早さ 11 技術
    //  y2: 12 魔攻 13 魔防 14 移動 15 命中 16 回避 17 急所
    //  y3: 18~23 装備できる武器の種類(ecipeList 0~5: 短剣 剣 斧 槍 弓 杖)
    //  y4: 24 急所回避 25 装備 26 スキル一覧 27~32 スキル枠0~5(x = 3 + 枠)．33 は使わない
    //セル番号 = y * 6 + x
    const int statusRows = 5;
    /// <summary>
    /// Maps cells 0..26 to stat numbers, -1 for cells that CellText handles before the lookup;
    /// skill cells 27 and up never reach it.
    /// </summary>
    static readonly int[] cellStat = { -1, -1, 13, 14, 15, 16, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, -1, -1, -1, -1, -1, -1, 12, 17, -1 };

    //行の幅(スキルの行は 3 + スキル枠6つ)
    int StatusRowWidth(int y)
    {
        // Rows 0–3 have 6 cells and row 4 has 9, so the last cell is 24 + 8 = 32.
        return y < 4 ? 6 : 9;
    }

    //パネルに出す値をまとめたもの(Character と AllyCharacter の両方から作る)
    class StatusView
    {
        public string name;
        public int no, job, weapon, uses;
        /// <summary>
        /// Holds stats 0..16; stat 17, the weapon, comes from weapon and uses.
        /// </summary>
        public int[] st = new int[17];
        public int maxHP, maxAP;
        public int[] itemType, skill;
    }

    StatusView View(Character c)
    {
        StatusView v = new StatusView();
        v.name = c.cName;
        v.no = c.cNo;
        v.job = c.cJob;
        // st[16] stays 0 unless WeaponView finds an equipped weapon.
        v.st = new int[] { c.cHP, c.cAP, c.ctATK, c.ctDFE, c.ctSPD, c.ctTEC, c.ctMAT, c.ctMDF, c.ctMo, c.ctHIR, c.ctEVR, c.ctCRR, c.ctCER, c.cLv, c.cExp, c.cSP, 0 };
        v.maxHP = c.ctMHP;
        v.maxAP = c.ctMAP;
        v.itemType = c.cItemType;
        v.skill = c.cSkill;
        WeaponView(v, c.cpItem, c.ceItem);
        return v;
    }

    StatusView View(ref AllyCharacter a)
    {
        StatusView v = new StatusView();
        v.name = a.cName;
        v.no = a.cNo;
        v.job = a.cJob;
        v.st = new int[] { a.cHP, a.cAP, a.ctATK, a.ctDFE, a.ctSPD, a.ctTEC, a.ctMAT, a.ctMDF, a.ctMo, a.ctHIR, a.ctEVR, a.ctCRR, a.ctCER, a.cLv, a.cExp, a.cSP, 0 };
        v.maxHP = a.ctMHP;
        v.maxAP = a.ctMAP;
        // Null arrays become six zeros so the panel loops can index them.
        v.itemType = a.cItemType ?? new int[6];
        v.skill = a.cSkill ?? new int[6];
        WeaponView(v, a.cpItem, a.ceItem);
        return v;
    }

    //装備中の武器と射程
    void WeaponView(StatusView v, int[,] cpItem, int[] ceItem)
    {
        // Requires a valid equipped row that holds an item.
        if (cpItem != null && ceItem != null && ceItem[0] >= 0 && cpItem[ceItem[0], 0] > 0)
        {
            v.weapon = cpItem[ceItem[0], 0];
            v.uses = cpItem[ceItem[0], 1];
            v.st[16] = mss.stas.itemS[v.weapon].iRange;
        }
    }

    /// <summary>
    /// 大きいステータス画面を描く(名前・職業・能力・装備できる武器・スキル)．
    /// </summary>
    public void BigStatusUIUpdate(Character c)
    {
        StatusPanel(View(c));
    }

    public void BigStatusUIUpdate(ref AllyCharacter a)
    {
        StatusPanel(View(ref a));
    }

    void StatusPanel(StatusView v)
    {
        GUIScript g = mss.guis;
        g.bigStatusObject.gameObject.SetActive(true);
        g.mainName.text = v.name;
        g.jobName.text = mss.stas.jobS[v.job].jName;
        //二つ名のデータはないので、覚えているスキルを並べる
        g.secondName.text = "スキル " + SkillNames(v.skill);
        for (int i = 0; i < g.statusNo.Length; i++)
        {
            // statusNo entries past 17 would fall outside statShort.
            g.statusNo[i].text = statShort[i] + " " + StatValue(v, i);
        }
        for (int i = 0; i < g.ecipeList.Length; i++)
        {
            g.ecipeList[i].gameObject.SetActive(i < v.itemType.Length && v.itemType[i] > 0);
        }
        for (int i = 0; i < g.skillList.Length; i++)
        {
            bool on = i < v.skill.Length && v.skill[i] > 0;
            g.skillList[i].gameObject.SetActive(on);
            // Skill sprites are indexed by skill id.
            g.skillImage[i].sprite = on ? mss.sprs.skill[v.skill[i]] : null;
        }
    }

    //statusNo[i] の値
    string StatValue(StatusView v, int i)
    {
        // HP and AP print as current/max; stat 17 prints the weapon name with its uses, or none.
        if (i == 0)
        {
            return v.st[0] + "/" + v.maxHP;
        }
        if (i == 1)
        {
            return v.st[1] + "/" + v.maxAP;
        }
        if (i == 17)
        {
            return v.weapon > 0 ? mss.stas.itemS[v.weapon].iName + "(" + v.uses + ")" : "なし";
        }
        return v.st[i].ToString();
    }

    //スキル名(レベル2以上は Lv を付ける)
    string SkillName(int id)
    {
        SkillStatus s = mss.stas.skillS[id];
        // The level comes from the shared skillS table.
        return s.sLv > 1 ? s.sName + "Lv" + s.sLv : s.sName;
    }

    string SkillNames(int[] skill)
    {
        string s = "";
        for (int i = 0; i < skill.Length; i++)
        {
            if (skill[i] > 0)
            {
                s += (s == "" ? "" : " ") + SkillName(skill[i]);
            }
        }
        return s == "" ? "なし" : s;
    }

    /// <summary>
    /// ステータス画面．パネルを描き、十字キーでセルのカーソル x, y を動かしてセルの説明を出す．
    /// z = 選んでいるセル(statusChoice の番号)．lag が -1 なら描くだけ．
    /// </summary>
    public void StatusDisplay(Character c, ref int x, ref int y, ref int z, ref int lag)
    {
        StatusView v = View(c);
        StatusPanel(v);
        StatusCursor(v, ref x, ref y, ref z, ref lag);
    }

    public void StatusDisplay(ref AllyCharacter a, ref int x, ref int y, ref int z, ref int lag)
    {
        StatusView v = View(ref a);
        StatusPanel(v);
        StatusCursor(v, ref x, ref y, ref z, ref lag);
    }

    /// <summary>
    /// A held key repeats once lag passes 12. lag is reset to 0 on each move; nothing in this
    /// method increases it. Up and Down wrap around the 5 rows, and Left and Right wrap within the
    /// row's width.
    /// </summary>
    void StatusCursor(StatusView v, ref int x, ref int y, ref int z, ref int lag)
    {
        if (lag != -1)
        {
            //押した時と、押しっぱなしなら13フレームごとに動く
            bool moved = true;
            if (mss.inps.upKeyDown || mss.inps.upKey > 0 && lag > 12)
            {
                y = y > 0 ? y - 1 : statusRows - 1;
            }
            else if (mss.inps.downKeyDown || mss.inps.downKey > 0 && lag > 12)
            {
                y = y < statusRows - 1 ? y + 1 : 0;
            }
            else if (mss.inps.leftKeyDown || mss.inps.leftKey > 0 && lag > 12)
            {
                x = x > 0 ? x - 1 : StatusRowWidth(y) - 1;
            }
            else if (mss.inps.rightKeyDown || mss.inps.rightKey > 0 && lag > 12)
            {
                x = x < StatusRowWidth(y) - 1 ? x + 1 : 0;
            }
            else
            {
                moved = false;
            }
            if (moved)
            {
                lag = 0;
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
            }
        }
        y = Mathf.Clamp(y, 0, statusRows - 1);
        // Moving from row 4, x 8 up to row 3 clamps x to 5.
        x = Mathf.Clamp(x, 0, StatusRowWidth(y) - 1);
        // Example: y 4, x 5 → 29, skill slot 2.
        z = y * 6 + x;
        mss.guis.statusChoice[z].gameObject.SetActive(true);
        mss.guis.descriptionObject.gameObject.SetActive(true);
        mss.guis.descriptionText.text = CellText(v, z);
    }

    //セルの説明
    string CellText(StatusView v, int cell)
    {
        // Cells 27..32 are skill slots cell - 27; the label shows the slot number starting at 1.
        if (cell >= 27)
        {
            int id = v.skill[cell - 27];
            if (id <= 0)
            {
                return "スキル枠" + (cell - 26) + "：なし\nスキルを覚えていない。";
            }
            SkillStatus s = mss.stas.skillS[id];
            return s.sName + " Lv" + s.sLv + "\n" + s.sExplanation + "\n" + (s.sCost > 0 ? "次のレベルまでSP" + s.sCost : "これ以上レベルは上がらない。");
        }
        if (cell >= 18 && cell < 24)
        {
            int k = cell - 18;
            return weaponKind[k] + "：" + (v.itemType[k] > 0 ? "装備できる。" : "装備できない。");
        }
        if (cell == 0)
        {
            // The character description is shown only for a cNo of 0 or more; empty sortie slots
            // have -1.
            return v.name + (v.no >= 0 ? "\n" + mss.stas.charaS[v.no].cExplanation : "");
        }
        if (cell == 1)
        {
            string s = "職業：" + mss.stas.jobS[v.job].jName + "\n" + mss.stas.jobS[v.job].jExplanation + "\n装備できる武器：";
            for (int k = 0; k < weaponKind.Length; k++)
            {
                s += v.itemType[k] > 0 ? weaponKind[k] + " " : "";
            }
            return s;
        }
        if (cell == 26)
        {
            return "覚えているスキル：" + SkillNames(v.skill);
        }
        // Every remaining cell is read through cellStat.
        int i = cellStat[cell];
        if (i == 17 && v.weapon > 0)
        {
            return "装備：" + ItemInfo(v.weapon) + "\n残り回数 " + v.uses;
        }
        return statLong[i] + "：" + StatValue(v, i) + "\n" + statExp[i];
    }
}
