using System.Collections.Generic;
using UnityEngine;

// 作業中: MainGameScript.cs へまとめる
public partial class MainGameScript
{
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
            c.cName = allyClass[ms.pLockMap[i][0]].cName;
            c.ceItem[0] = -1;
            CharactorMake(c);
            mplcClass.Add(c);
        }
        for (int i = 0; i < mplcClass.Count; i++)
        {
            bms.BlockToC(i);
        }
        bms.AllAToC();
        //戦闘では陣営の印を出す
        foreach (Character c in cClass)
        {
            foreach (Transform t in c.cTObject) { t.gameObject.SetActive(true); }
        }

        //範囲と旗のアイコン
        pScopeObject = IconMake("移動範囲", mss.sprs.moveSpr);
        eScopeObject = IconMake("敵範囲", mss.sprs.team);
        flagObject = IconMake("旗", mss.sprs.flag);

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
        ItemStatus it = mss.stas.itemS[c.cpItem[0, 0]];
        c.ceItem[0] = it.iType >= 0 && it.iType <= (int)ItemList.Core && c.cItemType[it.iType] > 0 ? 0 : -1;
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
    /// 準備でマップのカーソルを動かしている間(マップ確認・配置換え)は地形の窓も出す．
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
        ah[0] = 0;
        ah[1] = 0;
    }
}
