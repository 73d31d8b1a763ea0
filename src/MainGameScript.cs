using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// ゲーム全体の状態をまとめるスクリプト．各スクリプトは mgs / mss.mgs からここへ集まる．
/// </summary>
public class MainGameScript : MonoBehaviour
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
    public IEnumerator ColMapLoad(int mapNo) { throw new System.NotImplementedException(); }
    public void FieldReset() { throw new System.NotImplementedException(); }
    public void FieldIconReset() { throw new System.NotImplementedException(); }
    public void FlagUpdate() { throw new System.NotImplementedException(); }
    public void ChoiceReset() { throw new System.NotImplementedException(); }
    public bool CharactorMove(Character c, bool f) { throw new System.NotImplementedException(); }
    public bool CharactorMove2(Character c, bool f) { throw new System.NotImplementedException(); }
    public void CharactorMove3(Character leader, Character follower, int n) { throw new System.NotImplementedException(); }
    public void ItemThrow(Character c) { throw new System.NotImplementedException(); }
    public void ItemThrow(ref AllyCharacter a) { throw new System.NotImplementedException(); }

    //---メニュー---
    public void MenuCommand(ref List<object[]> command) { throw new System.NotImplementedException(); }
    public void MenuCursor(ref List<object[]> command, ref int no) { throw new System.NotImplementedException(); }
    public void ItemListUI(Character c, int panel, ref int top, ref int row, int active, ref int lag) { throw new System.NotImplementedException(); }
    public void ItemListUI(ref AllyCharacter a, int panel, ref int top, ref int row, int active, ref int lag) { throw new System.NotImplementedException(); }
    public void ShopItemListUI(int panel, ref int top, ref int row, int active, ref int lag) { throw new System.NotImplementedException(); }
    public void StatusDisplay(Character c, ref int x, ref int y, ref int z, ref int lag) { throw new System.NotImplementedException(); }
    public void StatusDisplay(ref AllyCharacter a, ref int x, ref int y, ref int z, ref int lag) { throw new System.NotImplementedException(); }
    public void BigStatusUIUpdate(Character c) { throw new System.NotImplementedException(); }
    public void BigStatusUIUpdate(ref AllyCharacter a) { throw new System.NotImplementedException(); }
}
