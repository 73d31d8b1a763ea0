/*
 * Runs the pre-battle preparation menu, one step per call: BattlePreparation reads this call's
 * input, updates the UI and moves a small state machine held in static MainGameScript fields.
 * cNo[0] holds the chosen top-level command, and cCheck[0] and cCheck[1] mark how deep the player
 * has gone into it. The else-if chain picks exactly one branch per call from these values, so a
 * branch hands over to another only by changing them for the next call. MainGameScript.inputlag is
 * shared by every branch, both as a call counter for held-key repeat and as a gate for one-shot
 * messages, and most exits reset it to 0. Confirming the start command while at least one
 * player-side character exists clears prepF and calls BattleMemberReconfirmation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class BattleModeScript : MonoBehaviour
{
    /// <summary>
    /// Handles one call's worth of preparation input. Most commands have a first branch while
    /// cCheck[1] is false and a deeper one once it is true; commands 1 and 6 have only one. The
    /// conditions overlap, so the order of the branches decides which one runs.
    /// </summary>
    public void BattlePreparation()
    {
        // MenuCommand fills this list by ref, and the top-level branch then passes it to
        // MenuCursor.
        List<object[]> lts = new List<object[]>();

        // Runs before the branch is chosen, whatever state is active.
        mgs.MenuCommand(ref lts);

        // Top level: cCheck[0] is false, so no command has been entered yet. MenuCursor moves
        // cNo[0], which holds the selected command.
        if (!MainGameScript.cCheck[0])    //コマンド色々
        {
            mgs.MenuCursor(ref lts, ref MainGameScript.cNo[0]);

            // Confirm enters the selected command on the next call: cCheck[0] turns true, and
            // inputlag, x and y are reset so the submenu starts clean.
            if (mgs.mss.inps.keyDown[1])
            {
                MainGameScript.cCheck[0] = true;
                MainGameScript.inputlag = 0;
                x = 0;
                y = 0;
                AllAToC();
                // The decision sound is looked up through the SEList enum, like the other named
                // sounds in this method.
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel at the top level zeroes the command selection, both ally indices and both
                // menuCursor entries, then clears commandF in mss.
                MainGameScript.cNo[0] = 0;
                cAcseesNo[0] = 0;
                cAcseesNo[1] = 0;
                MainGameScript.menuCursor[0] = 0;
                MainGameScript.menuCursor[1] = 0;
                mgs.mss.commandF = false;
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
            // cNo[1] onward are zeroed on every top-level call, so each command opens with its
            // sub-selections at 0, however it was left.
            for (int i = 1; i < MainGameScript.cNo.Length; i++)
            {
                MainGameScript.cNo[i] = 0;
            }
            // The description panel shows viExp while the command list is active.
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionText.text = mgs.viExp;
        }
        else if (MainGameScript.cNo[0] == 0 && !MainGameScript.cCheck[1])
        {
            // Command 0, first level: a free map cursor. inputlag counts calls since the last
            // move, and CursorMove receives it by ref.
            MainGameScript.inputlag++;
            CursorMove(ref MainGameScript.inputlag);

            if (mgs.mss.inps.keyDown[1])
            {
                // Confirm only opens the status view when the tile's cFieldChaMap entry is 0 or
                // more and that character's cNo is 0 or more. With a negative entry the press does
                // nothing and plays no sound.
                if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] >= 0 && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cNo >= 0)
                {
                    MainGameScript.cCheck[1] = true;
                }
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                // keyDown[3] acts only on tiles whose cFieldChaMap entry is negative. It flips
                // that cell of flag and plays sound entry 4; on any other tile it does nothing.
                if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] < 0)
                {
                    mgs.flag[mgs.curPosX, mgs.curPosY] = !mgs.flag[mgs.curPosX, mgs.curPosY];
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                }
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel goes back to the command list and leaves curPosX and curPosY where they
                // are.
                MainGameScript.cCheck[0] = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }


            // The terrain readout shows fName and fInv for the tile's fieldType, so a fieldType of
            // 2 gives fName[2] followed by the evasion label and fInv[2]. If any of these lookups
            // throws, the catch shows the map name instead.
            mgs.mss.guis.fieldType.gameObject.SetActive(true);
            try
            {
                mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]].ToString();
            }
            catch
            {
                mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
            }
        }
        else if (MainGameScript.cNo[0] == 0 && !MainGameScript.cCheck[2])
        {
            // Command 0, second level (cCheck[1] true): status of the character under the cursor.
            // CursorMove isn't called here, so the cursor stays on the tile that was checked on
            // entry.
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            // The character is looked up again on every call from the current cursor tile.
            Character sCharacter = mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]];

            MainGameScript.inputlag++;
            // StatusDisplay gets x, y, z and inputlag by ref and may change them. They are zeroed
            // on cancel, so the next status view starts fresh.
            mgs.StatusDisplay(sCharacter, ref x, ref y, ref z, ref MainGameScript.inputlag);

            mgs.mss.guis.fieldType.gameObject.SetActive(true);
            try
            {
                mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]].ToString();
            }
            catch
            {
                mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
            }

            // Cancel drops back only to the map cursor: cCheck[1] turns false while cCheck[0]
            // stays true.
            if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cCheck[1] = false;
                x = 0;
                y = 0;
                z = 0;
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }


        else if (MainGameScript.cNo[0] == 1 && !MainGameScript.cCheck[1])    //コマンド色々２プレイヤーキャラ配置
        {
            // Command 1: choose which allies join the battle. The bac slot grid mirrors allyClass
            // in row-major order.
            MainGameScript.inputlag++;
            // The grid panel is switched on every call in this state.
            mgs.mss.guis.bacList.gameObject.SetActive(true);

            //プレイヤーキャラが配置可能なマス
            bool[,] pFieldF = new bool[mgs.mss.guis.bac.GetLength(0), mgs.mss.guis.bac.GetLength(1)];
            // pUse starts at the number of playerMap entries and loses one for each ally already
            // marked cJTB, which gives the picks left. For example, 5 entries with 2 allies marked
            // leaves 3.
            int pUse = mgs.mss.maps.ms.playerMap.Count;
            // Cell (i, j) maps to allyClass[j * width + i], where width is bac.GetLength(0); with
            // a width of 4, cell (2, 1) is ally 6. Cells that are skipped keep pFieldF false, so
            // they can't be toggled.
            for (int i = 0; i < mgs.mss.guis.bac.GetLength(0); i++)
            {
                for (int j = 0; j < mgs.mss.guis.bac.GetLength(1); j++)
                {
                    // An index past the end of allyClass throws. The empty catch skips that cell
                    // and the loops go on.
                    try
                    {
                        // Only allies that are enabled and not dead get a visible slot and sprite.
                        // The badge checks run in order, so a cBLock ally shows the lock even if
                        // it is also cCNJ or cJTB.
                        if (mgs.allyClass[j * mgs.mss.guis.bac.GetLength(0) + i].cEnable && !mgs.allyClass[j * mgs.mss.guis.bac.GetLength(0) + i].cDeath)
                        {//出撃している全キャラ
                            mgs.mss.guis.bac[i, j].gameObject.SetActive(true);
                            mgs.mss.guis.bacSprite[i, j].sprite = mgs.mss.sprs.fdc[mgs.allyClass[j * mgs.mss.guis.bac.GetLength(0) + i].cSNo, 2];

                            //出撃しなかった混乱キャラの設定（画像変化ブロックしてる）
                            if (mgs.allyClass[j * mgs.mss.guis.bac.GetLength(0) + i].cBLock)
                            {//ブロックした
                                // Allies with cBLock show lockSpr and can't be selected.
                                mgs.mss.guis.bacApp[i, j].gameObject.SetActive(true);
                                mgs.mss.guis.bacAppSprite[i, j].sprite = mgs.mss.sprs.lockSpr;
                                pFieldF[i, j] = false;
                            }
                            else if (mgs.allyClass[j * mgs.mss.guis.bac.GetLength(0) + i].cCNJ)
                            {//混乱の
                                // Allies with cCNJ show ngSpr and can't be selected.
                                mgs.mss.guis.bacApp[i, j].gameObject.SetActive(true);
                                mgs.mss.guis.bacAppSprite[i, j].sprite = mgs.mss.sprs.ngSpr;
                                pFieldF[i, j] = false;
                            }

                            //配置するキャラの設定or記録
                            else if (mgs.allyClass[j * mgs.mss.guis.bac.GetLength(0) + i].cJTB)
                            {//バトルに参加はいってる
                                // Allies already chosen stay toggleable, show okSpr and use up one
                                // pick.
                                pFieldF[i, j] = true;
                                mgs.mss.guis.bacApp[i, j].gameObject.SetActive(true);
                                mgs.mss.guis.bacAppSprite[i, j].sprite = mgs.mss.sprs.okSpr;
                                pUse--;
                            }
                            else
                            {
                                // An eligible ally not yet chosen can be selected; no badge is set
                                // for it here.
                                pFieldF[i, j] = true;
                            }
                        }
                    }
                    catch { }
                }
            }


            // && binds tighter than ||, so a fresh press always moves, while a held key repeats
            // only once inputlag passes 12, which is every 13 calls. Vertical movement uses cNo[2]
            // as the row.
            if (mgs.mss.inps.upKeyDown || mgs.mss.inps.upKey > 0 && MainGameScript.inputlag > 12)
            {
                if (MainGameScript.cNo[2] == 0)
                {
                    // Up from row 0 wraps to the last row, bac.GetLength(1) - 1.
                    MainGameScript.cNo[2] = mgs.mss.guis.bac.GetLength(1) - 1;
                }
                else
                {
                    MainGameScript.cNo[2]--;
                }
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.downKeyDown || mgs.mss.inps.downKey > 0 && MainGameScript.inputlag > 12)
            {
                // Down from the last row wraps to row 0.
                if (MainGameScript.cNo[2] == mgs.mss.guis.bac.GetLength(1) - 1)
                {
                    MainGameScript.cNo[2] = 0;
                }
                else
                {
                    MainGameScript.cNo[2]++;
                }
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }

            // Horizontal movement uses cNo[1] as the column and wraps over bac.GetLength(0). It is
            // tested separately from vertical movement, so one call can move both ways.
            if (mgs.mss.inps.leftKeyDown || mgs.mss.inps.leftKey > 0 && MainGameScript.inputlag > 12)
            {
                if (MainGameScript.cNo[1] == 0)
                {
                    MainGameScript.cNo[1] = mgs.mss.guis.bac.GetLength(0) - 1;
                }
                else
                {
                    MainGameScript.cNo[1]--;
                }
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.rightKeyDown || mgs.mss.inps.rightKey > 0 && MainGameScript.inputlag > 12)
            {
                // Right from the last column wraps to column 0.
                if (MainGameScript.cNo[1] == mgs.mss.guis.bac.GetLength(0) - 1)
                {
                    MainGameScript.cNo[1] = 0;
                }
                else
                {
                    MainGameScript.cNo[1]++;
                }
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            mgs.mss.guis.bacCursor.gameObject.SetActive(true);  //配置カーソル動かす
            // The cursor sits at -300 plus 100 per column and 80 minus 80 per row, so column 2,
            // row 1 is placed at (-100, 0).
            mgs.mss.guis.bacCursor.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300 + 100 * MainGameScript.cNo[1], 80 - 80 * MainGameScript.cNo[2]);

            // Confirm toggles cJTB on the selected ally, but only for cells that pFieldF marks as
            // selectable.
            if (mgs.mss.inps.keyDown[1])
            {
                try {
                    if (pFieldF[MainGameScript.cNo[1], MainGameScript.cNo[2]])
                    {//全キャラの判定、押した時にそのキャラに◯があるかどうか判定
                        // The toggle happens before the limit check, and pUse still holds the
                        // count from before this toggle.
                        mgs.allyClass[MainGameScript.cNo[2] * mgs.mss.guis.bac.GetLength(0) + MainGameScript.cNo[1]].cJTB = !mgs.allyClass[MainGameScript.cNo[2] * mgs.mss.guis.bac.GetLength(0) + MainGameScript.cNo[1]].cJTB;


                        // When no picks are left, the ally is set to unchosen whatever the toggle
                        // did, and the refusal sound plays. At the limit, a press on a chosen ally
                        // clears it, and a press on an unchosen ally leaves it unchosen.
                        if (pUse <= 0)
                        {//キャラもう最大までいった
                            mgs.allyClass[MainGameScript.cNo[2] * mgs.mss.guis.bac.GetLength(0) + MainGameScript.cNo[1]].cJTB = false;
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                        }
                        else
                        {
                            // Otherwise the sound tells which way the toggle went: sound entry 4
                            // for a newly chosen ally, the cancel sound for a removed one.
                            if (mgs.allyClass[MainGameScript.cNo[2] * mgs.mss.guis.bac.GetLength(0) + MainGameScript.cNo[1]].cJTB)
                            {//◯付けた
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                            }
                            else
                            {//◯付けなかった
                                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                            }
                        }
                    }
                    else
                    {//全キャラの判定
                        // A cell without a selectable ally gives the refusal sound.
                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    }
                }
                catch
                {
                    // A cursor cell or ally index out of range ends up here and also gives the
                    // refusal sound.
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                }
            }

            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            // pUse was counted before this call's toggle, so the number shown catches up on the
            // next call.
            mgs.mss.guis.smallText.text = "戦闘に参加させるキャラクターをCキーで選択できます。\n参加させるキャラは青円が表示されます。\nあと" + pUse.ToString() + "キャラ選択できます。";


            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            // The description shows the ally's name and the charaS explanation indexed by that
            // ally's cNo. If either lookup throws, the text is left empty.
            try
            {
                mgs.mss.guis.descriptionText.text = mgs.allyClass[MainGameScript.cNo[2] * mgs.mss.guis.bac.GetLength(0) + MainGameScript.cNo[1]].cName;
                mgs.mss.guis.descriptionText.text += "\n" + mgs.mss.stas.charaS[mgs.allyClass[MainGameScript.cNo[2] * mgs.mss.guis.bac.GetLength(0) + MainGameScript.cNo[1]].cNo].cExplanation;
            }
            catch
            {
                mgs.mss.guis.descriptionText.text = "";
            }


            // Cancel resets the grid cursor and returns straight to the command list. The cJTB
            // marks made here are kept.
            if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cNo[1] = 0;
                MainGameScript.cNo[2] = 0;
                x = 0;
                y = 0;
                z = 0;
                AllAToC();
                MainGameScript.cCheck[0] = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }

        else if (MainGameScript.cNo[0] == 2 && !MainGameScript.cCheck[1])    //コマンド色々３資料
        {
            // Command 2, first level: pick the first of two player-side characters whose positions
            // will be swapped.
            MainGameScript.inputlag++;
            CursorMove(ref MainGameScript.inputlag);

            mgs.mss.guis.fieldType.gameObject.SetActive(true);
            try
            {
                mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]].ToString();
            }
            catch
            {
                mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
            }

            if (mgs.mss.inps.keyDown[1])
            {
                // Only a tile holding a character with cAlly 0 that isn't cBLock can be picked.
                // Its index is stored in cNo[1].
                if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] >= 0 && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cAlly == 0 && !mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cBLock)
                {
                    // The third index of pScopeObject is read as a 3 by 3 block, with i % 3 as the
                    // column, i / 3 as the row and 1 as the middle. When mapLoop[0] is false only
                    // i % 3 == 1 passes, and when mapLoop[1] is false only i / 3 == 1 passes; with
                    // both false, only i = 4 can pass.
                    for (int i = 0; i < mgs.pScopeObject.GetLength(2); i++)
                    {
                        if (!mgs.mapLoop[0] && i % 3 != 1)
                        {
                            continue;
                        }

                        if (!mgs.mapLoop[1] && i / 3 != 1)
                        {
                            continue;
                        }

                        // cCheck[1] turns true only if at least one index passes the filters. If
                        // none does, the sound still plays but the level doesn't advance.
                        MainGameScript.cNo[1] = mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY];
                        mgs.pScopeObject[mgs.curPosX, mgs.curPosY, i].gameObject.SetActive(true);
                        mgs.pScopeObject[mgs.curPosX, mgs.curPosY, i].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.moveSpr;
                        MainGameScript.cCheck[1] = true;
                    }
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[4], mgs.mss.bgmses.seVol[4]);
                }
                else
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                }
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel returns to the command list after calling FieldIconReset.
                MainGameScript.cCheck[0] = false;
                mgs.FieldIconReset();
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 2 && !MainGameScript.cCheck[2])
        {
            // Command 2, second level: the same cursor and terrain readout, now picking the
            // partner for the character in cNo[1].
            MainGameScript.inputlag++;
            CursorMove(ref MainGameScript.inputlag);

            mgs.mss.guis.fieldType.gameObject.SetActive(true);
            try
            {
                mgs.mss.guis.fieldText.text = mgs.fName[mgs.fieldType[mgs.curPosX, mgs.curPosY]] + "：回避率" + mgs.fInv[mgs.fieldType[mgs.curPosX, mgs.curPosY]].ToString();
            }
            catch
            {
                mgs.mss.guis.fieldText.text = mgs.mss.maps.ms.mapName;
            }

            if (mgs.mss.inps.keyDown[1])
            {
                // The partner must meet the same rules. Picking the first character again swaps it
                // with itself, which leaves its position as it was.
                if (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] >= 0 && mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cAlly == 0 && !mgs.cClass[mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY]].cBLock)
                {
                    MainGameScript.cNo[2] = mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY];
                    // Grid positions are swapped through tmp. The real positions are then set to
                    // the tile centre, so cell (3, 5) becomes (3.5, 5.5).
                    int[] tmp = { 0, 0 };
                    tmp[0] = mgs.cClass[MainGameScript.cNo[1]].cPosX;
                    tmp[1] = mgs.cClass[MainGameScript.cNo[1]].cPosY;
                    mgs.cClass[MainGameScript.cNo[1]].cPosX = mgs.cClass[MainGameScript.cNo[2]].cPosX;
                    mgs.cClass[MainGameScript.cNo[1]].cPosY = mgs.cClass[MainGameScript.cNo[2]].cPosY;
                    mgs.cClass[MainGameScript.cNo[2]].cPosX = tmp[0];
                    mgs.cClass[MainGameScript.cNo[2]].cPosY = tmp[1];
                    mgs.cClass[MainGameScript.cNo[1]].cRPosX = mgs.cClass[MainGameScript.cNo[1]].cPosX + 0.5f;
                    mgs.cClass[MainGameScript.cNo[1]].cRPosY = mgs.cClass[MainGameScript.cNo[1]].cPosY + 0.5f;
                    mgs.cClass[MainGameScript.cNo[2]].cRPosX = mgs.cClass[MainGameScript.cNo[2]].cPosX + 0.5f;
                    mgs.cClass[MainGameScript.cNo[2]].cRPosY = mgs.cClass[MainGameScript.cNo[2]].cPosY + 0.5f;
                    // After a swap both levels close and control returns to the command list, with
                    // cNo[1] and cNo[2] cleared.
                    mgs.FieldIconReset();
                    MainGameScript.cCheck[0] = false;
                    MainGameScript.cCheck[1] = false;
                    MainGameScript.cNo[1] = 0;
                    MainGameScript.cNo[2] = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnableCYesZNo], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnableCYesZNo]);
                }
                else
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                }
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel from the second level also returns to the command list, not to the first
                // pick.
                MainGameScript.cCheck[0] = false;
                MainGameScript.cCheck[1] = false;
                MainGameScript.cNo[1] = 0;
                MainGameScript.cNo[2] = 0;
                mgs.FieldIconReset();
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }


        else if (MainGameScript.cNo[0] == 3 && !MainGameScript.cCheck[1])    //コマンド色々４ステータス
        {
            // Command 3, first level: status of one ally at a time.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool, int) tBool = AllyCheck(cAcseesNo[0]);
            // The index returned by AllyCheck replaces cAcseesNo[0], and Item1 decides whether
            // there is an ally to show.
            cAcseesNo[0] = tBool.Item2;

            if (tBool.Item1)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                mgs.mss.guis.smallText.text = "十字キーでカーソルを移動できます。\nXキーで次のキャラクターに変更できます。";

                // StatusUpdate and BigStatusUIUpdate run on every call before StatusDisplay, so
                // the panel reflects the ally's current values.
                mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
                mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
                MainGameScript.inputlag++;
                mgs.StatusDisplay(ref mgs.allyClass[cAcseesNo[0]], ref x, ref y, ref z, ref MainGameScript.inputlag);

                // When y is 4 or more and x is 3 or more, the skill prompt appears and x - 3
                // becomes the slot, so x = 5 selects slot 2.
                if (y >= 4 && x >= 3)
                {
                    mgs.mss.guis.smallText.text += "スキルはCキーで強化できます。";
                    if (mgs.mss.inps.keyDown[1])
                    {
                        // Entering the upgrade level stores the ally in cNo[1] and the slot in
                        // cNo[2]. Setting inputlag to 0 lets the next level show its one-shot
                        // message.
                        MainGameScript.cCheck[1] = true;
                        MainGameScript.cNo[1] = cAcseesNo[0];
                        MainGameScript.cNo[2] = x - 3;
                        MainGameScript.inputlag = 0;
                    }
                }
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在ステータスを確認できるキャラクターがいません。\nZキーで戻ってください。";
            }

            // keyDown[3] moves to the next ally by raising cAcseesNo[0]. On the next call that
            // value goes through AllyCheck before it is used.
            if (mgs.mss.inps.keyDown[3])
            {
                cAcseesNo[0]++;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel clears every sub-selection and both ally indices before returning to the
                // command list.
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0;
                cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0;
                y = 0;
                AllAToC();
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 3 && !MainGameScript.cCheck[2])    //コマンド色々５スキル強化
        {
            // Command 3, second level: upgrade the skill in slot cNo[2] of ally cNo[1]. Status
            // entry 27 plus the slot is highlighted, so slot 2 lights entry 29.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            mgs.StatusUpdate(ref mgs.allyClass[MainGameScript.cNo[1]]);  //グローバル変数を一度更新
            mgs.BigStatusUIUpdate(ref mgs.allyClass[MainGameScript.cNo[1]]);  //グローバル変数を一度更新
            mgs.mss.guis.statusChoice[27 + MainGameScript.cNo[2]].gameObject.SetActive(true);

            // A cSkill value of 0 means there is no skill in that slot.
            if (mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]] == 0)
            {//スキルを覚えてない
                // inputlag below 1 limits the refusal sound and message to the first call in this
                // state. Any of the three keys then returns to the status view on the same ally.
                if (MainGameScript.inputlag < 1)
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    mgs.mss.guis.smallText.text = "スキルを覚えていません。";
                    MainGameScript.inputlag++;
                }
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[1] = false;
                    cAcseesNo[0] = MainGameScript.cNo[1];
                    MainGameScript.inputlag = 0;
                }

            }
            else if (mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost <= 0)
            {//強化できるスキルじゃない
                // An sCost of 0 or less marks a skill that can't be raised further. It gets the
                // same one-shot message and the same exit as above.
                if (MainGameScript.inputlag < 1)
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    mgs.mss.guis.smallText.text = "このスキルはもうレベルが上がりません。";
                    MainGameScript.inputlag++;
                }
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[1] = false;
                    cAcseesNo[0] = MainGameScript.cNo[1];
                    MainGameScript.inputlag = 0;
                }

            }
            else if (mgs.allyClass[MainGameScript.cNo[1]].cSP >= mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost)
            {//スキルポイント足りてる
                // With enough cSP the cost is shown and the player confirms or cancels. keyDown[3]
                // isn't handled here, so the prompt stays open.
                mgs.mss.guis.smallText.text = "スキルポイントを" + mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost.ToString() + "消費します。\nよろしいですか？\nCキー:Yes Zキー:No";

                if (mgs.mss.inps.keyDown[1])
                {
                    MainGameScript.cCheck[1] = false;
                    // Raising the skill subtracts sCost from cSP and moves cSkill to the next
                    // skillS index. For example, cSP 10, a cost of 4 and skill 12 become cSP 6 and
                    // skill 13.
                    mgs.allyClass[MainGameScript.cNo[1]].cSP -= mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost;
                    mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]++;
                    cAcseesNo[0] = MainGameScript.cNo[1];
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.SP], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.SP]);
                }
                else if (mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[1] = false;
                    cAcseesNo[0] = MainGameScript.cNo[1];
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                }
            }
            else
            {//スキルポイント足りてない
                // With too little cSP there is a one-shot message, and then any of the three keys
                // returns.
                if (MainGameScript.inputlag < 1)
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    mgs.mss.guis.smallText.text = "スキルポイントが足りません。";
                    MainGameScript.inputlag++;
                }
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[1] = false;
                    cAcseesNo[0] = MainGameScript.cNo[1];
                    MainGameScript.inputlag = 0;
                }
            }
        }
        else if (MainGameScript.cNo[0] == 4 && !MainGameScript.cCheck[1])    //コマンド色々６アイテム内容
        {
            // Command 4, first level: list one ally's items.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool, int) tBool = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = tBool.Item2;

            if (tBool.Item1)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーでアイテムの使用\nXキーで次のキャラクターに変更できます。";

                mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
                mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
                MainGameScript.inputlag++;
                // z is set to 1 before ItemListUI, which takes it by value.
                z = 1;
                // ItemSort runs on every call before the list is drawn.
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を確認できるキャラクターがいません。\nZキーで戻ってください。";
            }

            // Confirm needs an ally to show. The row x + y is stored in cNo[1] for the use level.
            if (tBool.Item1 && mgs.mss.inps.keyDown[1])
            {//アイテム詳細に行く
                MainGameScript.cCheck[1] = true;
                MainGameScript.cNo[1] = x + y;
                MainGameScript.inputlag = 0;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                // Moves to the next ally; unlike command 3, no sound plays.
                cAcseesNo[0] += 1;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel resets all sub-selections, x, y and z. Unlike command 3, AllAToC isn't
                // called here.
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0;
                cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0;
                y = 0;
                z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 4 && !MainGameScript.cCheck[2])    //コマンド色々７アイテム使用
        {
            // Command 4, second level: confirm using the item at row cNo[1]. inputlag is saved,
            // set to -1 for the ItemListUI call and then restored, so any change ItemListUI makes
            // to it is discarded.
            int tInputLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
            mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = tInputLag;

            // A non-negative iType counts as an item; otherwise the "no item" message is shown.
            if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType >= 0)
            {
                mgs.mss.guis.smallText.text = "本当に" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iName + "を使用しますか？\nCキー:Yes Zキー:No";
                // Confirm copies the ally index into MainGameScript.cAcseesNo[0], copies x and y
                // into cNo[3] and cNo[4], and sets itemF in mss. This method only closes the
                // prompt and doesn't apply the item itself.
                if (mgs.mss.inps.keyDown[1])
                {
                    MainGameScript.inputlag = 0;
                    MainGameScript.cAcseesNo[0] = cAcseesNo[0];
                    MainGameScript.cNo[3] = x;
                    MainGameScript.cNo[4] = y;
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
                // inputlag 0 shows the message and sound once. Confirm or cancel then returns to
                // the list.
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
        }
        else if (MainGameScript.cNo[0] == 5 && !MainGameScript.cCheck[1])    //コマンド色々８アイテム装備内容
        {
            // Command 5, first level: the same list as command 4, but confirming opens the equip
            // step.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool, int) tBool = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = tBool.Item2;

            if (tBool.Item1)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーでアイテムの装備\nXキーで次のキャラクターに変更できます。";

                mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
                mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
                MainGameScript.inputlag++;
                z = 1;
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を確認できるキャラクターがいません。\nZキーで戻ってください。";
            }

            if (tBool.Item1 && mgs.mss.inps.keyDown[1])
            {//アイテム詳細に行く
                MainGameScript.cCheck[1] = true;
                MainGameScript.cNo[1] = x + y;
                MainGameScript.inputlag = 0;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                cAcseesNo[0] += 1;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0;
                cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0;
                y = 0;
                z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 5 && !MainGameScript.cCheck[2])    //コマンド色々９アイテム装備の設定した結果
        {
            // Command 5, second level: equip or unequip the item in row cNo[1], with the same save
            // and restore of inputlag around ItemListUI.
            int tInputLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);  //グローバル変数を一度更新
            mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = tInputLag;

            if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType >= 0)
            {
                // The equip change happens once, on the call where inputlag is 0. The inputlag++
                // that follows stops it from repeating while the result message stays on screen.
                if (MainGameScript.inputlag == 0)
                {
                    // Only iType values up to ItemList.Core can be equipped.
                    if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType <= (int)MainGameScript.ItemList.Core)
                    {
                        // ceItem[0] holds the equipped row. Choosing that row again unequips it by
                        // setting -1.
                        if (mgs.allyClass[cAcseesNo[0]].ceItem[0] == MainGameScript.cNo[1])
                        {
                            mgs.allyClass[cAcseesNo[0]].ceItem[0] = -1;
                            mgs.mss.guis.smallText.text = "装備を外しました。";
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
                        }
                        else if (mgs.allyClass[cAcseesNo[0]].cItemType[mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType] > 0)   //特性チェック
                        {
                            // Otherwise the ally's cItemType entry for this iType must be above 0.
                            // The row goes into ceItem[0] and the list is re-sorted straight away.
                            mgs.allyClass[cAcseesNo[0]].ceItem[0] = MainGameScript.cNo[1];
                            mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iName + "を装備した。";
                            mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
                        }
                        else
                        {
                            mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iName + "は装備できません。";
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                        }
                    }
                    else
                    {
                        mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iName + "は装備できません。";
                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    }
                    MainGameScript.inputlag++;
                }
                // Either key closes the result and returns to the list.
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
                // A row whose iType is negative shows the one-shot message, and confirm or cancel
                // closes it.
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
        }


        else if (MainGameScript.cNo[0] == 6 )    //コマンド9アイテム交換１
        {
            // Command 6: exchange items between two allies. It has a single branch, reached
            // whatever cCheck[1] is; cAcseesNo[0] and cAcseesNo[1] name the two sides.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool, int) tBool = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = tBool.Item2;
            // The second index goes through AllyCheck just as the first does.
            cAcseesNo[1] = AllyCheck(cAcseesNo[1]).Item2;

            // If both sides land on the same ally, the second is moved up by one.
            if (cAcseesNo[0] == cAcseesNo[1])
            {
                cAcseesNo[1]++;
            }

            // The second index must pass AllyCheck again. If it doesn't, tBool.Item1 is cleared
            // and the "no partner" message is shown.
            if (AllyCheck(cAcseesNo[1]).Item1)
            {
                cAcseesNo[1] = AllyCheck(cAcseesNo[1]).Item2;
            }
            else
            {
                tBool.Item1 = false;
            }


            // The view needs a valid first ally and two different indices.
            if (tBool.Item1 && cAcseesNo[0] != cAcseesNo[1])
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                string tStr = "";
                mgs.mss.guis.smallText.text = "上下左右キーで移動できます。\nCキーで交換したいアイテムを選択。\nXキーで次のキャラクターに変更できます。";
                MainGameScript.inputlag++;

                // Left and right change the active side z, using the same press or held-repeat
                // rule as the other cursors.
                if (mgs.mss.inps.leftKeyDown || mgs.mss.inps.leftKey > 0 && MainGameScript.inputlag > 12)
                {
                    z--;
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }
                else if (mgs.mss.inps.rightKeyDown || mgs.mss.inps.rightKey > 0 && MainGameScript.inputlag > 12)
                {
                    z++;
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
                }

                // Mathf.Repeat keeps z at 0 or 1 by wrapping, so -1 becomes 1 and 2 becomes 0.
                z = (int)Mathf.Repeat(z, 2);
                // x and y are copied from the active side's cursor values: cNo[1] and cNo[2] for
                // side 0, cNo[3] and cNo[4] for side 1. Their sum picks the row described below.
                if (z == 0)
                {
                    x = MainGameScript.cNo[1];
                    y = MainGameScript.cNo[2];
                }
                else
                {
                    x = MainGameScript.cNo[3];
                    y = MainGameScript.cNo[4];
                }

                // Each side is sorted and drawn with its own cursor pair passed by ref. The second
                // argument differs between the sides (0 and 1), and both get the current z.
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 0, ref MainGameScript.cNo[1], ref MainGameScript.cNo[2], z, ref MainGameScript.inputlag);
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[1]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[1]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);

                mgs.mss.guis.itemChangeChoice.gameObject.SetActive(true);
                // The side marker sits at -405 for z = 0 and at 405 for z = 1.
                mgs.mss.guis.itemChangeChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-405 + 810 * z, -380);

                // The description starts with the item name. Equippable types add a weapon label
                // and stat values, other non-negative types add the general item label, and every
                // case ends with iExplanation.
                tStr = mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iName;
                if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iType >= 0)
                {
                    if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iType <= (int)MainGameScript.ItemList.Core)
                    {
                        // Only types 0 to 5 have a label. An equippable type outside that range
                        // gets no label but still gets the stat values.
                        switch (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iType)
                        {
                            case 0:
                                tStr += " 種類:短剣";
                                break;
                            case 1:
                                tStr += " 種類:剣";
                                break;
                            case 2:
                                tStr += " 種類:斧";
                                break;
                            case 3:
                                tStr += " 種類:槍";
                                break;
                            case 4:
                                tStr += " 種類:弓";
                                break;
                            case 5:
                                tStr += " 種類:杖";
                                break;
                        }
                        tStr += "\n攻撃力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iATK.ToString();
                        tStr += " 防御力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iDFE.ToString();
                        tStr += " 素早さ" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iSPD.ToString();
                        tStr += " 技術力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iTEC.ToString();
                        tStr += " 魔法攻撃力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iMAT.ToString();
                        tStr += " 魔法防御力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iMDF.ToString();
                        tStr += " 命中率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iHIR.ToString();
                        tStr += " 回避率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iEVR.ToString();
                        tStr += " 急所率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iCRR.ToString();
                        tStr += " 急所回避率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iCER.ToString();
                    }
                    else
                    {
                        tStr += " 種類:道具";
                    }
                }
                tStr += "\n" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iExplanation;
                // The text is set through the TextMeshProUGUI component on descriptionText's
                // GameObject.
                mgs.mss.guis.descriptionText.gameObject.GetComponent<TextMeshProUGUI>().text = tStr;


            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を交換できるキャラクターがいません。\nZキーで戻ってください。";
            }



            // Confirm swaps row cNo[1] + cNo[2] of the first ally with row cNo[3] + cNo[4] of the
            // second. Columns 0 and 1 are exchanged; on both rows column 2 is set to -1 and column
            // 3 to 0.
            if (tBool.Item1 && cAcseesNo[0] != cAcseesNo[1] && mgs.mss.inps.keyDown[1])
            {//アイテム詳細に行く
                int[] tInt = { 0, 0 };
                tInt[0] = mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 0];
                tInt[1] = mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 1];
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 0] = mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0];
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 1] = mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1];
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 2] = -1;
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 3] = 0;
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0] = tInt[0];
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1] = tInt[1];
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 2] = -1;
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 3] = 0;
                // When row 0 takes part in the swap, that ally's ceItem[0] is set to -1. Equipment
                // that points at other rows isn't changed.
                if (MainGameScript.cNo[1] == 0 && MainGameScript.cNo[2] == 0)
                {
                    mgs.allyClass[cAcseesNo[0]].ceItem[0] = -1;
                }
                if (MainGameScript.cNo[3] == 0 && MainGameScript.cNo[4] == 0)
                {
                    mgs.allyClass[cAcseesNo[1]].ceItem[0] = -1;
                }
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                // keyDown[3] moves the active side to its next ally and clears cCheck[1] or
                // cCheck[2], chosen by z.
                cAcseesNo[z]++;
                MainGameScript.cCheck[z + 1] = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel clears everything the exchange used and returns to the command list.
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0;
                cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0;
                y = 0;
                z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }


        //戦闘開始
        else if (MainGameScript.cNo[0] == 7 && !MainGameScript.cCheck[1])    //コマンド色々１０
        {
            // Command 7, first level: confirm starting the battle.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.smallText.text = "戦闘を開始しますか？\nCキー:Yes Zキー:No";

            if (mgs.mss.inps.keyDown[1])
            {
                bool tBool = false;

                // One player-side character (cAlly 0) with cNo 0 or more is enough. The menu state
                // is then cleared and prepF turns false, which ends preparation.
                for (int i = 0; i < mgs.cClass.Count; i++)
                { //プレイヤーが、キャラお援軍してなかったらfalse、してたらtrue
                    if (mgs.cClass[i].cAlly == 0 && mgs.cClass[i].cNo >= 0)
                    {//全キャラ監視、プレイヤー側、キャラ存在
                        MainGameScript.menuCursor[0] = 0;
                        MainGameScript.menuCursor[1] = 0;
                        tBool = true;
                        mgs.mss.prepF = false;
                        MainGameScript.cNo[0] = 0;
                        MainGameScript.cCheck[0] = false;
                        break;
                    }
                }

                if (tBool)
                {
                    // Player-side entries with a negative cNo are disabled. Every other entry,
                    // including the other sides, gets a StatusUpdate before
                    // BattleMemberReconfirmation runs with doTeam at 0 and doTeamEnd false.
                    for (int i = 0; i < mgs.cClass.Count; i++)
                    {
                        if (mgs.cClass[i].cAlly == 0 && mgs.cClass[i].cNo < 0)
                        {//全キャラ監視、プレイヤー側、キャラ存在しない
                            mgs.cClass[i].cEnable = false;
                        }
                        else
                        {
                            mgs.StatusUpdate(mgs.cClass[i]);
                        }
                    }

                    doTeam = 0;
                    doTeamEnd = false;
                    BattleMemberReconfirmation();
                }
                else
                {
                    // With no such character, cCheck[1] turns true so the next call shows the
                    // second-level warning.
                    MainGameScript.cCheck[1] = true;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                }

                // inputlag is reset after a confirm either way.
                MainGameScript.inputlag = 0;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Cancel returns to the command list.
                MainGameScript.inputlag = 0;
                MainGameScript.cCheck[0] = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 7 && !MainGameScript.cCheck[2])    //コマンド色々１１
        {
            // Command 7, second level: warns that no player character is available. Any of the
            // three keys clears both levels and goes back to the command list.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.smallText.text = "プレイヤーが操作できるキャラクターが存在しません。\n戦闘し参加させる仲間キャラクターを選択してください。";

            if (mgs.mss.inps.keyDown[1])
            {
                MainGameScript.inputlag = 0;
                MainGameScript.cCheck[0] = false;
                MainGameScript.cCheck[1] = false;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                MainGameScript.inputlag = 0;
                MainGameScript.cCheck[0] = false;
                MainGameScript.cCheck[1] = false;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.inputlag = 0;
                MainGameScript.cCheck[0] = false;
                MainGameScript.cCheck[1] = false;
            }
        }
    }
}
