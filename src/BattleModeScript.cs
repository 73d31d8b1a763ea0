/*
 * Runs the per-frame battle actions of a grid tactics game: choosing an attack target, setting up
 * a CPU attack, playing out the strikes and counterattack, stealing, awarding experience and level
 * growth, opening keys, and using items. An attack starts when BattleBefore or EnemyBattleBefore
 * fills mgs.cho[0] (attacker) and mgs.cho[1] (defender) and calls AttackStart, which sets dacaF
 * and resets dPhase. DamageCalculation then runs each frame, swapping atkChara and dfeChara for
 * the counter, until AttackEnd clears the flags and marks the attacker as acted. Item use works
 * the same way: a first frame with inputlag 0 applies the item, and later frames wait for a key
 * press that clears itemF.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleModeScript : MonoBehaviour
{
    /// <summary>
    /// Shared game state: the character list, map grids, cursor, UI and input are all reached
    /// through this reference.
    /// </summary>
    public MainGameScript mgs;
    /// <summary>
    /// x and y are passed by ref to ItemListUI as the list position in the battle item view. They
    /// are reset to 0, together with z, when an item use ends the action.
    /// </summary>
    private int x, y, z;
    /// <summary>
    /// Distance between attacker and defender, taken from cActionRange when the attack is
    /// confirmed. The counterattack reach check reuses it, since the distance is the same both
    /// ways.
    /// </summary>
    public int bRange;
    /// <summary>
    /// Becomes true once the counterattack has begun. This stops a second counter, and it also
    /// turns off stealing for the counter's strikes.
    /// </summary>
    bool dEnd;
    /// <summary>
    /// dPhase is the step of DamageCalculation, from 0 to 5. dCount counts the frames spent showing
    /// one strike in step 2.
    /// </summary>
    int dPhase,dCount;
    /// <summary>
    /// dDamage holds the damage of the last strike, or 0 on a miss. rCount is how many strikes the
    /// current attacker still has left.
    /// </summary>
    int cNo, dDamage, rCount;
    /// <summary>
    /// cri records whether the last strike was critical, and Steal reads it. steal allows only one
    /// theft per attack. reMember is set whenever a strike brings HP to 0.
    /// </summary>
    bool cri, steal,reMember;
    public int turn,doTeam;

    public bool doTeamEnd,doTeamFirst;

    /// <summary>
    /// BattleMode step: set to 0 when an action finishes, 4 while a CPU attack plays out, and 10 to
    /// send the CPU to its item step.
    /// </summary>
    public int phase,cpuCount;

    bool targetBeforeMove;

    /// <summary>
    /// The opposing character under the cursor during target selection. It stays null when the
    /// cursor is not on a living enemy within cARange.
    /// </summary>
    public Character target;


    /// <summary>
    /// 戦闘の毎フレーム、BattleMode の前: 範囲アイコンを隠し、
    /// 範囲を見せているキャラ(enemyRangeCheak)の eTotalRange を今の位置から作り直す
    /// (動けるマスが0、そこから攻撃の届くマスが1~)．
    /// </summary>
    public void FieldRangeReset()
    {
        // Icons are cleared before anything is rebuilt, so only this frame's ranges get drawn.
        mgs.FieldIconReset();
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            Character c = mgs.cClass[i];
            // Only enabled, displayed characters with enemyRangeCheak set are rebuilt. Every other
            // character keeps its previous eTotalRange.
            if (c.cEnable && c.cDisplay && c.enemyRangeCheak)
            {
                //移動範囲は写しで数える(cMoveRange は行動中の計算に使う)
                int[,] m = new int[mgs.mapLengthX, mgs.mapLengthY];
                ChaTotalRangeSet(c, c.ctMo, ref m, c.cATKMaxRange, ref c.eTotalRange, false);
            }
        }
    }

    /// <summary>
    /// CPUの装備: 使える武器(種類が装備でき、回数が残り、APが足りる)のうち攻撃力がいちばん高いもの．
    /// 同じなら射程の長いもの．なければ何も装備しない．最後の行は置き場なので見ない．
    /// </summary>
    public void EnemyAutoEquipe(Character c)
    {
        int best = -1;
        // The last inventory row is left out, so an item placed there is never equipped.
        for (int i = 0; i < c.cpItem.GetLength(0) - 1; i++)
        {
            ItemStatus it = mgs.mss.stas.itemS[c.cpItem[i, 0]];
            // The row qualifies only if it holds an item with uses left, the item type is a weapon
            // type (0 up to Core) the character can equip, and the character has the AP to swing
            // it.
            if (c.cpItem[i, 0] > 0 && c.cpItem[i, 1] > 0 && it.iType >= 0 && it.iType <= (int)MainGameScript.ItemList.Core &&
                c.cItemType[it.iType] > 0 && c.cAP >= it.iCostAP)
            {
                if (best < 0)
                {
                    best = i;
                }
                else
                {
                    ItemStatus b = mgs.mss.stas.itemS[c.cpItem[best, 0]];
                    // Ties on attack go to the longer range. For example, ATK 8 range 1 against
                    // ATK 8 range 2 picks the range 2 row. A full tie keeps the earlier row,
                    // because the comparison is strict.
                    if (it.iATK > b.iATK || (it.iATK == b.iATK && it.iRange > b.iRange))
                    {
                        best = i;
                    }
                }
            }
        }
        // When best stays -1, nothing is equipped. StatusUpdate then recomputes the totals from
        // the new equipment.
        c.ceItem[0] = best;
        mgs.StatusUpdate(c);
    }

    string itemUsedText = "";                                   //アイテム使用の結果

    /// <summary>
    /// フィールドと戦闘準備のアイテム使用．itemF の間、毎フレーム呼ばれる．
    /// 最初のフレーム(inputlag 0)で使って結果を出し、C/Z/X で閉じて itemF を下ろす．
    /// 呼ぶ側は cNo[3], cNo[4] にリストの位置を入れておく．
    /// </summary>
    public void ItemUsed(ref AllyCharacter a, int row)
    {
        GUIScript g = mgs.mss.guis;
        // inputlag is 0 only on the first frame, so the item is applied exactly once. The
        // increment below blocks every later frame.
        if (MainGameScript.inputlag == 0)
        {
            mgs.StatusUpdate(ref a);
            // ItemUse changes a.cHP and a.cAP through ref and lowers the row's use count. ItemSort
            // then reorganises the inventory.
            if (ItemUse(a.cName, ref a.cHP, ref a.cAP, a.ctMHP, a.ctMAP, a.cpItem, row, out itemUsedText))
            {
                mgs.ItemSort(ref a);
                //11 = 回復音
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[11], mgs.mss.bgmses.seVol[11]);
            }
            else
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
            }
        }
        // Counting frames also makes the next check of inputlag == 0 fail until the view is
        // closed.
        MainGameScript.inputlag++;

        //結果を出したまま、使った後のステータスと持ち物を見せる
        int lag = -1;
        g.smallObject.gameObject.SetActive(true);
        g.descriptionObject.gameObject.SetActive(true);
        mgs.BigStatusUIUpdate(ref a);
        mgs.ItemListUI(ref a, 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], 1, ref lag);
        g.smallText.text = itemUsedText + "\nCキー:閉じる";

        // Any of the three keys closes the view. Putting inputlag back to 0 lets the next item use
        // run its first-frame branch again.
        if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[2] || mgs.mss.inps.keyDown[3])
        {
            mgs.mss.itemF = false;
            MainGameScript.inputlag = 0;
        }
    }

    //攻撃の表示(DamageCalculation の dPhase)
    //0 準備 → 1 1回の攻撃 → 2 見せる → 3 反撃へ → 4 経験値 → 5 Cキーで閉じる
    const int strikeLag = 20;               //1回の攻撃を見せるフレーム(Cキーで飛ばせる)
    public const int levelExp = 100;        //この経験値でレベルが上がる
    public const int levelSP = 5;           //レベルが上がった時のSP
    public const int killSP = 1;            //倒した時のSP
    int[] useItem = new int[2];             //[0] cho[0]、[1] cho[1] が攻撃に使った武器のアイテムNo(0 = 攻撃しなかった)
    bool itemDone;                          //アイテムの結果を閉じたら行動を終える

    //---攻撃の見込み---
    /// <summary>
    /// a が d を攻撃した時の見込み(EnemyDamegeSimulation と同じ式)．
    /// 命中 = 命中率 - 相手の回避率、急所 = 急所率 - 相手の急所回避率(どちらも0~100)、
    /// ダメージ = 攻撃力 - 相手の防御力(1以上．急所は+10)．
    /// 回数 = 1 + 連撃(スキル81)なら(素早さ - 相手の素早さ)/10．武器の残り回数とAPで打てる回数まで．
    /// 使える武器を持っていなければ回数0．
    /// </summary>
    public (int hit, int cri, int damage, int criDamage, int strikes) AttackForecast(Character a, Character d)
    {
        // Totals are refreshed first, so the forecast reflects current equipment and buffs.
        mgs.StatusUpdate(a);
        mgs.StatusUpdate(d);
        // Example: hit rate 90 against evasion 25 gives 65. A result below 0 becomes 0, and one
        // above 100 becomes 100.
        int hit = Mathf.Clamp(a.ctHIR - d.ctEVR, 0, 100);
        int cri = Mathf.Clamp(a.ctCRR - d.ctCER, 0, 100);
        // Damage never drops below 1. For example, ATK 5 against DFE 9 still deals 1. A critical
        // adds 10 before defence is subtracted.
        int damage = Mathf.Clamp(a.ctATK - d.ctDFE, 1, 999);
        int criDamage = Mathf.Clamp(a.ctATK + 10 - d.ctDFE, 1, 999);
        int strikes = 0;
        int w = WeaponNo(a);
        if (w > 0)
        {
            strikes = 1;
            if (SkillCheck(a, 81))
            {
                // Integer division truncates. Speed 27 against 10 adds 17/10 = 1, for 2 strikes. A
                // slower attacker gets a negative bonus, which the next line raises back to 1.
                strikes += (a.ctSPD - d.ctSPD) / 10;
                strikes = Mathf.Clamp(strikes, 1, 127);
            }
            // Capped by the equipped row's remaining uses. WeaponNo has already guaranteed this is
            // at least 1.
            strikes = Mathf.Clamp(strikes, 1, a.cpItem[a.ceItem[0], 1]);
            if (mgs.mss.stas.itemS[w].iCostAP > 0)
            {
                // The AP cap can reduce strikes to 0. With 5 AP and a cost of 3, only 1 strike is
                // possible; with 2 AP, none. A result of 0 is what marks the weapon as unusable.
                strikes = Mathf.Clamp(strikes, 0, a.cAP / mgs.mss.stas.itemS[w].iCostAP);
            }
        }
        return (hit, cri, damage, criDamage, strikes);
    }

    //装備している使える武器のアイテムNo(種類が装備でき、回数が残っている)．なければ0
    int WeaponNo(Character c)
    {
        // The checks rely on short-circuit order: ceItem[0] < 0 is tested before it is used as a
        // row index.
        if (c.ceItem[0] < 0 || c.cpItem[c.ceItem[0], 0] <= 0 || c.cpItem[c.ceItem[0], 1] <= 0)
        {
            return 0;
        }
        int no = c.cpItem[c.ceItem[0], 0];
        ItemStatus it = mgs.mss.stas.itemS[no];
        // Only weapon types (0 up to Core) that the character may equip count as a usable weapon.
        if (it.iType < 0 || it.iType > (int)MainGameScript.ItemList.Core || c.cItemType[it.iType] <= 0)
        {
            return 0;
        }
        return no;
    }

    bool SkillCheck(Character c, int no)
    {
        for (int i = 0; i < c.cSkill.Length; i++)
        {
            if (c.cSkill[i] == no)
            {
                return true;
            }
        }
        return false;
    }

    //a の武器が距離 range の d に届いて、1回でも打てるか
    bool CanAttack(Character a, Character d, int range)
    {
        int w = WeaponNo(a);
        // range > 0 rules out the attacker's own tile and unreachable tiles. AttackForecast also
        // refreshes both characters' stats as a side effect.
        return w > 0 && range > 0 && range <= mgs.mss.stas.itemS[w].iRange && AttackForecast(a, d).strikes > 0;
    }

    //見込みの窓(panel 0 = 攻撃する側、1 = される側)．打てないなら「反撃なし」
    void ForecastPanel(int panel, Character a, Character d, bool canAttack)
    {
        GUIScript g = mgs.mss.guis;
        var f = AttackForecast(a, d);
        string t = StatusLine(a);
        if (canAttack)
        {
            // The ×N marker appears only when there is more than one strike.
            t += "\n" + mgs.mss.stas.itemS[WeaponNo(a)].iName + "\n命中" + f.hit + " ダメージ" + f.damage + (f.strikes > 1 ? "×" + f.strikes : "") + " 急所" + f.cri;
        }
        else
        {
            t += "\n" + (panel == 0 ? "攻撃できない" : "反撃なし");
        }
        g.statusOject[panel].gameObject.SetActive(true);
        g.statusText[panel].text = t;
    }

    string StatusLine(Character a)
    {
        return a.cName + " Lv" + a.cLv + "\nHP" + a.cHP + "/" + a.ctMHP + " AP" + a.cAP + "/" + a.ctMAP;
    }

    //a を d の方へ向ける(0 下 1 左 2 右 3 上)
    void Face(Character a, Character d)
    {
        int dx = d.cPosX - a.cPosX;
        int dy = d.cPosY - a.cPosY;
        // Horizontal wins ties. For example, dx -2 and dy 2 faces left (1). Equal positions give
        // dx 0, which faces right (2).
        if (Mathf.Abs(dx) >= Mathf.Abs(dy))
        {
            a.cDirection = dx < 0 ? 1 : 2;
        }
        else
        {
            a.cDirection = dy < 0 ? 0 : 3;
        }
    }

    //攻撃を始める(cho[0] が cho[1] を)．拠点で最初の攻撃なら、先に挑発のイベント(一度だけ)
    void AttackStart()
    {
        (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 1);
        // The found event is stored in eventNo and raised through eventF, alongside the attack
        // flag set below.
        if (eventMatch)
        {
            mgs.mss.eventF = true;
            mgs.mss.eventNo[0] = count;
            mgs.mss.eventNo[1] = eventGrand;
            mgs.mss.eventNo[2] = eventType;
        }
        // Resetting dPhase makes DamageCalculation start from its setup step on the next frame.
        dPhase = 0;
        mgs.mss.dacaF = true;
    }

    //---プレイヤーの攻撃---
    /// <summary>
    /// 攻撃コマンド(BattleMode phase 1、cNo[0] == 1)の間、毎フレーム．cho[a] が攻撃する相手をカーソルで選ぶ．
    /// 装備している武器の届くマスに攻撃のマークを出し、カーソルの相手との見込みを左右の窓に出す．
    /// Cキーで cho[b] を相手に決めて dacaF を立てる．Zキーでコマンドに戻る．
    /// </summary>
    public void BattleBefore(int a, int b)
    {
        Character c = mgs.cho[a];
        GUIScript g = mgs.mss.guis;
        mgs.StatusUpdate(c);
        // Fills cActionRange with distances from the character, which is how the target checks
        // below test reach.
        ChaMovedActionRange(c, c.cARange, false);
        //最初のフレーム: いちばん近い相手にカーソルを合わせる
        if (!c.attackRangeCheak)
        {
            // near starts at rangMax. The strict < means that among equally near targets, the
            // first in cClass is chosen.
            int near = mgs.rangMax;
            for (int i = 0; i < mgs.cClass.Count; i++)
            {
                Character t = mgs.cClass[i];
                int r = c.cActionRange[t.cPosX, t.cPosY];
                if (t.cEnable && t.cDisplay && !t.cDeath && t.cAlly != c.cAlly && r > 0 && r <= c.cARange && r < near)
                {
                    near = r;
                    mgs.curPosX = t.cPosX;
                    mgs.curPosY = t.cPosY;
                }
            }
            c.attackRangeCheak = true;
        }
        MainGameScript.inputlag++;
        CursorMove(ref MainGameScript.inputlag);

        //カーソルの下の相手
        target = null;
        // cFieldChaMap gives an index into cClass, or a negative value when the tile is empty.
        int cha = mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY];
        int range = c.cActionRange[mgs.curPosX, mgs.curPosY];
        if (cha >= 0 && mgs.cClass[cha].cAlly != c.cAlly && !mgs.cClass[cha].cDeath && range > 0 && range <= c.cARange)
        {
            target = mgs.cClass[cha];
        }

        g.smallObject.gameObject.SetActive(true);
        int w = WeaponNo(c);
        if (w == 0)
        {
            g.smallText.text = "使える武器を装備していません。\n装備コマンドで武器を装備してください。";
        }
        else if (c.cAP < mgs.mss.stas.itemS[w].iCostAP)
        {
            g.smallText.text = "APが足りません。(" + mgs.mss.stas.itemS[w].iName + "はAP" + mgs.mss.stas.itemS[w].iCostAP + "を使います)";
        }
        else
        {
            g.smallText.text = "攻撃する相手をCキーで選択してください。\n剣のマークが表示されているところに攻撃できます。";
            if (target == null)
            {
                g.smallText.text += "\nその場所には攻撃できません。";
            }
        }
        if (target != null)
        {
            ForecastPanel(0, c, target, CanAttack(c, target, range));
            // The defender's panel uses the same range, showing whether a counter would happen.
            ForecastPanel(1, target, c, CanAttack(target, c, range));
        }

        //Ｃキー
        if (mgs.mss.inps.keyDown[1])
        {
            // CanAttack is checked again because cARange can reach further than the weapon's own
            // iRange.
            if (target != null && CanAttack(c, target, range))
            {
                mgs.cho[b] = target;
                bRange = range;
                // The flag is cleared so the next target selection aims the cursor again.
                c.attackRangeCheak = false;
                AttackStart();
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
            }
            else
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
            }
        }
        //Ｚキー
        else if (mgs.mss.inps.keyDown[2])
        {
            //操作選択前に戻す
            MainGameScript.cCheck[0] = false;
            mgs.curPosX = c.cPosX;
            mgs.curPosY = c.cPosY;
            c.attackRangeCheak = false;
            target = null;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
        }
    }

    //---CPUの攻撃---
    /// <summary>
    /// CPU(BattleMode の味方以外 phase 3)の攻撃: a が row 行の武器を持って d を攻撃する．
    /// 届かない・打てない時はアイテムのフェイズ(10)へ．攻撃したら DamageCalculation の後で行動終了．
    /// </summary>
    public void EnemyBattleBefore(Character a, Character d, int row)
    {
        // The chosen row is equipped before the range is built, so StatusUpdate and CanAttack both
        // use that weapon.
        a.ceItem[0] = row;
        mgs.StatusUpdate(a);
        ChaMovedActionRange(a, a.cARange, false);
        // -1 is used when there is no target. It always fails CanAttack's range > 0 test.
        int range = d != null ? a.cActionRange[d.cPosX, d.cPosY] : -1;
        if (d == null || d.cDeath || !d.cDisplay || !CanAttack(a, d, range))
        {
            // When no attack is possible, control passes to the CPU item step instead of ending
            // the turn.
            phase = 10;
            return;
        }
        mgs.cho[0] = a;
        mgs.cho[1] = d;
        bRange = range;
        AttackStart();
        //攻撃中(終わりは DamageCalculation が決める)
        phase = 4;
    }

    //---攻撃の計算と表示---
    /// <summary>
    /// dacaF の間、毎フレーム．cho[0] が cho[1] を攻撃し、生きていて届けば cho[1] が反撃する．
    /// 1回ごとに命中と急所を UnityEngine.Random で決め、武器の回数1とAPを使う．
    /// 倒れたら cDeath と reMember．最後に経験値(プレイヤー側のみ)を出し、Cキーで閉じて行動を終える．
    /// </summary>
    public void DamageCalculation()
    {
        GUIScript g = mgs.mss.guis;
        // Without both combatants set, the attack is dropped and nothing is drawn.
        if (mgs.cho[0] == null || mgs.cho[1] == null)
        {
            mgs.mss.dacaF = false;
            return;
        }
        if (dPhase == 0)
        {
            mgs.FieldIconReset();
            atkChara = mgs.cho[0];
            dfeChara = mgs.cho[1];
            Face(atkChara, dfeChara);
            Face(dfeChara, atkChara);
            // The strike count is fixed at the start of the exchange. Step 2 also stops early if
            // the weapon breaks or AP runs out.
            rCount = AttackForecast(atkChara, dfeChara).strikes;
            // The weapon is recorded now, because its row may be emptied by breaking before
            // experience is handed out.
            useItem[0] = WeaponNo(atkChara);
            useItem[1] = 0;
            dEnd = false;
            steal = false;
            bText = "";
            dPhase = 1;
        }
        if (dPhase == 1)
        {
            // Step 1 performs one strike, then step 2 shows it for strikeLag frames. Pressing C
            // skips ahead.
            Strike();
            dCount = 0;
            dPhase = 2;
        }
        else if (dPhase == 2)
        {
            dCount++;
            if (dCount >= strikeLag || mgs.mss.inps.keyDown[1])
            {
                // Returns to step 1 while the defender lives, strikes remain and another strike is
                // still possible. For 2 strikes the steps run 1, 2, 1, 2, 3.
                dPhase = dfeChara.cDeath || rCount <= 0 || AttackForecast(atkChara, dfeChara).strikes <= 0 ? 3 : 1;
            }
        }
        else if (dPhase == 3)
        {
            // Step 4 is the default. It is replaced by 1 only when a counter starts, and dEnd
            // makes the second visit to step 3 go straight on to 4.
            dPhase = 4;
            //反撃(1度だけ．攻撃された側が生きていて、武器が届けば)
            if (!dEnd && !dfeChara.cDeath && CanAttack(dfeChara, atkChara, bRange))
            {
                dEnd = true;
                // Only atkChara and dfeChara swap. cho keeps its order, so useItem[1] stays
                // matched to cho[1].
                atkChara = mgs.cho[1];
                dfeChara = mgs.cho[0];
                rCount = AttackForecast(atkChara, dfeChara).strikes;
                useItem[1] = WeaponNo(atkChara);
                dPhase = 1;
            }
        }
        else if (dPhase == 4)
        {
            for (int i = 0; i < 2; i++)
            {
                Character c = mgs.cho[i];
                Character o = mgs.cho[1 - i];
                mgs.ItemSort(c);
                mgs.StatusUpdate(c);
                //経験値はプレイヤー側だけ: 使った武器の分 + 倒した分
                if (c.cAlly == 0 && !c.cDeath)
                {
                    int exp = useItem[i] > 0 ? mgs.mss.stas.itemS[useItem[i]].iGetEXP : 0;
                    if (o.cDeath)
                    {
                        exp += KillExp(c, o);
                        c.cSP += killSP;
                    }
                    bText += ExpGet(c, exp);
                }
            }
            dPhase = 5;
        }
        else if (dPhase == 5)
        {
            if (mgs.mss.inps.keyDown[1])
            {
                // Returns at once so the panels below are not drawn after the attack has been
                // closed.
                AttackEnd();
                return;
            }
        }

        // The attacker panel keeps showing the forecast while it used a weapon and still lives.
        // The defender panel shows it only while a counter is possible.
        ForecastPanel(0, mgs.cho[0], mgs.cho[1], useItem[0] > 0 && !mgs.cho[0].cDeath);
        ForecastPanel(1, mgs.cho[1], mgs.cho[0], !mgs.cho[1].cDeath && CanAttack(mgs.cho[1], mgs.cho[0], bRange));
        g.smallObject.gameObject.SetActive(true);
        // Every message starts with a newline, so the first one is trimmed.
        g.smallText.text = bText.TrimStart('\n') + (dPhase == 5 ? "\nCキー:閉じる" : "");
    }

    //atkChara から dfeChara へ1回の攻撃
    void Strike()
    {
        // The forecast is taken before uses and AP are spent, so this strike's odds come from the
        // state before the swing.
        var f = AttackForecast(atkChara, dfeChara);
        int row = atkChara.ceItem[0];
        ItemStatus w = mgs.mss.stas.itemS[atkChara.cpItem[row, 0]];
        atkChara.cpItem[row, 1]--;
        atkChara.cAP -= w.iCostAP;
        rCount--;

        // Random.Range with int arguments returns 0 to 99. A hit value of 65 means a 65% chance, 0
        // never hits and 100 always hits.
        bool hit = Random.Range(0, 100) < f.hit;
        // The critical roll happens only on a hit. A miss always deals 0 damage.
        cri = hit && Random.Range(0, 100) < f.cri;
        dDamage = !hit ? 0 : cri ? f.criDamage : f.damage;
        bText += "\n" + atkChara.cName + "の攻撃！";
        if (hit)
        {
            // HP is clamped so it never goes below 0.
            dfeChara.cHP = Mathf.Clamp(dfeChara.cHP - dDamage, 0, dfeChara.cHP);
            bText += (cri ? "急所に当たった！" : "") + dfeChara.cName + "に" + dDamage + "のダメージ。";
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[21], mgs.mss.bgmses.seVol[21]);
        }
        else
        {
            bText += dfeChara.cName + "はかわした。";
        }
        if (atkChara.cpItem[row, 1] <= 0)
        {
            bText += "\n" + w.iName + "は壊れた。";
        }
        // Theft is attempted only on the first attacker's hitting strikes, never during the
        // counter.
        if (hit && !dEnd)
        {
            Steal();
        }
        // Falling sets cDeath. Later steps and AttackEnd read it to stop strikes, award kill
        // experience and raise fall events.
        if (dfeChara.cHP <= 0)
        {
            dfeChara.cDeath = true;
            reMember = true;
            bText += "\n" + dfeChara.cName + "は倒れた。";
        }
    }

    /// <summary>
    /// 盗む(スキル50、Lv2 は51): 攻撃が当たった時、(素早さ + 技術力 - 相手の素早さ)%(Lv2 は+20)、急所なら必ず．
    /// 相手の装備していない持ち物から1つ．1回の攻撃で1つまで、持ち物に空きがある時だけ．
    /// </summary>
    void Steal()
    {
        // The Lv2 skill (51) takes precedence over 50 when a character has both.
        int lv = SkillCheck(atkChara, 51) ? 2 : SkillCheck(atkChara, 50) ? 1 : 0;
        // Nothing happens if a theft already occurred this attack, or if the attacker has no free
        // row before the last one.
        if (lv == 0 || steal || atkChara.cItemMass >= atkChara.cpItem.GetLength(0) - 1)
        {
            return;
        }
        List<int> rows = new List<int>();
        for (int i = 0; i < dfeChara.cpItem.GetLength(0); i++)
        {
            // The defender's equipped row and empty or used-up rows can never be stolen.
            if (dfeChara.cpItem[i, 0] > 0 && dfeChara.cpItem[i, 1] > 0 && i != dfeChara.ceItem[0])
            {
                rows.Add(i);
            }
        }
        // Example: speed 12 plus technique 8 against speed 10 at Lv2 gives 30, a 30% chance. A
        // value of 0 or less never succeeds, and a critical always does.
        int per = cri ? 100 : atkChara.ctSPD + atkChara.ctTEC - dfeChara.ctSPD + (lv == 2 ? 20 : 0);
        if (rows.Count == 0 || Random.Range(0, 100) >= per)
        {
            return;
        }
        int r = rows[Random.Range(0, rows.Count)];
        int id = dfeChara.cpItem[r, 0];
        //9行目に入れて詰める(装備の行は ceItem がついていく)
        int last = atkChara.cpItem.GetLength(0) - 1;
        atkChara.cpItem[last, 0] = dfeChara.cpItem[r, 0];
        atkChara.cpItem[last, 1] = dfeChara.cpItem[r, 1];
        atkChara.cpItem[last, 2] = -1;
        atkChara.cpItem[last, 3] = 0;
        // The victim's row is emptied by zeroing its count. Both inventories then go through
        // ItemSort so the rows are reorganised.
        dfeChara.cpItem[r, 1] = 0;
        mgs.ItemSort(atkChara);
        mgs.ItemSort(dfeChara);
        steal = true;
        bText += "\n" + atkChara.cName + "は" + dfeChara.cName + "から" + mgs.mss.stas.itemS[id].iName + "を盗んだ！";
    }

    //倒した時の経験値: 20 + (相手のレベル - 自分のレベル) × 5、5~50
    public int KillExp(Character c, Character o)
    {
        // Example: level 5 defeating level 8 gives 20 + 15 = 35. Beating an enemy 10 levels lower
        // gives -30, which is raised to 5.
        return Mathf.Clamp(20 + (o.cLv - c.cLv) * 5, 5, 50);
    }

    /// <summary>
    /// 経験値を足す．levelExp(100)ごとにレベルが1上がり(余りは持ち越し)、SPを levelSP 得て、
    /// 能力が成長率(キャラの cg + 職業の jg、%)で伸びる(100%ごとに1、残りは確率で1)．
    /// 結果の文を返す．
    /// </summary>
    public string ExpGet(Character c, int exp)
    {
        // Zero or negative experience changes nothing and adds no text.
        if (exp <= 0)
        {
            return "";
        }
        string t = "\n" + c.cName + "は経験値を" + exp + "得た。";
        c.cExp += exp;
        // The loop handles several level-ups at once. Example: 90 + 130 = 220 gives two levels
        // with 20 carried over.
        while (c.cExp >= levelExp)
        {
            c.cExp -= levelExp;
            c.cLv++;
            c.cSP += levelSP;
            t += "\n" + c.cName + "はレベル" + c.cLv + "になった！" + Growth(c) + " SP+" + levelSP;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[13], mgs.mss.bgmses.seVol[13]);
        }
        mgs.StatusUpdate(c);
        return t;
    }

    //レベルアップの成長(伸びた能力の文を返す)
    string Growth(Character c)
    {
        // cNo is clamped into the charaS table's bounds before being used as an index.
        CharaStatus cs = mgs.mss.stas.charaS[Mathf.Clamp(c.cNo, 0, mgs.mss.stas.charaS.Length - 1)];
        JobStatus j = mgs.mss.stas.jobS[c.cJob];
        string t = "";
        c.cMHP += GrowthRoll(cs.cgMHP + j.jgMHP, "HP", ref t);
        c.cMAP += GrowthRoll(cs.cgMAP + j.jgMAP, "AP", ref t);
        c.cATK += GrowthRoll(cs.cgATK + j.jgATK, "攻撃", ref t);
        c.cDFE += GrowthRoll(cs.cgDFE + j.jgDFE, "防御", ref t);
        c.cSPD += GrowthRoll(cs.cgSPD + j.jgSPD, "素早さ", ref t);
        c.cTEC += GrowthRoll(cs.cgTEC + j.jgTEC, "技術", ref t);
        c.cMAT += GrowthRoll(cs.cgMAT + j.jgMAT, "魔攻", ref t);
        c.cMDF += GrowthRoll(cs.cgMDF + j.jgMDF, "魔防", ref t);
        c.cMo += GrowthRoll(cs.cgMo + j.jgMo, "移動", ref t);
        return t;
    }

    int GrowthRoll(int per, string name, ref string t)
    {
        // Whole hundreds are guaranteed. For example, 130 gives 1 for certain plus a 30% roll for
        // a second. A negative rate leaves a negative remainder, so it never grows.
        int n = Mathf.Clamp(per, 0, 999) / 100;
        if (Random.Range(0, 100) < per % 100)
        {
            n++;
        }
        if (n > 0)
        {
            t += " " + name + "+" + n;
        }
        return n;
    }

    //攻撃を終える: 攻撃した側の行動は終わり(プレイヤーはコマンド選択前へ、CPUは次のキャラへ)
    void AttackEnd()
    {
        mgs.mss.dacaF = false;
        dPhase = 0;
        // Only cho[0] is marked as acted. A character who countered keeps its own action.
        mgs.cho[0].cActed = true;
        mgs.cho[0].attackRangeCheak = false;
        target = null;
        // Returning to step 0 lets BattleMode carry on with the next selection or CPU character.
        phase = 0;
        mgs.ChoiceReset();
        //倒れたキャラのイベント(EndPhase と同じく eAccess 9)
        for (int i = 0; i < 2; i++)
        {
            Character c = mgs.cho[i];
            // Once one fall event is raised, the other character's check is skipped in the same
            // call.
            if (c.cDeath && !mgs.mss.eventF)
            {
                (bool eve, int eveno, int beno, int targetClass) = mgs.mss.eves.EventCheck(mgs.mapNo, c.cEventNo, -1, 9);
                if (eve)
                {
                    mgs.mss.eventF = true;
                    mgs.mss.eventNo[0] = eveno;
                    // The fallen character's map index is passed to the event in place of a grand
                    // number.
                    mgs.mss.eventNo[1] = mgs.cFieldChaMap[c.cPosX, c.cPosY];
                    mgs.mss.eventNo[2] = -1;
                }
            }
        }
    }

    //---鍵---
    /// <summary>
    /// 開錠コマンド(cNo[0] == 4)の間、毎フレーム．cho[a] の隣(cARange、呼ぶ側が1にする)の鍵(oType 3)をカーソルで選ぶ．
    /// 出撃している味方の誰かが解錠(スキル52)を持っていれば開いて行動終了(フィールドと同じ音)．
    /// 持っていなければイベント(eAccess 11 = 102「鍵を開けられなかった。」)でコマンドに戻る．Zキーでも戻る．
    /// b は使わない(呼び出しは OpenKey(0, 1))．
    /// </summary>
    public void OpenKey(int a, int b)
    {
        Character c = mgs.cho[a];
        GUIScript g = mgs.mss.guis;
        // Builds cActionRange within cARange, so the key search and isKey can test reach.
        ChaMovedKeyRange(c, c.cARange, false);
        //最初のフレーム: 鍵にカーソルを合わせる
        if (!c.keyRangeCheak)
        {
            for (int i = 0; i < mgs.foClass.Count; i++)
            {
                FieldObject fo = mgs.foClass[i];
                // The cursor goes to the first enabled key in foClass within range. If there is
                // none, it stays where it was.
                if (fo.oEnable && fo.oType == 3 && c.cActionRange[fo.oPosX, fo.oPosY] > 0 && c.cActionRange[fo.oPosX, fo.oPosY] <= c.cARange)
                {
                    mgs.curPosX = fo.oPosX;
                    mgs.curPosY = fo.oPosY;
                    break;
                }
            }
            c.keyRangeCheak = true;
        }
        MainGameScript.inputlag++;
        CursorMove(ref MainGameScript.inputlag);

        int o = mgs.cFieldObjectMap[mgs.curPosX, mgs.curPosY];
        int range = c.cActionRange[mgs.curPosX, mgs.curPosY];
        // A tile counts only with an enabled key object (oType 3) within reach. Otherwise C plays
        // the refusal sound and the selection stays open.
        bool isKey = o >= 0 && mgs.foClass[o].oEnable && mgs.foClass[o].oType == 3 && range > 0 && range <= c.cARange;
        g.smallObject.gameObject.SetActive(true);
        g.smallText.text = "開ける鍵をCキーで選択してください。" + (isKey ? "" : "\nその場所に鍵はありません。");

        //Ｃキー
        if (mgs.mss.inps.keyDown[1])
        {
            if (!isKey)
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                return;
            }
            c.keyRangeCheak = false;
            bool canUnlock = false;
            // Any living, displayed member of the same side anywhere on the map can supply the
            // skill, not only the acting character.
            for (int i = 0; i < mgs.cClass.Count; i++)
            {
                Character m = mgs.cClass[i];
                if (m.cEnable && m.cDisplay && !m.cDeath && m.cAlly == c.cAlly && SkillCheck(m, 52))
                {
                    canUnlock = true;
                    break;
                }
            }
            if (canUnlock)
            {
                // Disabling the key object is what opens it.
                mgs.foClass[o].oEnable = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.Gold], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.Gold]);
                c.cActed = true;
                phase = 0;
                mgs.ChoiceReset();
            }
            else
            {
                (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, c.cEventNo, o, 11);
                if (eventMatch)
                {
                    mgs.mss.eventF = true;
                    mgs.mss.eventNo[0] = count;
                    mgs.mss.eventNo[1] = 0;
                    mgs.mss.eventNo[2] = 0;
                }
                // After the event, control returns to the command menu without using up the
                // action.
                MainGameScript.cCheck[0] = false;
                mgs.curPosX = c.cPosX;
                mgs.curPosY = c.cPosY;
            }
        }
        //Ｚキー
        else if (mgs.mss.inps.keyDown[2])
        {
            MainGameScript.cCheck[0] = false;
            mgs.curPosX = c.cPosX;
            mgs.curPosY = c.cPosY;
            c.keyRangeCheak = false;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
        }
    }

    //---戦闘のアイテム---
    /// <summary>
    /// 戦闘のアイテム使用．itemF の間、毎フレーム(row = cNo[1])．
    /// プレイヤーはアイテムコマンドから、CPUは BattleMode phase 10 の決まりで選んだ行．
    /// 最初のフレームで使い(ItemUse: 武器は使えない、回数を1使う)、Cキーで閉じる．
    /// 使えたら行動終了．CPUは使えなくても行動終了(同じアイテムを選び直し続けないように)．
    /// </summary>
    public void ItemUsed(Character c, int row)
    {
        GUIScript g = mgs.mss.guis;
        if (MainGameScript.inputlag == 0)
        {
            mgs.StatusUpdate(c);
            // The item number is read before use, because ItemSort may move or empty the row
            // afterwards.
            int id = row >= 0 && row < c.cpItem.GetLength(0) ? c.cpItem[row, 0] : 0;
            bool used = ItemUse(c.cName, ref c.cHP, ref c.cAP, c.ctMHP, c.ctMAP, c.cpItem, row, out itemUsedText);
            if (used)
            {
                mgs.ItemSort(c);
                // The area effect applies only after a successful use, and only the user pays cost
                // and uses.
                AreaHeal(c, mgs.mss.stas.itemS[id]);
                if (c.cAlly == 0)
                {
                    itemUsedText += ExpGet(c, mgs.mss.stas.itemS[id].iGetEXP);
                }
                //11 = 回復音
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[11], mgs.mss.bgmses.seVol[11]);
            }
            else
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
            }
            // A side-0 character whose item failed keeps its action. Any other side always ends
            // its turn.
            itemDone = used || c.cAlly != 0;
        }
        MainGameScript.inputlag++;

        g.smallObject.gameObject.SetActive(true);
        g.smallText.text = itemUsedText + "\nCキー:閉じる";
        if (c.cAlly == 0)
        {
            int lag = -1;
            g.descriptionObject.gameObject.SetActive(true);
            g.bigStatusObject.gameObject.SetActive(true);
            mgs.BigStatusUIUpdate(c);
            mgs.ItemListUI(c, 1, ref x, ref y, 1, ref lag);
        }
        else
        {
            g.statusOject[0].gameObject.SetActive(true);
            g.statusText[0].text = StatusLine(c);
        }

        // Closing resets inputlag so the next use applies again. Only a finished action clears the
        // chosen character and list cursor.
        if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[2] || mgs.mss.inps.keyDown[3])
        {
            mgs.mss.itemF = false;
            MainGameScript.inputlag = 0;
            //使えなかったプレイヤーは持ち物の一覧に戻る
            if (itemDone)
            {
                c.cActed = true;
                phase = 0;
                mgs.ChoiceReset();
                x = 0; y = 0; z = 0;
            }
        }
    }

    //効果範囲(iERange)のあるアイテムは、そのマス数以内の仲間も回復する
    void AreaHeal(Character c, ItemStatus it)
    {
        foreach (Character o in mgs.cClass)
        {
            // Distance is Manhattan. With iERange 2, an ally two tiles away such as (3,4) from
            // (4,5) is included. An iERange of 0 heals no one else.
            if (it.iERange > 0 && o != c && o.cAlly == c.cAlly && o.cDisplay && !o.cDeath && Mathf.Abs(o.cPosX - c.cPosX) + Mathf.Abs(o.cPosY - c.cPosY) <= it.iERange)
            {
                int hp = o.cHP;
                int ap = o.cAP;
                // The lower clamp bound is the current value, so a negative effect can never
                // reduce HP or AP.
                o.cHP = Mathf.Clamp(hp + it.iMHP, hp, o.ctMHP);
                o.cAP = Mathf.Clamp(ap + it.iMAP, ap, o.ctMAP);
                if (o.cHP > hp || o.cAP > ap)
                {
                    itemUsedText += "\n" + o.cName + "も回復した。";
                }
            }
        }
    }

    /// <summary>
    /// row 行のアイテムを使う(HP・AP を最大値まで回復、消費APを払い、回数を1使う)．
    /// 武器・効果のない物・APが足りない時は使わない．結果の文を text に入れ、使えたら true．
    /// 詰めるのは呼ぶ側(ItemSort)．
    /// </summary>
    public bool ItemUse(string name, ref int hp, ref int ap, int mhp, int map, int[,] cpItem, int row, out string text)
    {
        // Rows that are out of bounds or used up become item 0, which then goes through the same
        // checks.
        int id = row >= 0 && row < cpItem.GetLength(0) && cpItem[row, 1] > 0 ? cpItem[row, 0] : 0;
        ItemStatus it = mgs.mss.stas.itemS[id];
        if (it.iType < 0)
        {
            text = "アイテムが存在しません。";
            return false;
        }
        // Types up to Core are equipment and cannot be used as items.
        if (it.iType <= (int)MainGameScript.ItemList.Core)
        {
            text = it.iName + "は使用できません。";
            return false;
        }
        if (it.iMHP <= 0 && it.iMAP <= 0)
        {
            text = it.iName + "は使っても効果がありません。";
            return false;
        }
        if (ap < it.iCostAP)
        {
            text = "APが足りません。(" + it.iName + "はAP" + it.iCostAP + "を使います)";
            return false;
        }
        int hp0 = hp;
        // The cost is paid before restoring. Example: AP 10, cost 3, iMAP 5, max 12 gives 7 and
        // then 12, reporting 3 spent and 5 recovered.
        int ap0 = ap - it.iCostAP;
        hp = Mathf.Clamp(hp0 + it.iMHP, hp0, mhp);
        ap = Mathf.Clamp(ap0 + it.iMAP, ap0, map);
        text = name + "は" + it.iName + "を使った。";
        if (hp > hp0)
        {
            text += "\nHPが" + (hp - hp0) + "回復した。";
        }
        if (it.iCostAP > 0)
        {
            text += "\nAPを" + it.iCostAP + "使った。";
        }
        if (ap > ap0)
        {
            text += "\nAPが" + (ap - ap0) + "回復した。";
        }
        //満タンでも使える(最大値で止まる)
        if (hp == hp0 && ap == ap0)
        {
            text += "\nしかし満タンだったので効果はなかった。";
        }
        // The use is consumed even when nothing was restored. Any row rearrangement is left to the
        // caller.
        cpItem[row, 1]--;
        return true;
    }
}
