using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The field menu (X), its screens, saving, and the shop, played through the scene.</summary>
public class MenuTests
{
    const KeyCode C = KeyCode.C, Z = KeyCode.Z, X = KeyCode.X, U = KeyCode.UpArrow, D = KeyCode.DownArrow, L = KeyCode.LeftArrow, R = KeyCode.RightArrow;

    /// <summary>New game, standing in the village; the opening talk is skipped.</summary>
    static Scene Field(string dir = null)
    {
        var s = Play.New(dir);
        s.Frame(C);
        s.mss.eventF = false;
        s.Wait(60);
        Assert.True(s.mss.fieldF && !s.mss.mapLoad);
        return s;
    }

    static void Keys(Scene s, params KeyCode[] keys)
    {
        foreach (var k in keys) s.Press(k);
    }

    /// <summary>Puts an item in an ally's bag as the game does (staging row 9, then sort).</summary>
    static void Give(Scene s, int ally, int item, int uses)
    {
        ref var a = ref s.mgs.allyClass[ally];
        a.cpItem[9, 0] = item;
        a.cpItem[9, 1] = uses;
        a.cpItem[9, 2] = -1;
        s.mgs.ItemSort(ref a);
    }

    /// <summary>The hero's skill slots: 解錠 (52, top level) and 盗む (50, 5 SP to raise), the rest empty.</summary>
    static void HeroSkills(Scene s)
    {
        int[] sk = s.mgs.allyClass[0].cSkill;
        System.Array.Clear(sk);
        sk[0] = 52;
        sk[1] = 50;
    }

    /// <summary>Adds セリカ (修道士: staff only) as ally 1, as the recruiting events do.</summary>
    static void Recruit(Scene s)
    {
        ref var a = ref s.mgs.allyClass[1];
        var cs = s.mss.stas.charaS[5];
        a.cEnable = true;
        a.cDeath = false;
        a.cLv = 3;
        a.cNo = 5;
        a.cJob = 4;
        a.cName = cs.cName;
        a.cSNo = cs.cSprite;
        a.cMHP = cs.clMHP; a.cMAP = cs.clMAP; a.cATK = cs.clATK; a.cDFE = cs.clDFE;
        a.cSPD = cs.clSPD; a.cTEC = cs.clTEC; a.cMAT = cs.clMAT; a.cMDF = cs.clMDF;
        for (int i = 0; i < 6; i++) a.cSkill[i] = cs.cSkill[i];
        a.cHP = a.cAP = 999;
        s.mgs.StatusUpdate(ref a);
    }

    // ---- the menu ----

    [Fact]
    public void MenuOpensWithXWrapsEntersAndLeaves()
    {
        var s = Field();
        var g = s.mss.guis;
        s.Press(X);
        Assert.Equal(new[] { "ステータス", "アイテム", "装備", "交換", "セーブ" }, g.actText.Select(t => t.text));
        Assert.True(g.actChoice.gameObject.activeInHierarchy);
        s.Press(U);
        Assert.Equal(4, MainGameScript.cNo[0]);
        Assert.Equal(80 - 40 * 4, Y(g.actChoice));
        s.Press(D);
        Assert.Equal(0, MainGameScript.cNo[0]);
        Assert.Equal(80, Y(g.actChoice));
        Keys(s, D, C);
        Assert.StartsWith("上下キーで矢印を移動できます。\nCキーでアイテムを使用", Small(s));
        s.Press(Z);
        Assert.True(s.mss.commandF);
        Assert.True(g.actObject.gameObject.activeInHierarchy);
        Assert.Equal(1, MainGameScript.cNo[0]);
        s.Press(Z);
        Assert.False(s.mss.commandF);
        Assert.False(g.actObject.gameObject.activeInHierarchy);
    }

    [Fact]
    public void MenuHintFollowsFlagsOneAndTwo()
    {
        var s = Field();
        s.Press(X);
        Assert.Contains("いろんな人に話しかけよう", s.mss.guis.descriptionText.text);
        s.mss.eventFlag[1] = true;
        s.Wait(1);
        Assert.Contains("ユリアに破邪の赤石", s.mss.guis.descriptionText.text);
        s.mss.eventFlag[2] = true;
        s.Wait(1);
        Assert.Contains("山賊と戦いましょう", s.mss.guis.descriptionText.text);
    }

    [Fact]
    public void MenuWrapsAndScrollsALongList()
    {
        var s = Play.New();
        var g = s.mss.guis;
        s.mss.battleF = s.mss.prepF = true;
        var list = new List<object[]>();
        s.mgs.MenuCommand(ref list);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, list.Select(e => (int)e[0]));
        int no = -1;
        void Move(bool down)
        {
            s.mss.inps.downKeyDown = down;
            s.mss.inps.upKeyDown = !down;
            s.mgs.MenuCursor(ref list, ref no);
        }
        for (int i = 0; i < 5; i++) Move(true);
        Assert.Equal(5, no);
        Assert.Equal(new[] { 4, 1 }, MainGameScript.menuCursor);
        Assert.Equal("出撃選択", g.actText[0].text);
        Assert.True(g.actUpOject.gameObject.activeSelf && g.actDownOject.gameObject.activeSelf);
        Move(true); Move(true);
        Assert.Equal(7, no);
        Assert.Equal("戦闘開始", g.actText[4].text);
        Assert.False(g.actDownOject.gameObject.activeSelf);
        Move(true);
        Assert.Equal(0, no);
        Assert.Equal(new[] { 0, 0 }, MainGameScript.menuCursor);
        Assert.False(g.actUpOject.gameObject.activeSelf);
        Move(false);
        Assert.Equal(7, no);
        Assert.Equal(new[] { 4, 3 }, MainGameScript.menuCursor);
        Assert.Equal(80 - 40 * 4, Y(g.actChoice));
    }

    // ---- status and skills ----

    [Fact]
    public void StatusShowsThePanelAndCyclesAlliesWithX()
    {
        var s = Field();
        HeroSkills(s);
        var g = s.mss.guis;
        Recruit(s);
        Keys(s, X, C);
        Assert.Equal("カイル", g.mainName.text);
        Assert.Equal("盗賊", g.jobName.text);
        Assert.Equal("HP 24/24", g.statusNo[0].text);
        Assert.Equal("スキル 解錠 盗む", g.secondName.text);
        // 盗賊: dagger and bow
        Assert.Equal(new[] { 0, 4 }, Enumerable.Range(0, 7).Where(i => g.ecipeList[i].gameObject.activeSelf));
        Assert.Equal("skill[52]", g.skillImage[0].sprite.name);
        s.Press(X);
        Assert.Equal("セリカ", g.mainName.text);
        Assert.Equal("修道士", g.jobName.text);
        Assert.Equal(new[] { 5 }, Enumerable.Range(0, 7).Where(i => g.ecipeList[i].gameObject.activeSelf));
        s.Press(X);
        Assert.Equal("カイル", g.mainName.text);
    }

    [Fact]
    public void StatusCursorMovesOverTheGridAndWraps()
    {
        var s = Field();
        HeroSkills(s);
        var g = s.mss.guis;
        Keys(s, X, C);
        Assert.True(g.statusChoice[0].gameObject.activeSelf);
        Keys(s, L);
        Assert.True(g.statusChoice[5].gameObject.activeSelf);
        Assert.StartsWith("射程", g.descriptionText.text);
        Keys(s, U);
        // row 4: 24 急所回避 25 装備 26 スキル一覧, then the skill slots 27.. at x = 3..8
        Assert.True(g.statusChoice[29].gameObject.activeSelf);
        Assert.StartsWith("スキル枠3：なし", g.descriptionText.text);
        Keys(s, R, R, R);
        Assert.True(g.statusChoice[32].gameObject.activeSelf);
        Keys(s, R);
        Assert.True(g.statusChoice[24].gameObject.activeSelf);
        Assert.StartsWith("急所回避率", g.descriptionText.text);
        Keys(s, L, L, L, L, L, L);
        Assert.True(g.statusChoice[27].gameObject.activeSelf);
        Assert.StartsWith("解錠 Lv1", g.descriptionText.text);
        Keys(s, U);
        Assert.True(g.statusChoice[21].gameObject.activeSelf);
        Assert.Equal("槍：装備できない。", g.descriptionText.text);
        Assert.Equal(1, Enumerable.Range(0, 34).Count(i => g.statusChoice[i].gameObject.activeSelf));
    }

    [Fact]
    public void SkillLevelIsBoughtWithSP()
    {
        var s = Field();
        HeroSkills(s);
        s.mgs.allyClass[0].cSP = 7;
        Keys(s, X, C, D, D, D, D, R, R, R, R);    // skill slot 1: 盗む (cost 5)
        Assert.Contains("スキルはCキーで強化できます。", Small(s));
        s.Press(C);
        Assert.Equal("スキルポイントを5消費します。\nよろしいですか？\nCキー:Yes Zキー:No", Small(s));
        Assert.True(s.mss.guis.statusChoice[28].gameObject.activeSelf);
        Sounds();
        s.Press(C);
        Assert.Equal(51, s.mgs.allyClass[0].cSkill[1]);
        Assert.Equal(2, s.mgs.allyClass[0].cSP);
        Assert.Contains("seList[8]", Sounds());
        Assert.Equal("スキル 解錠 盗むLv2", s.mss.guis.secondName.text);
    }

    [Fact]
    public void SkillUpRefusesTopLevelEmptySlotAndTooFewSP()
    {
        var s = Field();
        HeroSkills(s);
        Keys(s, X, C, D, D, D, D, R, R, R, R);    // 盗む, SP 0
        Sounds();
        s.Press(C);
        Assert.Equal("スキルポイントが足りません。", Small(s));
        Assert.Contains("seList[5]", Sounds());
        Keys(s, C, L);                             // 解錠: top level
        s.Press(C);
        Assert.Equal("このスキルはもうレベルが上がりません。", Small(s));
        Keys(s, C, R, R);                          // slot 2: nothing learned
        s.Press(C);
        Assert.Equal("スキルを覚えていません。", Small(s));
        Assert.Contains("seList[5]", Sounds());
        Assert.Equal(new[] { 52, 50, 0, 0, 0, 0 }, s.mgs.allyClass[0].cSkill);
        s.Press(Z);
        Assert.False(MainGameScript.cCheck[1]);
    }

    // ---- items and equipment ----

    [Fact]
    public void ItemUseHealsAndUsesItUp()
    {
        var s = Field();
        ref var a = ref s.mgs.allyClass[0];
        Give(s, 0, 101, 3);   // 薬草: HP +10
        a.cHP = 5;
        Keys(s, X, D, C);
        Assert.Equal("  薬草  3", s.mss.guis.itemText[1, 0].text);
        s.Press(C);
        Assert.Equal("本当に薬草を使用しますか？\nCキー:Yes Zキー:No", Small(s));
        Sounds();
        s.Press(C);
        Assert.True(s.mss.itemF);
        Assert.Equal(15, a.cHP);
        Assert.Equal(2, a.cpItem[0, 1]);
        Assert.Equal("カイルは薬草を使った。\nHPが10回復した。\nCキー:閉じる", Small(s));
        Assert.Equal("HP 15/24", s.mss.guis.statusNo[0].text);
        Assert.Contains("seList[11]", Sounds());
        s.Press(C);
        Assert.False(s.mss.itemF);
        Assert.StartsWith("上下キーで矢印を移動できます。", Small(s));
        // the last use heals up to the maximum only, and empties the row
        a.cpItem[0, 1] = 1;
        a.cHP = 20;
        Keys(s, C, C);
        Assert.Equal("カイルは薬草を使った。\nHPが4回復した。\nCキー:閉じる", Small(s));
        s.Press(C);
        Assert.Equal(24, a.cHP);
        Assert.Equal(0, a.cItemMass);
        Assert.Equal(0, a.cpItem[0, 0]);
    }

    [Fact]
    public void ItemUseRefusesWeaponsKeepsakesAndEmptyRows()
    {
        var s = Field();
        ref var a = ref s.mgs.allyClass[0];
        Give(s, 0, 2, 35);     // ダガー
        Give(s, 0, 252, 1);    // くもった宝玉: no effect
        Keys(s, X, D, C);
        foreach (var text in new[] { "ダガーは使用できません。", "くもった宝玉は使っても効果がありません。" })
        {
            Sounds();
            Keys(s, C, C);
            Assert.Equal(text + "\nCキー:閉じる", Small(s));
            Assert.Contains("seList[5]", Sounds());
            s.Press(C);
            Assert.False(s.mss.itemF);
            s.Press(D);
        }
        Assert.Equal(new[] { 35, 1 }, new[] { a.cpItem[0, 1], a.cpItem[1, 1] });
        // an empty row is refused by ItemUsed itself too
        MainGameScript.inputlag = 0;
        s.mgs.bms.ItemUsed(ref a, 5);
        Assert.StartsWith("アイテムが存在しません。", Small(s));
    }

    [Fact]
    public void EquipUnequipAndARefusedKind()
    {
        var s = Field();
        var g = s.mss.guis;
        ref var a = ref s.mgs.allyClass[0];
        Give(s, 0, 2, 35);    // ダガー (盗賊 may)
        Give(s, 0, 12, 40);   // ブロンズソード (盗賊 may not)
        Keys(s, X, D, D, C, C);
        s.Wait(1);
        Assert.Equal("ダガーを装備した。", Small(s));
        Assert.Equal(0, a.ceItem[0]);
        Assert.Equal("E ダガー  35", g.itemText[1, 0].text);
        Assert.Equal("攻撃 12", g.statusNo[2].text);
        Assert.Equal("装備 ダガー(35)", g.statusNo[17].text);
        Keys(s, C, C);
        Assert.Equal("装備を外しました。", Small(s));
        Assert.Equal(-1, a.ceItem[0]);
        Sounds();
        Keys(s, C, D, C);
        Assert.Equal("ブロンズソードは装備できません。", Small(s));
        Assert.Contains("seList[5]", Sounds());
        Assert.Equal(-1, a.ceItem[0]);
        Assert.Equal("攻撃 9", g.statusNo[2].text);
    }

    [Fact]
    public void TradeSwapsRowsBetweenTwoAlliesAndDropsTheEquipMark()
    {
        var s = Field();
        Recruit(s);
        ref var kyle = ref s.mgs.allyClass[0];
        ref var serika = ref s.mgs.allyClass[1];
        Give(s, 0, 2, 30);
        kyle.ceItem[0] = 0;
        Give(s, 1, 101, 3);
        Keys(s, X, D, D, D, C);
        Assert.Equal("カイル", s.mss.guis.itemName[0].text);
        Assert.Equal("セリカ", s.mss.guis.itemName[1].text);
        Assert.Equal("E ダガー  30", s.mss.guis.itemText[0, 0].text);
        Keys(s, R, C);
        Assert.Equal(new[] { 101, 3 }, new[] { kyle.cpItem[0, 0], kyle.cpItem[0, 1] });
        Assert.Equal(new[] { 2, 30 }, new[] { serika.cpItem[0, 0], serika.cpItem[0, 1] });
        Assert.Equal(-1, kyle.ceItem[0]);
        Assert.Equal(-1, serika.ceItem[0]);
        Assert.Equal("  薬草  3", s.mss.guis.itemText[0, 0].text);
    }

    [Fact]
    public void TradeToAnEmptyRowGivesOneItem()
    {
        var s = Field();
        Recruit(s);
        ref var kyle = ref s.mgs.allyClass[0];
        ref var serika = ref s.mgs.allyClass[1];
        Give(s, 0, 2, 30);
        Give(s, 0, 101, 3);
        Give(s, 1, 102, 2);
        Keys(s, X, D, D, D, C, D, R, D, D, C);
        Assert.Equal(1, kyle.cItemMass);
        Assert.Equal(2, kyle.cpItem[0, 0]);
        Assert.Equal(2, serika.cItemMass);
        Assert.Equal(new[] { 102, 101, 3 }, new[] { serika.cpItem[0, 0], serika.cpItem[1, 0], serika.cpItem[1, 1] });
    }

    // ---- saving ----

    [Fact]
    public void SaveThenContinueRestoresPartyItemsMoneyAndFlags()
    {
        var s = Field();
        Recruit(s);
        Give(s, 0, 101, 2);
        s.mgs.money = 777;
        s.mss.eventFlag[5] = true;
        Keys(s, X, U, C);
        Assert.Equal("セーブしますか？\nCキー:Yes Zキー:No", Small(s));
        s.Press(C);
        s.Wait(1);
        Assert.Equal("セーブしました。", Small(s));
        s.Press(C);
        Assert.False(MainGameScript.cCheck[0]);

        var t = Play.New(Play.Dir(s));
        t.Press(D);
        t.Frame(C);
        t.mss.eventF = false;
        t.Wait(60);
        Assert.True(t.mss.fieldF);
        Assert.Equal(777, t.mgs.money);
        Assert.True(t.mss.eventFlag[5]);
        Assert.Equal("セリカ", t.mgs.allyClass[1].cName);
        Assert.True(t.mgs.allyClass[1].cEnable);
        Assert.Equal(new[] { 101, 2 }, new[] { t.mgs.allyClass[0].cpItem[0, 0], t.mgs.allyClass[0].cpItem[0, 1] });
    }

    // ---- the shop ----

    /// <summary>青の町 (map 3): talks to the shop keeper across the counter (event 1302) and reads the greeting.</summary>
    static Scene Shop()
    {
        var s = Field();
        s.mgs.mapNo = 3;
        s.mgs.pPosX = 5;
        s.mgs.pPosY = 3;
        s.mgs.pDirection = 3;
        s.mss.mapLoad = true;
        s.Wait(60);
        s.Press(C);
        Assert.Equal("いらっしゃい。", s.mss.guis.bigText.text);
        s.Press(C);
        s.Wait(1);
        Assert.True(s.mss.shopF);
        return s;
    }

    [Fact]
    public void ShopListsPricesAndBuysForTheChosenAlly()
    {
        var s = Shop();
        var g = s.mss.guis;
        Recruit(s);
        // iMon × iEnd × 2: ダガー 3 × 35 × 2
        Assert.Equal("ダガー(35)  210P", g.itemText[0, 0].text);
        Assert.Contains("値段 210P", g.descriptionText.text);
        Assert.Equal("1000P", g.moneyText.text);
        s.Press(X);
        Assert.Equal("セリカ", g.itemName[1].text);
        s.Press(C);
        Assert.Equal("本当にダガー(35)210Pを購入しますか？\nCキー:Yes Zキー:No", Small(s));
        s.Press(C);
        Assert.Equal(790, s.mgs.money);
        Assert.Equal(new[] { 2, 35 }, new[] { s.mgs.allyClass[1].cpItem[0, 0], s.mgs.allyClass[1].cpItem[0, 1] });
        Assert.Equal(0, s.mgs.allyClass[0].cItemMass);
        Assert.Equal("ダガー(35)210Pを購入した。", Small(s));
        s.Press(C);
        Assert.False(MainGameScript.cCheck[0]);
    }

    [Fact]
    public void ShopRefusesTooLittleMoneyAndAFullBag()
    {
        var s = Shop();
        s.mgs.money = 209;
        Sounds();
        s.Press(C);
        Assert.Equal("お金が足りません。", Small(s));
        Assert.Contains("seList[5]", Sounds());
        s.Press(C);
        s.mgs.money = 1000;
        for (int i = 0; i < 9; i++) Give(s, 0, 101, 1);
        s.Press(C);
        Assert.Equal("そのキャラクターはこれ以上アイテムを持てません。", Small(s));
        Assert.Contains("seList[5]", Sounds());
        s.Press(C);
        Assert.Equal(1000, s.mgs.money);
        Assert.Equal(9, s.mgs.allyClass[0].cItemMass);
    }

    [Fact]
    public void ShopSellsAtUsesTimesIMonAndRefusesAnEmptyRow()
    {
        var s = Shop();
        ref var a = ref s.mgs.allyClass[0];
        Give(s, 0, 2, 20);
        s.Press(R);
        Assert.Contains("売却したいアイテム", Small(s));
        s.Press(C);
        Assert.Equal("本当にダガー(20)60Pを売却しますか？\nCキー:Yes Zキー:No", Small(s));
        s.Press(C);
        Assert.Equal(1060, s.mgs.money);
        Assert.Equal(0, a.cpItem[0, 0]);
        Assert.Equal(0, a.cItemMass);
        s.Press(C);
        Sounds();
        s.Press(C);
        Assert.Equal("無いので売れません。", Small(s));
        Assert.Contains("seList[5]", Sounds());
        s.Press(C);
        Assert.Equal(1060, s.mgs.money);
    }

    [Fact]
    public void BuyingThenSellingBackCostsHalf()
    {
        var s = Shop();
        Keys(s, C, C, C);          // ダガー(35) for 210
        Keys(s, R, C, C, C);       // sold back: 3 × 35
        Assert.Equal(1000 - 210 + 105, s.mgs.money);
        Assert.Equal(0, s.mgs.allyClass[0].cItemMass);
    }

    [Fact]
    public void ShopListStaysWithinItsRows()
    {
        var s = Shop();
        var g = s.mss.guis;
        int n = s.mgs.shs.ss.itemNo.Count;
        for (int i = 0; i < n + 3; i++) s.Press(D);
        Assert.Equal(n - 1, MainGameScript.cNo[0] + MainGameScript.cNo[1]);
        Assert.Equal(4, MainGameScript.cNo[1]);
        Assert.Equal("命の水(1)  80P", g.itemText[0, 4].text);
        Assert.False(g.itemDownOject[0].gameObject.activeSelf);
        Assert.True(g.itemUpOject[0].gameObject.activeSelf);
        for (int i = 0; i < n + 3; i++) s.Press(U);
        Assert.Equal(new[] { 0, 0 }, new[] { MainGameScript.cNo[0], MainGameScript.cNo[1] });
        // the bag side moves over its nine rows, empty ones too
        Give(s, 0, 101, 1);
        Keys(s, R);
        for (int i = 0; i < 12; i++) s.Press(D);
        Assert.Equal(8, MainGameScript.cNo[3] + MainGameScript.cNo[4]);
        Assert.Equal(new[] { 0, 0 }, new[] { MainGameScript.cNo[0], MainGameScript.cNo[1] });
    }

    [Fact]
    public void ShopClosesWithZ()
    {
        var s = Shop();
        Keys(s, D, D);
        s.Press(Z);
        Assert.False(s.mss.shopF);
        Assert.False(s.mss.guis.moneyObject.gameObject.activeSelf);
        Assert.Equal(0, MainGameScript.cNo[1]);
        // back on the field: X opens the menu
        s.Press(X);
        Assert.True(s.mss.commandF);
    }
}
