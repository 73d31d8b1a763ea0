/*
 * Runs the field screen: it moves the player over a tile grid, starts events from what the player
 * faces or steps on, and drives the pause menu, a shop and an item-offering prompt. The menus are
 * state machines built on the static arrays MainGameScript.cCheck (which confirmation steps have
 * been passed) and MainGameScript.cNo (cursor and selection values), plus the static counter
 * MainGameScript.inputlag, which serves both as a key-repeat timer and as a guard so a one-time
 * action runs once. Every branch that returns control must leave these three in a state the next
 * call can read. FieldModeMapUpdate rebuilds the object, character and walkability grids that
 * FieldInput reads, and it also places sprites and the camera. The private x, y and z fields are
 * scratch space that all methods share, so most exit paths set them back to zero.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no Unity lifecycle methods. Its public methods are entry points that handle one call's worth
/// of input or drawing, and all shared state lives on mgs or in MainGameScript's static arrays.
/// </summary>
public class FieldModeScript : MonoBehaviour
{
    //---変数宣言---
    //オブジェクト、コンポーネント参照等
    public MainGameScript mgs;									//メインゲームスケールスクリプト
    //モード内変数
    //フラグ群
    private bool action, move;								//アクションキーを入力したかどうか、動かしたかどうか。
    /// <summary>
    /// Set on the call that accepts a step and cleared when mgs.CharactorMove reports arrival.
    /// While it is true, FieldInput reads no new keys and only advances the walk.
    /// </summary>
    public bool moving;												//移動してるかどうか
    //カウンタ群
    public int moveLag = 7;										//タイルの移動時間。大きいほと遅くなる
    /// <summary>
    /// FieldInput holds this at zero whenever the player is not in the middle of a step.
    /// </summary>
    public int movingTime;											//移動時間のカウンタ
    //変数郡
    private int x, y, z;											//補助変数群
    /// <summary>
    /// Indices into mgs.allyClass for the characters a screen shows: [0] is the main or left
    /// character and [1] is the right-hand partner on the exchange screen. Pressing X can push them
    /// past the end of the array, and AllyCheck folds them back into range on the next call.
    /// </summary>
    private int[] cAcseesNo = new int[2];						//メニューのキャラクターの番号を格納
    //---プロシージャ宣言---

    //---メニュー操作系---
    //フィールド通常画面--------------------------------
    public void FieldCommandInput()
    {
        // A new command list is built on every call. MenuCommand fills it and MenuCursor moves
        // MainGameScript.cNo[0] over it, so cNo[0] holds the top-level choice. By the branches
        // below, 0 is status, 1 is items, 2 is equipment, 3 is exchange and 4 is save.
        System.Collections.Generic.List<object[]> command = new System.Collections.Generic.List<object[]>();
        mgs.MenuCommand(ref command);
        // Top level of the pause menu, active while no command has been chosen. Going by the
        // prompts in this file, keyDown[1] is the C key (decide or yes), keyDown[2] is the Z key
        // (back or no) and keyDown[3] is the X key (next character or open menu).
        if (!MainGameScript.cCheck[0])
        {
            mgs.MenuCursor(ref command, ref MainGameScript.cNo[0]);
            if (mgs.mss.inps.keyDown[1])
            {
                // Setting cCheck[0] sends the next call to the branch that matches cNo[0].
                // inputlag, x, y and z are zeroed so that screen starts with its cursor at the top
                // and its once-only guards armed.
                MainGameScript.cCheck[0] = true;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerDecision], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerDecision]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Closing the menu resets the top cursor and both stored menu cursor positions,
                // then clears commandF, the same flag FieldInput sets when X opens the menu.
                MainGameScript.cNo[0] = 0;
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.menuCursor[0] = MainGameScript.menuCursor[1] = 0;
                mgs.mss.commandF = false;
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            string hint = "困ったときのヒント\n";
            // eventFlag[2] is tested before eventFlag[1], so when both are set the hint for the
            // later one wins. With neither set, a general hint is shown.
            if (mgs.mss.eventFlag[2])
            {
                hint += @"山賊と戦いましょう。";
            }
            else if (mgs.mss.eventFlag[1])
            {
                hint += @"ユリアに破邪の赤石のことを教えましょう。";
            }
            else
            {
                hint += @"いろんなところへ行き、いろんな人に話しかけよう。";
            }
            // At the top level, cNo[1] and everything after it are zeroed on every call. Each
            // sub-screen is therefore entered with its selections at zero, however it was left.
            for (int lp = 1; lp < MainGameScript.cNo.Length; lp++)
            {
                MainGameScript.cNo[lp] = 0;
            }
            mgs.mss.guis.descriptionText.text = hint;
        }
        else if (MainGameScript.cNo[0] == 0 && !MainGameScript.cCheck[1])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool a, int b) ai = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = ai.b;
            if (ai.a)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                mgs.mss.guis.smallText.text = "十字キーでカーソルを移動できます。\nXキーで次のキャラクターに変更できます。";
                // StatusUpdate runs before BigStatusUIUpdate so the panel is drawn from freshly
                // computed values for the character being shown.
                mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
                // inputlag is raised once per call here and passed by reference, so StatusDisplay
                // can read it and reset it while it moves the x, y cursor across the panel.
                MainGameScript.inputlag++;
                mgs.StatusDisplay(ref mgs.allyClass[cAcseesNo[0]], ref x, ref y, ref z, ref MainGameScript.inputlag);
                // Cells with y at 4 or above and x at 3 or above are skill slots, and the slot
                // number is x - 3. So x = 5 on such a row selects slot 2. Only these cells show
                // the upgrade hint or accept decide.
                if (y >= 4 && x >= 3)
                {
                    mgs.mss.guis.smallText.text += "スキルはCキーで強化できます。";
                    if (mgs.mss.inps.keyDown[1])
                    {
                        // cNo[1] keeps the character and cNo[2] keeps the slot. Setting cCheck[1]
                        // sends the next call to the skill upgrade branch, and zeroing inputlag
                        // arms its once-only message.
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
            // This test is separate from the decide test above, so X is still handled in the same
            // call. The raw increment may equal allyClass.Length, and AllyCheck wraps it on the
            // next call.
            if (mgs.mss.inps.keyDown[3])
            {
                cAcseesNo[0]++;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Going back to the top menu keeps cNo[0], so the top cursor stays on Status.
                // Deeper selections, the character choice and the panel cursor are cleared.
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 0 && !MainGameScript.cCheck[2])
        {
            // Skill upgrade step for slot cNo[2] of ally cNo[1]. The status panel is redrawn every
            // call, and statusChoice[27 + slot] marks the slot being upgraded.
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            mgs.StatusUpdate(ref mgs.allyClass[MainGameScript.cNo[1]]);
            mgs.BigStatusUIUpdate(ref mgs.allyClass[MainGameScript.cNo[1]]);
            mgs.mss.guis.statusChoice[27 + MainGameScript.cNo[2]].gameObject.SetActive(true);
            // A value of 0 in a cSkill slot means no skill is learned there, so there is nothing
            // to upgrade.
            if (mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]] == 0)
            {
                // The inputlag < 1 guard makes the error sound and message happen once. The first
                // call plays them and raises inputlag, and later calls only wait for a key.
                if (MainGameScript.inputlag < 1)
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    mgs.mss.guis.smallText.text = "スキルを覚えていません。";
                    MainGameScript.inputlag++;
                }
                // Any of the three keys returns to the status screen. Copying cNo[1] back into
                // cAcseesNo[0] makes that screen show the same character again.
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[1] = false;
                    cAcseesNo[0] = MainGameScript.cNo[1];
                    MainGameScript.inputlag = 0;
                }
            }
            else
            {
                // The skill's sCost in the skill table is the price of the next level. A cost of 0
                // or less is read as the skill being at its top level.
                if (mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost <= 0)
                {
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
                else
                {
                    // With enough skill points the price is shown, and C pays or Z declines. Both
                    // keys return to the status screen for the same character.
                    if (mgs.allyClass[MainGameScript.cNo[1]].cSP >= mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost)
                    {
                        mgs.mss.guis.smallText.text = "スキルポイントを" + mgs.mss.stas.skillS[mgs.allyClass[MainGameScript.cNo[1]].cSkill[MainGameScript.cNo[2]]].sCost.ToString() + "消費します。\nよろしいですか？\nCキー:Yes Zキー:No";
                        if (mgs.mss.inps.keyDown[1])
                        {
                            MainGameScript.cCheck[1] = false;
                            // The cost is taken from cSP, and then the skill id stored in the slot
                            // is incremented, so the slot now points at the next entry of skillS
                            // with that entry's cost. For example, 5 SP and a cost of 3 leave 2
                            // SP.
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
                    {
                        // Not enough skill points: the same once-only error pattern, then any key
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
            }
        }
        //道具使用------------------------------------------
        else if (MainGameScript.cNo[0] == 1 && !MainGameScript.cCheck[1])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool a, int b) ai = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = ai.b;
            if (ai.a)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーでアイテムを使用\nXキーで次のキャラクターに変更できます。";
                mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
                MainGameScript.inputlag++;
                // The list is drawn in mode 1 with z = 1. ItemSort runs first, so the rows shown
                // and the row chosen below match the inventory as stored.
                z = 1;
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を確認できるキャラクターがいません。\nZキーで戻ってください。";
            }
            // Decide counts only when a usable ally exists. The row of cpItem is taken as x + y
            // from the cursor values ItemListUI keeps.
            if (ai.a && mgs.mss.inps.keyDown[1])
            {
                MainGameScript.cCheck[1] = true;
                MainGameScript.cNo[1] = x + y;
                MainGameScript.inputlag = 0;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                cAcseesNo[0]++;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 1 && !MainGameScript.cCheck[2])
        {
            // inputlag is set to -1 only while the list is redrawn and then restored. Whatever
            // ItemListUI does with the counter is discarded, and this branch keeps its own
            // once-only counter. The same pattern recurs in the equipment and shop steps.
            int savedLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = savedLag;
            // Column 0 of a cpItem row is the item id. An iType below 0 for that id marks the row
            // as holding no real item.
            if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType >= 0)
            {
                mgs.mss.guis.smallText.text = "本当に" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iName + "を使用しますか？\nCキー:Yes Zキー:No";
                if (mgs.mss.inps.keyDown[1])
                {
                    MainGameScript.inputlag = 0;
                    // MainGameScript.cAcseesNo is a static array separate from this class's
                    // cAcseesNo. The user, the list cursor (cNo[3], cNo[4]) and the itemF flag are
                    // handed over there, and the menu drops back to the list because cCheck[1] is
                    // cleared.
                    MainGameScript.cAcseesNo[0] = cAcseesNo[0];
                    MainGameScript.cNo[3] = x; MainGameScript.cNo[4] = y;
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
                // Empty row: the error shows once, and then decide or back returns to the list.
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
        //装備画面------------------------------------------
        else if (MainGameScript.cNo[0] == 2 && !MainGameScript.cCheck[1])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool a, int b) ai = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = ai.b;
            if (ai.a)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
                mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーでアイテムを装備\nXキーで次のキャラクターに変更できます。";
                mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
                MainGameScript.inputlag++;
                z = 1;
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を確認できるキャラクターがいません。\nZキーで戻ってください。";
            }
            if (ai.a && mgs.mss.inps.keyDown[1])
            {
                MainGameScript.cCheck[1] = true;
                MainGameScript.cNo[1] = x + y;
                MainGameScript.inputlag = 0;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                cAcseesNo[0]++;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cCheck[0] = false;
                for (int lp = 1; lp < MainGameScript.cNo.Length; lp++)
                {
                    MainGameScript.cNo[lp] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 2 && !MainGameScript.cCheck[2])
        {
            int savedLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.bigStatusObject.gameObject.SetActive(true);
            mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
            mgs.StatusUpdate(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.BigStatusUIUpdate(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = savedLag;
            if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType >= 0)
            {
                // The equip change is applied only while inputlag is 0 and inputlag is raised
                // afterwards. So the change and its sound happen exactly once, however many calls
                // pass before a key returns to the list.
                if (MainGameScript.inputlag == 0)
                {
                    // Only iTypes up to ItemList.Core count as equipment. Anything above that is
                    // refused with the "cannot equip" message.
                    if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType <= (int)MainGameScript.ItemList.Core)
                    {
                        // ceItem[0] holds the row number of the equipped item, or -1 for none.
                        // Choosing the row that is already equipped unequips it.
                        if (mgs.allyClass[cAcseesNo[0]].ceItem[0] == MainGameScript.cNo[1])
                        {
                            mgs.allyClass[cAcseesNo[0]].ceItem[0] = -1;

                            mgs.mss.guis.smallText.text = "装備を外しました。";
                            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnable]);
                        }
                        else if (mgs.allyClass[cAcseesNo[0]].cItemType[mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iType] > 0)
                        {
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
                // Either key returns to the list. The message set above stays visible until then.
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
        }
        //道具受け渡し・交換------------------------------------------
        else if (MainGameScript.cNo[0] == 3)
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool a, int b) ai = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = ai.b;
            // The partner index is normalised on its own. If it lands on the main character it is
            // moved one place on, and then it is normalised again.
            cAcseesNo[1] = AllyCheck(cAcseesNo[1]).b;
            if (cAcseesNo[0] == cAcseesNo[1])
            {
                cAcseesNo[1]++;
            }
            // Example with only ally 0 usable: cAcseesNo[1] becomes 1, AllyCheck(1) wraps back to
            // 0, and the indices are equal. The screen then shows the "no character" message, and
            // both decide and X are ignored.
            if (AllyCheck(cAcseesNo[1]).a)
            {
                cAcseesNo[1] = AllyCheck(cAcseesNo[1]).b;
            }
            else
            {
                ai.a = false;
            }
            if (ai.a && cAcseesNo[0] != cAcseesNo[1])
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                string stg = "";
                mgs.mss.guis.smallText.text = "上下左右キーで移動できます。\nCキーで交換したいアイテムを選択。\nXキーで次のキャラクターに変更できます。";
                MainGameScript.inputlag++;
                // && binds tighter than ||, so a fresh press always moves the focus, while a held
                // key moves it only after inputlag passes 12. The same repeat rule is used in the
                // shop.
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
                // Mathf.Repeat keeps z at 0 or 1: -1 becomes 1 and 2 becomes 0. Left and right
                // both toggle the side.
                z = (int)Mathf.Repeat(z, 2);
                // The description follows the focused side. z = 0 uses the left cursor in cNo[1]
                // and cNo[2], z = 1 uses the right cursor in cNo[3] and cNo[4], and in both cases
                // the row is x + y.
                if (z == 0)
                {
                    x = MainGameScript.cNo[1]; y = MainGameScript.cNo[2];
                }
                else
                {
                    x = MainGameScript.cNo[3]; y = MainGameScript.cNo[4];
                }
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                // The left list (mode 0) belongs to cAcseesNo[0] and the right list (mode 1) to
                // cAcseesNo[1]. Each keeps its own cursor inside cNo, and both receive the same z.
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 0, ref MainGameScript.cNo[1], ref MainGameScript.cNo[2], z, ref MainGameScript.inputlag);
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[1]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[1]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
                mgs.mss.guis.itemChangeChoice.gameObject.SetActive(true);
                // The selection frame sits at x = -405 over the left list when z is 0 and at 405
                // over the right list when z is 1, computed as -405 + 810 * z.
                mgs.mss.guis.itemChangeChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-405 + 810 * z, -380);
                stg = mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iName;
                // Only rows with a real item (iType of 0 or more) get a type line. Equipment kinds
                // 0 to 5 get a kind label and the full stat line, and other types get the generic
                // tool label. The item explanation is appended in every case.
                if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iType >= 0)
                {
                    if (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iType <= (int)MainGameScript.ItemList.Core)
                    {
                        switch (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iType)
                        {
                            case 0: stg += " 種類:短剣"; break;
                            case 1: stg += " 種類:剣"; break;
                            case 2: stg += " 種類:斧"; break;
                            case 3: stg += " 種類:槍"; break;
                            case 4: stg += " 種類:弓"; break;
                            case 5: stg += " 種類:杖"; break;
                        }
                        stg += "\n攻撃力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iATK.ToString();
                        stg += " 防御力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iDFE.ToString();
                        stg += " 素早さ" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iSPD.ToString();
                        stg += " 技術力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iTEC.ToString();
                        stg += " 魔法攻撃力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iMAT.ToString();
                        stg += " 魔法防御力" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iMDF.ToString();
                        stg += " 命中率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iHIR.ToString();
                        stg += " 回避率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iEVR.ToString();
                        stg += " 急所率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iCRR.ToString();
                        stg += " 急所回避率" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iCER.ToString();
                    }
                    else
                    {
                        stg += " 種類:道具";
                    }
                }
                stg += "\n" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[z]].cpItem[x + y, 0]].iExplanation;
                mgs.mss.guis.descriptionText.GetComponent<TextMeshProUGUI>().text = stg;
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を確認できるキャラクターがいません。\nZキーで戻ってください。";
            }
            if (ai.a && cAcseesNo[0] != cAcseesNo[1] && mgs.mss.inps.keyDown[1])
            {
                // Swap: columns 0 (item id) and 1 (count) of the two selected rows are exchanged
                // through the temporary array no. Columns 2 and 3 of both rows are reset to -1 and
                // 0.
                int[] no = new int[2];
                no[0] = mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 0];
                no[1] = mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 1];
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 0] = mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0];
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 1] = mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1];
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 2] = -1;
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1] + MainGameScript.cNo[2], 3] = 0;

                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0] = no[0];
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1] = no[1];
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 2] = -1;
                mgs.allyClass[cAcseesNo[1]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 3] = 0;

                // A row selected with both cursor values at 0 is treated as the equipped slot.
                // Trading it away clears that character's ceItem[0].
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
                Debug.Log("aaa");
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                // X moves only the character on the focused side, and cCheck[z + 1] is cleared for
                // that side.
                cAcseesNo[z]++;
                MainGameScript.cCheck[z + 1] = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Going back keeps cNo[0] at 3 so the top cursor stays on Exchange. Both character
                // choices and all cursors are cleared.
                MainGameScript.cCheck[0] = false;
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        //セーブ画面------------------------------------------
        else if (MainGameScript.cNo[0] == 4 && !MainGameScript.cCheck[1])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.smallText.text = "セーブしますか？\nCキー:Yes Zキー:No";
            if (mgs.mss.inps.keyDown[1])
            {
                MainGameScript.inputlag = 0;
                MainGameScript.cCheck[1] = true;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                MainGameScript.inputlag = 0;
                MainGameScript.cCheck[0] = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        else if (MainGameScript.cNo[0] == 4 && !MainGameScript.cCheck[2])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.smallText.text = "セーブしています";
            mgs.mss.DataToSaveData();
            mgs.mss.Save();
            MainGameScript.cCheck[2] = true;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.SP], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.SP]);
        }
        else if (MainGameScript.cNo[0] == 4 && !MainGameScript.cCheck[3])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.smallText.text = "セーブしました。";
            if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
            {
                for (int i = 0; i < MainGameScript.cCheck.Length; i++)
                {
                    MainGameScript.cCheck[i] = false;
                }
                for (int i = 1; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
            }
        }
    }
    //---入力特化変更系---
    //フィールド移動モード画面--------------------------------
    public void FieldInput()
    {
        //可変変数リセット
        action = false;
        move = false;
        // inputlag counts calls since the last decide or step, and both of those zero it.
        MainGameScript.inputlag++;
        // Facing codes used here and in cDirection are 0 down, 1 left, 2 right and 3 up. Opposite
        // facings add up to 3, which the turn-toward-player step below depends on.
        int direction = 0;
        //入力受付
        if (!moving)
        {
            x = 0; y = 0;
            if (mgs.mss.inps.keyDown[1])
            {
                action = true;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                // X opens the pause menu by setting commandF, the flag the menu's own back path
                // clears.
                mgs.mss.commandF = true;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandMenu], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandMenu]);
            }
            else if (mgs.mss.inps.upKeyDown || mgs.mss.inps.upKey > 0)
            {
                move = true;
                y = 1;
                direction = 3;
            }
            else if (mgs.mss.inps.leftKeyDown || mgs.mss.inps.leftKey > 0)
            {
                move = true;
                x = -1;
                direction = 1;
            }
            else if (mgs.mss.inps.downKeyDown || mgs.mss.inps.downKey > 0)
            {
                move = true;
                y = -1;
                direction = 0;
            }
            else if (mgs.mss.inps.rightKeyDown || mgs.mss.inps.rightKey > 0)
            {
                move = true;
                x = 1;
                direction = 2;
            }
        }
        //アクション分岐処理
        if (action)
        {//アクション処理
            // An object of oType 2 under the player reacts to decide while the player stands on
            // it. Its grid index is passed to EventCheck with 10 as the last argument.
            if (mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY] >= 0 && mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oType == 2)
            {
                (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.fmc.cEventNo, mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY], 10);
                if (ev.eCheck)
                {
                    mgs.mss.eventF = true;
                    mgs.mss.eventNo[0] = ev.eNo;
                    mgs.mss.eventNo[1] = 0;
                    mgs.mss.eventNo[2] = mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY];
                }
            }
            else
            {

                // Otherwise the tile in front is examined, using the facing stored on fmc and
                // turning it into a one-tile delta.
                if (mgs.fmc.cDirection == 0)
                {

                    x = 0; y = -1;
                }
                else if (mgs.fmc.cDirection == 1)
                {

                    x = -1; y = 0;
                }
                else if (mgs.fmc.cDirection == 2)
                {

                    x = 1; y = 0;
                }
                else if (mgs.fmc.cDirection == 3)
                {

                    x = 0; y = 1;
                }
                int posX;
                // On a looping axis the neighbour wraps. With mapLengthX 20, cPosX 0 and facing
                // left, (0 + 20 - 1) % 20 = 19. Adding the length first keeps the left operand of
                // % from going negative.
                if (mgs.mapLoop[0])
                {
                    posX = (mgs.fmc.cPosX + mgs.mapLengthX + x) % mgs.mapLengthX;
                }
                else
                {
                    // On a non-looping axis the result may be -1 or the map length. The grid read
                    // then throws, and the empty catch below makes the action do nothing.
                    posX = mgs.fmc.cPosX + x;
                }
                int posY;
                if (mgs.mapLoop[1])
                {
                    posY = (mgs.fmc.cPosY + mgs.mapLengthY + y) % mgs.mapLengthY;
                }
                else
                {
                    posY = mgs.fmc.cPosY + y;
                }
                try
                {
                    // A character in front: if EventCheck reports an event, the character turns
                    // toward the player (3 minus the player's facing, so a player facing left, 1,
                    // makes it face right, 2). Then eventF and eventNo are set, with eventNo[2]
                    // holding that character's index in cClass.
                    if (mgs.cFieldChaMap[posX, posY] >= 0)
                    {
                        (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.fmc.cEventNo, mgs.cClass[mgs.cFieldChaMap[posX, posY]].cEventNo, 1);
                        if (ev.eCheck)
                        {
                            mgs.cClass[mgs.cFieldChaMap[posX, posY]].cDirection = 3 - mgs.fmc.cDirection;
                            mgs.mss.eventF = true;
                            mgs.mss.eventNo[0] = ev.eNo;
                            mgs.mss.eventNo[1] = 0;
                            mgs.mss.eventNo[2] = mgs.cFieldChaMap[posX, posY];
                        }
                    }
                    else
                    {
                        if (mgs.cFieldObjectMap[posX, posY] >= 0)
                        {

                            // An oType 3 object is cleared if any enabled, living ally holds skill
                            // id 52 in any slot. The object is then disabled, so the next
                            // FieldModeMapUpdate stops drawing it, indexing it or letting it
                            // block. Otherwise the fixed EventCheck(0, 0, 0, 11) is asked for an
                            // event.
                            if (mgs.foClass[mgs.cFieldObjectMap[posX, posY]].oType == 3)
                            {
                                bool canUnlock = false;
                                for (int i = 0; i < mgs.allyClass.Length; i++)
                                {
                                    for (int j = 0; j < mgs.allyClass[i].cSkill.Length; j++)
                                    {
                                        if (mgs.allyClass[i].cEnable && !mgs.allyClass[i].cDeath && mgs.allyClass[i].cSkill[j] == 52)
                                        {
                                            canUnlock = true;
                                            break;
                                        }
                                    }
                                    if (canUnlock)
                                    {
                                        break;
                                    }
                                }
                                if (canUnlock)
                                {
                                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.Gold], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.Gold]);
                                    mgs.foClass[mgs.cFieldObjectMap[posX, posY]].oEnable = false;
                                }
                                else
                                {
                                    (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(0, 0, 0, 11);
                                    if (ev.eCheck)
                                    {
                                        mgs.mss.eventF = true;
                                        mgs.mss.eventNo[0] = ev.eNo;
                                        mgs.mss.eventNo[1] = 0;
                                        mgs.mss.eventNo[2] = 0;
                                    }
                                }
                            }
                            // An oType 4 object starts the event whose id is stored in its
                            // oExNo[0]. That id is also written to eventNo[2].
                            if (mgs.foClass[mgs.cFieldObjectMap[posX, posY]].oType == 4)
                            {
                                (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.fmc.cEventNo, mgs.foClass[mgs.cFieldObjectMap[posX, posY]].oExNo[0], 1);
                                if (ev.eCheck)
                                {
                                    mgs.mss.eventF = true;
                                    mgs.mss.eventNo[0] = ev.eNo;
                                    mgs.mss.eventNo[1] = 0;
                                    mgs.mss.eventNo[2] = mgs.foClass[mgs.cFieldObjectMap[posX, posY]].oExNo[0];
                                }
                            }
                            else if (mgs.foClass[mgs.cFieldObjectMap[posX, posY]].oType == 9)
                            {
                                if (mgs.mapLoop[0])
                                {
                                    posX = (mgs.fmc.cPosX + mgs.mapLengthX + x * 2) % mgs.mapLengthX;
                                }
                                else
                                {
                                    posX = mgs.fmc.cPosX + x * 2;
                                }
                                if (mgs.mapLoop[1])
                                {
                                    posY = (mgs.fmc.cPosY + mgs.mapLengthY + y * 2) % mgs.mapLengthY;
                                }
                                else
                                {
                                    posY = mgs.fmc.cPosY + y * 2;
                                }
                                if (mgs.cFieldChaMap[posX, posY] >= 0)
                                {
                                    (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.fmc.cEventNo, mgs.cClass[mgs.cFieldChaMap[posX, posY]].cEventNo, 1);
                                    if (ev.eCheck)
                                    {
                                        mgs.cClass[mgs.cFieldChaMap[posX, posY]].cDirection = 3 - mgs.fmc.cDirection;
                                        mgs.mss.eventF = true;
                                        mgs.mss.eventNo[0] = ev.eNo;
                                        mgs.mss.eventNo[1] = 0;
                                        mgs.mss.eventNo[2] = mgs.cFieldChaMap[posX, posY];
                                    }
                                }
                            }
                        }
                        else if (mgs.fieldType[posX, posY] == 9)
                        {
                            if (mgs.mapLoop[0])
                            {
                                posX = (mgs.fmc.cPosX + mgs.mapLengthX + x * 2) % mgs.mapLengthX;
                            }
                            else
                            {
                                posX = mgs.fmc.cPosX + x * 2;
                            }
                            if (mgs.mapLoop[1])
                            {
                                posY = (mgs.fmc.cPosY + mgs.mapLengthY + y * 2) % mgs.mapLengthY;
                            }
                            else
                            {
                                posY = mgs.fmc.cPosY + y * 2;
                            }
                            if (mgs.cFieldChaMap[posX, posY] >= 0)
                            {
                                (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.fmc.cEventNo, mgs.cClass[mgs.cFieldChaMap[posX, posY]].cEventNo, 1);
                                if (ev.eCheck)
                                {
                                    mgs.cClass[mgs.cFieldChaMap[posX, posY]].cDirection = 3 - mgs.fmc.cDirection;
                                    mgs.mss.eventF = true;
                                    mgs.mss.eventNo[0] = ev.eNo;
                                    mgs.mss.eventNo[1] = 0;
                                    mgs.mss.eventNo[2] = mgs.cFieldChaMap[posX, posY];
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            // inputlag is zeroed after any decide press, whether or not an event was started.
            MainGameScript.inputlag = 0;
        }
        else if (move)
        {
            // The player is cClass[0]. Its facing and the step delta on fmc are set even when the
            // step is blocked, so pushing toward a wall still turns the character.
            mgs.cClass[0].cDirection = direction;
            mgs.fmc.cMPowX = x;
            mgs.fmc.cMPowY = y;
            int posX;
            if (mgs.mapLoop[0])
            {
                posX = (mgs.fmc.cPosX + mgs.mapLengthX + x) % mgs.mapLengthX;
            }
            else
            {
                posX = mgs.fmc.cPosX + x;
            }
            int posY;
            if (mgs.mapLoop[1])
            {
                posY = (mgs.fmc.cPosY + mgs.mapLengthY + y) % mgs.mapLengthY;
            }
            else
            {
                posY = mgs.fmc.cPosY + y;
            }
            try
            {
                // cMoveOkMap comes from the last FieldModeMapUpdate. On an open target the old
                // tile is kept in cBPos, the grid position moves at once, and moving stays true
                // until CharactorMove reports arrival.
                if (mgs.cMoveOkMap[posX, posY])
                {
                    mgs.fmc.cBPosX = mgs.fmc.cPosX;
                    mgs.fmc.cBPosY = mgs.fmc.cPosY;
                    mgs.fmc.cPosX = posX;
                    mgs.fmc.cPosY = posY;
                    mgs.fmc.cMoved = true;
                    mgs.playerMoved = true;
                    moving = true;
                }
                // Writes the player's index 0 into cFieldChaMap at the current tile, the new one
                // after a step, so lookups see the player there before the next rebuild. Outside
                // the grid the write throws and is ignored.
                mgs.cFieldChaMap[mgs.fmc.cPosX, mgs.fmc.cPosY] = 0;
            }
            catch { }
            MainGameScript.inputlag = 0;
        }
        //歩行アニメーション
        if (move || moving)
        {
            // Walk-cycle timer: it rises by 5 per call and wraps past 120 (120 is kept, 125
            // becomes 5), so one cycle lasts 24 calls. Standing still holds it at 0, which selects
            // the middle frame.
            mgs.cClass[0].cSTime += 5;
            if (mgs.cClass[0].cSTime > 120)
            {
                mgs.cClass[0].cSTime -= 120;
            }
        }
        else
        {
            mgs.cClass[0].cSTime = 0;
        }
        if (moving)
        {
            // CharactorMove returns true on arrival. Only then is the object on the new tile
            // examined, so warps and step events fire once per step.
            if (mgs.CharactorMove(mgs.fmc, true))
            {
                moving = false;
                if (mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY] >= 0)
                {
                    // oType 0 is a warp. It raises mapLoad and takes the target map number, entry
                    // X, entry Y and entry facing from oExNo[0] to oExNo[3].
                    if (mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oType == 0)
                    {
                        mgs.mss.mapLoad = true;
                        mgs.mapNo = mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oExNo[0];
                        mgs.pPosX = mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oExNo[1];
                        mgs.pPosY = mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oExNo[2];
                        for (int i = 0; i < mgs.allyClass.Length; i++)
                        {
                            mgs.pDirection = mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oExNo[3];
                        }
                    }
                    else if (mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oType == 1)
                    {
                        (bool eCheck, int eNo, int pItem1, int pItem2) ev = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.fmc.cEventNo, mgs.foClass[mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY]].oExNo[0], 1);
                        if (ev.eCheck)
                        {
                            mgs.mss.eventF = true;
                            mgs.mss.eventNo[0] = ev.eNo;
                            mgs.mss.eventNo[1] = 0;
                            mgs.mss.eventNo[2] = mgs.cFieldObjectMap[mgs.fmc.cPosX, mgs.fmc.cPosY];
                        }
                    }
                }
            }
        }
        else
        {
            movingTime = 0;
        }
        // x, y and z are cleared at the end of every call, so a menu opened during this call
        // starts with zero cursors.
        x = 0; y = 0; z = 0;
    }
    //フィールド移動モード画面--------------------------------
    public void FieldMobMove()
    {
        // Every character except the player (index 0) advances its animation timer by 1 per call
        // and wraps past 120. A full cycle lasts 120 calls, five times slower than a walking
        // player.
        for (int i = 1; i < mgs.cClass.Count; i++)
        {

            mgs.cClass[i].cSTime++;
            if (mgs.cClass[i].cSTime > 120)
            {
                mgs.cClass[i].cSTime -= 120;
            }
        }
    }
    //---更新メソッド---
    //フィールド移動モード画面--------------------------------
    public void FieldModeMapUpdate()
    {
        // The sprite-slot arrays here are laid out three per row: i % 3 is the column and i / 3
        // the row, and column 1 of row 1 is the map itself. Neighbouring copies are shown only
        // along looping axes, so a looped map appears seamless at its edges.
        mgs.mainCursor.gameObject.SetActive(false);
        //マップ
        for (int i = 0; i < mgs.mapSprite.Length; i++)
        {
            if (mgs.mapLoop[0] || i % 3 == 1)
            {
                if (mgs.mapLoop[1] || i / 3 == 1)
                {
                    mgs.mapSprite[i].gameObject.SetActive(true);
                    mgs.mapSprite[i].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.fieldMap[mgs.mss.maps.ms.mapSpriteNo];
                    // Example for the centre column with mapLengthX 20: -10 + 1 * 20 = 10, the
                    // middle of tile range 0 to 20. Copies one column left or right sit 20 units
                    // away.
                    mgs.mapSprite[i].position = new Vector2(-mgs.mapLengthX / 2f + (i % 3) * mgs.mapLengthX, -mgs.mapLengthY / 2f + (i / 3) * mgs.mapLengthY);
                }
                else
                {
                    mgs.mapSprite[i].gameObject.SetActive(false);
                }
            }
            else
            {
                mgs.mapSprite[i].gameObject.SetActive(false);
            }
        }
        //フィールドオブジェクト
        for (int i = 0; i < mgs.foClass.Count; i++)
        {
            // Disabled objects hide all their copies. Enabled ones show only the copies allowed by
            // the loop flags, each placed a whole map length from the centre copy.
            if (mgs.foClass[i].oEnable)
            {
                for (int j = 0; j < mgs.foClass[i].oObject.Length; j++)
                {
                    if (mgs.mapLoop[0] || j % 3 == 1)
                    {
                        if (mgs.mapLoop[1] || j / 3 == 1)
                        {
                            mgs.foClass[i].oObject[j].gameObject.SetActive(true);
                            // Objects add 0.5 so they sit on the centre of their tile. Characters
                            // below use cRPosX and cRPosY, their displayed positions, with no
                            // offset.
                            mgs.foClass[i].oObject[j].position = new Vector2(-mgs.mapLengthX + (j % 3) * mgs.mapLengthX + mgs.foClass[i].oPosX + 0.5f, -mgs.mapLengthY + (j / 3) * mgs.mapLengthY + mgs.foClass[i].oPosY + 0.5f);
                        }
                        else
                        {
                            mgs.foClass[i].oObject[j].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        mgs.foClass[i].oObject[j].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int j = 0; j < mgs.foClass[i].oObject.Length; j++)
                {
                    mgs.foClass[i].oObject[j].gameObject.SetActive(false);
                }
            }
        }
        //キャラクター
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            if (mgs.cClass[i].cEnable)
            {
                for (int j = 0; j < mgs.cClass[i].cCObject.Length; j++)
                {
                    if (mgs.mapLoop[0] || j % 3 == 1)
                    {
                        if (mgs.mapLoop[1] || j / 3 == 1)
                        {
                            mgs.cClass[i].cSTObject[j].gameObject.SetActive(true);
                            // Frame choice: cSTime / 30 gives 0 to 4, and after +1 and PingPong
                            // over 2 this yields frames 1, 2, 1, 0, with 1 again at exactly 120, a
                            // back-and-forth walk. The sprite index is cDirection * 3 + frame, so
                            // there are three frames per facing.
                            mgs.cClass[i].cSCount = (int)Mathf.PingPong(Mathf.FloorToInt(mgs.cClass[i].cSTime / 30) + 1, 2);
                            mgs.cClass[i].cCObject[j].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.fdc[mgs.cClass[i].cSNo, mgs.cClass[i].cDirection * 3 + mgs.cClass[i].cSCount];
                            mgs.cClass[i].cSTObject[j].position = new Vector2(-mgs.mapLengthX + (j % 3) * mgs.mapLengthX + mgs.cClass[i].cRPosX, -mgs.mapLengthY + (j / 3) * mgs.mapLengthY + mgs.cClass[i].cRPosY);
                        }
                        else
                        {
                            // Hiding is wrapped in try so that a copy slot that cannot be reached
                            // does not stop the rest of the update.
                            try
                            {
                                mgs.cClass[i].cSTObject[j].gameObject.SetActive(false);
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        try
                        {
                            mgs.cClass[i].cSTObject[j].gameObject.SetActive(false);
                        }
                        catch { }
                    }
                }
            }
            else
            {
                for (int j = 0; j < mgs.cClass[i].cSTObject.Length; j++)
                {
                    try
                    {
                        mgs.cClass[i].cSTObject[j].gameObject.SetActive(false);
                    }
                    catch { }
                }
            }
        }
        //フィールドオブジェクト配列の更新
        for (int i = 0; i < mgs.cFieldObjectMap.GetLength(0); i++)
        {
            for (int j = 0; j < mgs.cFieldObjectMap.GetLength(1); j++)
            {
                mgs.cFieldObjectMap[i, j] = -1;
            }
        }
        for (int i = 0; i < mgs.foClass.Count; i++)
        {
            try
            {
                if (mgs.foClass[i].oEnable)
                {
                    mgs.cFieldObjectMap[mgs.foClass[i].oPosX, mgs.foClass[i].oPosY] = i;
                }
            }
            catch { }
        }
        //キャラクター配列の更新
        for (int i = 0; i < mgs.cFieldChaMap.GetLength(0); i++)
        {
            for (int j = 0; j < mgs.cFieldChaMap.GetLength(1); j++)
            {
                mgs.cFieldChaMap[i, j] = -1;
            }
        }
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            try
            {
                if (mgs.cClass[i].cEnable)
                {
                    mgs.cFieldChaMap[mgs.cClass[i].cPosX, mgs.cClass[i].cPosY] = i;
                }
            }
            catch { }
        }
        //移動配列の更新
        for (int i = 0; i < mgs.mapLengthX; i++)
        {
            for (int j = 0; j < mgs.mapLengthY; j++)
            {
                if (mgs.fieldType[i, j] > 0 && mgs.fieldType[i, j] < 9)
                {
                    mgs.cMoveOkMap[i, j] = true;
                }
                else
                {
                    mgs.cMoveOkMap[i, j] = false;
                }
                if (mgs.cFieldObjectMap[i, j] >= 0)
                {
                    if (mgs.foClass[mgs.cFieldObjectMap[i, j]].oType >= 0 && mgs.foClass[mgs.cFieldObjectMap[i, j]].oType <= 2)
                    {
                        mgs.cMoveOkMap[i, j] = true;
                    }
                    else
                    {
                        mgs.cMoveOkMap[i, j] = false;
                    }
                }
                if (mgs.cFieldChaMap[i, j] >= 0)
                {
                    mgs.cMoveOkMap[i, j] = false;
                }
            }
        }
        //カメラ位置
        if (mgs.mapLoop[0])
        {
            mgs.camPosX = mgs.fmc.cRPosX;
        }
        else
        {
            if (mgs.mapLengthX > mgs.disLimX)
            {
                mgs.camPosX = mgs.fmc.cRPosX;
                if (mgs.camPosX <= mgs.disLimX / 2f)
                {
                    mgs.camPosX = mgs.disLimX / 2f;
                }
                else if (mgs.camPosX >= mgs.mapLengthX - mgs.disLimX / 2f)
                {
                    mgs.camPosX = mgs.mapLengthX - mgs.disLimX / 2f;
                }
            }
            else
            {
                mgs.camPosX = mgs.mapLengthX / 2f;
            }
        }
        if (mgs.mapLoop[1])
        {
            mgs.camPosY = mgs.fmc.cRPosY;
        }
        else
        {
            if (mgs.mapLengthY > mgs.disLimY)
            {
                mgs.camPosY = mgs.fmc.cRPosY;
                if (mgs.camPosY <= mgs.disLimY / 2f)
                {
                    mgs.camPosY = mgs.disLimY / 2f;
                }
                else if (mgs.camPosY >= mgs.mapLengthY - mgs.disLimY / 2f)
                {
                    mgs.camPosY = mgs.mapLengthY - mgs.disLimY / 2f;
                }
            }
            else
            {
                mgs.camPosY = mgs.mapLengthY / 2f;
            }
        }
        mgs.mss.mCamera.position = new Vector3(mgs.camPosX, mgs.camPosY, 0);
    }
    //---補助メソッド群---
    //味方の存在チェック
    public (bool a, int b) AllyCheck(int cNo)
    {
        // Scans from cNo, wrapping with Mathf.Repeat, for the first ally that is enabled and not
        // dead, and returns whether one was found and its index. With four allies and cNo 5, the
        // scan starts at 1. If none qualifies, a is false and b is the last index scanned, and an
        // empty array gives (false, 0).
        bool cActive = false;
        int aryNo = 0;
        for (int i = 0; i < mgs.allyClass.Length; i++)
        {
            aryNo = (int)Mathf.Repeat(cNo + i, mgs.allyClass.Length);
            if (mgs.allyClass[aryNo].cEnable && !mgs.allyClass[aryNo].cDeath)
            {
                cActive = true;
                break;
            }
        }
        return (cActive, aryNo);
    }

    //---ショップ系---
    //フィールド通常画面--------------------------------
    public void FieldShopInput()
    {
        //最初の入力--
        if (!MainGameScript.cCheck[0])
        {
            // Stage 1 shows two lists side by side: the shop's stock (cursor in cNo[0] and cNo[1])
            // and the chosen ally's items (cursor in cNo[3] and cNo[4]). z picks the active side
            // with the same repeat rule as the exchange screen, and the money display is refreshed
            // every call.
            mgs.mss.guis.moneyObject.gameObject.SetActive(true);
            mgs.mss.guis.moneyText.text = mgs.money.ToString() + "P";
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool a, int b) ai = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = ai.b;
            if (ai.a)
            {
                mgs.mss.guis.descriptionObject.gameObject.SetActive(true);
                MainGameScript.inputlag++;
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
                z = (int)Mathf.Repeat(z, 2);
                mgs.ShopItemListUI(0, ref MainGameScript.cNo[0], ref MainGameScript.cNo[1], z, ref MainGameScript.inputlag);
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
                mgs.mss.guis.itemChangeChoice.gameObject.SetActive(true);
                mgs.mss.guis.itemChangeChoice.GetComponent<RectTransform>().anchoredPosition = new Vector2(-405 + 810 * z, -380);
                if (z == 0)
                {
                    mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーで購入したいアイテムを選択。\nXキーで購入するキャラクターを変更できます。";
                    if (mgs.mss.inps.keyDown[1])
                    {
                        // Buying sets only cCheck[0], so the next call checks the price. x records
                        // the buyer, because later steps restore cAcseesNo[0] from it.
                        MainGameScript.cCheck[0] = true;
                        x = cAcseesNo[0];
                        MainGameScript.inputlag = 0;
                    }
                }
                else
                {
                    mgs.mss.guis.smallText.text = "上下キーで矢印を移動できます。\nCキーで売却したいアイテムを選択。\nXキーで売却するキャラクターを変更できます。";
                    if (mgs.mss.inps.keyDown[1])
                    {
                        // Selling sets cCheck[0] to [2] together, so control skips both buy steps
                        // and lands in the sale confirmation.
                        MainGameScript.cCheck[0] = true;
                        MainGameScript.cCheck[1] = true;
                        MainGameScript.cCheck[2] = true;
                        x = cAcseesNo[0];
                        MainGameScript.inputlag = 0;
                    }
                }
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在アイテムは購入できません。\nZキーで戻ってください。";
            }
            // X cycles the character who buys or sells, using the same wrap-through-AllyCheck as
            // the menu screens.
            if (mgs.mss.inps.keyDown[3])
            {
                cAcseesNo[0]++;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Leaving the shop clears every cNo entry, including [0], and drops shopF.
                MainGameScript.cCheck[0] = false;
                for (int i = 0; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
                mgs.mss.shopF = false;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        //購入処理--
        else if (!MainGameScript.cCheck[1])
        {
            // Buy check. The character is restored from x, and both lists are redrawn under the
            // save-and-restore of inputlag so their counters do not disturb this step.
            cAcseesNo[0] = x;
            int savedLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.moneyObject.gameObject.SetActive(true);
            mgs.mss.guis.moneyText.text = mgs.money.ToString() + "P";
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.ShopItemListUI(0, ref MainGameScript.cNo[0], ref MainGameScript.cNo[1], z, ref MainGameScript.inputlag);
            mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = savedLag;
            // Price is iMon × iEnd × 2 for the selected shop row's item. With iMon 10 and iEnd 5
            // it costs 100P. Only a price above the current money is refused, so having exactly
            // enough is fine.
            if (mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iMon * mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd * 2 > mgs.money)
            {
                if (MainGameScript.inputlag == 0)
                {
                    mgs.mss.guis.smallText.text = "お金が足りません。";
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    MainGameScript.inputlag++;
                }
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[0] = false;
                    MainGameScript.inputlag = 0;
                }
            }
            else if (mgs.allyClass[cAcseesNo[0]].cItemMass >= mgs.allyClass[cAcseesNo[0]].cpItem.GetLength(0) - 1)
            {
                if (MainGameScript.inputlag == 0)
                {
                    mgs.mss.guis.smallText.text = "そのキャラクターはこれ以上アイテムを持てません。";
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    MainGameScript.inputlag++;
                }
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[0] = false;
                    MainGameScript.inputlag = 0;
                }
            }
            else
            {
                mgs.mss.guis.smallText.text = "本当に" + mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iName + "(" + mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd.ToString() + ")" + (mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iMon * mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd * 2).ToString() + "P";
                mgs.mss.guis.smallText.text += "を購入しますか？\nCキー:Yes Zキー:No";
                if (mgs.mss.inps.keyDown[1])
                {
                    // Yes plays the Key sound and moves to the purchase step, while X or Z return
                    // to the lists.
                    MainGameScript.cCheck[1] = true;
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.Key], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.Key]);
                }
                else if (mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[0] = false;
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                }
            }
        }
        else if (!MainGameScript.cCheck[2])
        {
            cAcseesNo[0] = x;
            int savedLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.moneyObject.gameObject.SetActive(true);
            mgs.mss.guis.moneyText.text = mgs.money.ToString() + "P";
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.ShopItemListUI(0, ref MainGameScript.cNo[0], ref MainGameScript.cNo[1], z, ref MainGameScript.inputlag);
            mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = savedLag;
            // The purchase is applied once, at inputlag 0. Money is deducted, the item is written
            // into row 9 with iEnd as its count, and ItemSort runs on that character.
            if (MainGameScript.inputlag == 0)
            {
                mgs.money -= mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iMon * mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd * 2;
                mgs.allyClass[cAcseesNo[0]].cpItem[9, 0] = mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]];
                mgs.allyClass[cAcseesNo[0]].cpItem[9, 1] = mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd;
                mgs.allyClass[cAcseesNo[0]].cpItem[9, 2] = -1;
                mgs.allyClass[cAcseesNo[0]].cpItem[9, 3] = 0;
                mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iName + "(" + mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd.ToString() + ")" + (mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iMon * mgs.mss.stas.itemS[mgs.shs.ss.itemNo[MainGameScript.cNo[0] + MainGameScript.cNo[1]]].iEnd * 2).ToString() + "P";
                mgs.mss.guis.smallText.text += "を購入した。";
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
            }
            // inputlag then rises every call so the purchase is not repeated, and any key clears
            // cCheck[0] and [1] to return to the lists.
            MainGameScript.inputlag++;
            if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cCheck[0] = false;
                MainGameScript.cCheck[1] = false;
                MainGameScript.inputlag = 0;
            }
        }
        //売却処理--
        else if (!MainGameScript.cCheck[3])
        {
            // Sale check on the chosen row of the seller's list.
            cAcseesNo[0] = x;
            int savedLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.moneyObject.gameObject.SetActive(true);
            mgs.mss.guis.moneyText.text = mgs.money.ToString() + "P";
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.ShopItemListUI(0, ref MainGameScript.cNo[0], ref MainGameScript.cNo[1], z, ref MainGameScript.inputlag);
            mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = savedLag;
            // In this shop an item id of 0 in column 0 is treated as an empty row that cannot be
            // sold.
            if (mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0] == 0)
            {
                if (MainGameScript.inputlag == 0)
                {
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
                    MainGameScript.inputlag++;
                }
                mgs.mss.guis.smallText.text = "無いので売れません。";
                if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[0] = false;
                    MainGameScript.cCheck[1] = false;
                    MainGameScript.cCheck[2] = false;
                    MainGameScript.inputlag = 0;
                }
            }
            else
            {
                // Sale price is iMon × the row's current count, with no doubling. An item bought
                // for 100P (iMon 10, count 5) sells for 50P while its count is still 5.
                mgs.mss.guis.smallText.text = "本当に" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0]].iName + "(" + mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1].ToString() + ")" + (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0]].iMon * mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1]).ToString() + "P";
                mgs.mss.guis.smallText.text += "を売却しますか？\nCキー:Yes Zキー:No";
                if (mgs.mss.inps.keyDown[1])
                {
                    MainGameScript.cCheck[3] = true;
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.Key], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.Key]);
                }
                else if (mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
                {
                    MainGameScript.cCheck[0] = false;
                    MainGameScript.cCheck[1] = false;
                    MainGameScript.cCheck[2] = false;
                    MainGameScript.inputlag = 0;
                    mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
                }
            }
        }
        else
        {
            cAcseesNo[0] = x;
            int savedLag = MainGameScript.inputlag;
            MainGameScript.inputlag = -1;
            mgs.mss.guis.moneyObject.gameObject.SetActive(true);
            mgs.mss.guis.moneyText.text = mgs.money.ToString() + "P";
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.ShopItemListUI(0, ref MainGameScript.cNo[0], ref MainGameScript.cNo[1], z, ref MainGameScript.inputlag);
            mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
            mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], z, ref MainGameScript.inputlag);
            MainGameScript.inputlag = savedLag;
            if (MainGameScript.inputlag == 0)
            {
                // The money is added first, while the row still holds the item, and then the row
                // is emptied (id 0, count 0, column 2 set to -1, column 3 set to 0) and ItemSort
                // repacks the list.
                mgs.money += mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0]].iMon * mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1];
                mgs.mss.guis.smallText.text = mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0]].iName + "(" + mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1].ToString() + ")" + (mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0]].iMon * mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1]).ToString() + "P";
                mgs.mss.guis.smallText.text += "を売却した。";
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 0] = 0;
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 1] = 0;
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 2] = -1;
                mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[3] + MainGameScript.cNo[4], 3] = 0;
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
            }
            MainGameScript.inputlag++;
            // Any key clears all four flags and returns to stage 1 with the cursors kept.
            if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[3] || mgs.mss.inps.keyDown[2])
            {
                MainGameScript.cCheck[0] = false;
                MainGameScript.cCheck[1] = false;
                MainGameScript.cCheck[2] = false;
                MainGameScript.cCheck[3] = false;
                MainGameScript.inputlag = 0;
            }
        }
    }
    //捧げ物処理
    public void ItemPresent()
    {
        //最初の入力--
        if (!MainGameScript.cCheck[0])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            (bool a, int b) ai = AllyCheck(cAcseesNo[0]);
            cAcseesNo[0] = ai.b;
            if (ai.a)
            {
                mgs.mss.guis.smallText.text = "上下キーで矢印を移動\nCキーで渡すアイテムを選択\nXキーで次のキャラクターに変更できます";
                MainGameScript.inputlag++;
                // The list is drawn exactly as on the menu's item screen, with mode 1, z = 1 and
                // ItemSort first.
                z = 1;
                mgs.ItemSort(ref mgs.allyClass[cAcseesNo[0]]);
                mgs.ItemListUI(ref mgs.allyClass[cAcseesNo[0]], 1, ref x, ref y, z, ref MainGameScript.inputlag);
            }
            else
            {
                mgs.mss.guis.smallText.text = "現在道具を確認できるキャラクターがいません。\nZキーで戻ってください。";
            }
            if (ai.a && mgs.mss.inps.keyDown[1])
            {
                // cNo[0] keeps the giver and cNo[1] keeps the row (x + y) for the confirmation
                // step.
                MainGameScript.cCheck[0] = true;
                MainGameScript.cNo[0] = cAcseesNo[0];
                MainGameScript.cNo[1] = x + y;
                MainGameScript.inputlag = 0;
            }
            else if (mgs.mss.inps.keyDown[3])
            {
                // X moves to the next character with no sound. AllyCheck wraps the index on the
                // next call.
                cAcseesNo[0]++;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Z sets cCheck[0] and [1] together, which jumps to the "stop giving?" step
                // instead of leaving the prompt.
                MainGameScript.cCheck[0] = true;
                MainGameScript.cCheck[1] = true;
                MainGameScript.inputlag = 0;
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerCancel], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerCancel]);
            }
        }
        //Yes or No--
        else if (!MainGameScript.cCheck[1])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            // The prompt shows the item's name and its count from column 1, read through
            // cAcseesNo[0], which equals cNo[0] here.
            mgs.mss.guis.smallText.text = "本当に" + mgs.mss.stas.itemS[mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 0]].iName + "（" + mgs.allyClass[cAcseesNo[0]].cpItem[MainGameScript.cNo[1], 1].ToString() + "）を渡しますか？\nCキーで渡す\nZキーでやめる";
            if (mgs.mss.inps.keyDown[1])
            {
                // Giving clears present and sets pItem to (giver, row), then resets every flag,
                // selection and cursor.
                mgs.mss.eves.present = false;
                mgs.mss.eves.pItem[0] = MainGameScript.cNo[0];
                mgs.mss.eves.pItem[1] = MainGameScript.cNo[1];
                for (int i = 0; i < MainGameScript.cCheck.Length; i++)
                {
                    MainGameScript.cCheck[i] = false;
                }
                for (int i = 0; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Z here resets all state without touching present, so the item list comes back on
                // the next call.
                for (int i = 0; i < MainGameScript.cCheck.Length; i++)
                {
                    MainGameScript.cCheck[i] = false;
                }
                for (int i = 0; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
            }
        }
        //受け取るかどうかの再確認
        else if (!MainGameScript.cCheck[2])
        {
            mgs.mss.guis.smallObject.gameObject.SetActive(true);
            mgs.mss.guis.smallText.text = "渡すことをやめますか？\nCキーでやめる\nZキーでアイテム一覧に戻る";
            if (mgs.mss.inps.keyDown[1])
            {
                // Quitting clears present and sets pItem to ally 0 and the last row index of ally
                // 0's cpItem, the pair this prompt hands over when nothing is given.
                mgs.mss.eves.present = false;
                mgs.mss.eves.pItem[0] = 0;
                mgs.mss.eves.pItem[1] = mgs.allyClass[0].cpItem.GetLength(0) - 1;
                for (int i = 0; i < MainGameScript.cCheck.Length; i++)
                {
                    MainGameScript.cCheck[i] = false;
                }
                for (int i = 0; i < MainGameScript.cNo.Length; i++)
                {
                    MainGameScript.cNo[i] = 0;
                }
                cAcseesNo[0] = 0; cAcseesNo[1] = 0;
                MainGameScript.inputlag = 0;
                x = 0; y = 0; z = 0;
            }
            else if (mgs.mss.inps.keyDown[2])
            {
                // Z here clears only the flags, so the item list reopens with cNo and the cursors
                // kept.
                for (int i = 0; i < MainGameScript.cCheck.Length; i++)
                {
                    MainGameScript.cCheck[i] = false;
                }
            }
        }
    }
}
