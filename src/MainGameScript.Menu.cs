using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 作業中: MainGameScript.cs へまとめる
public partial class MainGameScript
{
    //---コマンドメニュー---
    /// <summary>
    /// 今のモードのコマンド一覧を作る．1項目は { int 番号, string 表示名, bool 選べるか }．
    /// フィールド: 0 ステータス 1 アイテム 2 装備 3 交換 4 セーブ．
    /// 戦闘準備(prepF): 0~7．戦闘中: cho[0] の状態で 0~9, 11, 20．
    /// </summary>
    public void MenuCommand(ref List<object[]> command)
    {
        command.Clear();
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
        if (mapLoop[0]) { x = (x + mapLengthX) % mapLengthX; }
        if (mapLoop[1]) { y = (y + mapLengthY) % mapLengthY; }
        if (x < 0 || y < 0 || x >= cFieldObjectMap.GetLength(0) || y >= cFieldObjectMap.GetLength(1) || cFieldObjectMap[x, y] < 0)
        {
            return false;
        }
        FieldObject fo = foClass[cFieldObjectMap[x, y]];
        return fo.oType == oType && fo.oEnable;
    }

    /// <summary>
    /// コマンド一覧を5行で描いて、上下で動かす(端で反対側へ回る)．選んでいる項目の番号を no に書く．
    /// ah[0] = 画面上の行、ah[1] = 先頭に出ている項目．
    /// </summary>
    public void MenuCursor(ref List<object[]> command, ref int no)
    {
        GUIScript g = mss.guis;
        int rows = g.actName.Length;
        int mass = command.Count;
        g.actObject.gameObject.SetActive(true);
        if (mass == 0)
        {
            ah[0] = ah[1] = 0;
            return;
        }
        int cur = Mathf.Clamp(ah[0] + ah[1], 0, mass - 1);
        if (mss.inps.upKeyDown)
        {
            cur = cur > 0 ? cur - 1 : mass - 1;
            mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
        }
        else if (mss.inps.downKeyDown)
        {
            cur = cur < mass - 1 ? cur + 1 : 0;
            mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)SEList.CursuerMove], mss.bgmses.seVol[(int)SEList.CursuerMove]);
        }
        //カーソルが見える所までスクロール
        if (cur < ah[1])
        {
            ah[1] = cur;
        }
        else if (cur >= ah[1] + rows)
        {
            ah[1] = cur - rows + 1;
        }
        ah[1] = Mathf.Clamp(ah[1], 0, Mathf.Clamp(mass - rows, 0, mass));
        ah[0] = cur - ah[1];

        for (int i = 0; i < rows; i++)
        {
            bool on = ah[1] + i < mass;
            g.actName[i].gameObject.SetActive(on);
            g.actText[i].text = on ? (string)command[ah[1] + i][1] : "";
            //選べない項目は灰色
            Image im = g.actName[i].GetComponent<Image>();
            if (im != null)
            {
                im.color = on && !(bool)command[ah[1] + i][2] ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
            }
        }
        g.actChoice.gameObject.SetActive(true);
        g.actChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, 80 - 40 * ah[0]);
        g.actUpOject.gameObject.SetActive(ah[1] > 0);
        g.actDownOject.gameObject.SetActive(ah[1] + rows < mass);
        no = (int)command[cur][0];
    }

    //---ショップ---
    /// <summary>
    /// 店の品物リスト(名前・回数・値段)．値段は FieldShopInput が取るのと同じ iMon × iEnd × 2．
    /// </summary>
    public void ShopItemListUI(int panel, ref int top, ref int row, int active, ref int lag)
    {
        List<int> list = shs.ss.itemNo ?? new List<int>();
        string[] lines = new string[list.Count];
        for (int i = 0; i < lines.Length; i++)
        {
            ItemStatus it = mss.stas.itemS[list[i]];
            lines[i] = it.iName + "(" + it.iEnd + ")  " + ShopPrice(list[i]) + "P";
        }
        ListUI("ショップ", lines, list.Count, panel, ref top, ref row, active, lag);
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

    static readonly string[] weaponKind = { "短剣", "剣", "斧", "槍", "弓", "杖" };

    //アイテムの種類と数値と説明
    string ItemInfo(int id)
    {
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
    static readonly int[] cellStat = { -1, -1, 13, 14, 15, 16, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, -1, -1, -1, -1, -1, -1, 12, 17, -1 };

    //行の幅(スキルの行は 3 + スキル枠6つ)
    int StatusRowWidth(int y)
    {
        return y < 4 ? 6 : 9;
    }

    //パネルに出す値をまとめたもの(Character と AllyCharacter の両方から作る)
    class StatusView
    {
        public string name;
        public int no, job, weapon, uses;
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
        v.itemType = a.cItemType ?? new int[6];
        v.skill = a.cSkill ?? new int[6];
        WeaponView(v, a.cpItem, a.ceItem);
        return v;
    }

    //装備中の武器と射程
    void WeaponView(StatusView v, int[,] cpItem, int[] ceItem)
    {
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
            g.skillImage[i].sprite = on ? mss.sprs.skill[v.skill[i]] : null;
        }
    }

    //statusNo[i] の値
    string StatValue(StatusView v, int i)
    {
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
        x = Mathf.Clamp(x, 0, StatusRowWidth(y) - 1);
        z = y * 6 + x;
        mss.guis.statusChoice[z].gameObject.SetActive(true);
        mss.guis.descriptionObject.gameObject.SetActive(true);
        mss.guis.descriptionText.text = CellText(v, z);
    }

    //セルの説明
    string CellText(StatusView v, int cell)
    {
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
        int i = cellStat[cell];
        if (i == 17 && v.weapon > 0)
        {
            return "装備：" + ItemInfo(v.weapon) + "\n残り回数 " + v.uses;
        }
        return statLong[i] + "：" + StatValue(v, i) + "\n" + statExp[i];
    }
}
