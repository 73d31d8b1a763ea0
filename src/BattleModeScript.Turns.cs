/*
 * Runs the map battle as a state machine, and each call of BattleMode runs one branch of it. It
 * first checks the defeat, victory and escape conditions and hands control to a scripted event.
 * Otherwise it cycles three teams, indexed by doTeam 0 to 2, through a banner, their actions and a
 * hand-off to the next team. Team 0 is steered by keys through a command menu whose state is held
 * in phase, MainGameScript.cNo and MainGameScript.cCheck, while teams 1 and 2 pick units one by
 * one through cpuCount and run an automatic move, attack and item sequence. Both sides share
 * mgs.cho[0] as the acting unit, mgs.cho[1] as partner or target, the route in mgs.cBDirection
 * counted down by mgs.cBM, and the reMember flag. A team's turn closes by setting mgs.mss.endPhF,
 * and doTeamEnd is only read and cleared here.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public partial class BattleModeScript : MonoBehaviour
{
    //戦闘システム
    public void BattleMode()
    {
        //最初ならチーム内容の更新のため強制代入
        if (reMember)
        {
            // Every branch below that moves a unit, undoes a move or marks an escape sets
            // reMember, so BattleMemberReconfirmation runs at the start of the next call, ahead of
            // the tests on memberMass, escapeMass and bossMass.
            BattleMemberReconfirmation();
            // reMember is true inside this branch, so the negation always clears it and the
            // refresh runs once per request.
            reMember = !reMember;
        }

        //敗北
        if (memberMass[0] <= 0 && escapeMass[0] <= 0)
        {
            //敗北イベントがあるか探索
            (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 1001);
            //イベントがあるなら実行
            if (eventMatch)
            {
                // The end tests form one else-if chain in front of the turn logic, so while any of
                // them holds the turn logic does not run, whether or not EventCheck found an
                // event. On a match the event starts at the returned count with both sub-indices
                // zeroed, and BGMChange switches the music. In this branch team 0 has no members,
                // escapeMass[0] is not positive and the lookup uses code 1001.
                mgs.mss.eventF = true;
                mgs.mss.eventNo[0] = count;
                mgs.mss.eventNo[1] = 0;
                mgs.mss.eventNo[2] = 0;
                mgs.mss.BGMChange(24);
            }
            //勝利
        }
        else if (mgs.viCo == 0 && memberMass[1] <= 0)
        {
            //勝利イベントがあるか探索
            (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 999);
            //イベントがあるなら実行
            if (eventMatch)
            {
                // Reached when mgs.viCo is 0 and team 1 has no members left. The lookup uses code
                // 999 and the music is set to 23, the same value the other two success branches
                // use.
                mgs.mss.eventF = true;
                mgs.mss.eventNo[0] = count;
                mgs.mss.eventNo[1] = 0;
                mgs.mss.eventNo[2] = 0;
                mgs.mss.BGMChange(23);
            }
        }
        else if (mgs.viCo == 1 && bossMass[1] <= 0)
        {
            //勝利イベントがあるか探索
            (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 998);
            //イベントがあるなら実行
            if (eventMatch)
            {
                // With mgs.viCo 1 only bossMass[1] is tested, so remaining team 1 members do not
                // block this outcome. The lookup uses code 998.
                mgs.mss.eventF = true;
                mgs.mss.eventNo[0] = count;
                mgs.mss.eventNo[1] = 0;
                mgs.mss.eventNo[2] = 0;
                mgs.mss.BGMChange(23);
            }
        }
        else if (mgs.viCo == 2 && memberMass[0] <= 0 && escapeMass[0] >= 0)
        {
            //脱出成功イベントがあるか探索
            (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, -1, -1, 997);
            //イベントがあるなら実行
            if (eventMatch)
            {
                // The defeat test above already takes every case where memberMass[0] and
                // escapeMass[0] are both zero or less. This mgs.viCo 2 branch is therefore reached
                // only when escapeMass[0] is positive, for example 0 members left and 2 escaped.
                // The lookup uses code 997.
                mgs.mss.eventF = true;
                mgs.mss.eventNo[0] = count;
                mgs.mss.eventNo[1] = 0;
                mgs.mss.eventNo[2] = 0;
                mgs.mss.BGMChange(23);
            }
        }
        else
        {
            //ターン変更
            if (doTeam > 2)
            {
                // doTeam only passes 2 after team 2 has been handed off or skipped, so this closes
                // a full round. Action flags of every enabled, displayed unit are cleared, turn is
                // counted up, and play returns to team 0 at phase 0. doTeamFirst keeps the value
                // the last hand-off gave it.
                for (int i = 0; i < mgs.cClass.Count; i++)
                {
                    if (mgs.cClass[i].cEnable && mgs.cClass[i].cDisplay)
                    {
                        mgs.cClass[i].cActed = false;
                        mgs.cClass[i].cMoved = false;
                        mgs.cClass[i].cTraded = false;
                    }
                }
                turn++;
                doTeam = 0;
                phase = 0;
                //行動実行チームチェック
            }
            else if (memberMass[doTeam] <= 0)
            {
                // A team with no members is passed over without its banner or its phases. This
                // test comes before doTeamEnd and doTeamFirst, and doTeam is between 0 and 2 here
                // because the branch above catches larger values.
                doTeam++;
                //チームの行動終了
            }
            else if (doTeamEnd)
            {
                // Runs once the current team's end is flagged. Flags are cleared for all enabled,
                // displayed units of every team, not only the one that finished, so the next team
                // starts with no unit marked as acted, moved or traded.
                for (int i = 0; i < mgs.cClass.Count; i++)
                {
                    if (mgs.cClass[i].cEnable && mgs.cClass[i].cDisplay)
                    {
                        mgs.cClass[i].cActed = false;
                        mgs.cClass[i].cMoved = false;
                        mgs.cClass[i].cTraded = false;
                    }
                }
                // doTeamEnd is cleared so the hand-off happens once. doTeamFirst requests the next
                // team's banner, and cpuCount restarts at 0 so a computer team scans mgs.cClass
                // from its first entry.
                doTeamEnd = false;
                doTeamFirst = true;
                doTeam++;
                cpuCount = 0;
                //チームの行動開始時
            }
            else if (doTeamFirst)
            {
                // The banner joins the turn counter to a line naming the team whose turn begins.
                // On turn 3 with doTeam 1, for example, it starts with 3 followed by the
                // enemy-turn line.
                if (doTeam == 0)
                {
                    mgs.mss.guis.smallObject.gameObject.SetActive(true);
                    mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = turn + "ターン目\nプレイヤーのターンです\n" + "Cキーを押してください";
                }
                else if (doTeam == 1)
                {
                    mgs.mss.guis.smallObject.gameObject.SetActive(true);
                    mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = turn + "ターン目\n敵のターンです\n" + "Cキーを押してください";
                }
                else if (doTeam == 2)
                {
                    mgs.mss.guis.smallObject.gameObject.SetActive(true);
                    mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = turn + "ターン目\nその他の人々のターンです\n" + "Cキーを押してください";
                }

                // Nothing else runs while doTeamFirst is set, so the team's phases wait until
                // keyDown[1], the C key, is pressed. The banner object is not hidden in this
                // branch.
                if (mgs.mss.inps.keyDown[1])
                {
                    doTeamFirst = false;
                }
                //プレイヤーのフェイズ
            }
            else if (doTeam == 0)
            {

                //行動選択前
                if (phase == 0)
                {
                    // inputlag counts calls and is passed to CursorMove by ref, so that method can
                    // adjust it. The terrain panel is only switched on once the count passes 60.
                    MainGameScript.inputlag++;
                    CursorMove(ref MainGameScript.inputlag);
                    if (MainGameScript.inputlag > 60)
                    {
                        mgs.mss.guis.fieldType.gameObject.SetActive(true);
                    }
                    try
                    {
                        // The terrain name and evasion come from mgs.fName and mgs.fInv, indexed
                        // by the terrain type under the cursor. If any of these lookups throws,
                        // the catch shows the map name instead.
                        mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]];
                    }
                    catch
                    {
                        mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
                    }
                    //Ｃキー
                    if (mgs.mss.inps.keyDown[1])
                    {
                        // The empty catch means a failed lookup leaves phase at 0 and plays no
                        // sound.
                        try
                        {
                            //味方キャラを選択
                            if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] >= 0 && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cEnable && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cDisplay)
                            {
                                // Both branches assign the same values, so any enabled, displayed
                                // unit under the cursor opens the command menu in phase 1,
                                // whatever its team and whether or not it has acted. That unit
                                // becomes mgs.cho[0].
                                if (mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cAlly == doTeam && !mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cActed)
                                {
                                    phase = 1;
                                    mgs.cho[0] = mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]];
                                }
                                else
                                {
                                    phase = 1;
                                    mgs.cho[0] = mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]];
                                }
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                            }
                        }
                        catch { }
                    }
                    //Ｘキー
                    else if (mgs.mss.inps.keyDown[3])
                    {
                        // X has two uses. On another team's unit it toggles that unit's
                        // enemyRangeCheak, and on a tile without an enabled, displayed unit it
                        // toggles mgs.flag for that tile. A unit of the acting team under the
                        // cursor leaves everything unchanged.
                        try
                        {
                            //敵キャラクターを選択
                            if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] >= 0 && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cEnable && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cDisplay)
                            {
                                if (mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cAlly != doTeam)
                                {
                                    mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].enemyRangeCheak = !mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].enemyRangeCheak;
                                    if (mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].enemyRangeCheak)
                                    {
                                        // The sound tells the two toggle states apart: list entry
                                        // 15 plays when enemyRangeCheak turns on, and the cancel
                                        // sound plays when it turns off.
                                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[15], mgs.mss.bgmses.seVol[15]);
                                    }
                                    else
                                    {
                                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                                    }
                                }
                            }
                            else
                            {
                                mgs.flag[mgs.curPosX, mgs.curPosY] = !mgs.flag[mgs.curPosX, mgs.curPosY];
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                            }
                        }
                        catch
                        {
                            // If the unit lookup throws, the tile flag is toggled instead. The
                            // inner empty catch drops a failure of that toggle too, for example
                            // when the cursor lies outside mgs.flag.
                            try
                            {
                                mgs.flag[mgs.curPosX, mgs.curPosY] = !mgs.flag[mgs.curPosX, mgs.curPosY];
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                            }
                            catch { }
                        }
                    }
                    //ターン終了
                    else if (mgs.mss.inps.keyDown[2])
                    {
                        // Z does not cancel here. It moves to phase 100, the end-of-turn
                        // confirmation handled at the bottom of the team 0 branch.
                        phase = 100;
                    }
                    //選択後
                }
                else if (phase == 1)
                {
                    // MenuCommand rebuilds the command list on every call of phase 1, and here the
                    // list only feeds MenuCursor. The sub-branches below act on
                    // MainGameScript.cNo[0], the chosen command, together with the stage flags in
                    // cCheck.
                    List<object[]> cCommand = new List<object[]>();

                    mgs.MenuCommand(ref cCommand);
                    try
                    {
                        mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]];
                    }
                    catch
                    {
                        mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
                    }
                    //操作可能かどうか
                    if (!MainGameScript.cCheck[0])
                    {
                        //メニューカーソルの移動
                        mgs.MenuCursor(ref cCommand, ref MainGameScript.cNo[0]);
                        // C locks in the highlighted command by setting cCheck[0], so on the next
                        // call control moves to the sub-branch that matches cNo[0]. inputlag and
                        // the shared x and y are reset so that screen starts from 0.
                        if (mgs.mss.inps.keyDown[1])
                        {
                            MainGameScript.cCheck[0] = true;
                            MainGameScript.inputlag = 0;
                            (x, y) = (0, 0);
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
                        }
                        else if (mgs.mss.inps.keyDown[2])
                        {
                            // Z on a unit that has moved but not acted undoes the move instead of
                            // closing the menu. The unit returns to cBPosX, cBPosY, phase stays 1
                            // and the menu stays open for the same unit. In any other state Z goes
                            // back to phase 0.
                            if (mgs.cho[0].cMoved && !mgs.cho[0].cActed)
                            {
                                MainGameScript.cNo[0] = 0;
                                //////////
                                cAcseesNo[0] = 0;
                                cAcseesNo[1] = 0;
                                //////////
                                MainGameScript.menuCursor[0] = 0;
                                MainGameScript.menuCursor[1] = 0;
                                MainGameScript.inputlag = 0;


                                mgs.cho[0].cPosX = mgs.cho[0].cBPosX;
                                mgs.cho[0].cPosY = mgs.cho[0].cBPosY;
                                // The R coordinates are float copies of the tile position offset
                                // by 0.5, so tile (4, 7) gives (4.5, 7.5).
                                mgs.cho[0].cRPosX = mgs.cho[0].cPosX + 0.5f;
                                mgs.cho[0].cRPosY = mgs.cho[0].cPosY + 0.5f;

                                mgs.curPosX = mgs.cho[0].cPosX;
                                mgs.curPosY = mgs.cho[0].cPosY;
                                mgs.cho[0].cMoved = false;

                                // reMember makes the next call re-run BattleMemberReconfirmation
                                // with the restored position.
                                reMember = true;
                            }
                            else
                            {
                                MainGameScript.cNo[0] = 0;
                                //////////
                                cAcseesNo[0] = 0;
                                cAcseesNo[1] = 0;
                                //////////
                                phase = 0;
                                MainGameScript.menuCursor[0] = 0;
                                MainGameScript.menuCursor[1] = 0;
                                MainGameScript.inputlag = 0;
                            }
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                        // While the command menu can be navigated, every cNo entry after the first
                        // is zeroed on each call, so the sub-screens that keep slots or cursors
                        // there always start from 0. The description box shows mgs.viExp
                        // meanwhile.
                        for (int a = 1; a < MainGameScript.cNo.Length; a++)
                        {
                            MainGameScript.cNo[a] = 0;
                        }
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.mss.guis.descriptionText.text = mgs.viExp;

                        //コマンドに対する処理
                    }
                    else if (MainGameScript.cNo[0] == 0 && !MainGameScript.cCheck[1])
                    {
                        //移動
                        MainGameScript.inputlag++;
                        // Move targeting recomputes the reachable tiles on every call with
                        // ChaTotalRangeSet, using the unit's ctMo and an action range of 0.
                        // moveRangeCheak stays true while a tile is being chosen, and every exit
                        // below clears it.
                        CursorMove(ref MainGameScript.inputlag);
                        ChaTotalRangeSet(mgs.cho[0], mgs.cho[0].ctMo, ref mgs.cho[0].cMoveRange, 0, ref mgs.cho[0].cActionRange, false);
                        mgs.cho[0].moveRangeCheak = true;
                        //説明文
                        if (MainGameScript.inputlag > 60)
                        {
                            mgs.mss.guis.smallObject.gameObject.SetActive(true);
                            mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = "移動場所をCキーで選択してください。\n靴のマークが表示されているところに移動できます。";
                        }

                        //靴マークの部分のみに移動可能と表記
                        if (mgs.cho[0].cMoveRange[mgs.curPosX, mgs.curPosY] <= mgs.cho[0].ctMo &&
                            mgs.cho[0].cMoveRange[mgs.curPosX, mgs.curPosY] >= 0 &&
                            mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] < 0)
                        {
                            //Ｃキー
                            if (mgs.mss.inps.keyDown[1])
                            {
                                //移動ルートを探す　失敗したら戻す
                                if (CharaMoveRoute(mgs.cho[0], mgs.curPosX, mgs.curPosY))
                                {
                                    // Reached only for a tile whose cMoveRange value lies between
                                    // 0 and ctMo and that holds no unit. With ctMo 5, a cost of 5
                                    // passes while 6 or a negative value does not. When a route is
                                    // found, cCheck[1] switches to the walking sub-branch, and cBM
                                    // starts at mgs.cBMoved.Count - 1, the number of completed
                                    // steps the walk counts down.
                                    MainGameScript.cCheck[1] = true;
                                    mgs.cho[0].moveRangeCheak = false;
                                    mgs.mss.inps.time = 0;
                                    mgs.cBM = mgs.cBMoved.Count - 1;
                                }
                                else
                                {
                                    // If CharaMoveRoute finds no route, both stages are cleared,
                                    // which returns to the command menu rather than to tile
                                    // choice.
                                    MainGameScript.cCheck[0] = false;
                                    MainGameScript.cCheck[1] = false;
                                }
                            }
                            //Ｚキー
                            else if (mgs.mss.inps.keyDown[2])
                            {
                                //操作選択前に戻す
                                MainGameScript.cCheck[0] = false;
                                // Z leaves move targeting: the menu reopens and the cursor jumps
                                // back onto the unit.
                                mgs.curPosX = mgs.cho[0].cPosX;
                                mgs.curPosY = mgs.cho[0].cPosY;
                                mgs.cho[0].moveRangeCheak = false;
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                            }
                        }
                        else
                        {
                            // The warning is appended rather than assigned, while the help text
                            // above is only assigned once inputlag passes 60.
                            mgs.mss.guis.smallText.GetComponent<TMPro.TextMeshProUGUI>().text += "\nその場所には移動できません。";
                            //Ｃキー
                            if (mgs.mss.inps.keyDown[1])
                            {
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                            }
                            //Ｚキー
                            else if (mgs.mss.inps.keyDown[2])
                            {
                                //操作選択前に戻す
                                MainGameScript.cCheck[0] = false;
                                mgs.curPosX = mgs.cho[0].cPosX;
                                mgs.curPosY = mgs.cho[0].cPosY;
                                mgs.cho[0].moveRangeCheak = false;
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                            }
                        }
                    }
                    //移動後
                    else if (MainGameScript.cNo[0] == 0 && MainGameScript.cCheck[1] && !MainGameScript.cCheck[2])
                    {
                        // Walks the found route, reading mgs.cBDirection from index cBM - 1 down
                        // to 0. Direction 0 maps to (0, -1), 1 to (-1, 0), 2 to (1, 0) and 3 to
                        // (0, 1) in cMPowX, cMPowY, and any other value keeps the previous step
                        // vector. cBM must be at least 1 on entry, or the index is negative.
                        switch (mgs.cBDirection[mgs.cBM - 1])
                        {
                            case 0:
                                mgs.cho[0].cMPowX = 0;
                                mgs.cho[0].cMPowY = -1;
                                break;
                            case 1:
                                mgs.cho[0].cMPowX = -1;
                                mgs.cho[0].cMPowY = 0;
                                break;
                            case 2:
                                mgs.cho[0].cMPowX = 1;
                                mgs.cho[0].cMPowY = 0;
                                break;
                            case 3:
                                mgs.cho[0].cMPowX = 0;
                                mgs.cho[0].cMPowY = 1;
                                break;
                            default:
                                break;
                        }
                        mgs.cho[0].cDirection = mgs.cBDirection[mgs.cBM - 1];
                        // cSTime grows by 5 on each call and goes back to 0 once the walk ends.
                        mgs.cho[0].cSTime += 5;
                        // CharactorMove2 is called on every call, and the route index only
                        // advances when it returns true. With cBM 3, for example, the unit follows
                        // directions [2], [1] and [0] in turn.
                        if (mgs.mss.mgs.CharactorMove2(mgs.cho[0], true))
                        {
                            mgs.cBM--;
                            // On the last step the unit is marked cMoved and reMember is set.
                            // phase is not changed here.
                            if (mgs.cBM == 0)
                            {
                                mgs.cho[0].cSTime = 0;
                                mgs.cho[0].cDirection = 0;
                                mgs.ChoiceReset();
                                mgs.cho[0].cMoved = true;
                                reMember = true;
                            }
                        }
                    }
                    //脱出
                    else if (MainGameScript.cNo[0] == 20 && !MainGameScript.cCheck[1])
                    {
                        // The escape prompt is rewritten on every call. C marks the unit cEscape
                        // and ends its selection with phase 0 without setting cActed, and reMember
                        // makes the next call re-run BattleMemberReconfirmation.
                        MainGameScript.inputlag++;
                        CursorMove(ref MainGameScript.inputlag);
                        //説明文更新
                        mgs.mss.guis.smallObject.gameObject.SetActive(true);
                        mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = "本当に脱出しますか？？\nCキー:Yes Zキー:No";


                        //Ｃキー
                        if (mgs.mss.inps.keyDown[1])
                        {
                            mgs.cho[0].cEscape = true;
                            MainGameScript.cCheck[0] = false;
                            phase = 0;
                            reMember = true;
                        }
                        //キャンセル
                        else if (mgs.mss.inps.keyDown[2])
                        {
                            MainGameScript.cCheck[0] = false;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                    }
                    //攻撃
                    else if (MainGameScript.cNo[0] == 1)
                    {
                        // Attack has no cCheck condition, so BattleBefore(0, 1) is called on every
                        // call while cNo[0] is 1. Nothing in this branch changes cNo[0], cCheck or
                        // phase.
                        mgs.bms.BattleBefore(0, 1);
                        //会話
                    }
                    else if (MainGameScript.cNo[0] == 2 && !MainGameScript.cCheck[1])
                    {
                        // Talk clears cCheck[0] at once, so choosing it brings back the command
                        // menu on the next call with no other effect.
                        MainGameScript.cCheck[0] = false;
                        //探索
                    }
                    else if (MainGameScript.cNo[0] == 3 && !MainGameScript.cCheck[1])
                    {
                        // Search only acts when an object stands on the unit's tile and its oType
                        // is 2. EventCheck then gets the map number, the unit's cEventNo, the
                        // object index and code 10.
                        if (mgs.cFieldObjectMap[mgs.cho[0].cPosX, mgs.cho[0].cPosY] >= 0)
                        {
                            if (mgs.foClass[mgs.cFieldObjectMap[mgs.cho[0].cPosX, mgs.cho[0].cPosY]].oType == 2)
                            {
                                (bool eventMatch, int count, int eventGrand, int eventType) = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.cho[0].cEventNo, mgs.cFieldObjectMap[mgs.cho[0].cPosX, mgs.cho[0].cPosY], 10);
                                if (eventMatch)
                                {
                                    // On a match, the event receives the unit index from
                                    // mgs.cFieldChaMap and the object index, and the unit's
                                    // selection ends with phase 0. With no object or no match
                                    // nothing changes, and this sub-branch runs again on the next
                                    // call.
                                    mgs.mss.eventF = true;
                                    mgs.mss.eventNo[0] = count;
                                    mgs.mss.eventNo[1] = mgs.cFieldChaMap[mgs.cho[0].cPosX, mgs.cho[0].cPosY];
                                    mgs.mss.eventNo[2] = mgs.cFieldObjectMap[mgs.cho[0].cPosX, mgs.cho[0].cPosY];
                                    phase = 0;
                                    mgs.ChoiceReset();
                                }
                            }
                        }
                        //開錠
                    }
                    else if (MainGameScript.cNo[0] == 4 && !MainGameScript.cCheck[1])
                    {
                        // Unlock fixes cARange at 1 before calling OpenKey(0, 1). As with attack,
                        // nothing here changes cCheck or phase.
                        mgs.cho[0].cARange = 1;
                        mgs.bms.OpenKey(0, 1);
                        //小ステータス
                    }
                    else if (MainGameScript.cNo[0] == 5 && !MainGameScript.cCheck[1])
                    {
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                        Character playerNow = mgs.cho[0];
                        MainGameScript.inputlag++;
                        // StatusDisplay moves its cursors through the shared x, y, z and the lag
                        // counter, all passed by ref. Z zeroes them so the next screen starts from
                        // 0.
                        mgs.StatusDisplay(playerNow, ref x, ref y, ref z, ref MainGameScript.inputlag);
                        try
                        {
                            mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]];
                        }
                        catch
                        {
                            mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
                        }
                        //Zキー
                        if (mgs.mss.inps.keyDown[2])
                        {
                            MainGameScript.cCheck[0] = false;
                            x = 0; y = 0; z = 0;
                            MainGameScript.inputlag = 0;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                        //所持品
                    }
                    else if (MainGameScript.cNo[0] == 6 && !MainGameScript.cCheck[1])
                    {
                        // The item list (cNo[0] 6), the equipment list (7) and the skill list (11)
                        // share this layout. z is forced to 1, ItemSort orders the list, and
                        // ItemListUI draws it in mode 1 with its cursor in x and y.
                        if (MainGameScript.inputlag > 60)
                        {
                            mgs.mss.guis.smallObject.gameObject.SetActive(true);
                            mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーでアイテムの使用ができます。";
                        }
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                        mgs.StatusUpdate(mgs.cho[0]);
                        mgs.BigStatusUIUpdate(mgs.cho[0]);

                        MainGameScript.inputlag++;
                        z = 1;

                        mgs.ItemSort(mgs.cho[0]);
                        mgs.ItemListUI(mgs.cho[0], 1, ref x, ref y, z, ref MainGameScript.inputlag);
                        //Cキー
                        if (mgs.mss.inps.keyDown[1])
                        {
                            MainGameScript.cCheck[1] = true;
                            // The chosen slot index is x + y, the same sum used later to index
                            // cpItem, so x 2 and y 1 give slot 3. Setting cCheck[1] moves on to
                            // the confirmation sub-branch below.
                            MainGameScript.cNo[1] = x + y;
                            MainGameScript.inputlag = 0;
                        }
                        //Zキー
                        else if (mgs.mss.inps.keyDown[2])
                        {
                            MainGameScript.cCheck[0] = false;
                            x = 0; y = 0; z = 0;
                            MainGameScript.inputlag = 0;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                        //所持品右
                    }
                    else if (MainGameScript.cNo[0] == 6 && !MainGameScript.cCheck[2])
                    {
                        // ItemListUI is given -1 as the lag counter, and the saved value is
                        // written back afterwards. Whatever that call does to the counter in this
                        // view is therefore discarded, and the counter keeps driving the one-time
                        // message logic below.
                        int temp = MainGameScript.inputlag;
                        MainGameScript.inputlag = -1;
                        mgs.mss.guis.smallObject.gameObject.SetActive(true);
                        mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.StatusUpdate(mgs.cho[0]);
                        mgs.BigStatusUIUpdate(mgs.cho[0]);
                        mgs.ItemListUI(mgs.cho[0], 1, ref x, ref y, z, ref MainGameScript.inputlag);
                        MainGameScript.inputlag = temp;
                        //使用可能アイテムだった時
                        if (mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iType >= 0)
                        {
                            // A non-negative iType counts as a usable entry and gets a yes/no
                            // prompt. A negative iType falls through to the empty-slot message.
                            mgs.mss.guis.smallText.text = "本当に" + mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iName + "を使用しますか？\n" + "Cキー:Yes Zキー:No";

                            if (mgs.mss.inps.keyDown[1])
                            {
                                MainGameScript.inputlag = 0;
                                // Yes raises mgs.mss.itemF and clears cCheck[1] to return to the
                                // list. The item effect is not applied in this method, and itemF
                                // is the only request it makes.
                                mgs.mss.itemF = true;
                                MainGameScript.cCheck[1] = false;
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnableCYesZNo], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnableCYesZNo]);
                            }
                            else if (mgs.mss.inps.keyDown[2])
                            {
                                MainGameScript.inputlag = 0;
                                MainGameScript.cCheck[1] = false;
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                            }
                        }
                        else
                        {
                            // The message and error sound are emitted only while inputlag is 0,
                            // and the increment right after stops them repeating on later calls. C
                            // or Z then returns to the list.
                            if (MainGameScript.inputlag == 0)
                            {
                                mgs.mss.guis.smallText.text = "アイテムが存在しません。";
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                                MainGameScript.inputlag++;
                            }

                            if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[2])
                            {
                                MainGameScript.inputlag = 0;
                                MainGameScript.cCheck[1] = false;
                            }
                        }
                        //装備
                    }
                    else if (MainGameScript.cNo[0] == 7 && !MainGameScript.cCheck[1])
                    {
                        if (MainGameScript.inputlag > 60)
                        {
                            mgs.mss.guis.smallObject.gameObject.SetActive(true);
                            mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーでアイテムの装備の変更ができます。";
                        }
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                        mgs.StatusUpdate(mgs.cho[0]);
                        mgs.BigStatusUIUpdate(mgs.cho[0]);

                        MainGameScript.inputlag++;
                        z = 1;

                        mgs.ItemSort(mgs.cho[0]);
                        mgs.ItemListUI(mgs.cho[0], 1, ref x, ref y, z, ref MainGameScript.inputlag);
                        //Cキー
                        if (mgs.mss.inps.keyDown[1])
                        {
                            MainGameScript.cCheck[1] = true;
                            MainGameScript.cNo[1] = x + y;
                            MainGameScript.inputlag = 0;
                        }
                        //Zキー
                        else if (mgs.mss.inps.keyDown[2])
                        {
                            MainGameScript.cCheck[0] = false;
                            x = 0; y = 0; z = 0;
                            MainGameScript.inputlag = 0;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                        //装備の変更
                    }
                    else if (MainGameScript.cNo[0] == 7 && !MainGameScript.cCheck[2])
                    {
                        // The lag counter is handled as in the item confirmation. Here inputlag ==
                        // 0 marks the first call after the slot was chosen, and the equip or
                        // unequip is applied once on that call, before the counter is raised.
                        int temp = MainGameScript.inputlag;
                        MainGameScript.inputlag = -1;
                        mgs.mss.guis.smallObject.gameObject.SetActive(true);
                        mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.StatusUpdate(mgs.cho[0]);
                        mgs.BigStatusUIUpdate(mgs.cho[0]);
                        mgs.ItemListUI(mgs.cho[0], 1, ref x, ref y, z, ref MainGameScript.inputlag);
                        MainGameScript.inputlag = temp;
                        //使用可能アイテムだった時
                        if (mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iType >= 0)
                        {
                            if (MainGameScript.inputlag == 0)
                            {
                                //武器か防具
                                if (mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iType <= (int)MainGameScript.ItemList.Core)
                                {
                                    //装備なら外す
                                    if (mgs.cho[0].ceItem[0] == MainGameScript.cNo[1])
                                    {
                                        // ceItem[0] holds a slot index, not an item id, so it is
                                        // compared with cNo[1] and set from it. Choosing the slot
                                        // that is already equipped unequips it by writing -1.
                                        mgs.cho[0].ceItem[0] = -1;
                                        mgs.mss.guis.smallText.text = "装備を外しました。";

                                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
                                        //装備可能か
                                    }
                                    else if (mgs.cho[0].cItemType[mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iType] > 0)
                                    {
                                        // Equipping needs an iType no higher than ItemList.Core
                                        // and a positive cItemType entry at that iType. ItemSort
                                        // runs after the new slot index has been stored.
                                        mgs.cho[0].ceItem[0] = MainGameScript.cNo[1];
                                        mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iName + "を装備した。";
                                        mgs.ItemSort(mgs.cho[0]);
                                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
                                        //装備できない
                                    }
                                    else
                                    {
                                        mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iName + "は装備できません。";
                                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                                    }
                                }
                                else
                                {
                                    mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.cho[0].cpItem[MainGameScript.cNo[1], 0]].iName + "は装備できません。";
                                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                                }
                            }

                            // After the call that applied the change, C or Z clears cCheck[1] and
                            // returns to the equipment list.
                            MainGameScript.inputlag++;
                            if (mgs.mss.inps.keyDown[1])
                            {
                                MainGameScript.inputlag = 0;
                                MainGameScript.cCheck[1] = false;
                            }
                            else if (mgs.mss.inps.keyDown[2])
                            {
                                MainGameScript.inputlag = 0;
                                MainGameScript.cCheck[1] = false;
                            }
                        }
                        else
                        {
                            if (MainGameScript.inputlag == 0)
                            {
                                mgs.mss.guis.smallText.text = "アイテムが存在しません。";
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                                MainGameScript.inputlag++;
                            }

                            if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[2])
                            {
                                MainGameScript.inputlag = 0;
                                MainGameScript.cCheck[1] = false;
                            }
                        }
                        //アイテム渡し
                    }
                    else if (MainGameScript.cNo[0] == 8 && !MainGameScript.cCheck[1])
                    {
                        // To choose a trade partner, ChaMovedActionRange sets up a range of 1
                        // around the unit, and the cursor tile must have cActionRange equal to 1.
                        // mgs.cho[1] is replaced by a new Character on every call, so it refers to
                        // a field unit only when this call found a same-team unit under the
                        // cursor.
                        MainGameScript.inputlag++;
                        CursorMove(ref MainGameScript.inputlag);
                        ChaMovedActionRange(mgs.cho[0], 1, false);
                        mgs.cho[0].itemRangeCheak = true;
                        mgs.cho[1] = new Character();
                        //説明文
                        if (MainGameScript.inputlag > 60)
                        {
                            mgs.mss.guis.smallObject.gameObject.SetActive(true);
                            mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = "隣接する仲間をCキーで選択してください。";
                        }

                        //渡せる場所なら矢印だす
                        if (mgs.cho[0].cActionRange[mgs.curPosX, mgs.curPosY] == 1)
                        {
                            //キャラクターがいるなら
                            if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] >= 0)
                            {
                                //味方なら
                                if (mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cAlly == mgs.cho[0].cAlly)
                                {
                                    // A same-team unit on such a tile becomes the partner. Another
                                    // team's unit, an empty tile or an unmarked tile only adds a
                                    // warning line.
                                    mgs.cho[1] = mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]];
                                }
                                else
                                {
                                    mgs.mss.guis.smallText.GetComponent<TMPro.TextMeshProUGUI>().text += "\nそのキャラクターには渡せません。";
                                }
                            }
                            else
                            {
                                mgs.mss.guis.smallText.GetComponent<TMPro.TextMeshProUGUI>().text += "\nキャラクターがいません。";
                            }
                        }
                        else
                        {
                            mgs.mss.guis.smallText.GetComponent<TMPro.TextMeshProUGUI>().text += "\nその場所は渡せません。";
                        }

                        //このキャラとフィールドカーソルが重ならないとだめ
                        if (mgs.cho[1].cEnable && mgs.mss.inps.keyDown[1])
                        {
                            // C proceeds only when mgs.cho[1].cEnable is true. Otherwise C just
                            // plays the refusal sound, and Z returns to the menu.
                            MainGameScript.cCheck[1] = true;
                            mgs.cho[0].itemRangeCheak = false;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                        }
                        else if (mgs.mss.inps.keyDown[1])
                        {
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                        }

                        //キャンセル
                        else if (mgs.mss.inps.keyDown[2])
                        {
                            MainGameScript.cCheck[0] = false;
                            mgs.cho[0].itemRangeCheak = false;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                    }
                    else if (MainGameScript.cNo[0] == 8 && !MainGameScript.cCheck[2])
                    {
                        // Trade screen: both inventories are listed side by side, and z chooses
                        // the active side. The cursors are kept in cNo[1], cNo[2] for the acting
                        // unit and in cNo[3], cNo[4] for the partner.
                        mgs.mss.guis.smallObject.gameObject.SetActive(true);
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        string tempExp = "";
                        mgs.mss.guis.smallText.text = "上下左右キーで移動できます。\nCキーで交換したいアイテムを選択。";

                        MainGameScript.inputlag++;
                        //所持品部分

                        if (mgs.mss.inps.leftKeyDown || (mgs.mss.inps.leftKey > 0 && MainGameScript.inputlag > 12))
                        {
                            // Left or right switches side on a fresh press, or repeatedly while
                            // held once inputlag passes 12. The counter is reset on each switch.
                            z--;
                            MainGameScript.inputlag = 0;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                        }
                        else if (mgs.mss.inps.rightKeyDown || (mgs.mss.inps.rightKey > 0 && MainGameScript.inputlag > 12))
                        {
                            z++;
                            MainGameScript.inputlag = 0;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                        }
                        // Mathf.Repeat keeps z at 0 or 1. Stepping left from 0 gives -1, which
                        // wraps to 1, and stepping right from 1 gives 2, which wraps to 0.
                        z = (int)Mathf.Repeat(z, 2);

                        if (z == 0)
                        {
                            // x and y take the active side's cursor pair for the description
                            // below. They are copied before ItemListUI receives the pairs by ref
                            // in this call.
                            x = MainGameScript.cNo[1]; y = MainGameScript.cNo[2];
                        }
                        else
                        {
                            x = MainGameScript.cNo[3]; y = MainGameScript.cNo[4];
                        }

                        mgs.ItemSort(mgs.cho[0]);
                        // The acting unit is drawn in mode 0 and the partner in mode 1. Each gets
                        // its own cursor pair by ref and the same z.
                        mgs.ItemListUI(mgs.cho[0], 0, ref MainGameScript.cNo[1], ref MainGameScript.cNo[2], z, ref MainGameScript.inputlag);
                        mgs.ItemSort(mgs.cho[1]);
                        mgs.ItemListUI(mgs.cho[1], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
                        mgs.mss.guis.itemChangeChoice.gameObject.SetActive(true);
                        // The selection frame is placed by z at x = -405 + 810 × z, which is -405
                        // for the acting unit and 405 for the partner, at height -380.
                        mgs.mss.guis.itemChangeChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-405 + (810 * z), -380);


                        // The description is built for the highlighted slot of mgs.cho[z]. This
                        // works because z equals the index of mgs.cho that holds that side.
                        tempExp = mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iName;
                        //使用可能アイテムだった時
                        if (mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iType >= 0)
                        {
                            //武器か防具
                            if (mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iType <= (int)MainGameScript.ItemList.Core)
                            {
                                // Types 0 to 5 get a weapon-class label. A type within
                                // ItemList.Core but outside 0 to 5 gets no label yet still gets
                                // the stat lines. Types above Core are labelled as tools, and
                                // negative types show only the name and explanation.
                                switch (mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iType)
                                {
                                    case 0:
                                        tempExp += " 種類:短剣";
                                        break;
                                    case 1:
                                        tempExp += " 種類:剣";
                                        break;
                                    case 2:
                                        tempExp += " 種類:斧";
                                        break;
                                    case 3:
                                        tempExp += " 種類:槍";
                                        break;
                                    case 4:
                                        tempExp += " 種類:弓";
                                        break;
                                    case 5:
                                        tempExp += " 種類:杖";
                                        break;
                                }
                                tempExp += "\n攻撃力" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iATK;
                                tempExp += " 防御力" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iDFE;
                                tempExp += " 素早さ" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iSPD;
                                tempExp += " 技術力" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iTEC;
                                tempExp += " 魔法攻撃力" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iMAT;
                                tempExp += " 魔法防御力" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iMDF;
                                tempExp += " 命中率" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iHIR;
                                tempExp += " 回避率" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iEVR;
                                tempExp += " 急所率" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iCRR;
                                tempExp += " 急所回避率" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iCER;
                                //道具
                            }
                            else
                            {
                                tempExp += " 種類:道具";
                            }
                        }
                        tempExp += "\n" + mgs.mss.stas.itemS[mgs.cho[z].cpItem[x + y, 0]].iExplanation;
                        mgs.mss.guis.descriptionText.GetComponent<TextMeshProUGUI>().text = tempExp;
                        //Cキー
                        if (mgs.mss.inps.keyDown[1])
                        {
                            // C swaps the item id and the second column between the two
                            // highlighted slots through temp, then resets columns 2 and 3 of both
                            // slots to -1 and 0. The screen stays open, so several swaps can be
                            // made.
                            int[] temp = new int[2];
                            temp[0] = mgs.cho[0].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 0];
                            temp[1] = mgs.cho[0].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 1];
                            mgs.cho[0].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 0] = mgs.cho[1].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0];
                            mgs.cho[0].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 1] = mgs.cho[1].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1];
                            mgs.cho[0].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 2] = -1;
                            mgs.cho[0].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 3] = 0;
                            mgs.cho[1].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0] = temp[0];
                            mgs.cho[1].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1] = temp[1];
                            mgs.cho[1].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 2] = -1;
                            mgs.cho[1].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 3] = 0;
                            //装備持ちを出した時に代入
                            if (MainGameScript.cNo[1] == 0 && MainGameScript.cNo[2] == 0)
                            {
                                // Only when both cursor parts are 0 does trading the slot clear
                                // that unit's ceItem[0].
                                mgs.cho[0].ceItem[0] = -1;
                            }
                            if (MainGameScript.cNo[3] == 0 && MainGameScript.cNo[4] == 0)
                            {
                                mgs.cho[1].ceItem[0] = -1;
                            }


                            MainGameScript.inputlag = 0;
                            // cTraded records that at least one swap has taken place, and it
                            // decides below whether leaving the screen ends the unit's action.
                            mgs.cho[0].cTraded = true;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
                        }
                        //Zキー
                        else if (mgs.mss.inps.keyDown[2])
                        {
                            // Z clears both stages, every cNo entry after the first, and the
                            // shared cursors. After a swap the unit's action ends with cActed set
                            // and phase 0; without one, the command menu reopens.
                            MainGameScript.cCheck[0] = false;
                            MainGameScript.cCheck[1] = false;
                            for (int i = 1; i < MainGameScript.cNo.Length; i++)
                            {
                                MainGameScript.cNo[i] = 0;
                            }
                            //////////
                            cAcseesNo[0] = 0;
                            cAcseesNo[1] = 0;
                            //////////
                            MainGameScript.inputlag = 0;
                            x = 0; y = 0; z = 0;
                            if (mgs.cho[0].cTraded)
                            {
                                phase = 0;
                                mgs.cho[0].cActed = true;
                                mgs.ChoiceReset();
                                MainGameScript.menuCursor[0] = 0;
                                MainGameScript.menuCursor[1] = 0;
                                MainGameScript.inputlag = 0;
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                            }
                            else
                            {
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                            }
                        }
                        //待機
                    }
                    else if (MainGameScript.cNo[0] == 9 && !MainGameScript.cCheck[1])
                    {
                        // Waiting without having moved or traded gives +1 HP and +1 AP before
                        // StatusUpdate runs. Either way the unit is marked as acted and selection
                        // returns to phase 0.
                        if (!mgs.cho[0].cMoved && !mgs.cho[0].cTraded)
                        {
                            mgs.cho[0].cHP++;
                            mgs.cho[0].cAP++;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[11], mgs.mss.bgmses.seVol[11]);
                        }
                        mgs.StatusUpdate(mgs.cho[0]);
                        mgs.cho[0].cActed = true;
                        phase = 0;
                        mgs.ChoiceReset();
                        //アサインスキル
                    }
                    else if (MainGameScript.cNo[0] == 11 && !MainGameScript.cCheck[1])
                    {
                        // The skill list reuses the item list drawing but only reacts to Z, so C
                        // has no effect here.
                        mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                        mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                        mgs.StatusUpdate(mgs.cho[0]);
                        mgs.BigStatusUIUpdate(mgs.cho[0]);

                        MainGameScript.inputlag++;
                        z = 1;

                        mgs.ItemSort(mgs.cho[0]);
                        mgs.ItemListUI(mgs.cho[0], 1, ref x, ref y, z, ref MainGameScript.inputlag);
                        //Zキー
                        if (mgs.mss.inps.keyDown[2])
                        {
                            MainGameScript.cCheck[0] = false;
                            x = 0; y = 0; z = 0;
                            MainGameScript.inputlag = 0;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                        }
                    }
                    //ターン終了
                }
                else if (phase == 100)
                {
                    mgs.mss.guis.smallObject.gameObject.SetActive(true);
                    mgs.mss.guis.smallText.GetComponent<TextMeshProUGUI>().text = "ターンを終了しますか？\n" + "Cキー:はい Zキー:いいえ";
                    //Cキー
                    if (mgs.mss.inps.keyDown[1])
                    {
                        phase = 0;
                        // Yes sets mgs.mss.endPhF. This method never sets doTeamEnd itself.
                        mgs.mss.endPhF = true;
                        MainGameScript.cNo[0] = 0;
                        MainGameScript.inputlag = 0;
                        //Zキー
                    }
                    else if (mgs.mss.inps.keyDown[2])
                    {
                        phase = 0;
                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                    }
                }
            }
            //味方以外のフェイズ
            else
            {
                //行動中止
                if (phase == 0)
                {
                    // Computer teams act one unit at a time. cpuCount moves through mgs.cClass by
                    // one entry per call and stops at the first enabled, displayed, not-yet-acted
                    // unit of doTeam.
                    if (cpuCount >= mgs.cClass.Count)
                    {
                        // Once past the last entry, the team's end is requested through endPhF on
                        // every call until the hand-off branch resets cpuCount.
                        mgs.mss.endPhF = true;
                        MainGameScript.cNo[0] = 0;
                        MainGameScript.inputlag = 0;
                        //行動するキャラは一人ずつ選ぶ
                    }
                    else if (mgs.cClass[cpuCount].cEnable && mgs.cClass[cpuCount].cDisplay && mgs.cClass[cpuCount].cAlly == doTeam && !mgs.cClass[cpuCount].cActed)
                    {
                        // cpuCount is not advanced when a unit is picked. That unit is passed over
                        // on a later scan because its cActed is set when its action ends.
                        mgs.cho[0] = mgs.cClass[cpuCount];
                        phase = 1;
                    }
                    else
                    {
                        cpuCount++;
                    }
                    //このキャラがいどうできるばしょをまず決めるところから
                }
                else if (phase == 1)
                {
                    // targetBeforeMove is reset for each unit and phase defaults to 10, the item
                    // step. Any path below that sets up no move or attack goes straight to items.
                    targetBeforeMove = false;
                    phase = 10;
                    //非攻撃型
                    if (mgs.cho[0].cNPer == 0)
                    {
                        // cNPer 0 units head for their stored destination cDPosX, cDPosY, and a
                        // unit already standing there goes straight to phase 3.
                        if (mgs.cho[0].cPosX == mgs.cho[0].cDPosX && mgs.cho[0].cPosY == mgs.cho[0].cDPosY)
                        {
                            phase = 3;
                        }
                        else
                        {
                            // The reachable tiles are computed with action range 0. CharaMoveRoute
                            // is called before the range test, so a route is searched even when
                            // the destination then fails that test.
                            ChaTotalRangeSet(mgs.cho[0], mgs.cho[0].ctMo, ref mgs.cho[0].cMoveRange, 0, ref mgs.cho[0].cActionRange, true);
                            bool routeFound = CharaMoveRoute(mgs.cho[0], mgs.cho[0].cDPosX, mgs.cho[0].cDPosY);
                            // The destination is used directly when its cost lies within 0 to
                            // ctMo, no unit stands on it and a route exists. ctMo 4 with a cost of
                            // 3, for example, passes.
                            if (mgs.cho[0].cMoveRange[mgs.cho[0].cDPosX, mgs.cho[0].cDPosY] <= mgs.cho[0].ctMo &&
                                    mgs.cho[0].cMoveRange[mgs.cho[0].cDPosX, mgs.cho[0].cDPosY] >= 0 &&
                                    mgs.cFieldChaMap[mgs.cho[0].cDPosX, mgs.cho[0].cDPosY] < 0 && routeFound)
                            {
                                mgs.cBM = mgs.cBMoved.Count - 1;
                                phase = 2;
                            }
                            else
                            {
                                // Otherwise GoalToStartMoveRangeSet fills mgs.cMoveEndRange
                                // starting from the destination, and GoalSet returns whether a
                                // goal exists and which tile it is. Every failure on this path
                                // sends the unit to phase 3, which looks for a target from where
                                // it stands.
                                GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[0].cDPosX, mgs.cho[0].cDPosY);
                                (bool goalEnable, int goalX, int goalY) = GoalSet(mgs.cho[0]);
                                if (goalEnable)
                                {
                                    routeFound = CharaMoveRoute(mgs.cho[0], goalX, goalY);
                                    if (routeFound)
                                    {
                                        mgs.cBM = mgs.cBMoved.Count - 1;
                                        phase = 2;
                                    }
                                    else
                                    {
                                        phase = 3;
                                    }
                                }
                                else
                                {
                                    phase = 3;
                                }
                            }
                        }
                        //攻撃型
                    }
                    else if (mgs.cho[0].cNPer == 1)
                    {
                        // cNPer 1 units look for targets first. The enemy lists are recreated, the
                        // move range is computed with cATKMaxRange as action range, and
                        // EnemyAttackTargetSet fills tCha with candidates and tItem with an item
                        // slot at the same index.
                        mgs.cho[0].enemyList = new List<Character>();
                        mgs.cho[0].enemyRangeList = new List<int>();
                        //目的地に動けるかそうでないかが必要
                        ChaTotalRangeSet(mgs.cho[0], mgs.cho[0].ctMo, ref mgs.cho[0].cMoveRange, mgs.cho[0].cATKMaxRange, ref mgs.cho[0].cActionRange, true);
                        EnemyAttackTargetSet();

                        //攻撃対象がいるか判断
                        if (tCha.Count > 0)
                        {
                            bool attackMoveCheak = false;
                            // Candidates are tried in tCha order. For each one its tItem slot is
                            // equipped, StatusUpdate runs before cARange is read, and
                            // AttackGoalSet looks for a tile within that range of the target. The
                            // first candidate with such a tile wins and sets targetBeforeMove,
                            // even if no route is found; in that case phase 3 calls
                            // EnemyBattleBefore without a move.
                            for (int i = 0; i < tCha.Count; i++)
                            {
                                mgs.cho[1] = tCha[i];
                                mgs.cho[0].ceItem[0] = tItem[i];
                                mgs.StatusUpdate(mgs.cho[0]);
                                GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[1].cPosX, mgs.cho[1].cPosY);
                                (bool attackGoalEnable, int goalX, int goalY) = AttackGoalSet(mgs.cho[0], mgs.cho[0].cARange);
                                if (attackGoalEnable)
                                {
                                    targetBeforeMove = true;
                                    if (CharaMoveRoute(mgs.cho[0], goalX, goalY))
                                    {
                                        mgs.cBM = mgs.cBMoved.Count - 1;
                                        phase = 2;
                                    }
                                    else
                                    {
                                        phase = 3;
                                    }
                                    attackMoveCheak = true;
                                    break;
                                }
                            }
                            if (!attackMoveCheak)
                            {
                                // If no candidate has an attack tile, the unit re-equips through
                                // EnemyAutoEquipe and approaches the first candidate instead.
                                // targetBeforeMove stays false, and if GoalSet or the route fails,
                                // phase remains 10.
                                EnemyAutoEquipe(mgs.cho[0]);
                                mgs.cho[1] = tCha[0];
                                GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[1].cPosX, mgs.cho[1].cPosY);
                                (bool goalEnable, int goalX, int goalY) = GoalSet(mgs.cho[0]);
                                if (goalEnable)
                                {
                                    bool routeFound = CharaMoveRoute(mgs.cho[0], goalX, goalY);
                                    if (routeFound)
                                    {
                                        mgs.cBM = mgs.cBMoved.Count - 1;
                                        phase = 2;
                                    }
                                }
                            }
                            //ターゲットがいない
                        }
                        else
                        {
                            // With no targets, a unit already on its destination goes to items.
                            // Otherwise it uses the same destination logic as cNPer 0, except that
                            // failures leave phase at 10 instead of 3.
                            if (mgs.cho[0].cPosX == mgs.cho[0].cDPosX && mgs.cho[0].cPosY == mgs.cho[0].cDPosY)
                            {
                                phase = 10;
                            }
                            else
                            {
                                ChaTotalRangeSet(mgs.cho[0], mgs.cho[0].ctMo, ref mgs.cho[0].cMoveRange, 0, ref mgs.cho[0].cActionRange, true);
                                bool routeFound = CharaMoveRoute(mgs.cho[0], mgs.cho[0].cDPosX, mgs.cho[0].cDPosY);
                                if (mgs.cho[0].cMoveRange[mgs.cho[0].cDPosX, mgs.cho[0].cDPosY] <= mgs.cho[0].ctMo &&
                                        mgs.cho[0].cMoveRange[mgs.cho[0].cDPosX, mgs.cho[0].cDPosY] >= 0 &&
                                        mgs.cFieldChaMap[mgs.cho[0].cDPosX, mgs.cho[0].cDPosY] < 0 && routeFound)
                                {
                                    mgs.cBM = mgs.cBMoved.Count - 1;
                                    phase = 2;
                                }
                                else
                                {

                                    GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[0].cDPosX, mgs.cho[0].cDPosY);
                                    (bool goalEnable, int goalX, int goalY) = GoalSet(mgs.cho[0]);
                                    if (goalEnable)
                                    {
                                        routeFound = CharaMoveRoute(mgs.cho[0], goalX, goalY);
                                        if (routeFound)
                                        {
                                            mgs.cBM = mgs.cBMoved.Count - 1;
                                            phase = 2;
                                        }
                                    }
                                }
                            }
                        }
                        //俊足タイプ
                    }
                    else if (mgs.cho[0].cNPer == 2)
                    {
                        // cNPer 2 units share the target search and approach of cNPer 1 and differ
                        // only when no target exists.
                        mgs.cho[0].enemyList = new List<Character>();
                        mgs.cho[0].enemyRangeList = new List<int>();
                        //攻撃可能なら何よりも攻撃する
                        ChaTotalRangeSet(mgs.cho[0], mgs.cho[0].ctMo, ref mgs.cho[0].cMoveRange, mgs.cho[0].cATKMaxRange, ref mgs.cho[0].cActionRange, true);
                        EnemyAttackTargetSet();

                        //攻撃対象がいるか判断
                        if (tCha.Count > 0)
                        {
                            bool attackMoveCheak = false;
                            for (int i = 0; i < tCha.Count; i++)
                            {
                                mgs.cho[1] = tCha[i];
                                mgs.cho[0].ceItem[0] = tItem[i];
                                mgs.StatusUpdate(mgs.cho[0]);
                                GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[1].cPosX, mgs.cho[1].cPosY);
                                (bool attackGoalEnable, int goalX, int goalY) = AttackGoalSet(mgs.cho[0], mgs.cho[0].cARange);
                                if (attackGoalEnable)
                                {
                                    targetBeforeMove = true;
                                    if (CharaMoveRoute(mgs.cho[0], goalX, goalY))
                                    {
                                        mgs.cBM = mgs.cBMoved.Count - 1;
                                        phase = 2;
                                    }
                                    else
                                    {
                                        phase = 3;
                                    }
                                    attackMoveCheak = true;
                                    break;
                                }
                            }
                            if (!attackMoveCheak)
                            {
                                EnemyAutoEquipe(mgs.cho[0]);
                                mgs.cho[1] = tCha[0];
                                GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[1].cPosX, mgs.cho[1].cPosY);
                                (bool goalEnable, int goalX, int goalY) = GoalSet(mgs.cho[0]);
                                if (goalEnable)
                                {
                                    bool routeFound = CharaMoveRoute(mgs.cho[0], goalX, goalY);
                                    if (routeFound)
                                    {
                                        mgs.cBM = mgs.cBMoved.Count - 1;
                                        phase = 2;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a target, ChargeMoveGoal decides whether to move at all, and
                            // GoalSet then picks the tile; a false result at either step leaves
                            // phase at 10. cNPer values other than 0, 1 and 2 change nothing in
                            // phase 1, so those units also end at phase 10.
                            if (ChargeMoveGoal(mgs.cho[0]))
                            {
                                (bool goalEnable, int goalX, int goalY) = GoalSet(mgs.cho[0]);
                                if (goalEnable)
                                {
                                    bool routeFound = CharaMoveRoute(mgs.cho[0], goalX, goalY);
                                    if (routeFound)
                                    {
                                        mgs.cBM = mgs.cBMoved.Count - 1;
                                        phase = 2;
                                    }
                                }
                            }
                        }
                        //移動させる
                    }
                }
                else if (phase == 2)
                {
                    // This is the same route walk as the player's, but it ends in phase 3 so the
                    // unit checks for an attack after moving.
                    switch (mgs.cBDirection[mgs.cBM - 1])
                    {
                        case 0:
                            mgs.cho[0].cMPowX = 0;
                            mgs.cho[0].cMPowY = -1;
                            break;
                        case 1:
                            mgs.cho[0].cMPowX = -1;
                            mgs.cho[0].cMPowY = 0;
                            break;
                        case 2:
                            mgs.cho[0].cMPowX = 1;
                            mgs.cho[0].cMPowY = 0;
                            break;
                        case 3:
                            mgs.cho[0].cMPowX = 0;
                            mgs.cho[0].cMPowY = 1;
                            break;
                        default:
                            break;
                    }
                    mgs.cho[0].cDirection = mgs.cBDirection[mgs.cBM - 1];
                    mgs.cho[0].cSTime += 5;
                    if (mgs.mss.mgs.CharactorMove2(mgs.cho[0], true))
                    {
                        mgs.cBM--;
                        if (mgs.cBM == 0)
                        {
                            mgs.cho[0].cSTime = 0;
                            mgs.cho[0].cDirection = 0;
                            mgs.ChoiceReset();
                            mgs.cho[0].cMoved = true;
                            reMember = true;
                            phase = 3;
                        }
                    }
                }
                //襲い掛かる
                else if (phase == 3)
                {
                    if (targetBeforeMove)
                    {
                        // A target fixed before the move is fought with the stored mgs.cho[1] and
                        // the slot in ceItem[0]. This branch does not change phase in that case.
                        EnemyBattleBefore(mgs.cho[0], mgs.cho[1], mgs.cho[0].ceItem[0]);
                    }
                    else
                    {
                        // Otherwise targets are sought from the current tile only, using
                        // ChaMovedActionRange over cATKMaxRange, and cNPer 0 units reach this scan
                        // too. An empty enemyList or an empty tCha sends the unit to items; if
                        // not, the first tCha entry is fought with tItem[0].
                        mgs.cho[0].enemyList = new List<Character>();
                        mgs.cho[0].enemyRangeList = new List<int>();
                        ChaMovedActionRange(mgs.cho[0], mgs.cho[0].cATKMaxRange, true);
                        if (mgs.cho[0].enemyList.Count == 0)
                        {
                            EnemyAutoEquipe(mgs.cho[0]);
                            phase = 10;
                        }
                        else
                        {
                            EnemyAttackTargetSet();
                            if (tCha.Count > 0)
                            {
                                EnemyBattleBefore(mgs.cho[0], tCha[0], tItem[0]);
                            }
                            else
                            {
                                phase = 10;
                            }
                        }
                    }
                }
                //アイテムシークエンス
                else if (phase == 10)
                {
                    // cNo[1] serves both as the chosen slot and as the mark that nothing was
                    // chosen. A match in slot 0 therefore leaves it at 0 and ends in phase 12
                    // without using an item.
                    MainGameScript.cNo[1] = 0;
                    // usableItem is indexed by item id, so the fixed ids tested below, up to 142,
                    // need itemS to have at least 143 entries.
                    bool[] usableItem = new bool[mgs.mss.stas.itemS.Length];
                    // usableItem marks which item ids the unit holds and can pay for with its current
                    // AP. The last row of cpItem is never scanned.
                    for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                    {
                        if (mgs.cho[0].cAP >= mgs.mss.stas.itemS[mgs.cho[0].cpItem[i, 0]].iCostAP)
                        {
                            usableItem[mgs.cho[0].cpItem[i, 0]] = true;
                        }
                    }

                    // totalHealMass counts the missing HP of other displayed same-team units
                    // double against the unit's own. Self missing 1 and one ally missing 3, for
                    // example, gives 1 + 6 = 7. cEnable is not checked here.
                    int totalHealMass = 0;
                    for (int i = 0; i < mgs.cClass.Count; i++)
                    {
                        if (mgs.cClass[i].cAlly == mgs.cho[0].cAlly && mgs.cClass[i].cDisplay)
                        {
                            if (mgs.cClass[i] == mgs.cho[0])
                            {
                                totalHealMass += mgs.cClass[i].ctMHP - mgs.cClass[i].cHP;
                            }
                            else
                            {
                                totalHealMass += (mgs.cClass[i].ctMHP - mgs.cClass[i].cHP) * 2;
                            }
                        }
                    }

                    // The tests below form one priority chain, and the first that holds picks the
                    // first slot holding that id. cNPer 2 units prefer 141, then 142 is taken when
                    // totalHealMass is at least 2, then 141 for any unit, then HP items by missing
                    // HP, then AP items by missing AP.
                    if (mgs.cho[0].cNPer == 2 && usableItem[141])
                    {
                        //杖ボード
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 141)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (totalHealMass >= 2 && usableItem[142])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 142)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (usableItem[141])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 141)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMHP - mgs.cho[0].cHP >= 21 && usableItem[103])
                    {
                        // Missing HP picks the larger item first: 103 at 21 or more, 102 at 11 or
                        // more, 101 at 2 or more, then 102 and 103 as fallbacks. With 15 missing
                        // and 101 and 102 held, 102 is chosen; with 5 missing and only 103 held,
                        // the last HP test chooses 103.
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 103)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMHP - mgs.cho[0].cHP >= 11 && usableItem[102])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 102)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMHP - mgs.cho[0].cHP >= 2 && usableItem[101])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 101)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMHP - mgs.cho[0].cHP >= 2 && usableItem[102])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 102)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMHP - mgs.cho[0].cHP >= 2 && usableItem[103])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 103)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMAP - mgs.cho[0].cAP >= 21 && usableItem[113])
                    {
                        // The AP tests follow the same pattern on ctMAP - cAP with ids 113, 112
                        // and 111, and they are only reached when no HP test matched. A unit
                        // missing 1 point of each uses nothing.
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 113)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMAP - mgs.cho[0].cAP >= 11 && usableItem[112])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 112)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMAP - mgs.cho[0].cAP >= 2 && usableItem[111])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 111)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMAP - mgs.cho[0].cAP >= 2 && usableItem[112])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 112)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    else if (mgs.cho[0].ctMAP - mgs.cho[0].cAP >= 2 && usableItem[113])
                    {
                        for (int i = 0; i < mgs.cho[0].cpItem.GetLength(0) - 1; i++)
                        {
                            if (mgs.cho[0].cpItem[i, 0] == 113)
                            {
                                MainGameScript.cNo[1] = i;
                                break;
                            }
                        }
                    }
                    //アイテム使用ならフェイズ戻して、そうでないなら行動終了フェイズへ進める
                    if (MainGameScript.cNo[1] > 0)
                    {
                        // A chosen item raises itemF and returns to phase 0 without setting
                        // cActed, while cpuCount still points at this unit.
                        mgs.mss.itemF = true;
                        phase = 0;
                        mgs.ChoiceReset();
                    }
                    else
                    {
                        phase = 12;
                    }
                }
                //行動終了
                else if (phase == 12)
                {
                    // Ending an action without having moved or traded gives +1 HP and +1 AP, as
                    // the player's wait command does. Setting cActed then lets the next phase 0
                    // scan move past this unit.
                    if (!mgs.cho[0].cMoved && !mgs.cho[0].cTraded)
                    {
                        mgs.cho[0].cHP++;
                        mgs.cho[0].cAP++;
                    }
                    mgs.StatusUpdate(mgs.cho[0]);
                    mgs.cho[0].cActed = true;
                    phase = 0;
                    mgs.ChoiceReset();
                }
            }
        }
    }

}
