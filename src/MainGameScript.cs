using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// ゲーム全体の状態をまとめるスクリプト．各スクリプトは mgs / mss.mgs からここへ集まる．
/// </summary>
public partial class MainGameScript : MonoBehaviour
{
    //メニュー共通(ref で渡すので static フィールド)
    public static int[] cNo = new int[5];              //選択番号・カーソル
    public static bool[] cCheck = new bool[4];         //メニューの深さ
    public static int inputlag;                        //画面のフレーム数(0 = 最初のフレーム、-1 = 描画のみ)
    public static int[] ah = new int[2];               //メニューのカーソルとスクロール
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
        Core = 5,
    }

    //参照
    public MainSystemScript mss;
    public BattleModeScript bms;
    public FieldModeScript fms;
    public ShopScript shs;

    //キャラクター
    public AllyCharacter[] allyClass = new AllyCharacter[20];
    public List<Character> cClass = new List<Character>();
    public List<Character> mplcClass = new List<Character>();
    public Character[] cho = new Character[2];
    public Character fmc;
    public List<FieldObject> foClass = new List<FieldObject>();

    //マップ
    public int mapNo;
    public int mapLengthX;
    public int mapLengthY;
    public bool[] mapLoop = new bool[2];
    public int[,] fieldType = new int[0, 0];
    public int[,] cFieldChaMap = new int[0, 0];
    public int[,] cFieldObjectMap = new int[0, 0];
    public bool[,] cMoveOkMap = new bool[0, 0];
    public bool[,] flag = new bool[0, 0];
    public int[,] cMoveEndRange = new int[0, 0];
    public Transform[,,] pScopeObject = new Transform[0, 0, 0];
    public Transform[,,] eScopeObject = new Transform[0, 0, 0];
    public Transform[,,] flagObject = new Transform[0, 0, 0];
    public Transform[] mapSprite = new Transform[9];
    public Transform mainCursor;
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
    /// ct* = 基礎 + ジョブ + 装備武器．HP/APは最大値に収める．
    /// </summary>
    public void StatusUpdate(Character c)
    {
        JobStatus j = mss.stas.jobS[c.cJob];
        ItemStatus w = mss.stas.itemS[0];
        if (c.ceItem[0] >= 0 && c.cpItem[c.ceItem[0], 0] > 0)
        {
            w = mss.stas.itemS[c.cpItem[c.ceItem[0], 0]];
        }
        c.ctMHP = c.cMHP + j.jlMHP + w.iMHP;
        c.ctMAP = c.cMAP + j.jlMAP + w.iMAP;
        c.ctATK = c.cATK + j.jlATK + w.iATK;
        c.ctDFE = c.cDFE + j.jlDFE + w.iDFE;
        c.ctSPD = c.cSPD + j.jlSPD + w.iSPD;
        c.ctTEC = c.cTEC + j.jlTEC + w.iTEC;
        c.ctMAT = c.cMAT + j.jlMAT + w.iMAT;
        c.ctMDF = c.cMDF + j.jlMDF + w.iMDF;
        c.ctMo = c.cMo + j.jlMo + w.iMo;
        c.ctHIR = w.iHIR + c.ctTEC * 2;
        c.ctEVR = w.iEVR + c.ctSPD * 2;
        c.ctCRR = w.iCRR + c.ctTEC / 2;
        c.ctCER = w.iCER + c.ctTEC / 2;
        if (j.jItemType != null)
        {
            for (int i = 0; i < c.cItemType.Length; i++) { c.cItemType[i] = j.jItemType[i]; }
        }
        if (j.jMoveCost != null)
        {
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
                c.cATKMaxRange = Mathf.Clamp(c.cATKMaxRange, it.iRange, 999);
            }
        }
        //HPが0以下なら上げない
        if (c.cHP > c.ctMHP) { c.cHP = c.ctMHP; }
        if (c.cAP > c.ctMAP) { c.cAP = c.ctMAP; }
    }

    public void StatusUpdate(ref AllyCharacter a)
    {
        if (a.cpItem == null) { return; }
        JobStatus j = mss.stas.jobS[a.cJob];
        ItemStatus w = mss.stas.itemS[0];
        if (a.ceItem[0] >= 0 && a.cpItem[a.ceItem[0], 0] > 0)
        {
            w = mss.stas.itemS[a.cpItem[a.ceItem[0], 0]];
        }
        a.ctMHP = a.cMHP + j.jlMHP + w.iMHP;
        a.ctMAP = a.cMAP + j.jlMAP + w.iMAP;
        a.ctATK = a.cATK + j.jlATK + w.iATK;
        a.ctDFE = a.cDFE + j.jlDFE + w.iDFE;
        a.ctSPD = a.cSPD + j.jlSPD + w.iSPD;
        a.ctTEC = a.cTEC + j.jlTEC + w.iTEC;
        a.ctMAT = a.cMAT + j.jlMAT + w.iMAT;
        a.ctMDF = a.cMDF + j.jlMDF + w.iMDF;
        a.ctMo = a.cMo + j.jlMo + w.iMo;
        a.ctHIR = w.iHIR + a.ctTEC * 2;
        a.ctEVR = w.iEVR + a.ctSPD * 2;
        a.ctCRR = w.iCRR + a.ctTEC / 2;
        a.ctCER = w.iCER + a.ctTEC / 2;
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
        c.cItemMass = ItemPack(c.cpItem, c.ceItem);
    }

    public void ItemSort(ref AllyCharacter a)
    {
        a.cItemMass = ItemPack(a.cpItem, a.ceItem);
    }

    int ItemPack(int[,] cpItem, int[] ceItem)
    {
        List<int[]> rows = new List<int[]>();
        int e = -1;
        for (int i = 0; i < cpItem.GetLength(0); i++)
        {
            if (cpItem[i, 0] > 0 && cpItem[i, 1] > 0)
            {
                int[] r = new int[] { cpItem[i, 0], cpItem[i, 1], -1, cpItem[i, 3] };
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
            int[] r = i < rows.Count ? rows[i] : new int[] { 0, 0, -1, 0 };
            for (int k = 0; k < 4; k++) { cpItem[i, k] = r[k]; }
        }
        if (e >= 0) { cpItem[0, 2] = 0; }
        return rows.Count;
    }

    //---マップ---
    //地形の名前と回避(fieldType の番号)
    static readonly string[] fieldNames = { "壁", "平地", "森", "丘", "砂地", "浅瀬", "道", "回復床", "毒床", "カウンター" };
    static readonly int[] fieldInvs = { 0, 0, 20, 10, 5, -10, 0, 0, 0, 0 };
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
        c.cPosX = m[2];
        c.cPosY = m[3];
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
        c.cBPosX = c.cDPosX = c.cPosX;
        c.cBPosY = c.cDPosY = c.cPosY;
        c.cRPosX = c.cPosX + 0.5f;
        c.cRPosY = c.cPosY + 0.5f;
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
        return Slide(c, c.cPosX - dx, c.cPosY - dy, dx, dy, ref fms.movingTime);
    }

    /// <summary>
    /// イベントと戦闘の歩行．cMPow の方向へ1マス進み、終わったら true．f なら動き始めに行き先を埋める．
    /// </summary>
    public bool CharactorMove2(Character c, bool f)
    {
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
        int lag = 1;
        ItemListUI(c, 0, ref throwTop, ref throwRow, 0, ref lag);
        if (ThrowInput())
        {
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

    void ItemRows(string name, int[,] cpItem, int equip, int panel, ref int top, ref int row, int active, int lag)
    {
        int mass = 0;
        while (mass < cpItem.GetLength(0) && cpItem[mass, 0] > 0) { mass++; }
        string[] lines = new string[cpItem.GetLength(0)];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = cpItem[i, 0] > 0 ? (i == equip ? "E " : "  ") + mss.stas.itemS[cpItem[i, 0]].iName + "  " + cpItem[i, 1] : "";
        }
        ListUI(name, lines, mass, panel, ref top, ref row, active, lag);
        if (panel == active && top + row < mass)
        {
            mss.guis.descriptionObject.gameObject.SetActive(true);
            mss.guis.descriptionText.text = mss.stas.itemS[cpItem[top + row, 0]].iExplanation;
        }
    }

    //5行のリストを描いて、上下で動かす(top + row は 0…mass-1)
    void ListUI(string name, string[] lines, int mass, int panel, ref int top, ref int row, int active, int lag)
    {
        GUIScript g = mss.guis;
        if (panel == active && lag != -1)
        {
            if (mss.inps.upKeyDown)
            {
                if (row > 0) { row--; } else if (top > 0) { top--; }
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
            }
            else if (mss.inps.downKeyDown && top + row < mass - 1)
            {
                if (row < g.itemUI.GetLength(1) - 1) { row++; } else { top++; }
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
            }
        }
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
        g.itemChoice[panel].GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 80 - 40 * row);
        g.itemUpOject[panel].gameObject.SetActive(top > 0);
        g.itemDownOject[panel].gameObject.SetActive(top + g.itemUI.GetLength(1) < mass);
    }
}
