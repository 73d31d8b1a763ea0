/*
 * Plays whole battles through the scene with simulated key presses, then checks game state and
 * screen text. Battle seeds the random source, starts a new game on a battle map, deploys the hero
 * unless the map has locked-in members, and starts the battle. Select, Attack and Settle open a
 * unit's command menu, run an attack, and press C until the game waits for a command again. Each
 * test sets stats and positions by hand before acting, so the hits, kills, experience and item
 * counts it checks follow from those values and the seed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Battles: attacks, the CPU's attacks and items, unlocking, battle items, victory and defeat, played through the scene.</summary>
public class AttackTests
{

    const KeyCode C = KeyCode.C, Z = KeyCode.Z, D = KeyCode.DownArrow;

    /// <summary>A new game on a battle map: the hero deployed (or locked in), the battle started, the turn banner cleared.</summary>
    static Scene Battle(int map, int seed = 1)
    {
        // The seed is set before the game is made, so a test plays the same way on every run; the
        // hit-and-miss test picks seed 5 for its mix of results.
        Random.InitState(seed);
        var s = Play.NewGame();
        Play.Load(s, map, 0, 0);
        // Maps with locked-in members already have the hero on the field, so the deploy steps
        // (command 1, C, Z) are skipped there; on other maps they put the first ally in a slot.
        if (s.mss.maps.ms.pLockMap.Count == 0)
        {
            Command(s, 1);
            s.Press(C);
            s.Press(Z);
        }
        // After command 7, the first C starts the battle and the second clears the turn banner;
        // prepF being false confirms that preparation is over.
        Command(s, 7);
        s.Press(C);
        s.Press(C);
        Assert.False(s.mss.prepF);
        return s;
    }

    /// <summary>
    /// acNo 0 marks the first party member's copy among the battle units; First throws if no such
    /// unit is on the field.
    /// </summary>
    static Character Hero(Scene s) => s.mgs.cClass.First(c => c.acNo == 0);

    /// <summary>
    /// cAlly 1 marks the enemy side, and the list keeps cClass order, so index 0 is the first enemy
    /// loaded for the map.
    /// </summary>
    static List<Character> Enemies(Scene s) => s.mgs.cClass.Where(c => c.cAlly == 1).ToList();

    /// <summary>Opens the unit's command menu (the map is redrawn first, so units put by hand are on it).</summary>
    static void Select(Scene s, Character c)
    {
        // One frame first lets the map be redrawn, so a unit moved with Put sits in the field map
        // at its new tile before the cursor is set there.
        s.Wait(1);
        (s.mgs.curPosX, s.mgs.curPosY) = (c.cPosX, c.cPosY);
        // The cursor fields are set directly rather than stepped with keys; C then opens the menu
        // of the unit under the cursor, and cho[0] must be that unit.
        s.Press(C);
        Assert.Equal(c, s.mgs.cho[0]);
    }

    /// <summary>Attacks the nearest unit in range (the cursor starts on it) and plays the exchange to its end.</summary>
    static string Attack(Scene s, Character c)
    {
        Select(s, c);
        // Command 1 opens target choice with the cursor already on the nearest unit in range, so a
        // single C confirms that target.
        Command(s, 1);
        s.Press(C);
        return Settle(s);
    }

    /// <summary>Presses C through events, attacks and item results until the game waits for a command; returns what was shown.</summary>
    static string Settle(Scene s, int n = 40, int wait = 25)
    {
        // Every screen is appended, so text shown only between two presses can still be found with
        // Contains.
        string seen = "";
        // n caps the presses, so a state that never clears ends the loop and returns what was seen
        // instead of hanging.
        for (int i = 0; i < n; i++)
        {
            s.Wait(wait);
            seen += s.Screen();
            // C is pressed only while one of eventF, dacaF, itemF, mapLoad or titleLoadF is set;
            // once all are clear, the game is waiting for a command.
            if (!(s.mss.eventF || s.mss.dacaF || s.mss.itemF || s.mss.mapLoad || s.mss.titleLoadF))
            {
                break;
            }
            s.Press(C);
        }
        return seen;
    }

    // ---the player's attack---

    [Fact]
    public void AnAttackThatKillsTakesTheUnitOffAndGivesExperience()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        // The hunter goes where the cursor lands for the attack; with 5 HP against 11 damage, one
        // hit kills it.
        Put(hunter, 5, 3);
        hunter.cHP = 5;
        // With these TEC values, the forecast reads hit 100 and damage 11, as the status text
        // below checks.
        hunter.cTEC = 100;
        hero.cTEC = 60;
        Select(s, hero);
        Command(s, 1);
        Assert.Equal((5, 3), (s.mgs.curPosX, s.mgs.curPosY));
        Assert.Contains("移動範囲 atkSpr (5.5, 3.5)", s.Screen());
        Assert.Contains("命中100 ダメージ11", s.mss.guis.statusText[0].text);
        s.Press(C);
        string seen = Settle(s);
        Assert.Contains("山の狩人に11のダメージ。", seen);
        Assert.Contains("山の狩人は倒れた。", seen);
        Assert.Contains("seList[21]", seen);
        Assert.True(hunter.cDeath);
        Assert.False(hunter.cDisplay);
        // -1 in cFieldChaMap marks the tile as empty once the dead unit is taken off.
        Assert.Equal(-1, s.mgs.cFieldChaMap[5, 3]);
        //ロングボウの経験値10 + 同じレベルを倒した20
        Assert.Equal(10 + 20, hero.cExp);
        Assert.Equal(BattleModeScript.killSP, hero.cSP);
        // Uses left on the item in slot 0 and the hero's AP are checked after this single attack.
        Assert.Equal((29, 22), (hero.cpItem[0, 1], hero.cAP));
        Assert.True(hero.cActed);
        // Phase is back to 0, as after the other finished actions.
        Assert.Equal(0, s.mgs.bms.phase);
    }

    [Fact]
    public void AttacksHitMissAndCriticalAndTheTargetCountersInRange()
    {
        // Seed 5 with the stats below gives one exchange holding a miss, a critical and a counter.
        var s = Battle(31, seed: 5);
        var hero = Hero(s);
        var swordsman = s.mgs.cClass.First(c => c.cNo == 40);
        Put(swordsman, 5, 2);
        //命中は6割ほど、急所は4割ほど、連撃で8回
        hero.cSkill[1] = 81;
        hero.cSPD = 160;
        hero.cTEC = 76;
        swordsman.cSPD = 85;
        // 99 uses keep the repeated strikes from breaking the weapon, and 999 HP keeps the
        // swordsman alive to counter.
        hero.cpItem[0, 1] = 99;
        swordsman.cMHP = 999;
        swordsman.cHP = 999;
        string seen = Attack(s, hero);
        Assert.Contains("の攻撃！はぐれ剣士に", seen);
        Assert.Contains("はぐれ剣士はかわした。", seen);
        Assert.Contains("急所に当たった！", seen);
        //木刀は隣に届くので反撃がある
        Assert.Contains("はぐれ剣士の攻撃！", seen);
        Assert.True(swordsman.cHP < 999);
    }

    [Fact]
    public void ZBacksOutOfTheAttackAndTheTauntPlaysOncePerBase()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        Put(hunter, 5, 4);
        Select(s, hero);
        Command(s, 1);
        // Z in target choice cancels: no check flag is set, the cursor returns to the hero at (5,
        // 1), and no exchange starts.
        s.Press(Z);
        Assert.False(MainGameScript.cCheck[0]);
        Assert.Equal((5, 1), (s.mgs.curPosX, s.mgs.curPosY));
        Assert.False(s.mss.dacaF);

        // A second Z closes the menu, so Attack can select the hero from the map again.
        s.Press(Z);
        string first = Attack(s, hero);
        // The first attack on this map shows the taunt and sets eventFlag 110.
        Assert.Contains("bigText: キュルル～ン", first);
        Assert.True(s.mss.eventFlag[110]);
        // cActed is cleared by hand so the hero can attack twice in one turn; with flag 110
        // already set, the second attack has no taunt.
        hero.cActed = false;
        string second = Attack(s, hero);
        Assert.DoesNotContain("キュルル～ン", second);
        Assert.Contains("カイルの攻撃！", second);
    }

    // ---the CPU---

    [Fact]
    public void TheCPUWalksUpAndAttacksWithItsWeapon()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        Put(hunter, 5, 5);
        hunter.cTEC = 60;
        // The forecast is taken before the enemy turn, so the damage in the message and the HP
        // lost can be compared with it.
        int damage = s.mgs.bms.AttackForecast(hunter, hero).damage;
        int uses = hunter.cpItem[0, 1];
        int ap = hunter.cAP;
        string seen = EnemyTurn(s);
        Assert.Contains("山の狩人の攻撃！カイルに" + damage + "のダメージ。", seen);
        // The hero ends at maximum HP minus one forecast hit.
        Assert.Equal(hero.ctMHP - damage, hero.cHP);
        Assert.Equal(uses - 1, hunter.cpItem[0, 1]);
        Assert.Equal(ap - s.mss.stas.itemS[42].iCostAP, hunter.cAP);
        // The turn 2 banner shows the enemy turn ran to its end.
        Assert.Contains("2ターン目", s.mss.guis.smallText.text);
    }

    [Fact]
    public void TheCPUHealsWithAnItemWhenNobodyIsInReach()
    {
        var s = Battle(31);
        var keeper = Enemies(s)[2];
        // cNPer 0 is checked because it keeps this enemy in place; with no one in reach, its item
        // is the only action left.
        Assert.Equal(0, keeper.cNPer);
        // Item 101 with 3 uses goes in slot 1; from 5 HP it heals 10 to reach 15, and one use is
        // spent.
        keeper.cpItem[1, 0] = 101;
        keeper.cpItem[1, 1] = 3;
        keeper.cHP = 5;
        string seen = EnemyTurn(s);
        Assert.Contains("山の狩人は薬草を使った。", seen);
        Assert.Equal(15, keeper.cHP);
        Assert.Equal(2, keeper.cpItem[1, 1]);
    }

    [Fact]
    public void TheCPUsHealingBookAlsoHealsAWoundedAllyNearby()
    {
        var s = Battle(31);
        var keeper = Enemies(s)[2];
        var friend = Enemies(s)[0];
        keeper.cpItem[1, 0] = 142;
        keeper.cpItem[1, 1] = 3;
        //動かず、自分の薬も持たない仲間を隣に
        friend.cNPer = 0;
        // Slots 1 to 9 are emptied so the friend has nothing of its own to heal with.
        for (int r = 1; r < 10; r++) { friend.cpItem[r, 0] = 0; }
        Put(friend, keeper.cPosX, keeper.cPosY - 1);
        friend.cHP = 2;
        string seen = EnemyTurn(s);
        Assert.Contains("山の狩人は癒しの書を使った。", seen);
        Assert.Contains(friend.cName + "も回復した。", seen);
        // Starting from 2 HP, the friend must gain at least 12 from the book.
        Assert.True(friend.cHP >= 14);
    }

    // ---locks and items---

    [Fact]
    public void ALockInBattleOpensOnlyWithSkill52AndZBacksOut()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var keeper = Enemies(s)[2];
        // The keeper is sent far off, and the hero goes beside the door, which command 4 puts the
        // cursor on at (13, 8).
        Put(keeper, 1, 10);
        Put(hero, 13, 7);
        var door = s.mgs.foClass.First(o => o.oType == 3);
        Select(s, hero);
        Command(s, 4);
        Assert.Equal((13, 8), (s.mgs.curPosX, s.mgs.curPosY));
        // Z backs out of the lock choice without acting.
        s.Press(Z);
        Assert.False(MainGameScript.cCheck[0]);

        // Command 4 is opened again and confirmed; without skill 52 the door stays enabled and the
        // hero's action is not spent.
        s.Press(C);
        s.Press(C);
        Assert.Contains("鍵を開けられなかった。", Settle(s));
        Assert.True(door.oEnable);
        Assert.False(hero.cActed);

        // Skill slot 1 set to 52 lets the same command open the door (oEnable false) and end the
        // hero's action.
        hero.cSkill[1] = 52;
        Command(s, 4);
        s.Press(C);
        Assert.False(door.oEnable);
        Assert.True(hero.cActed);
        Assert.Contains("seList[10]", s.Screen());
    }

    [Fact]
    public void SearchingTheChestInBattleGivesItsItemAndEndsTheAction()
    {
        var s = Battle(31);
        var hero = Hero(s);
        // From (13, 9), command 3 searches the chest next to the hero.
        Put(hero, 13, 9);
        Select(s, hero);
        Command(s, 3);
        Assert.Contains("カイルは / 上聖水を手に入れた。", Settle(s));
        // Item 112 with 2 uses lands in slot 3, and eventFlag 152 is set, so the item is taken
        // once.
        Assert.Equal((112, 2), (hero.cpItem[3, 0], hero.cpItem[3, 1]));
        Assert.True(s.mss.eventFlag[152]);
        Assert.True(hero.cActed);
    }

    [Fact]
    public void ABattleItemHealsAndEndsTheActionButAWeaponIsRefused()
    {
        var s = Battle(31);
        var hero = Hero(s);
        hero.cHP = 10;
        Select(s, hero);
        // Command 6 lists the hero's items; the two Cs choose slot 0, the weapon, which is refused
        // without ending the action.
        Command(s, 6);
        s.Press(C);
        s.Press(C);
        Assert.Contains("ロングボウは使用できません。", s.mss.guis.smallText.text);
        s.Press(C);
        Assert.False(hero.cActed);

        // Two downs reach slot 2, the healing item; two Cs use it, taking 10 HP to 20.
        s.Press(D);
        s.Press(D);
        s.Press(C);
        s.Press(C);
        Assert.Contains("カイルは薬草を使った。", s.mss.guis.smallText.text);
        Assert.Equal(20, hero.cHP);
        //薬草は1回きりなので持ち物から消える
        Assert.Equal((2, 0), (hero.cItemMass, hero.cpItem[2, 0]));
        // The last C closes the result, which ends the action and item mode.
        s.Press(C);
        Assert.True(hero.cActed);
        Assert.False(s.mss.itemF);
        Assert.Equal(0, s.mgs.bms.phase);
    }

    // ---victory and defeat---

    [Theory]
    [InlineData(31, "強くなったのか？", 1)]
    [InlineData(52, "楽勝。", 1)]
    [InlineData(53, "後は帰るだけだ。", 61)]
    public void KillingTheLastEnemyPlaysTheVictoryAndGoesBack(int map, string line, int back)
    {
        var s = Battle(map);
        var hero = Hero(s);
        var last = Enemies(s)[0];
        // All other enemies are disabled, so this kill is the last one.
        foreach (var e in Enemies(s).Skip(1)) e.cEnable = false;
        Put(last, hero.cPosX + 1, hero.cPosY);
        // One HP makes a single hit win, and level 1 fixes the kill experience at 20.
        last.cHP = 1;
        last.cLv = 1;
        hero.cTEC = 60;
        Select(s, hero);
        Command(s, 1);
        s.Press(C);
        string seen = "";
        // C is pressed until the map number changes, capped at 20 rounds, collecting the victory
        // lines on the way.
        for (int i = 0; i < 20 && s.mgs.mapNo == map; i++)
        {
            s.Wait(25);
            seen += s.Screen();
            s.Press(C);
        }
        s.Wait(30);
        Assert.Contains(line, seen);
        Assert.Equal(back, s.mgs.mapNo);
        Assert.True(s.mss.fieldF && !s.mss.battleF);
        //CharacterToA が経験値を書き戻す
        Assert.Equal(s.mss.stas.itemS[43].iGetEXP + 20, s.mgs.allyClass[0].cExp);
        // Map 53 goes back to map 61 and event 83, which plays through to the title screen.
        if (back == 61)
        {
            Assert.Equal(83, s.mss.eventNo[0]);
            // The ending needs a longer settle: 80 presses of 40 frames each.
            Assert.Contains("製品版に続く。", Settle(s, 80, 40));
            Assert.True(s.mss.titleF);
        }
    }

    [Fact]
    public void LosingTheLastMemberIsGameOverAndBackToTheTitle()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var swordsman = s.mgs.cClass.First(c => c.cNo == 40);
        Put(swordsman, 5, 2);
        // With the seed and these stats, the hero's strike is dodged and the counter takes the
        // hero's last HP.
        swordsman.cSPD = 60;
        swordsman.cTEC = 60;
        hero.cHP = 1;
        string seen = Attack(s, hero);
        Assert.Contains("はぐれ剣士はかわした。", seen);
        Assert.Contains("カイルは倒れた。", seen);
        Assert.Contains("ゲームオーバー", seen);
        Assert.True(s.mss.titleF);
        Assert.False(s.mss.battleF);
    }

    // ---rules---

    [Fact]
    public void HitAndCriticalStayIn0To100AndDamageIsAtLeast1()
    {
        var s = Battle(31);
        var bms = s.mgs.bms;
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        var f = bms.AttackForecast(hero, hunter);
        // Starting stats keep values inside their bounds, so hit is HIR minus EVR, damage is ATK
        // minus DFE, and a critical adds 10.
        Assert.Equal(hero.ctHIR - hunter.ctEVR, f.hit);
        Assert.Equal(hero.ctATK - hunter.ctDFE, f.damage);
        Assert.Equal(f.damage + 10, f.criDamage);
        // TEC 200 pushes both hit and critical past 100, and both are capped there.
        hero.cTEC = 200;
        Assert.Equal((100, 100), (bms.AttackForecast(hero, hunter).hit, bms.AttackForecast(hero, hunter).cri));
        // Huge SPD, TEC and DFE on the target push hit and critical below 0 and damage below 1;
        // they end at 0, 0, 1 and 1.
        hunter.cSPD = 400;
        hunter.cTEC = 400;
        hunter.cDFE = 99;
        f = bms.AttackForecast(hero, hunter);
        Assert.Equal((0, 0, 1, 1), (f.hit, f.cri, f.damage, f.criDamage));
    }

    [Fact]
    public void Skill81StrikesOnceMorePer10SpeedUpToTheWeaponsUses()
    {
        var s = Battle(31);
        var bms = s.mgs.bms;
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        // This sets the hero's total SPD to the hunter's plus 29, whatever ctSPD adds on top of
        // cSPD.
        hero.cSPD += hunter.ctSPD + 29 - hero.ctSPD;
        Assert.Equal(1, bms.AttackForecast(hero, hunter).strikes);
        hero.cSkill[1] = 81;
        // Skill 81 adds one strike per full 10 SPD ahead: 29 ahead gives 1 + 2 = 3.
        Assert.Equal(3, bms.AttackForecast(hero, hunter).strikes);
        hero.cpItem[0, 1] = 2;
        // Two uses left cap the strikes at 2.
        Assert.Equal(2, bms.AttackForecast(hero, hunter).strikes);
        hero.cSPD = 0;
        Assert.Equal(1, bms.AttackForecast(hero, hunter).strikes);
        hero.cAP = 1;
        // AP also limits strikes: at 1 AP, none is forecast.
        Assert.Equal(0, bms.AttackForecast(hero, hunter).strikes);
    }

    [Fact]
    public void AWeaponBreaksOnItsLastUseAndCanNoLongerAttack()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        Put(hunter, 5, 4);
        hunter.cMHP = hunter.cHP = 99;
        // One use left, so this attack spends it and breaks the weapon.
        hero.cpItem[0, 1] = 1;
        Assert.Contains("ロングボウは壊れた。", Attack(s, hero));
        // ceItem[0] of -1 means nothing is equipped, and item 43 is gone from all ten slots.
        Assert.Equal(-1, hero.ceItem[0]);
        Assert.DoesNotContain(43, Enumerable.Range(0, 10).Select(r => hero.cpItem[r, 0]));
        hero.cActed = false;
        Select(s, hero);
        Command(s, 1);
        // Command 1 now shows the no-weapon message, and C dismisses it without starting an
        // exchange.
        Assert.Contains("使える武器を装備していません。", s.mss.guis.smallText.text);
        s.Press(C);
        Assert.False(s.mss.dacaF);
    }

    [Fact]
    public void ALevelComesEvery100ExperienceWithSPAndGrowth()
    {
        var s = Battle(31);
        var bms = s.mgs.bms;
        var hero = Hero(s);
        // Sums the growth stats, so a level-up can be shown to raise at least one of them.
        int stats() => hero.cMHP + hero.cMAP + hero.cATK + hero.cDFE + hero.cSPD + hero.cTEC + hero.cMAT + hero.cMDF + hero.cMo;
        int before = stats();
        // levelExp minus 1 stays one short of a level: still level 1, with 99 experience and no
        // SP, so levelExp is 100.
        bms.ExpGet(hero, BattleModeScript.levelExp - 1);
        Assert.Equal((1, 99, 0), (hero.cLv, hero.cExp, hero.cSP));
        s.Screen();
        // 99 + 151 = 250, which is two levels (to level 3) with 50 left over, and levelSP for each
        // level gained.
        string t = bms.ExpGet(hero, 151);
        Assert.Equal((3, 50, 2 * BattleModeScript.levelSP), (hero.cLv, hero.cExp, hero.cSP));
        Assert.Contains("カイルはレベル3になった！", t);
        Assert.Contains("seList[13]", s.Screen());
        Assert.True(stats() > before);
        // Against hero level 1, a level-0 kill gives 5 and a level-20 kill gives 50.
        Assert.Equal(5, bms.KillExp(hero, new Character { cLv = 0 }));
        Assert.Equal(50, bms.KillExp(hero, new Character { cLv = 20 }));
    }

    [Fact]
    public void AStealOnACriticalTakesAnItemTheTargetDoesNotHold()
    {
        var s = Battle(31);
        var hero = Hero(s);
        var hunter = Enemies(s)[0];
        // With 99 HP the hunter survives, and TEC 200 makes the hit a capped critical, which
        // triggers the steal.
        Put(hunter, 5, 4);
        hunter.cMHP = hunter.cHP = 99;
        hero.cTEC = 200;
        // Skill slot 0 holds 50, the steal.
        Assert.Equal(50, hero.cSkill[0]);
        Assert.Contains("カイルは山の狩人から薬草を盗んだ！", Attack(s, hero));
        // The stolen 101 joins the hero's own 101, and the hunter is left with only its weapon,
        // 42.
        Assert.Equal(new[] { 43, 2, 101, 101 }, Enumerable.Range(0, 4).Select(r => hero.cpItem[r, 0]));
        Assert.Equal((1, 42), (hunter.cItemMass, hunter.cpItem[0, 0]));
    }
}
