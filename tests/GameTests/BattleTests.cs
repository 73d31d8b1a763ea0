/*
 * Plays the battle maps from preparation through the player's and CPU's turns by feeding keys to
 * the scene and checking its state and screen text. Prep starts a new game, fills extra allyClass
 * entries as the recruiting events do, and loads the map into preparation. Battle then deploys
 * members from the grid and starts turn 1. Cursor, Select and Has move the map cursor, open a
 * unit's menu and read which commands are on offer; Lit counts screen lines that begin with a
 * label, so tests can count the drawn tiles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Battles: the maps, preparation, the player's turn, EndPhase and the CPU's moves, played through the scene.</summary>
public class BattleTests
{
    /// <summary>
    /// U raises curPosY and D lowers it, which Cursor relies on.
    /// </summary>
    const KeyCode C = KeyCode.C, Z = KeyCode.Z, X = KeyCode.X, U = KeyCode.UpArrow, D = KeyCode.DownArrow, L = KeyCode.LeftArrow, R = KeyCode.RightArrow;

    /// <summary>Adds ally i (character cNo, job, one weapon) as the recruiting events do.</summary>
    static void Recruit(Scene s, int i, int cNo, int job, int weapon)
    {
        ref var a = ref s.mgs.allyClass[i];
        var cs = s.mss.stas.charaS[cNo];
        a.cEnable = true;
        a.cDeath = false;
        a.cLv = 1;
        a.cNo = cNo;
        a.cJob = job;
        a.cName = cs.cName;
        a.cSNo = cs.cSprite;
        // Base stats come from the character table entry for this cNo.
        a.cMHP = cs.clMHP; a.cMAP = cs.clMAP; a.cATK = cs.clATK; a.cDFE = cs.clDFE;
        a.cSPD = cs.clSPD; a.cTEC = cs.clTEC; a.cMAT = cs.clMAT; a.cMDF = cs.clMDF;
        // The weapon goes in slot 9 with 30 uses and is equipped; ItemSort moves it forward, and
        // the trade tests find it in slot 0.
        a.cpItem[9, 0] = weapon;
        a.cpItem[9, 1] = 30;
        a.cpItem[9, 2] = -1;
        a.ceItem[0] = 9;
        s.mgs.ItemSort(ref a);
        a.cHP = a.cAP = 999;
        // StatusUpdate runs last, after stats, items and equipment are in place.
        s.mgs.StatusUpdate(ref a);
    }

    /// <summary>New game with `allies` party members, loaded onto a battle map as the events do: preparation is up.</summary>
    static Scene Prep(int map, int allies = 1)
    {
        var s = Play.NewGame();
        // One row of cNo, job and weapon per extra member, so allies can be at most 4.
        int[][] more = { new[] { 52, 1, 22 }, new[] { 78, 4, 51 }, new[] { 9, 9, 12 } };
        for (int i = 1; i < allies; i++) Recruit(s, i, more[i - 1][0], more[i - 1][1], more[i - 1][2]);
        Play.Load(s, map, 0, 0);
        // Loading a battle map lands in preparation with loading already finished.
        Assert.True(s.mss.battleF && s.mss.prepF && !s.mss.mapLoad);
        return s;
    }

    /// <summary>Deploys the first n allies of the grid, starts the battle and clears the turn banner.</summary>
    static Scene Battle(int map, int allies = 1, int deploy = 1)
    {
        var s = Prep(map, allies);
        // Command 1 opens the deploy grid; each C deploys the member under the grid cursor and R
        // steps to the next, so deploy 0 leaves only locked-in members.
        Command(s, 1);
        for (int i = 0; i < deploy; i++)
        {
            if (i > 0) s.Press(R);
            s.Press(C);
        }
        // Z closes the grid, then command 7 and C start the battle.
        s.Press(Z);
        Command(s, 7);
        s.Press(C);
        Assert.False(s.mss.prepF);
        Assert.Contains("1ターン目\nプレイヤーのターンです", Small(s));
        s.Press(C);
        return s;
    }

    static bool Has(Scene s, int id)
    {
        // Fills the current command list; each entry holds its command id in element 0.
        var list = new List<object[]>();
        s.mgs.MenuCommand(ref list);
        return list.Any(c => (int)c[0] == id);
    }

    /// <summary>Moves the map cursor to (x, y) one key at a time.</summary>
    static void Cursor(Scene s, int x, int y)
    {
        // Each direction is capped at 40 presses, so an unreachable tile fails the assert instead
        // of looping.
        for (int i = 0; i < 40 && s.mgs.curPosX < x; i++) s.Press(R);
        for (int i = 0; i < 40 && s.mgs.curPosX > x; i++) s.Press(L);
        for (int i = 0; i < 40 && s.mgs.curPosY < y; i++) s.Press(U);
        for (int i = 0; i < 40 && s.mgs.curPosY > y; i++) s.Press(D);
        Assert.Equal((x, y), (s.mgs.curPosX, s.mgs.curPosY));
    }

    /// <summary>Selects the unit at (x, y): its command menu opens.</summary>
    static Character Select(Scene s, int x, int y)
    {
        Cursor(s, x, y);
        s.Press(C);
        // cFieldChaMap maps a tile to a cClass index, and the opened menu must belong to that
        // unit.
        Assert.Equal(s.mgs.cho[0], s.mgs.cClass[s.mgs.cFieldChaMap[x, y]]);
        return s.mgs.cho[0];
    }

    /// <summary>
    /// Counts screen lines that begin with the label and a space, such as the range tiles.
    /// </summary>
    static int Lit(Scene s, string name) => s.Screen().Split('\n').Count(l => l.StartsWith(name + " "));

    static (int, int) At(Character c) => (c.cPosX, c.cPosY);

    // ---entering a battle---

    [Fact]
    public void TheForestSpotStartsBattle31WithItsMusic()
    {
        var s = Play.NewGame();
        // Field map 1 at (1, 4) facing direction 3; walking up reaches the forest spot and its
        // prompt.
        Play.Load(s, 1, 1, 4, 3);
        Play.Walk(s, U);
        Assert.Contains("自然の森（南）でレベル上げでもするかな？", s.Screen());
        s.Press(C);
        // C accepts the prompt, and 200 frames cover the move to map 31.
        s.Wait(200);
        Assert.Equal(31, s.mgs.mapNo);
        Assert.True(s.mss.battleF && s.mss.prepF && !s.mss.fieldF);
        Assert.Contains("music bgmList[7] 0.25", s.Screen());
        Assert.Contains("勝利条件：敵を全滅させる", s.mss.guis.descriptionText.text);
    }

    [Theory]
    [InlineData(5, 5, 3, 3, 51, 8, 2752)]
    [InlineData(4, 6, 2, 3, 52, 8, 2752)]
    [InlineData(17, 5, 2, 4, 53, 9, 2753)]
    [InlineData(18, 4, 3, 4, 54, 9, 2753)]
    public void ThePromptsPickTheMapByTheWayYouCame(int x, int y, int dir, int presses, int map, int bgm, int taunt)
    {
        var s = Play.NewGame();
        Play.Load(s, 1, x, y, dir);
        // Each row's presses step through the prompt at that spot; the map chosen depends on
        // position and facing.
        for (int i = 0; i < presses; i++)
        {
            s.Press(C);
            s.Wait(2);
        }
        s.Wait(60);
        Assert.Equal(map, s.mgs.mapNo);
        Assert.True(s.mss.battleF && s.mss.prepF);
        Assert.Contains("music bgmList[" + bgm + "]", s.Screen());

        //出撃枠 → 敵 → 固定メンバーの順
        var ms = s.mss.maps.ms;
        // cClass is laid out as deploy slots, then enemies, then locked members, so the counts add
        // up and the slices below pick out each group.
        Assert.Equal(ms.playerMap.Count + ms.charaMap1.Count + ms.pLockMap.Count, s.mgs.cClass.Count);
        // Deploy slots not yet filled hold cNo -1.
        Assert.All(s.mgs.cClass.Take(ms.playerMap.Count), c => Assert.Equal(-1, c.cNo));
        var enemies = s.mgs.cClass.Skip(ms.playerMap.Count).Take(ms.charaMap1.Count).ToList();
        Assert.All(enemies, e => Assert.True(e.cAlly == 1 && e.cLv > 0 && e.ceItem[0] >= 0 && e.cHP == e.ctMHP));
        Assert.Equal(s.mgs.mplcClass, s.mgs.cClass.Skip(ms.playerMap.Count + ms.charaMap1.Count));

        //攻撃した敵が挑発する
        s.mgs.cho[0] = s.mgs.cClass[0];
        s.mgs.cho[1] = enemies[0];
        var e = s.mss.eves.EventCheck(map, -1, -1, 1);
        Assert.Equal(taunt, e.eNo);
        Assert.Equal(enemies[0], s.mgs.cClass[e.pItem2]);
    }

    // ---preparation---

    [Fact]
    public void StartIsRefusedWhileNobodyIsDeployed()
    {
        var s = Prep(31);
        Command(s, 7);
        s.Press(C);
        // With no one deployed, the start is refused and preparation stays on; C dismisses the
        // message.
        Assert.Contains("プレイヤーが操作できるキャラクターが存在しません。", Small(s));
        Assert.True(s.mss.prepF);
        s.Press(C);

        Command(s, 1);
        Assert.Contains("あと4キャラ選択できます。", Small(s));
        s.Press(C);
        s.Press(Z);
        // The first slot now holds ally 0's copy, matched by acNo and name.
        Assert.Equal(0, s.mgs.cClass[0].acNo);
        Assert.Equal(s.mgs.allyClass[0].cName, s.mgs.cClass[0].cName);
        Command(s, 7);
        s.Press(C);
        Assert.False(s.mss.prepF);
        // The second slot was never filled, so that unit stays disabled in the battle.
        Assert.False(s.mgs.cClass[1].cEnable);
        Assert.Contains("1ターン目", Small(s));
    }

    [Fact]
    public void NoMoreAlliesDeployThanTheMapHasSlots()
    {
        var s = Prep(51, allies: 4);
        // Map 51 has three slots for four members; the fourth C is refused with seList[5], and
        // ally 3 is not marked cJTB.
        Assert.Equal(3, s.mss.maps.ms.playerMap.Count);
        Command(s, 1);
        s.Press(C);
        for (int i = 1; i < 4; i++)
        {
            s.Press(R);
            Sounds();
            s.Press(C);
        }
        Assert.Contains("seList[5]", Sounds());
        Assert.False(s.mgs.allyClass[3].cJTB);
        Assert.Contains("あと0キャラ", Small(s));
        s.Press(Z);
        Assert.Equal(new[] { 0, 1, 2 }, s.mgs.cClass.Take(3).Select(c => c.acNo));
    }

    [Fact]
    public void TheMapViewShowsTerrainAndTogglesMarkerFlags()
    {
        var s = Prep(31);
        // Command 0 moves a free cursor: the field text names the tile's terrain, X toggles a
        // marker flag, and C on a unit shows its name.
        Command(s, 0);
        Cursor(s, 1, 1);
        Assert.Contains("fieldText: 森：回避率20", s.Screen());
        s.Press(X);
        Assert.True(s.mgs.flag[1, 1]);
        Assert.Contains("旗 flag (1.5, 1.5)", s.Screen());
        s.Press(X);
        Assert.DoesNotContain("旗 flag", s.Screen());

        Cursor(s, 4, 8);
        s.Press(C);
        Assert.Contains("mainName: 山の狩人", s.Screen());
    }

    [Fact]
    public void SwappingMovesAUnitToAnotherSlot()
    {
        var s = Prep(31);
        Command(s, 1);
        s.Press(C);
        s.Press(Z);
        // Command 2 with C picks the hero at (5, 1); three rights and C swap it with the unit in
        // the slot at (8, 1), cClass[2].
        Command(s, 2);
        s.Press(C);
        Assert.Contains("移動範囲 moveSpr (5.5, 1.5)", s.Screen());
        s.Press(R);
        s.Press(R);
        s.Press(R);
        s.Press(C);
        Assert.Equal((8, 1), At(s.mgs.cClass[0]));
        Assert.Equal((5, 1), At(s.mgs.cClass[2]));
        // Once the swap is done, no move-range tiles are drawn.
        Assert.Equal(0, Lit(s, "移動範囲"));
    }

    [Fact]
    public void StatusRaisesASkillWithSkillPoints()
    {
        var s = Prep(31);
        ref var hero = ref s.mgs.allyClass[0];
        hero.cSP = 7;
        Assert.Equal(50, hero.cSkill[0]);
        Command(s, 3);
        Assert.Contains("mainName: " + hero.cName, s.Screen());
        // These keys reach skill slot 0; raising it costs 5 SP, so 7 minus 5 leaves 2.
        s.Press(U);
        s.Press(R);
        s.Press(R);
        s.Press(R);
        s.Press(C);
        Assert.Contains("スキルポイントを5消費します。", Small(s));
        s.Press(C);
        Assert.Equal(51, hero.cSkill[0]);
        Assert.Equal(2, hero.cSP);
    }

    [Fact]
    public void ItemsEquipAndTradeBeforeTheBattle()
    {
        var s = Prep(31, allies: 2);
        ref var hero = ref s.mgs.allyClass[0];
        ref var bruno = ref s.mgs.allyClass[1];
        hero.cHP = 10;
        // Command 4 with two downs reaches slot 2, the healing item; after the confirmation, 10 +
        // 10 = 20 HP.
        Command(s, 4);
        s.Press(D);
        s.Press(D);
        s.Press(C);
        Assert.Contains("本当に薬草を使用しますか？", Small(s));
        s.Press(C);
        s.Wait(2);
        Assert.Equal(20, hero.cHP);
        s.Press(C);
        s.Press(Z);

        // Command 5 equips slot 1, item 2, the dagger.
        Command(s, 5);
        s.Press(D);
        s.Press(C);
        Assert.Contains("ダガーを装備した。", Small(s));
        Assert.Equal(2, hero.cpItem[hero.ceItem[0], 0]);
        s.Press(C);
        s.Press(Z);

        // Command 6 swaps slot 0 with the second member: the hero gets 22 and Bruno gets 2.
        Command(s, 6);
        s.Press(C);
        Assert.Equal(22, hero.cpItem[0, 0]);
        Assert.Equal(2, bruno.cpItem[0, 0]);
    }

    // ---the player's turn---

    [Fact]
    public void AMoveWalksItsRouteAndZUndoesIt()
    {
        var s = Battle(31);
        var hero = Select(s, 5, 1);
        // Command 0, then C on (3, 3), walks the hero there; 40 frames let the walk finish.
        Command(s, 0);
        Cursor(s, 3, 3);
        s.Press(C);
        s.Wait(40);
        Assert.Equal((3, 3), At(hero));
        Assert.True(hero.cMoved);
        // After a move, command 0 is no longer offered.
        Assert.False(Has(s, 0));
        Assert.Contains("カイル", s.mgs.cClass[s.mgs.cFieldChaMap[3, 3]].cName);

        // Z undoes the move: the hero is back at (5, 1), cMoved is cleared, and command 0 returns.
        s.Press(Z);
        Assert.Equal((5, 1), At(hero));
        Assert.False(hero.cMoved);
        Assert.True(Has(s, 0));
    }

    [Fact]
    public void TheMoveRangeCountsTerrainCosts()
    {
        var s = Battle(31);
        var hero = Select(s, 5, 1);
        Command(s, 0);
        // ctMo is the move budget, and cMoveRange holds the cost to reach each tile.
        Assert.Equal(6, hero.ctMo);
        //平地6マス先は届き、丘(2)を含む6マス先は届かない
        Assert.Equal(6, hero.cMoveRange[11, 1]);
        Assert.Equal(7, hero.cMoveRange[10, 2]);
        Assert.Contains("移動範囲 moveSpr (11.5, 1.5)", s.Screen());
        Assert.DoesNotContain("移動範囲 moveSpr (10.5, 2.5)", s.Screen());

        // C on an unreachable tile is refused with seList[5], and the hero stays put.
        Cursor(s, 10, 2);
        Sounds();
        s.Press(C);
        s.Wait(20);
        Assert.Contains("seList[5]", Sounds());
        Assert.Equal((5, 1), At(hero));
    }

    [Fact]
    public void AUnitInTheGateBlocksTheRouteBehindIt()
    {
        // deploy 0 leaves only the locked-in hero on map 53.
        var s = Battle(53, deploy: 0);
        var hero = s.mgs.mplcClass[0];
        Assert.Equal((2, 6), At(hero));
        Select(s, 2, 6);
        Command(s, 0);
        // With the way clear, (5, 6) costs 3.
        Assert.Equal(3, hero.cMoveRange[5, 6]);

        var guard = s.mgs.cClass.First(c => c.cAlly == 1);
        // A guard placed at (4, 6) blocks the line; after two frames, the cost to (5, 6) is over
        // budget and the move there fails.
        guard.cPosX = 4;
        guard.cPosY = 6;
        s.Wait(2);
        Assert.True(hero.cMoveRange[5, 6] > hero.ctMo);
        Cursor(s, 5, 6);
        s.Press(C);
        s.Wait(20);
        Assert.Equal((2, 6), At(hero));
    }

    [Fact]
    public void StatusAndEquipInTheBattle()
    {
        var s = Battle(31);
        var hero = Select(s, 5, 1);
        // Battle menu ids differ from preparation: 5 shows status and 7 opens equipment; one down
        // and C equip the dagger, whose range of 1 shows after a frame.
        Command(s, 5);
        Assert.Contains("mainName: " + hero.cName, s.Screen());
        s.Press(Z);
        Command(s, 7);
        s.Press(D);
        s.Press(C);
        Assert.Contains("ダガーを装備した。", Small(s));
        Assert.Equal(2, hero.cpItem[hero.ceItem[0], 0]);
        s.Wait(1);
        Assert.Equal(1, hero.cARange);
    }

    [Fact]
    public void TradingWithAnAdjacentAllyEndsTheAction()
    {
        var s = Battle(31, allies: 2, deploy: 2);
        var bruno = s.mgs.cClass[1];
        Assert.Equal((6, 1), At(bruno));
        var hero = Select(s, 5, 1);
        // Command 8 then R picks the ally on the right at (6, 1).
        Command(s, 8);
        s.Press(R);
        s.Press(C);
        Assert.Contains("交換したいアイテム", Small(s));
        s.Press(C);
        Assert.Equal(22, hero.cpItem[0, 0]);
        Assert.Equal(43, bruno.cpItem[0, 0]);
        // Z leaves the trade, and the action then counts as spent.
        s.Press(Z);
        Assert.True(hero.cActed);
        Assert.Equal(0, s.mgs.bms.phase);
    }

    [Fact]
    public void WaitGivesOneHPAndAPOnlyIfTheUnitDidNotMove()
    {
        var s = Battle(31, allies: 2, deploy: 2);
        var hero = s.mgs.cClass[0];
        var bruno = s.mgs.cClass[1];
        hero.cHP = 10;
        hero.cAP = 10;
        bruno.cHP = 10;
        Select(s, 5, 1);
        // Command 9 on an unmoved unit gives 1 HP and 1 AP, taking 10 to 11 for each.
        Command(s, 9);
        Assert.Equal((11, 11), (hero.cHP, hero.cAP));
        Assert.True(hero.cActed);
        Assert.Contains("行動済み end (5.5, 1.5)", s.Screen());

        // Bruno moves to (6, 3) first, so waiting gives nothing and his HP stays 10.
        Select(s, 6, 1);
        Command(s, 0);
        Cursor(s, 6, 3);
        s.Press(C);
        s.Wait(20);
        Command(s, 9);
        Assert.Equal(10, bruno.cHP);
    }

    [Fact]
    public void AnEnemysItemsCanBeViewed()
    {
        var s = Battle(31);
        var hunter = Select(s, 4, 8);
        // On an enemy, command 0 is not offered; command 11 lists its items.
        Assert.False(Has(s, 0));
        Command(s, 11);
        Assert.Contains("狩人の弓", s.Screen());
        Assert.Contains("薬草", s.Screen());
        s.Press(Z);
        Assert.Equal(1, hunter.cAlly);
    }

    [Fact]
    public void EscapeIsOfferedWhileAnotherMemberStaysAndTakesTheUnitOff()
    {
        var lone = Battle(31);
        Select(lone, 5, 1);
        // With a lone member, escape (command 20) is not in the menu.
        Assert.False(Has(lone, 20));

        var s = Battle(31, allies: 2, deploy: 2);
        var hero = Select(s, 5, 1);
        Command(s, 20);
        Assert.Contains("本当に脱出しますか？", Small(s));
        s.Press(C);
        s.Wait(2);
        Assert.True(hero.cEscape);
        Assert.False(hero.cDisplay);
        Assert.Equal(1, s.mgs.bms.escapeMass[0]);
        //次のキャラのメニューは先頭から
        var other = s.mgs.cClass.First(c => c.acNo == 1);
        Select(s, other.cPosX, other.cPosY);
        // A menuCursor sum of 0 means the next unit's menu starts at the top.
        Assert.Equal(0, MainGameScript.menuCursor[0] + MainGameScript.menuCursor[1]);
    }

    [Fact]
    public void XShowsAndHidesAnEnemysThreatRange()
    {
        var s = Battle(31);
        Cursor(s, 4, 8);
        // X with the cursor on an enemy turns its threat range on, and a second X turns it off.
        s.Press(X);
        var hunter = s.mgs.cClass[s.mgs.cFieldChaMap[4, 8]];
        Assert.True(hunter.enemyRangeCheak);
        //移動5 + 弓2: 小川の手前までは届くが、出撃枠までは届かない
        Assert.Contains("敵範囲 team (4.5, 5.5)", s.Screen());
        Assert.DoesNotContain("敵範囲 team (5.5, 1.5)", s.Screen());
        Assert.Equal(0, hunter.eTotalRange[4, 8]);
        Assert.True(Lit(s, "敵範囲") > 10);
        s.Press(X);
        Assert.Equal(0, Lit(s, "敵範囲"));
    }

    [Fact]
    public void EndingTheTurnAsksThenRegeneratesAndAppliesTheTiles()
    {
        var s = Battle(31, allies: 2, deploy: 2);
        var hero = s.mgs.cClass[0];
        var bruno = s.mgs.cClass[1];
        // Skill 56 in slot 1 adds 5 HP at turn end to the 1 HP from waiting: 10 + 1 + 5 = 16.
        hero.cSkill[1] = 56;
        hero.cHP = 10;
        var hp = bruno.cHP;
        Select(s, 5, 1);
        Command(s, 0);
        Cursor(s, 3, 3);
        s.Press(C);
        s.Wait(40);
        Command(s, 9);
        //毒の沼に立たせる
        bruno.cPosX = 11;
        bruno.cPosY = 4;
        // With AP 0 on the swamp, turn end costs Bruno 5 HP and leaves him 5 AP.
        bruno.cAP = 0;

        // Z with no unit selected asks to end the turn; the second Z declines and doTeam stays 0;
        // a third Z and C confirm.
        s.Press(Z);
        Assert.Contains("ターンを終了しますか？", Small(s));
        s.Press(Z);
        Assert.Equal(0, s.mgs.bms.doTeam);
        s.Press(Z);
        s.Press(C);
        s.Wait(2);
        Assert.Equal(10 + 1 + 5, hero.cHP);
        Assert.Equal((hp - 5, 5), (bruno.cHP, bruno.cAP));
        Assert.Contains("1ターン目\n敵のターンです", Small(s));
    }

    // ---the CPU---

    [Fact]
    public void TheThugsChargeOnTheirTurnAndThePlayersTurnComesBack()
    {
        var s = Battle(51);
        var hero = s.mgs.cClass[0];
        var enemies = s.mgs.cClass.Where(c => c.cAlly == 1).ToList();
        var start = enemies.Select(At).ToList();
        int Dist(Character c) => System.Math.Abs(c.cPosX - hero.cPosX) + System.Math.Abs(c.cPosY - hero.cPosY);
        var before = enemies.Select(Dist).ToList();
        // The first enemy starts with item 1 equipped.
        Assert.Equal(1, enemies[0].cpItem[enemies[0].ceItem[0], 0]);

        s.Press(Z);
        s.Press(C);
        s.Wait(2);
        Assert.Contains("1ターン目\n敵のターンです", Small(s));
        s.Press(C);
        // 300 frames cover every enemy's move and the hand back to the player.
        s.Wait(300);
        //突撃(cNPer 2)は近づき、待ち(cNPer 1)の用心棒は届く相手がいないので動かない
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].cNPer == 2) Assert.True(Dist(enemies[i]) < before[i], enemies[i].cName);
            else Assert.Equal(start[i], At(enemies[i]));
        }
        //届く相手がいないので、いちばん強い武器(ダガー)に持ちかえる
        Assert.Equal(2, enemies[0].cpItem[enemies[0].ceItem[0], 0]);
        Assert.Equal(2, s.mgs.bms.turn);
        Assert.Contains("2ターン目\nプレイヤーのターンです", Small(s));
        s.Press(C);
        Select(s, 6, 1);
        // The player's unit can move again in turn 2.
        Assert.True(Has(s, 0));
    }

    [Fact]
    public void TheCPUAimsAtTheLikelierKillCountingEveryOrderOfItsStrikes()
    {
        var s = Battle(31, allies: 2, deploy: 2);
        var hero = s.mgs.cClass[0];
        var bruno = s.mgs.cClass[1];
        var enemies = s.mgs.cClass.Where(c => c.cAlly == 1).ToList();
        var hunter = enemies[0];
        // cNPer 0 keeps the second enemy in place, and Put refreshes its tile, so only the hunter
        // acts.
        enemies[1].cNPer = 0;
        Put(enemies[1], enemies[1].cPosX, enemies[1].cPosY);
        Put(hunter, 4, 4);
        Put(bruno, 3, 2);
        Put(hero, 6, 2);
        //連撃: ブルーノには2回(命中78)、カイルには1回(命中76)。どちらも1回当たれば倒れる
        hunter.cSkill[1] = 81;
        // These set total SPD to 20 for the hunter and 10 for Bruno, whatever ctSPD adds; 10 ahead
        // gives Bruno's two strikes.
        hunter.cSPD += 20 - hunter.ctSPD;
        bruno.cSPD += 10 - bruno.ctSPD;
        bruno.cHP = 3;
        hero.cHP = 5;
        var toBruno = s.mgs.bms.AttackForecast(hunter, bruno);
        var toHero = s.mgs.bms.AttackForecast(hunter, hero);
        Assert.Equal((78, 2), (toBruno.hit, toBruno.strikes));
        Assert.Equal((76, 1), (toHero.hit, toHero.strikes));
        // One frame puts the hand-placed units into the field map before the enemy turn.
        s.Wait(1);
        //倒せる見込みは 1 - 0.22² = 95% 対 76%
        string seen = EnemyTurn(s);
        Assert.Contains("山の狩人の攻撃！ブルーノ", seen);
        Assert.DoesNotContain("山の狩人の攻撃！カイル", seen);
    }

    [Fact]
    public void LockedMembersEachGetTheirOwnCopy()
    {
        var s = Prep(53, allies: 2);
        var hero = s.mgs.mplcClass[0];
        Assert.True(hero.cBLock && s.mgs.allyClass[0].cBLock);
        Assert.Equal((0, 43), (hero.acNo, hero.cpItem[0, 0]));

        //2人目の固定メンバーを足して組み直す
        s.mss.maps.ms.pLockMap.Add(new[] { 1, 0, 0, 2, 4 });
        var extra = new Character();
        s.mgs.mplcClass.Add(extra);
        s.mgs.allyClass[0].cHP = 5;
        // AllAToC refills each locked copy from its ally: the hero takes ally 0's 5 HP, and extra
        // becomes ally 1 with item 22 at (2, 4), the last two numbers of the added row.
        s.mgs.bms.AllAToC();
        Assert.Equal((0, 5, (2, 6)), (hero.acNo, hero.cHP, At(hero)));
        Assert.Equal((1, 22, (2, 4)), (extra.acNo, extra.cpItem[0, 0], At(extra)));
    }
}
