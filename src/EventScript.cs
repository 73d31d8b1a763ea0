/*
 * Runs the game's scripted events. EventCheck turns a map number, a spot number and an access kind
 * into an event number, plus two field-cell values for the battle-start speeches. MainEvent then
 * plays that event one step per call, using count as the step index. Each call writes the speaker
 * and line into the large text window on mss.guis. It advances count on a C key press unless the
 * step set cho, in which case the step moves count itself (choices, walking, item grants, map
 * loads). Story flags in mss.eventFlag are set at the end of events and read by EventCheck to pick
 * later variants; when a step sets eEnd the same call resets count, eTime and text and clears
 * mss.eventF.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class EventScript : MonoBehaviour
{
    /// <summary>
    /// Hub used for everything else: game state through mss.mgs, input through mss.inps, story
    /// flags in mss.eventFlag, sound, the status tables in mss.stas and the GUI objects. It must be
    /// assigned before either method runs, because both dereference it without a null check.
    /// </summary>
    public MainSystemScript mss;

    private int eventNo;

    /// <summary>
    /// Reset to 0 whenever an event ends, so every event starts at step 0. Dialogue steps rely on
    /// the key handler at the end of MainEvent to add 1, while scripted steps assign it directly;
    /// for example, a yes/no prompt jumps from 1 to 10 on a refusal.
    /// </summary>
    public int count;//イベントマクロの処理場所を決める。
    /// <summary>
    /// Set back to 0 when an event ends; no branch of MainEvent reads it.
    /// </summary>
    public int eTime;//何の処理をしているか。
    /// <summary>
    /// MainEvent sets it back to false on every call, so a step that must not react to the C key
    /// has to set it each time it runs. It also stops a choice's own jump from being followed by an
    /// extra +1 in the same call, which would otherwise land on the wrong step.
    /// </summary>
    private bool cho;//trueの場合MoveEvent中のボタン入力をしないようにする。
    /// <summary>
    /// A step sets it on its last call. The end of MainEvent then clears the event state in that
    /// same call and sets it back to false, so it never carries over into the next event.
    /// </summary>
    private bool eEnd;//継続中：false　終了:true
    /// <summary>
    /// Raised by the well event (2351). That event's next step keeps calling
    /// mss.mgs.fms.ItemPresent while this stays true, and reads the chosen item only once it is
    /// false again.
    /// </summary>
    public bool present;

    //eMap場所　mCha向いてる方向キャラ番号　sENo特定の場所の時のNo　eAccess自分から話しかけるか話しかけられるか
    /// <summary>
    /// 各場所の数値　sENo１：BaseScript sAccess１：話しかける＝０、近づく＝１sAccess２：０　sAccess３：０
    /// </summary>
    public (bool eCheck, int eNo, int pItem1, int pItem2) EventCheck(int eMap, int mCha, int sENo, int eAccess)//イベントが起きようとしているかどうかを返します。
    {
        //sENo１：BaseScript sAccess１：話しかける＝０、近づく＝１sAccess２：０　sAccess３：０
        if (eAccess == 10)//死亡時のイベントの場合
        {
            // Access kinds 10 and 11 are answered before any map test, so they give the same event
            // numbers on every map. With mss.battleF true the result is 100, which MainEvent plays
            // as a chest opened by cClass[eCha]; otherwise it is 101, the chest variant that
            // always uses allyClass[0].
            if (mss.battleF)//戦闘専用マップではない場合
                return (true, 100, 0, 0);
            else//戦闘専用マップの場合
                return (true, 101, 0, 0);
        }
        else if (eAccess == 11)//鍵を開けようとした場合
        {
            // Access kind 11 maps to event 102, which shows the single line saying the lock could
            // not be opened and then ends.
            return (true, 102, 0, 0);
        }

        //(エリア)マッププロック
        //マップIDは他MapBookのObjectMaps(int)を変更して調べてください
        //後からのスクロール、ステージギミックによるマップ追加・変更をおこなう。
        //１　空
        if (eMap == 1)
        {
            // On map 1 every spot needs eAccess 1; any other access kind, or a spot number not
            // listed, falls through to the false result at the end. Most spots return their own
            // number as the event number, so spot 20 gives 20 and spot 36 gives 36.
            if (sENo == 20 && eAccess == 1)//自然の森（南）で話しかける。
            {
                // Event 20 asks whether to enter the forest; a yes loads map 31, the first of the
                // battle maps handled further down.
                return (true, 20, 0, 0);
            }
            else if (sENo == 21 && eAccess == 1)//カボチャ頭の門番。
            {
                return (true, 21, 0, 0);
            }
            else if (sENo == 22 && eAccess == 1)//宝箱
            {
                return (true, 22, 0, 0);
            }
            else if (sENo == 25 && eAccess == 1)//祠
            {
                return (true, 25, 0, 0);
            }
            else if (sENo == 26 && eAccess == 1)//民家
            {
                return (true, 26, 0, 0);
            }
            else if (sENo == 30 && eAccess == 1)//ガラの悪い人
            {
                // Event 30 offers a fight, and the battle map it loads (51 or 52) depends on the
                // direction the field character faces.
                return (true, 30, 0, 0);
            }
            else if (sENo == 31 && eAccess == 1)//山賊
            {
                // Event 31 offers a fight that loads map 53 or 54, again chosen by facing.
                return (true, 31, 0, 0);
            }
            else if (sENo == 32 && eAccess == 1)//平原　牛
            {
                return (true, 32, 0, 0);
            }
            else if (sENo == 33 && eAccess == 1)//平原　川の字ＮＰＣ
            {
                return (true, 33, 0, 0);
            }
            else if (sENo == 34 && eAccess == 1)//平原　お化け
            {
                return (true, 34, 0, 0);
            }
            else if (sENo == 35 && eAccess == 1)//平原　ガラの悪い人
            {
                return (true, 35, 0, 0);
            }
            else if (sENo == 36 && eAccess == 1)//平原　民家
            {
                return (true, 36, 0, 0);
            }
            else if (sENo == 6 && eAccess == 1)//緑の村宿屋
            {
                // Spots 6, 95 and 96 are the exceptions to returning the spot number: they map to
                // 949, 950 and 951.
                return (true, 949, 0, 0);
            }
            else if (sENo == 95 && eAccess == 1)//緑の村門番
            {
                return (true, 950, 0, 0);
            }
            else if (sENo == 96 && eAccess == 1)//山賊通し
            {
                // Event 951 is the one-line warning spoken by cClass[eINo].
                return (true, 951, 0, 0);
            }

        }
        //２　緑の村
        else if (eMap == 2)
        {
            // Until the opening has finished, map 2 returns event 0 whatever spot or access kind
            // was passed, and it also turns the player to direction 0 as a side effect of the
            // check. The opening sets eventFlag[0] in its step 5, after which the spot branches
            // below become reachable.
            if (!mss.eventFlag[0])
            {
                mss.mgs.pDirection = 0;
                return (true, 0, 0, 0);
            }
            else if (sENo == 1 && eAccess == 1)//武器屋１
            {
                // Shop and villager spots on map 2 map to fixed dialogue events in the 1000 range.
                return (true, 1001, 0, 0);
            }
            else if (sENo == 51 && eAccess == 1)//雑貨屋１
            {
                return (true, 1002, 0, 0);
            }
            else if (sENo == 2 && eAccess == 1)//民家２
            {
                // Three stages are chosen by flags. After the bartender has joined (eventFlag[1])
                // but before this talk has happened (eventFlag[2]), the long scene 1053 plays, and
                // 1053 sets eventFlag[2] at its end; after that 1052 is returned; before the
                // bartender joins it is 1051. Example: flag 1 true and flag 2 false give 1053, and
                // the next visit gives 1052.
                if (mss.eventFlag[1] && !mss.eventFlag[2])
                {
                    return (true, 1053, 0, 0);
                }
                else if (mss.eventFlag[2])
                {
                    return (true, 1052, 0, 0);
                }
                else
                {
                    return (true, 1051, 0, 0);
                }
            }
            else if (sENo == 52 && eAccess == 1)//はずれの人
            {
                return (true, 1101, 0, 0);
            }
            else if (sENo == 53 && eAccess == 1)//灯台下暗し
            {
                if (mss.eventFlag[1])
                {
                    return (true, 1152, 0, 0);
                }
                else
                {
                    return (true, 1151, 0, 0);
                }
            }
            else if (sENo == 54 && eAccess == 1)//分かれ道
            {
                return (true, 1201, 0, 0);
            }
            else if (sENo == 55 && eAccess == 1)//おすすめはなし
            {
                return (true, 1251, 0, 0);
            }
        }
        //３　青の町
        else if (eMap == 3)
        {
            // Map 3 spots 60 to 68 map to events 1301 to 1311. Spots 65 and 66 each have two
            // variants, switched by eventFlag[1], which the bartender's recruitment (1306) sets.
            if (sENo == 60 && eAccess == 1)//武器屋
            {
                return (true, 1301, 0, 0);
            }
            else if (sENo == 61 && eAccess == 1)//雑貨屋
            {
                return (true, 1302, 0, 0);
            }
            else if (sENo == 62 && eAccess == 1)//民家１
            {
                return (true, 1303, 0, 0);
            }
            else if (sENo == 63 && eAccess == 1)//武器屋の隣の人
            {
                return (true, 1304, 0, 0);
            }
            else if (sENo == 64 && eAccess == 1)//宿屋
            {
                return (true, 1305, 0, 0);
            }
            else if (sENo == 65 && eAccess == 1)//バーテンダー
            {
                // Event 1306 is the recruitment scene with a yes/no choice. Once it succeeds,
                // eventFlag[1] is set and later talks here return 1307.
                if (mss.eventFlag[1])
                {
                    return (true, 1307, 0, 0);
                }
                else
                {
                    return (true, 1306, 0, 0);
                }
            }
            else if (sENo == 66 && eAccess == 1)//民家２
            {
                // Uses the same flag as the bartender: 1308 before the recruitment and 1309 after
                // it.
                if (mss.eventFlag[1])
                {
                    return (true, 1309, 0, 0);
                }
                else
                {
                    return (true, 1308, 0, 0);
                }
            }
            else if (sENo == 67 && eAccess == 1)//民家３
            {
                return (true, 1310, 0, 0);
            }
            else if (sENo == 68 && eAccess == 1)//井戸の男
            {
                return (true, 1311, 0, 0);
            }
        }
        //マッププロック
        //４　赤の町
        else if (eMap == 4)
        {
            // The tavern on map 4 returns the recruitment scene 2001 until eventFlag[3] is set,
            // which 2001 does in its step 12; after that it returns 2002.
            if (sENo == 4 && eAccess == 1)//赤の村酒場
            {
                if (!mss.eventFlag[3])
                {
                    return (true, 2001, 0, 0);
                }
                else
                {
                    return (true, 2002, 0, 0);
                }
            }
            else if (sENo == 80 && eAccess == 1)//赤の住人１
            {
                // Each map 4 resident maps to one short two-line talk; the event numbers step by
                // 50, starting at 2051.
                return (true, 2051, 0, 0);
            }
            else if (sENo == 81 && eAccess == 1)//民家２
            {
                return (true, 2101, 0, 0);
            }
            else if (sENo == 82 && eAccess == 1)//赤の住人２
            {
                return (true, 2151, 0, 0);
            }
            else if (sENo == 83 && eAccess == 1)//赤の住人３
            {
                return (true, 2201, 0, 0);
            }
            else if (sENo == 84 && eAccess == 1)//赤の住人４
            {
                return (true, 2251, 0, 0);
            }
        }
        //１ブロックはマップ第１位　10、
        else if (eMap == 31)//山賊拠点
        {
            // On the battle maps the start speech fires only for eAccess 1 and only while its flag
            // (110 here) is false; the event sets that flag at its end, so it plays once. The two
            // extra values come from cFieldChaMap at the cells of cho[0] and cho[1]. When
            // cho[1].cAlly is 1 the pair is (cho[0]'s cell, cho[1]'s cell); otherwise the order is
            // swapped, so the second value is cho[1]'s cell exactly when cho[1].cAlly is 1.
            if (!mss.eventFlag[110] && eAccess == 1)//山賊拠点攻撃開始
            {
                if (mss.mgs.cho[1].cAlly == 1)
                {
                    return (true, 2751, mss.mgs.cFieldChaMap[mss.mgs.cho[0].cPosX, mss.mgs.cho[0].cPosY], mss.mgs.cFieldChaMap[mss.mgs.cho[1].cPosX, mss.mgs.cho[1].cPosY]);
                }
                else
                {
                    return (true, 2751, mss.mgs.cFieldChaMap[mss.mgs.cho[1].cPosX, mss.mgs.cho[1].cPosY], mss.mgs.cFieldChaMap[mss.mgs.cho[0].cPosX, mss.mgs.cho[0].cPosY]);
                }
            }
            else if (eAccess == 999)//敵倒したとき
            {
                // Because the first test needs eAccess 1, access kinds 999 and 1001 reach these
                // branches even before the start speech has played. Here 999 gives 51, which sends
                // the party back to map 1 at (1, 4).
                return (true, 51, 0, 0);
            }
            else if (eAccess == 1001)//敵が倒れた時
            {
                // Access kind 1001 gives event 50 on all three battle-map groups: the game-over
                // line followed by the title load.
                return (true, 50, 0, 0);
            }
        }
        else if (eMap == 51 || eMap == 52)//山賊拠点
        {
            // Maps 51 and 52 share event 2752 and flag 111. Their 999 result is 81, which returns
            // to map 1 at (5, 5) and sets flags 31 and 41.
            if (!mss.eventFlag[111] && eAccess == 1)//山賊拠点攻撃開始
            {
                if (mss.mgs.cho[1].cAlly == 1)
                {
                    // Same ordering rule as on map 31: the second value is cho[1]'s cell when
                    // cho[1].cAlly is 1, and cho[0]'s cell otherwise.
                    return (true, 2752, mss.mgs.cFieldChaMap[mss.mgs.cho[0].cPosX, mss.mgs.cho[0].cPosY], mss.mgs.cFieldChaMap[mss.mgs.cho[1].cPosX, mss.mgs.cho[1].cPosY]);
                }
                else
                {
                    return (true, 2752, mss.mgs.cFieldChaMap[mss.mgs.cho[1].cPosX, mss.mgs.cho[1].cPosY], mss.mgs.cFieldChaMap[mss.mgs.cho[0].cPosX, mss.mgs.cho[0].cPosY]);
                }
            }
            else if (eAccess == 999)//敵倒したとき
            {
                return (true, 81, 0, 0);
            }
            else if (eAccess == 1001)//敵が倒れた時
            {
                return (true, 50, 0, 0);
            }
        }
        else if (eMap == 53 || eMap == 54)//山賊拠点
        {
            // Maps 53 and 54 share 2753 and flag 112. Their 999 result is 82, which moves the
            // party to map 61 and continues straight into event 83 instead of ending.
            if (!mss.eventFlag[112] && eAccess == 1)//山賊拠点攻撃開始
            {
                if (mss.mgs.cho[1].cAlly == 1)
                {
                    return (true, 2753, mss.mgs.cFieldChaMap[mss.mgs.cho[0].cPosX, mss.mgs.cho[0].cPosY], mss.mgs.cFieldChaMap[mss.mgs.cho[1].cPosX, mss.mgs.cho[1].cPosY]);
                }
                else
                {
                    return (true, 2753, mss.mgs.cFieldChaMap[mss.mgs.cho[1].cPosX, mss.mgs.cho[1].cPosY], mss.mgs.cFieldChaMap[mss.mgs.cho[0].cPosX, mss.mgs.cho[0].cPosY]);
                }
            }
            else if (eAccess == 999)//敵倒したとき
            {
                return (true, 82, 0, 0);
            }
            else if (eAccess == 1001)//敵が倒れた時
            {
                return (true, 50, 0, 0);
            }
        }
        // Reached when no map, spot and access combination matched. eCheck false tells the caller
        // that no event starts, and the other three values are 0.
        return (false, 0, 0, 0);
    }

    //イベント管理
    private string nText = "";
    /// <summary>
    /// Line shown in the large window. Null means this call leaves the window as it is, which the
    /// walking and item steps use. It is reset to an empty string when an event ends; nText, the
    /// speaker name, is not reset between events.
    /// </summary>
    private string text = "";
    /// <summary>
    /// Event 2351 reads pItem[0] as the allyClass index and pItem[1] as the cpItem row of the item
    /// handed over. Both must hold valid indices once ItemPresent has finished and present is
    /// false.
    /// </summary>
    public int[] pItem = new int[2];
    /// <summary>
    /// Scratch storage for event 83, where eMass[0] counts the route moves still to be walked by
    /// the character currently moving. Only index 0 is used.
    /// </summary>
    public int[] eMass = new int[5];
    /// <summary>
    /// Each call runs one step of event eNo, chosen by count, so a multi-step event needs repeated
    /// calls until it ends. eCha indexes the acting character in cClass, such as the chest opener
    /// or the player side of a dialogue. eINo indexes either the object in foClass (chests) or the
    /// speaking character in cClass, depending on the event. After the branch, the window is
    /// updated if text is not null, the event is torn down if eEnd was set, and otherwise a C key
    /// press advances count unless cho was set.
    /// </summary>
    public void MainEvent(int eNo, int eCha, int eINo)
    {
        // Reset on every call; steps that advance themselves set it again so the key handler at
        // the bottom does not also add to count.
        cho = false;
    //オープニング
    if (eNo == 0 && !mss.eventFlag[0])
        {
            // The opening runs only while eventFlag[0] is false. Once step 5 sets that flag, the
            // next call no longer matches this branch and ends through the trailing else at the
            // bottom of the chain.
            if (count == 0)
            {
                // Turns cClass[4] to direction 1 and makes it the speaker; the line addresses
                // cClass[0] by name.
                mss.mgs.cClass[4].cDirection = 1;
                nText = mss.mgs.cClass[4].cName;
                text = mss.mgs.cClass[0].cName + "そろそろお昼だ。";
            }
            else if (count == 1)
            {
                // cClass[0] turns to direction 2 for its reply.
                mss.mgs.cClass[0].cDirection = 2;
                nText = mss.mgs.cClass[0].cName;
                text = "わかったよおやじ。";
            }
            else if (count == 2)
            {
                // Item grant to allyClass[0]. The new item is written into row 9 of cpItem and
                // ItemSort then files it. Column 0 holds the item id and column 1 a second value
                // (60 here); column 2 is -1 here, and 0 in the grants that also point ceItem[0] at
                // row 9. The step advances itself, so the next call checks whether the inventory
                // overflowed.
                int chaNo = 0;
                cho = true;
                mss.mgs.allyClass[chaNo].cpItem[9, 0] = 2;
                mss.mgs.allyClass[chaNo].cpItem[9, 1] = 60;
                mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                count++;
            }
            else if (count == 3)
            {
                int chaNo = 0;
                cho = true;
                // Overflow check for the previous grant. While cItemMass is at least the number of
                // rows in cpItem, the line is blanked and ItemThrow is called on every call
                // without advancing, so room must be made before the next item is added. Once
                // there is room, item 43 is written to row 9 with column 2 set to 0 and ceItem[0]
                // pointing at row 9, then sorted.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 43;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 30;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = 0;
                    mss.mgs.allyClass[chaNo].ceItem[0] = 9;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 4)
            {
                // Same check-then-grant pattern, this time adding item id 101 with 1 in column 1.
                int chaNo = 0;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 101;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 1;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 5)
            {
                // Final overflow check. Only when the inventory has room is eventFlag[0] set,
                // which ends the opening and unlocks map 2's normal spots in EventCheck.
                int chaNo = 0;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.eventFlag[0] = true;
                    count++;
                }
            }
            else
            {
                eEnd = true;
            }
        }

        //自然の森（南）
        else if (eNo == 20)
        {
            // Yes/no step. cho keeps the C key from also adding 1, so the jump lands exactly on
            // step 1 or step 10. If neither key is pressed, the prompt stays up and count does not
            // change.
            if (count == 0)
            {
                cho = true;
                nText = mss.mgs.allyClass[0].cName;
                text = "自然の森（南）でレベル上げでもするかな？\nCキー:入る。 Zキー:入らない。";
                if (mss.inps.keyDown[1])
                {
                    count = 1;
                }
                else if (mss.inps.keyDown[2])
                {
                    count = 10;
                }
            }
            else if (count == 1)
            {
                cho = true;
                // Sets the load request and target map 31 through mss.mgs, then ends the event in
                // the same call.
                mss.mgs.mss.mapLoad = true;
                mss.mgs.mapNo = 31;
                eEnd = true;
            }
            else if (count == 10)
            {
                // Declining shows this line; the C key then moves to step 11.
                nText = mss.mgs.allyClass[0].cName;
                text = "やっぱりやめておくか。";
            }
            else if (count == 11)
            {
                // Walks the field character one tile in direction 0, with movement vector (0, -1).
                // cSTime grows by 5 on each call and CharactorMove2 is called again each time;
                // count advances only when it returns true. The next step falls to the else and
                // ends the event.
                text = null;
                mss.mgs.fmc.cMPowX = 0;
                mss.mgs.fmc.cMPowY = -1;
                mss.mgs.fmc.cDirection = 0;
                mss.mgs.fmc.cSTime += 5;
                cho = true;
                if (mss.mgs.CharactorMove2(mss.mgs.fmc, true))
                {
                    count++;
                }
            }
            else
            {
                eEnd = true;
            }
        }
        //ガラの悪い人
        else if (eNo == 30)
        {
            // Two plain lines: the stranger speaks, then the player side gets the prompt in step
            // 1.
            if (count == 0)
            {
                nText = "ガラの悪い人";
                text = "オラオラ！！";
            }
            else if (count == 1)
            {
                cho = true;
                nText = mss.mgs.allyClass[0].cName;
                // A yes jumps to 3, so step 2 is never used; a refusal jumps to 10.
                text = "ガラの悪い奴らか。\nCキー:戦う。 Zキー:見つからないように戻る。";
                if (mss.inps.keyDown[1])
                {
                    count = 3;
                }
                else if (mss.inps.keyDown[2])
                {
                    count = 10;
                }
            }
            else if (count == 3)
            {
                cho = true;
                // Facing direction 3 picks battle map 51; any other facing picks 52.
                if (mss.mgs.fmc.cDirection == 3)
                {
                    mss.mgs.mss.mapLoad = true;
                    mss.mgs.mapNo = 51;
                    eEnd = true;
                }
                else
                {
                    mss.mgs.mss.mapLoad = true;
                    mss.mgs.mapNo = 52;
                    eEnd = true;
                }
            }
            else if (count == 10)
            {
                // Refusal line; the C key then starts the step back at 11.
                nText = mss.mgs.allyClass[0].cName;
                text = "今は戻るか。";
            }
            else if (count == 11)
            {
                text = null;
                // Reverses the facing with 3 minus the direction, which swaps 0 with 3 and 1 with
                // 2, then sets the matching movement vector. Example: facing 2 (cMPowX +1) becomes
                // 1, so the character steps with cMPowX -1, back the way it came.
                mss.mgs.fmc.cDirection = 3 - mss.mgs.fmc.cDirection;
                if (mss.mgs.fmc.cDirection == 0)
                {
                    mss.mgs.fmc.cMPowX = 0;
                    mss.mgs.fmc.cMPowY = -1;
                }
                else if (mss.mgs.fmc.cDirection == 1)
                {
                    mss.mgs.fmc.cMPowX = -1;
                    mss.mgs.fmc.cMPowY = 0;
                }
                else if (mss.mgs.fmc.cDirection == 2)
                {
                    mss.mgs.fmc.cMPowX = 1;
                    mss.mgs.fmc.cMPowY = 0;
                }
                else
                {
                    mss.mgs.fmc.cMPowX = 0;
                    mss.mgs.fmc.cMPowY = 1;
                }
                mss.mgs.fmc.cSTime += 5;
                cho = true;
                // This step advances after a single CharactorMove2 call whatever it returns. Step
                // 12 then keeps calling it, adding 5 to cSTime each time, until it returns true.
                mss.mgs.CharactorMove2(mss.mgs.fmc, true);
                count++;
            }
            else if (count == 12)
            {
                text = null;
                mss.mgs.fmc.cSTime += 5;
                cho = true;
                if (mss.mgs.CharactorMove2(mss.mgs.fmc, true))
                {
                    count++;
                }
            }
            else
            {
                eEnd = true;
            }
        }
        //山賊
        else if (eNo == 31)
        {
            if (count == 0)
            {
                // The bandits' two lines come first; the prompt in step 2 is voiced by a plain
                // label rather than a party member.
                nText = "山賊";
                text = "これを売って今夜は飲むぞ！！";
            }
            else if (count == 1)
            {
                // The second line is spoken by cClass[0], while the prompt and retreat lines below
                // use allyClass[0]'s name.
                nText = mss.mgs.cClass[0].cName;
                text = "アイツらが破邪の赤石を持っているんだな。";
            }
            else if (count == 2)
            {
                cho = true;
                nText = "村人";
                // A yes jumps to 4, skipping step 3, and a refusal jumps to 10.
                text = "準備はいいか？\nCキー:戦う。 Zキー:見つからないように戻る。";
                if (mss.inps.keyDown[1])
                {
                    count = 4;
                }
                else if (mss.inps.keyDown[2])
                {
                    count = 10;
                }
            }
            else if (count == 4)
            {
                cho = true;
                // Facing direction 2 picks battle map 53; any other facing picks 54.
                if (mss.mgs.fmc.cDirection == 2)
                {
                    mss.mgs.mss.mapLoad = true;
                    mss.mgs.mapNo = 53;
                    eEnd = true;
                }
                else
                {
                    mss.mgs.mss.mapLoad = true;
                    mss.mgs.mapNo = 54;
                    eEnd = true;
                }
            }
            else if (count == 10)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "もう少し様子を見よう。";
            }
            else if (count == 11)
            {
                text = null;
                // Same retreat as event 30: the facing is reversed with 3 minus the direction
                // before one step back, and step 12 repeats the move until CharactorMove2 returns
                // true.
                mss.mgs.fmc.cDirection = 3 - mss.mgs.fmc.cDirection;
                if (mss.mgs.fmc.cDirection == 0)
                {
                    mss.mgs.fmc.cMPowX = 0;
                    mss.mgs.fmc.cMPowY = -1;
                }
                else if (mss.mgs.fmc.cDirection == 1)
                {
                    mss.mgs.fmc.cMPowX = -1;
                    mss.mgs.fmc.cMPowY = 0;
                }
                else if (mss.mgs.fmc.cDirection == 2)
                {
                    mss.mgs.fmc.cMPowX = 1;
                    mss.mgs.fmc.cMPowY = 0;
                }
                else
                {
                    mss.mgs.fmc.cMPowX = 0;
                    mss.mgs.fmc.cMPowY = 1;
                }
                mss.mgs.fmc.cSTime += 5;
                cho = true;
                mss.mgs.CharactorMove2(mss.mgs.fmc, true);
                count++;
            }
            else if (count == 12)
            {
                text = null;
                mss.mgs.fmc.cSTime += 5;
                cho = true;
                if (mss.mgs.CharactorMove2(mss.mgs.fmc, true))
                {
                    count++;
                }
            }
            else
            {
                eEnd = true;
            }
        }
        //ゲームオーバー
        else if (eNo == 50)
        {
            // Game over shows one line; the next C press reaches the else, which raises
            // mss.titleLoadF and ends the event.
            if (count == 0)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "ゲームオーバー\nCキーでタイトルに戻ります。";
            }
            else
            {
                mss.titleLoadF = true;
                eEnd = true;
            }
        }
        //クリア
        else if (eNo == 51)
        {
            if (count == 0)
            {
                // After winning on map 31, the next C press sends the party back to map 1 at (1,
                // 4) facing 0, calls bms.CharacterToA and ends.
                nText = mss.mgs.allyClass[0].cName;
                text = "強くなったのか？";
            }
            else
            {
                cho = true;
                mss.mgs.mss.mapLoad = true;
                mss.mgs.mapNo = 1;
                mss.mgs.pPosX = 1;
                mss.mgs.pPosY = 4;
                mss.mgs.pDirection = 0;
                mss.mgs.bms.CharacterToA();
                eEnd = true;
            }
        }
        //プレイヤー勝利
        else if (eNo == 81)
        {
            if (count == 0)
            {
                // Victory on map 51 or 52: one line, then the party returns to map 1 at (5, 5)
                // facing 0.
                nText = mss.mgs.allyClass[0].cName;
                text = "楽勝。";
            }
            else
            {
                cho = true;
                mss.mgs.mss.mapLoad = true;
                mss.mgs.mapNo = 1;
                mss.mgs.pPosX = 5;
                mss.mgs.pPosY = 5;
                mss.mgs.pDirection = 0;
                mss.mgs.bms.CharacterToA();
                // Flags 31 and 41 are set together on this victory and nowhere else in this class.
                mss.eventFlag[31] = true;
                mss.eventFlag[41] = true;
                eEnd = true;
            }
        }
        //プレイヤー勝利
        else if (eNo == 82)
        {
            if (count == 0)
            {
                // Victory on map 53 or 54 does not end with eEnd like the others.
                nText = mss.mgs.allyClass[0].cName;
                text = "後は帰るだけだ。";
            }
            else
            {
                // Loads map 61 at (7, 6), writes 83 into mss.eventNo[0] and resets count to 0
                // without setting eEnd, so mss.eventF stays true. cho stops the key press that
                // reached this step from also moving count to 1 before event 83's first line is
                // shown.
                cho = true;
                mss.mgs.mss.mapLoad = true;
                mss.mgs.mapNo = 61;
                mss.mgs.pPosX = 7;
                mss.mgs.pPosY = 6;
                mss.mgs.pDirection = 0;
                mss.mgs.bms.CharacterToA();
                mss.eventNo[0] = 83;
                count = 0;
            }
        }
        //山賊登場(数か月後)
        else if (eNo == 83)
        {
            if (count == 0)
            {
                // Scripted scene in which dialogue steps alternate with walking phases. Each
                // walking phase first plans a route, then replays it one tile per completed move.
                // The scene ends by requesting the title screen.
                nText = mss.mgs.cClass[0].cName;
                text = "さっさと帰ろう。";
            }
            else if (count == 1)
            {
                nText = "山賊2";
                text = "まちな！！";
            }
            else if (count == 2)
            {
                // Plans a route for cClass[4] after ChaTotalRangeSet widens its move range with
                // the value 99; the target arguments are 8, 2. On success eMass[0] is set to
                // cBMoved.Count - 1, the number of moves to replay; on failure the scene jumps to
                // step 12.
                cho = true;
                text = null;
                mss.mgs.bms.ChaTotalRangeSet(mss.mgs.cClass[4], 99, ref mss.mgs.cClass[4].cMoveRange, 0, ref mss.mgs.cClass[4].cActionRange, false);
                if (mss.mgs.bms.CharaMoveRoute(mss.mgs.cClass[4], 8, 2))
                {
                    eMass[0] = mss.mgs.cBMoved.Count - 1;
                    count++;
                }
                else
                {
                    count = 12;
                }
            }
            else if (count == 3)
            {
                cho = true;
                text = null;
                // Replays the route from its end: each move uses cBDirection[eMass[0] - 1], mapped
                // to a vector (0 to (0,-1), 1 to (-1,0), 2 to (1,0), 3 to (0,1)). When
                // CharactorMove2 returns true, eMass[0] drops by one. Example: cBMoved.Count 4
                // gives eMass[0] 3, so cBDirection[2], [1] and [0] are walked, three tiles in all.
                switch (mss.mgs.cBDirection[eMass[0] - 1])
                {
                    case 0:
                        mss.mgs.cClass[4].cMPowX = 0;
                        mss.mgs.cClass[4].cMPowY = -1;
                        break;
                    case 1:
                        mss.mgs.cClass[4].cMPowX = -1;
                        mss.mgs.cClass[4].cMPowY = 0;
                        break;
                    case 2:
                        mss.mgs.cClass[4].cMPowX = 1;
                        mss.mgs.cClass[4].cMPowY = 0;
                        break;
                    case 3:
                        mss.mgs.cClass[4].cMPowX = 0;
                        mss.mgs.cClass[4].cMPowY = 1;
                        break;
                }
                mss.mgs.cClass[4].cDirection = mss.mgs.cBDirection[eMass[0] - 1];
                mss.mgs.cClass[4].cSTime += 5;
                // cClass[5] is moved along with it through CharactorMove3 on every call, so it
                // trails cClass[4]. The result of that call is not used; only cClass[4]'s result
                // decides when a tile is finished.
                bool Judge = mss.mgs.CharactorMove2(mss.mgs.cClass[4], true);
                mss.mgs.cClass[5].cSTime += 5;
                mss.mgs.CharactorMove3(mss.mgs.cClass[4], mss.mgs.cClass[5], 0);
                if (Judge)
                {
                    eMass[0] -= 1;
                    if (eMass[0] == 0)
                    {
                        // At the last tile the walker's timer is zeroed and cMoved is set before
                        // the scene moves on.
                        mss.mgs.cClass[4].cSTime = 0;
                        mss.mgs.cClass[4].cMoved = true;
                        count++;
                    }
                }
            }
            else if (count == 4)
            {
                cho = true;
                text = null;
                // Second leg for cClass[4], with target arguments 8, 6; a failed plan again jumps
                // to step 12.
                mss.mgs.bms.ChaTotalRangeSet(mss.mgs.cClass[4], 99, ref mss.mgs.cClass[4].cMoveRange, 0, ref mss.mgs.cClass[4].cActionRange, false);
                if (mss.mgs.bms.CharaMoveRoute(mss.mgs.cClass[4], 8, 6))
                {
                    eMass[0] = mss.mgs.cBMoved.Count - 1;
                    count++;
                }
                else
                {
                    count = 12;
                }
            }
            else if (count == 5)
            {
                cho = true;
                text = null;
                // Same backward replay as step 3, with cClass[5] again trailing through
                // CharactorMove3.
                switch (mss.mgs.cBDirection[eMass[0] - 1])
                {
                    case 0:
                        mss.mgs.cClass[4].cMPowX = 0;
                        mss.mgs.cClass[4].cMPowY = -1;
                        break;
                    case 1:
                        mss.mgs.cClass[4].cMPowX = -1;
                        mss.mgs.cClass[4].cMPowY = 0;
                        break;
                    case 2:
                        mss.mgs.cClass[4].cMPowX = 1;
                        mss.mgs.cClass[4].cMPowY = 0;
                        break;
                    case 3:
                        mss.mgs.cClass[4].cMPowX = 0;
                        mss.mgs.cClass[4].cMPowY = 1;
                        break;
                }
                mss.mgs.cClass[4].cDirection = mss.mgs.cBDirection[eMass[0] - 1];
                mss.mgs.cClass[4].cSTime += 5;
                bool Judge = mss.mgs.CharactorMove2(mss.mgs.cClass[4], true);
                mss.mgs.cClass[5].cSTime += 5;
                mss.mgs.CharactorMove3(mss.mgs.cClass[4], mss.mgs.cClass[5], 0);
                if (Judge)
                {
                    eMass[0] -= 1;
                    if (eMass[0] == 0)
                    {
                        mss.mgs.cClass[4].cSTime = 0;
                        mss.mgs.cClass[4].cMoved = true;
                        count++;
                    }
                }
            }
            else if (count == 6)
            {
                cho = true;
                text = null;
                // cClass[5] takes one step with vector (-1, 0) while facing 1. CharactorMove2 is
                // called with false here, unlike the route steps, and count advances when it
                // returns true.
                mss.mgs.cClass[5].cMPowX = -1;
                mss.mgs.cClass[5].cMPowY = 0;
                mss.mgs.cClass[5].cDirection = 1;
                mss.mgs.cClass[5].cSTime += 5;
                cho = true;
                if (mss.mgs.CharactorMove2(mss.mgs.cClass[5], false))
                {
                    count++;
                }
            }
            else if (count == 7)
            {
                // Turns cClass[5] to direction 3 as it speaks.
                mss.mgs.cClass[5].cDirection = 3;
                nText = "山賊2";
                text = "今度は俺たちが相手だ。";
            }
            else if (count == 8)
            {
                nText = "山賊3";
                text = "バナナ、バナナ。";
            }
            else if (count == 9)
            {
                nText = mss.mgs.cClass[2].cName;
                text = "わ～ん　そんなの聞いてないよ～。";
            }
            else if (count == 10)
            {
                cho = true;
                text = null;
                // cClass[2] plans a route with target arguments 6, 13. If that fails, the scene
                // goes straight to step 12, the second leg.
                mss.mgs.bms.ChaTotalRangeSet(mss.mgs.cClass[2], 99, ref mss.mgs.cClass[2].cMoveRange, 0, ref mss.mgs.cClass[2].cActionRange, false);
                if (mss.mgs.bms.CharaMoveRoute(mss.mgs.cClass[2], 6, 13))
                {
                    eMass[0] = mss.mgs.cBMoved.Count - 1;
                    count++;
                }
                else
                {
                    count = 12;
                }
            }
            else if (count == 11)
            {
                cho = true;
                text = null;
                // Backward replay for cClass[2]; nothing trails it, so only CharactorMove2 is
                // called.
                switch (mss.mgs.cBDirection[eMass[0] - 1])
                {
                    case 0:
                        mss.mgs.cClass[2].cMPowX = 0;
                        mss.mgs.cClass[2].cMPowY = -1;
                        break;
                    case 1:
                        mss.mgs.cClass[2].cMPowX = -1;
                        mss.mgs.cClass[2].cMPowY = 0;
                        break;
                    case 2:
                        mss.mgs.cClass[2].cMPowX = 1;
                        mss.mgs.cClass[2].cMPowY = 0;
                        break;
                    case 3:
                        mss.mgs.cClass[2].cMPowX = 0;
                        mss.mgs.cClass[2].cMPowY = 1;
                        break;
                }
                mss.mgs.cClass[2].cDirection = mss.mgs.cBDirection[eMass[0] - 1];
                mss.mgs.cClass[2].cSTime += 5;
                if (mss.mgs.CharactorMove2(mss.mgs.cClass[2], true))
                {
                    eMass[0] -= 1;
                    if (eMass[0] == 0)
                    {
                        mss.mgs.cClass[2].cSTime = 0;
                        mss.mgs.cClass[2].cMoved = true;
                        count++;
                    }
                }
            }
            else if (count == 12)
            {
                cho = true;
                text = null;
                // If this route cannot be planned, count is set to 12 again, so planning is
                // retried on every call until it succeeds.
                mss.mgs.bms.ChaTotalRangeSet(mss.mgs.cClass[2], 99, ref mss.mgs.cClass[2].cMoveRange, 0, ref mss.mgs.cClass[2].cActionRange, false);
                if (mss.mgs.bms.CharaMoveRoute(mss.mgs.cClass[2], 0, 13))
                {
                    eMass[0] = mss.mgs.cBMoved.Count - 1;
                    count++;
                }
                else
                {
                    count = 12;
                }
            }
            else if (count == 13)
            {
                cho = true;
                text = null;
                switch (mss.mgs.cBDirection[eMass[0] - 1])
                {
                    case 0:
                        mss.mgs.cClass[2].cMPowX = 0;
                        mss.mgs.cClass[2].cMPowY = -1;
                        break;
                    case 1:
                        mss.mgs.cClass[2].cMPowX = -1;
                        mss.mgs.cClass[2].cMPowY = 0;
                        break;
                    case 2:
                        mss.mgs.cClass[2].cMPowX = 1;
                        mss.mgs.cClass[2].cMPowY = 0;
                        break;
                    case 3:
                        mss.mgs.cClass[2].cMPowX = 0;
                        mss.mgs.cClass[2].cMPowY = 1;
                        break;
                }
                mss.mgs.cClass[2].cDirection = mss.mgs.cBDirection[eMass[0] - 1];
                mss.mgs.cClass[2].cSTime += 5;
                if (mss.mgs.CharactorMove2(mss.mgs.cClass[2], true))
                {
                    eMass[0] -= 1;
                    if (eMass[0] == 0)
                    {
                        mss.mgs.cClass[2].cSTime = 0;
                        mss.mgs.cClass[2].cMoved = true;
                        count++;
                    }
                }
            }
            else if (count == 14)
            {
                // cClass[2] is disabled once it has walked off; cClass[1] then turns to direction
                // 1 to speak.
                mss.mgs.cClass[2].cEnable = false;
                mss.mgs.cClass[1].cDirection = 1;
                nText = mss.mgs.cClass[1].cName;
                text = "逃げるなバカ女。";
            }
            else if (count == 15)
            {
                nText = "山賊1";
                text = "俺はあの女を追いかける。";
            }
            else if (count == 16)
            {
                nText = "山賊2";
                text = "こっちは任せておけ。";
            }
            else if (count == 17)
            {
                nText = "山賊3";
                text = "ココナッツココナッツ。";
            }
            else if (count == 18)
            {
                cho = true;
                text = null;
                // cClass[3] walks in two legs like cClass[2]. A failed first leg skips to step 20,
                // and a failed second leg skips to 22.
                mss.mgs.bms.ChaTotalRangeSet(mss.mgs.cClass[3], 99, ref mss.mgs.cClass[3].cMoveRange, 0, ref mss.mgs.cClass[3].cActionRange, false);
                if (mss.mgs.bms.CharaMoveRoute(mss.mgs.cClass[3], 7, 13))
                {
                    eMass[0] = mss.mgs.cBMoved.Count - 1;
                    count++;
                }
                else
                {
                    count = 20;
                }
            }
            else if (count == 19)
            {
                cho = true;
                text = null;
                // Backward replay for cClass[3], one tile per completed CharactorMove2 call.
                switch (mss.mgs.cBDirection[eMass[0] - 1])
                {
                    case 0:
                        mss.mgs.cClass[3].cMPowX = 0;
                        mss.mgs.cClass[3].cMPowY = -1;
                        break;
                    case 1:
                        mss.mgs.cClass[3].cMPowX = -1;
                        mss.mgs.cClass[3].cMPowY = 0;
                        break;
                    case 2:
                        mss.mgs.cClass[3].cMPowX = 1;
                        mss.mgs.cClass[3].cMPowY = 0;
                        break;
                    case 3:
                        mss.mgs.cClass[3].cMPowX = 0;
                        mss.mgs.cClass[3].cMPowY = 1;
                        break;
                }
                mss.mgs.cClass[3].cDirection = mss.mgs.cBDirection[eMass[0] - 1];
                mss.mgs.cClass[3].cSTime += 5;
                if (mss.mgs.CharactorMove2(mss.mgs.cClass[3], true))
                {
                    eMass[0] -= 1;
                    if (eMass[0] == 0)
                    {
                        mss.mgs.cClass[3].cSTime = 0;
                        mss.mgs.cClass[3].cMoved = true;
                        count++;
                    }
                }
            }
            else if (count == 20)
            {
                cho = true;
                text = null;
                mss.mgs.bms.ChaTotalRangeSet(mss.mgs.cClass[3], 99, ref mss.mgs.cClass[3].cMoveRange, 0, ref mss.mgs.cClass[3].cActionRange, false);
                if (mss.mgs.bms.CharaMoveRoute(mss.mgs.cClass[3], 0, 13))
                {
                    eMass[0] = mss.mgs.cBMoved.Count - 1;
                    count++;
                }
                else
                {
                    count = 22;
                }
            }
            else if (count == 21)
            {
                cho = true;
                text = null;
                // Second-leg replay; on the last tile the scene moves on to the dialogue at step
                // 22.
                switch (mss.mgs.cBDirection[eMass[0] - 1])
                {
                    case 0:
                        mss.mgs.cClass[3].cMPowX = 0;
                        mss.mgs.cClass[3].cMPowY = -1;
                        break;
                    case 1:
                        mss.mgs.cClass[3].cMPowX = -1;
                        mss.mgs.cClass[3].cMPowY = 0;
                        break;
                    case 2:
                        mss.mgs.cClass[3].cMPowX = 1;
                        mss.mgs.cClass[3].cMPowY = 0;
                        break;
                    case 3:
                        mss.mgs.cClass[3].cMPowX = 0;
                        mss.mgs.cClass[3].cMPowY = 1;
                        break;
                }
                mss.mgs.cClass[3].cDirection = mss.mgs.cBDirection[eMass[0] - 1];
                mss.mgs.cClass[3].cSTime += 5;
                if (mss.mgs.CharactorMove2(mss.mgs.cClass[3], true))
                {
                    eMass[0] -= 1;
                    if (eMass[0] == 0)
                    {
                        mss.mgs.cClass[3].cSTime = 0;
                        mss.mgs.cClass[3].cMoved = true;
                        count++;
                    }
                }
            }
            else if (count == 22)
            {
                // cClass[3] is disabled once its walk is done.
                mss.mgs.cClass[3].cEnable = false;
                nText = "山賊2";
                text = "行くぜ。オラァ";
            }
            else if (count == 23)
            {
                nText = "山賊3";
                text = "ウホッ。";
            }
            else if (count == 24)
            {
                // cClass[1] turns to direction 0 for its line.
                mss.mgs.cClass[1].cDirection = 0;
                nText = mss.mgs.cClass[1].cName;
                text = "うぐっ";
            }
            else if (count == 25)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "ギャッ";
            }
            else if (count == 26)
            {
                nText = "山賊2";
                text = "安心しろ殺しやしねぇ。\n明日から朝から夜まで毎日毎日タダ働きをしてもらうだけだ。\nハッハッハ";
            }
            else if (count == 27)
            {
                nText = "山賊3";
                text = "ウッホッホ。";
            }
            else if (count == 28)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "（ユリアちゃん・・・ごめんな。）";
            }
            else if (count == 29)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "・・・";
            }
            else if (count == 30)
            {
                // The closing caption has an empty speaker name, which also clears the name label.
                nText = "";
                text = "果たしてユリアの病気は治るのか？\n製品版に続く。";
            }
            else
            {
                // After the last caption, the next C press requests the title screen and ends the
                // event.
                mss.titleLoadF = true;
                eEnd = true;
            }
        }

        //宝箱
        else if (eNo == 100)
        {
            if (count == 0)
            {
                // Chest opened by cClass[eCha]: plays the Gold sound effect once and advances at
                // once, so the sound does not wait for a key press.
                cho = true;
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)MainGameScript.SEList.Gold], mss.bgmses.seVol[(int)MainGameScript.SEList.Gold]);
                count++;
            }
            else if (count == 1)
            {
                nText = "";
                text = mss.mgs.cClass[eCha].cName + "は宝箱を開けた。";
            }
            else if (count == 2)
            {
                nText = "";
                // The item name comes from mss.stas.itemS, indexed by foClass[eINo].oExNo[0], the
                // chest's item id; oExNo[1] supplies the column-1 value in step 3.
                text = mss.mgs.cClass[eCha].cName + "は\n" + mss.stas.itemS[mss.mgs.foClass[eINo].oExNo[0]].iName + "を手に入れた。";
            }
            else if (count == 3)
            {
                cho = true;
                // Writes the chest item into row 9 with columns 2 and 3 set to -1 and 0, then
                // sorts the opener's inventory.
                mss.mgs.cClass[eCha].cpItem[9, 0] = mss.mgs.foClass[eINo].oExNo[0];
                mss.mgs.cClass[eCha].cpItem[9, 1] = mss.mgs.foClass[eINo].oExNo[1];
                mss.mgs.cClass[eCha].cpItem[9, 2] = -1;
                mss.mgs.cClass[eCha].cpItem[9, 3] = 0;
                mss.mgs.ItemSort(mss.mgs.cClass[eCha]);
                count++;
            }
            else if (count == 4)
            {
                cho = true;
                // This check uses the fixed limit 10 rather than cpItem's row count. While
                // cItemMass is 10 or more, ItemThrow is called on each call and the step waits.
                if (mss.mgs.cClass[eCha].cItemMass >= 10)
                {
                    mss.mgs.ItemThrow(mss.mgs.cClass[eCha]);
                }
                else
                {
                    count++;
                }
            }
            else
            {
                // The opener is marked as having acted. The chest's flag index oExNo[2] is set in
                // eventFlag when it is 0 or more, so a negative value means no flag. The chest
                // object is then disabled.
                mss.mgs.cClass[eCha].cActed = true;
                if (mss.mgs.foClass[eINo].oExNo[2] >= 0)
                {
                    mss.eventFlag[mss.mgs.foClass[eINo].oExNo[2]] = true;
                }

                mss.mgs.foClass[eINo].oEnable = false;
                eEnd = true;
            }
        }
        //主人公の宝箱
        else if (eNo == 101)
        {
            if (count == 0)
            {
                // Same chest sequence for allyClass[0]: the name and inventory are always the
                // first ally's, eCha is not used, and no cActed is set.
                cho = true;
                mss.seSuc.PlayOneShot(mss.bgmses.seList[(int)MainGameScript.SEList.Gold], mss.bgmses.seVol[(int)MainGameScript.SEList.Gold]);
                count++;
            }
            else if (count == 1)
            {
                nText = "";
                text = mss.mgs.allyClass[0].cName + "は宝箱を開けた。";
            }
            else if (count == 2)
            {
                nText = "";
                text = mss.mgs.allyClass[0].cName + "は\n" + mss.stas.itemS[mss.mgs.foClass[eINo].oExNo[0]].iName + "を手に入れた。";
            }
            else if (count == 3)
            {
                cho = true;
                mss.mgs.allyClass[0].cpItem[9, 0] = mss.mgs.foClass[eINo].oExNo[0];
                mss.mgs.allyClass[0].cpItem[9, 1] = mss.mgs.foClass[eINo].oExNo[1];
                mss.mgs.allyClass[0].cpItem[9, 2] = -1;
                mss.mgs.allyClass[0].cpItem[9, 3] = 0;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[0]);
                count++;
            }
            else if (count == 4)
            {
                int chaNo = 0;
                cho = true;
                // Here the overflow limit is cpItem's row count, as in the other grants.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    count++;
                }
            }
            else
            {
                // Sets the chest's flag when oExNo[2] is not negative, then disables the chest
                // object.
                if (mss.mgs.foClass[eINo].oExNo[2] >= 0)
                {
                    mss.eventFlag[mss.mgs.foClass[eINo].oExNo[2]] = true;
                }

                mss.mgs.foClass[eINo].oEnable = false;
                eEnd = true;
            }
        }
        //鍵
        else if (eNo == 102)
        {
            if (count == 0)
            {
                // One line with no speaker name, then the next C press ends the event.
                nText = "";
                text = "鍵を開けられなかった。";
            }
            else
            {
                eEnd = true;
            }
        }
        //山賊通し
        else if (eNo == 951)
        {
            if (count == 0)
            {
                // Speaker is cClass[eINo]; for dialogue events eINo indexes the NPC in cClass.
                nText = mss.mgs.cClass[eINo].cName;
                text = "この先は山賊が暴れてるから1人では危険だぞ。";
            }
            else
            {
                eEnd = true;
            }
        }

        //武器屋１
        else if (eNo == 1001)
        {
            if (count == 0)
            {
                // The shopkeeper speaks as cClass[eINo], and the player side is named through
                // cClass[0] in both lines.
                nText = mss.mgs.cClass[eINo].cName;
                text = "なんだ" + mss.mgs.cClass[0].cName + "か。\nすぐに戻って来いよ。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "ビッグな男になったらな、" + mss.mgs.cClass[eINo].cName + "。";
            }
            else
            {
                eEnd = true;
            }
        }
        //雑貨屋１
        else if (eNo == 1002)
        {
            if (count == 0)
            {
                // Two-line greeting; cClass[0] answers in the second line.
                nText = mss.mgs.cClass[eINo].cName;
                text = "あら" + mss.mgs.cClass[0].cName + "君こんにちは。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "こんにちはおばさん。";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家２
        else if (eNo == 1053)
        {
            if (count == 0)
            {
                // Long talk that EventCheck returns only while eventFlag[1] is true and
                // eventFlag[2] is false.
                nText = mss.mgs.cClass[eINo].cName;
                text = mss.mgs.cClass[0].cName + "さん、こんにちは。\nハァハァ";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[0].cName;
                text = mss.mgs.cClass[eINo].cName + "ちゃん、その病気が治るかもしれない。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = mss.mgs.cClass[0].cName + "さん、それ本当なの？";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "破邪の赤石っていう宝石はどんな病気でも治せるらしい。\nそれを手に入れてくれる。";
            }
            else if (count == 4)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = mss.mgs.cClass[0].cName + "さん、それ危険なことじゃないよね？";
            }
            else if (count == 5)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "（ギクッ）\n大丈夫だよちょっと採掘するだけだから1週間で帰ってるよ。";
            }
            else if (count == 6)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "それならいいけど・・・";
            }
            else
            {
                // Set on the call after the seventh line has been confirmed, so later visits
                // return 1052.
                mss.eventFlag[2] = true;
                eEnd = true;
            }
        }
        //民家３
        else if (eNo == 1052)
        {
            if (count == 0)
            {
                // Single reminder line for later visits.
                nText = mss.mgs.cClass[eINo].cName;
                text = "絶対危険なことはしないでね。";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家４
        else if (eNo == 1051)
        {
            if (count == 0)
            {
                // Variant before the bartender has joined: a greeting and the player's aside.
                nText = mss.mgs.cClass[eINo].cName;
                text = mss.mgs.cClass[0].cName + "さん、こんにちは。\nハァハァ";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "（かわいい。）";
            }
            else
            {
                eEnd = true;
            }
        }
        //はずれの人
        else if (eNo == 1101)
        {
            if (count == 0)
            {
                // The reply in step 1 is voiced by cClass[eCha], the character who started the
                // talk.
                nText = mss.mgs.cClass[eINo].cName;
                text = "午後も仕事だから遊びに行くなよ！！";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "俺はビッグな男になるために旅に出るんだよ！！";
            }
            else
            {
                eEnd = true;
            }
        }
        //灯台下暗し
        else if (eNo == 1151)
        {
            if (count == 0)
            {
                // Hint about the X key menu; the second line addresses cClass[eCha] by name.
                nText = mss.mgs.cClass[eINo].cName;
                text = "Xキーでメニューコマンドが表示されるよ。\nメニューコマンドでアイテムの使用やセーブができるよ。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "って" + mss.mgs.cClass[eCha].cName + "じゃないか。もうお昼かい？";
            }
            else
            {
                eEnd = true;
            }
        }
        //分かれ道
        else if (eNo == 1201)
        {
            if (count == 0)
            {
                // Three lines alternating between the NPC (eINo) and cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "また西（左側）にある森でレベル上げするのか？";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "いや、これから旅に出ようかなって。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "それは大胆！\nさすがわしの孫じゃ。";
            }
            else
            {
                eEnd = true;
            }
        }
        //おすすめはなし
        else if (eNo == 1251)
        {
            if (count == 0)
            {
                // Four hint lines, all spoken by cClass[eINo].
                nText = mss.mgs.cClass[eINo].cName;
                text = "武器は装備をしないと意味がないよ。\n装備されているアイテムの右には”E”が表示されるよ。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "装備できる武器はステータスのEquip Listに表示されるよ。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "・・・";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "本編の使いまわしだよ。";
            }
            else
            {
                eEnd = true;
            }
        }
        //武器屋
        else if (eNo == 1301)
        {
            if (count == 0)
            {
                // The speaker is the fixed sign label, not a character.
                nText = "看板";
                text = "バーテンダー募集！！！\n給料は安いけどやりがいはある。\n多くの人々が「かっこいいよ♡」と言ってくれます。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "まじか！！\nやりてー！！！";
            }
            else
            {
                eEnd = true;
            }
        }
        //雑貨屋
        else if (eNo == 1302)
        {
            if (count == 0)
            {
                // After the greeting, the next C press opens shop list 0 through shs.ItemList,
                // raises mss.shopF and ends the event.
                nText = mss.mgs.cClass[eINo].cName;
                text = "いらっしゃい。";
            }
            else
            {
                mss.mgs.shs.ItemList(0);
                mss.shopF = true;
                eEnd = true;
            }
        }
        //民家１
        else if (eNo == 1303)
        {
            if (count == 0)
            {
                // Two NPC lines and one reply from cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "この町は宿屋の町じゃ\n買い物ができるぞ。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "どうじゃボケとらんじゃろ。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "そうだな。";
            }
            else
            {
                eEnd = true;
            }
        }
        //武器屋の隣の人
        else if (eNo == 1304)
        {
            if (count == 0)
            {
                // Alternates between cClass[eINo] and cClass[0] across four lines.
                nText = mss.mgs.cClass[eINo].cName;
                text = "新人冒険者かな？珍しい。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "珍しい？どういうこと？？？";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "最近は山賊が冒険者をさらって山で作業させてるって噂なんだ。\nだから君みたいのは気を付けたほうがいいぞ。";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[0].cName;
                text = "そりゃ心配どうも。（山賊なんて楽勝だぜ）";
            }
            else
            {
                eEnd = true;
            }
        }
        //宿屋
        else if (eNo == 1305)
        {
            if (count == 0)
            {
                // One NPC line and one reply from cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "この店は1階は飲食店と浴場、2階は宿屋で8部屋あります。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "見ればわかるよ・・・";
            }
            else
            {
                eEnd = true;
            }
        }
        //バーテンダー
        else if (eNo == 1306)
        {
            if (count == 0)
            {
                // Recruitment scene: C at step 1 joins (step 2) and Z declines (step 26). The join
                // path shows twelve lines, builds allies 1 and 2 with their items, and sets
                // eventFlag[1] at step 25.
                nText = mss.mgs.cClass[eINo].cName;
                text = "君強そうだな・・・仲間にならないか？\n面白い話があるんだ。";
            }
            else if (count == 1)
            {
                cho = true;
                nText = mss.mgs.cClass[eCha].cName;
                // cho is set so the jump lands exactly on 2 or 26 instead of one past it.
                text = "どうしよう？\nCキー:仲間になる。 Zキー:断る。";
                if (mss.inps.keyDown[1])
                {
                    count = 2;
                }
                else if (mss.inps.keyDown[2])
                {
                    count = 26;
                }
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "これからよろしく。\n・・・で面白い話っていうのは？";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "実は西にある山で山賊が冒険者に採掘させているんだ。\nで何を採掘させているかっていうと・・・";
            }
            else if (count == 4)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "金塊？それとも宝石？";
            }
            else if (count == 5)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "宝石だがなんとあの”破邪の赤石”なんだ！！";
            }
            else if (count == 6)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "”破邪の赤石”ってなんだ？";
            }
            else if (count == 7)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "どんな”病気”も”呪い”も治す幻の宝石だよ。";
            }
            else if (count == 8)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "”！！！\n（これならユリアの病気が治るかもしれない。）";
            }
            else if (count == 9)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "よしじゃあ今すぐ向かおう！！";
            }
            else if (count == 10)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "落ち着けよ。今行ったって手に入るとは限らないだろ。\n山賊は1週間ごとに宝石商にまとめて売るんだ。\nそれを奪う。";
            }
            else if (count == 11)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "なるほど。";
            }
            else if (count == 12)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "次の売りに来るのは4日後。今のうちに準備をしとけよ。";
            }
            else if (count == 13)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "了解。\n（ユリアに会いに行って伝えよう。）";
            }
            else if (count == 14)
            {
                // Builds allyClass[1] from scratch: enabled, alive, level 11, character number 52,
                // job 1. Name and sprite come from the charaS entry for cNo, falling back to the
                // job's name when the name is empty and to the job's sprite when the sprite number
                // is negative.
                int chaNo = 1;
                cho = true;
                mss.mgs.allyClass[chaNo].cEnable = true;
                mss.mgs.allyClass[chaNo].cDeath = false;
                mss.mgs.allyClass[chaNo].cLv = 11;
                mss.mgs.allyClass[chaNo].cNo = 52;
                mss.mgs.allyClass[chaNo].cEventNo = 100;
                mss.mgs.allyClass[chaNo].cName = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cName;
                mss.mgs.allyClass[chaNo].cJob = 1;
                if (mss.mgs.allyClass[chaNo].cName == "")
                {
                    mss.mgs.allyClass[chaNo].cName = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jName;
                }
                mss.mgs.allyClass[chaNo].cSNo = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSprite;
                if (mss.mgs.allyClass[chaNo].cSNo < 0)
                {
                    mss.mgs.allyClass[chaNo].cSNo = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jSprite;
                }
                // Stats are a base value minus the job's delta, e.g. cMHP = 25 - jdMHP and cATK =
                // 8 - jdATK. With a jdATK of 2 for job 1, cATK would be 6. cHP and cAP keep the
                // raw 25, so they are not reduced by the deltas.
                mss.mgs.allyClass[chaNo].cHP = 25;
                mss.mgs.allyClass[chaNo].cAP = 25;
                mss.mgs.allyClass[chaNo].cMHP = mss.mgs.allyClass[chaNo].cHP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMHP;
                mss.mgs.allyClass[chaNo].cMAP = mss.mgs.allyClass[chaNo].cAP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAP;
                mss.mgs.allyClass[chaNo].cATK = 8 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdATK;
                mss.mgs.allyClass[chaNo].cDFE = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdDFE;
                mss.mgs.allyClass[chaNo].cSPD = 8 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdSPD;
                mss.mgs.allyClass[chaNo].cTEC = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdTEC;
                mss.mgs.allyClass[chaNo].cMAT = 8 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAT;
                mss.mgs.allyClass[chaNo].cMDF = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMDF;
                // Copies the skill list entry by entry for cSkill.Length entries, so
                // charaS[cNo].cSkill must have at least that many.
                for (int s = 0; s < mss.mgs.allyClass[chaNo].cSkill.Length; s++)
                {
                    mss.mgs.allyClass[chaNo].cSkill[s] = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSkill[s];
                }
                // Ally 1's first item goes to row 9 with column 2 set to 0 and ceItem[0] pointing
                // at row 9, then sorted. Steps 15 to 17 add the rest, each waiting for space
                // first.
                mss.mgs.allyClass[chaNo].cpItem[9, 0] = 22;
                mss.mgs.allyClass[chaNo].cpItem[9, 1] = 50;
                mss.mgs.allyClass[chaNo].cpItem[9, 2] = 0;
                mss.mgs.allyClass[chaNo].ceItem[0] = 9;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                count++;
            }
            else if (count == 15)
            {
                int chaNo = 1;
                cho = true;
                // Each of these steps handles overflow from the previous grant before adding the
                // next; step 17 only checks.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 32;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 45;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 16)
            {
                int chaNo = 1;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 101;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 1;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 17)
            {
                int chaNo = 1;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    count++;
                }
            }
            else if (count == 18)
            {
                // Builds allyClass[2] the same way: cNo 78, job 4, level 11, HP 21 and AP 30, with
                // its own base stats minus job 4's deltas.
                int chaNo = 2;
                cho = true;
                mss.mgs.allyClass[chaNo].cEnable = true;
                mss.mgs.allyClass[chaNo].cDeath = false;
                mss.mgs.allyClass[chaNo].cLv = 11;
                mss.mgs.allyClass[chaNo].cNo = 78;
                mss.mgs.allyClass[chaNo].cEventNo = 100;
                mss.mgs.allyClass[chaNo].cName = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cName;
                mss.mgs.allyClass[chaNo].cJob = 4;
                if (mss.mgs.allyClass[chaNo].cName == "")
                {
                    mss.mgs.allyClass[chaNo].cName = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jName;
                }
                mss.mgs.allyClass[chaNo].cSNo = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSprite;
                if (mss.mgs.allyClass[chaNo].cSNo < 0)
                {
                    mss.mgs.allyClass[chaNo].cSNo = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jSprite;
                }
                mss.mgs.allyClass[chaNo].cHP = 21;
                mss.mgs.allyClass[chaNo].cAP = 30;
                mss.mgs.allyClass[chaNo].cMHP = mss.mgs.allyClass[chaNo].cHP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMHP;
                mss.mgs.allyClass[chaNo].cMAP = mss.mgs.allyClass[chaNo].cAP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAP;
                mss.mgs.allyClass[chaNo].cATK = 7 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdATK;
                mss.mgs.allyClass[chaNo].cDFE = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdDFE;
                mss.mgs.allyClass[chaNo].cSPD = 7 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdSPD;
                mss.mgs.allyClass[chaNo].cTEC = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdTEC;
                mss.mgs.allyClass[chaNo].cMAT = 10 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAT;
                mss.mgs.allyClass[chaNo].cMDF = 5 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMDF;
                for (int s = 0; s < mss.mgs.allyClass[chaNo].cSkill.Length; s++)
                {
                    mss.mgs.allyClass[chaNo].cSkill[s] = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSkill[s];
                }
                mss.mgs.allyClass[chaNo].cpItem[9, 0] = 52;
                mss.mgs.allyClass[chaNo].cpItem[9, 1] = 45;
                mss.mgs.allyClass[chaNo].cpItem[9, 2] = 0;
                mss.mgs.allyClass[chaNo].ceItem[0] = 9;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                count++;
            }
            else if (count == 19)
            {
                int chaNo = 2;
                cho = true;
                // Ally 2 then receives items 52, 142 twice and 111 twice, one per step. Each is a
                // separate write to row 9 followed by a sort, and each step waits for room first.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 52;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 45;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 20)
            {
                int chaNo = 2;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 142;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 21)
            {
                int chaNo = 2;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 142;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 22)
            {
                int chaNo = 2;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 111;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 1;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 23)
            {
                int chaNo = 2;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 111;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 1;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 24)
            {
                int chaNo = 2;
                cho = true;
                // Last overflow check for ally 2 before the flag is set.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    count++;
                }
            }
            else if (count == 25)
            {
                // Setting eventFlag[1] switches EventCheck to 1307 and 1309 on map 3 and to 1152
                // and the 1053 house scene on map 2.
                mss.eventFlag[1] = true;
                eEnd = true;
            }
            else if (count == 26)
            {
                // Decline path: one line, then the trailing else ends without setting any flag, so
                // the same offer is made on the next talk.
                nText = mss.mgs.cClass[eINo].cName;
                text = "気が変わったらまた話しかけてくれ。";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家１
        else if (eNo == 1307)
        {
            if (count == 0)
            {
                // Follow-up line returned by EventCheck once eventFlag[1] is set.
                nText = mss.mgs.cClass[eINo].cName;
                text = "準備しとけよ。";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家２
        else if (eNo == 1308)
        {
            if (count == 0)
            {
                // Before eventFlag[1]; 1309 replaces it afterwards.
                nText = mss.mgs.cClass[eINo].cName;
                text = "こんにちは。（この人強そう。）";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家３
        else if (eNo == 1309)
        {
            if (count == 0)
            {
                // After eventFlag[1]: the same spot gives this one line.
                nText = mss.mgs.cClass[eINo].cName;
                text = "回復は私が担当なの。よろしくね。";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家４
        else if (eNo == 1310)
        {
            if (count == 0)
            {
                // Single line for map 3 spot 67.
                nText = mss.mgs.cClass[eINo].cName;
                text = "しまった！！鍵を閉めるのを忘れとった。";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家５
        else if (eNo == 1311)
        {
            if (count == 0)
            {
                // Single line for map 3 spot 68.
                nText = mss.mgs.cClass[eINo].cName;
                text = "このおじいちゃん♡とってもすごい♡♡♡";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1601)
        {
            if (count == 0)
            {
                // The NPC speaks through cClass[eINo] and the reply comes from cClass[eCha], the
                // split used by the two-party dialogues below.
                nText = mss.mgs.cClass[eINo].cName;
                text = "スキル:盗むは自分と相手の素早さと技術力で発生確率が変わる。\nつまりその2つのステータスを上げる短剣が有効ということだ。\nさらにクリティカルで100%盗むぞ！！";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "なるほどありがとうございます。\n話は変わりますけど仲間になってもらえないでしょうか。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "君は盗人だろ。盗賊系なんて冒険に何人も必要ないよ。やっぱり冒険の主役は戦士だよ戦士。";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "やっぱり戦士か～。";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1651)
        {
            if (count == 0)
            {
                // Single NPC line, then the next C press ends the event.
                nText = mss.mgs.cClass[eINo].cName;
                text = "出ていくかお金を払うかどっちかにして！";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1701)
        {
            if (count == 0)
            {
                // Two lines: the NPC, then cClass[eCha]'s aside.
                nText = mss.mgs.cClass[eINo].cName;
                text = "いや～ん♡";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（なんだかな～）";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1751)
        {
            if (count == 0)
            {
                // Two lines, alternating between the NPC and cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "くそ～わしも若ければ隣の奴なんかより立派なものを・・・";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（長生きしそう）";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1801)
        {
            if (count == 0)
            {
                // The NPC speaks twice before cClass[eCha] replies.
                nText = mss.mgs.cClass[eINo].cName;
                text = "ママは仕事中なの。パパはわかんない。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "あたちもママと同じ仕事をするのかな？";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（ジョニーが喜びそう）";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1851)
        {
            if (count == 0)
            {
                // The player side (eCha) opens this talk and the NPC answers.
                nText = mss.mgs.cClass[eCha].cName;
                text = "君は旅人？仲間になってくれないか。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "悪いけどこの格好をすると客が喜ぶからしてるだけで、冒険も戦闘もダメなの。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "そうなんだ。";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1901)
        {
            if (count == 0)
            {
                // Same three-line pattern, opened by cClass[eCha].
                nText = mss.mgs.cClass[eCha].cName;
                text = "君は修道士？仲間になってくれないか。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "どうして仲間を見捨てて逃げただけなのにこんな仕事をしなくちゃいけないの。グスン";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（会話ができそうにないな）";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 1951)
        {
            if (count == 0)
            {
                // Same three-line pattern, opened by cClass[eCha].
                nText = mss.mgs.cClass[eCha].cName;
                text = "君は戦士？仲間になってくれないか。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "仲間？なに甘いこと言ってんの。大体馬鹿な男のせいでこんな惨（みじ）めな事に・・・";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（だめだこりゃ）";
            }
            else
            {
                eEnd = true;
            }
        }
        //赤の村酒場（仲間加入後）
        else if (eNo == 2002)
        {
            if (count == 0)
            {
                // Follow-up line at the tavern once eventFlag[3] is set.
                nText = mss.mgs.cClass[eINo].cName;
                text = "緑の村（グリーンヴィレッジ）に帰りて～。";
            }
            else
            {
                eEnd = true;
            }
        }

        //赤の村
        //酒場
        else if (eNo == 2001)
        {
            if (count == 0)
            {
                // Recruitment at the map 4 tavern: eleven lines of dialogue, then allyClass[3] is
                // built in step 11, and eventFlag[3] is set once its item fits.
                nText = mss.mgs.cClass[eINo].cName;
                text = "なんだよもう今日の仕事は終わっただろ。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                // The line joins both names around fixed words, e.g. the NPC's name, then the
                // fixed words, then cClass[eCha]'s name.
                text = mss.mgs.cClass[eINo].cName + "俺だよ" + mss.mgs.cClass[eCha].cName + "だよ。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "・・・\n" + mss.mgs.cClass[eCha].cName + "の幻覚を見るなんてとうとう俺死んじまったか。";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "俺もお前も生きてるよ。";
            }
            else if (count == 4)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "マジか～\nでも山賊が道に屯（たむろ）ってなかったか？";
            }
            else if (count == 5)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "ああ～あれね\n倒してここに来た。";
            }
            else if (count == 6)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "よっしゃー\nやっとここの強制労働から抜け出せる。";
            }
            else if (count == 7)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "どういう事だ？";
            }
            else if (count == 8)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "旅に出てすぐ山賊につかまってその日暮らしをさせられてたんだ。";
            }
            else if (count == 9)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "何はともあれ助かった。しばらく付いて行ってやるぜ。";
            }
            else if (count == 10)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（大丈夫かな？）";
            }
            else if (count == 11)
            {
                // allyClass[3]: cNo 7, job 5, level 3, cEventNo 4. Name, sprite and stats are
                // derived the same way as for the bartender's allies.
                int chaNo = 3;
                cho = true;
                mss.mgs.allyClass[chaNo].cEnable = true;
                mss.mgs.allyClass[chaNo].cDeath = false;
                mss.mgs.allyClass[chaNo].cLv = 3;
                mss.mgs.allyClass[chaNo].cNo = 7;
                mss.mgs.allyClass[chaNo].cEventNo = 4;
                mss.mgs.allyClass[chaNo].cName = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cName;
                mss.mgs.allyClass[chaNo].cJob = 5;
                if (mss.mgs.allyClass[chaNo].cName == "")
                {
                    mss.mgs.allyClass[chaNo].cName = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jName;
                }
                mss.mgs.allyClass[chaNo].cSNo = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSprite;
                if (mss.mgs.allyClass[chaNo].cSNo < 0)
                {
                    mss.mgs.allyClass[chaNo].cSNo = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jSprite;
                }
                mss.mgs.allyClass[chaNo].cHP = 25;
                mss.mgs.allyClass[chaNo].cAP = 25;
                mss.mgs.allyClass[chaNo].cMHP = mss.mgs.allyClass[chaNo].cHP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMHP;
                mss.mgs.allyClass[chaNo].cMAP = mss.mgs.allyClass[chaNo].cAP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAP;
                mss.mgs.allyClass[chaNo].cATK = 9 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdATK;
                mss.mgs.allyClass[chaNo].cDFE = 2 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdDFE;
                mss.mgs.allyClass[chaNo].cSPD = 11 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdSPD;
                mss.mgs.allyClass[chaNo].cTEC = 6 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdTEC;
                mss.mgs.allyClass[chaNo].cMAT = 7 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAT;
                mss.mgs.allyClass[chaNo].cMDF = 4 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMDF;
                for (int s = 0; s < mss.mgs.allyClass[chaNo].cSkill.Length; s++)
                {
                    mss.mgs.allyClass[chaNo].cSkill[s] = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSkill[s];
                }
                mss.mgs.allyClass[chaNo].cpItem[9, 0] = 41;
                mss.mgs.allyClass[chaNo].cpItem[9, 1] = 7;
                mss.mgs.allyClass[chaNo].cpItem[9, 2] = 0;
                mss.mgs.allyClass[chaNo].ceItem[0] = 9;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                count++;
            }
            else if (count == 12)
            {
                int chaNo = 3;
                cho = true;
                // Only one item is given to ally 3, so this single check guards it before the flag
                // is set.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    // eventFlag[3] switches the tavern spot to 2002 on later talks.
                    mss.eventFlag[3] = true;
                    count++;
                }
            }
            else
            {
                eEnd = true;
            }
        }
        //赤の住人１
        else if (eNo == 2051)
        {
            if (count == 0)
            {
                // Each resident talk is one NPC line and one aside from cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "モグモグ";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（見たことない肉？を食べている。考えるのはよそう・・・）";
            }
            else
            {
                eEnd = true;
            }
        }
        //民家２
        else if (eNo == 2101)
        {
            if (count == 0)
            {
                // Two lines, the NPC then cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "腰が痛んじゃ～ぶたないでおくれ～。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（こんな老人まで。どんな村だよここは。）";
            }
            else
            {
                eEnd = true;
            }
        }
        //赤の住人２
        else if (eNo == 2151)
        {
            if (count == 0)
            {
                // Two lines, the NPC then cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "クソ～あのバカ女に騙されなければ・・・ぶつぶつ";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（話しかけるのはよそう。）";
            }
            else
            {
                eEnd = true;
            }
        }
        //赤の住人３
        else if (eNo == 2201)
        {
            if (count == 0)
            {
                // Two lines, the NPC then cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "ぐ～ぐ～";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（寝ているようだ。）";
            }
            else
            {
                eEnd = true;
            }
        }
        //赤の住人４
        else if (eNo == 2251)
        {
            if (count == 0)
            {
                // Two lines, the NPC then cClass[eCha].
                nText = mss.mgs.cClass[eINo].cName;
                text = "ゴリラ～ゴリラ～";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "（そのイビキはおかしい。）";
            }
            else
            {
                eEnd = true;
            }
        }
        //緑の村
        //賢者
        else if (eNo == 2303)
        {
            if (count == 0)
            {
                // Steps 3 and 5 are spoken by allyClass[3], so this scene relies on ally 3 having
                // been set up by event 2001.
                nText = mss.mgs.cClass[eINo].cName;
                text = "何じゃおぬし？";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = mss.mgs.cClass[eINo].cName + "って賢者はどこにいるのか知っているかい？";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "それはワシじゃが何の用じゃ？";
            }
            else if (count == 3)
            {
                nText = mss.mgs.allyClass[3].cName;
                text = "冗談はよせよ、賢者がそんなガキなわけないだろ。";
            }
            else if (count == 4)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "ちょっと若返っただけじゃ。知識はそのままだから安心せえ。\nほれ～。モコモコモコ（回復魔法）";
            }
            else if (count == 5)
            {
                nText = mss.mgs.allyClass[3].cName;
                text = "あっ、本物かも・・・。";
            }
            else if (count == 6)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "たのむ" + mss.mgs.cClass[eINo].cName + "！！\n俺の義妹の病気を治してくれ！！";
            }
            else if (count == 7)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "なんじゃそんなことか。おぬしの妹のところへ連れてってくれ。";
            }
            else if (count == 8)
            {
                nText = "";
                // Joining caption with an empty speaker name.
                text = mss.mgs.cClass[eINo].cName + "が仲間になった。";
            }
            else if (count == 9)
            {
                // allyClass[5]: cNo 8, job 12, level 1, cEventNo 6. It gets item 53 equipped, then
                // 53, 141 twice and 142 twice in the following steps.
                int chaNo = 5;
                cho = true;
                mss.mgs.allyClass[chaNo].cEnable = true;
                mss.mgs.allyClass[chaNo].cDeath = false;
                mss.mgs.allyClass[chaNo].cLv = 1;
                mss.mgs.allyClass[chaNo].cNo = 8;
                mss.mgs.allyClass[chaNo].cEventNo = 6;
                mss.mgs.allyClass[chaNo].cName = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cName;
                mss.mgs.allyClass[chaNo].cJob = 12;
                if (mss.mgs.allyClass[chaNo].cName == "")
                {
                    mss.mgs.allyClass[chaNo].cName = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jName;
                }
                mss.mgs.allyClass[chaNo].cSNo = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSprite;
                if (mss.mgs.allyClass[chaNo].cSNo < 0)
                {
                    mss.mgs.allyClass[chaNo].cSNo = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jSprite;
                }
                mss.mgs.allyClass[chaNo].cHP = 24;
                mss.mgs.allyClass[chaNo].cAP = 42;
                mss.mgs.allyClass[chaNo].cMHP = mss.mgs.allyClass[chaNo].cHP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMHP;
                mss.mgs.allyClass[chaNo].cMAP = mss.mgs.allyClass[chaNo].cAP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAP;
                mss.mgs.allyClass[chaNo].cATK = 8 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdATK;
                mss.mgs.allyClass[chaNo].cDFE = 4 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdDFE;
                mss.mgs.allyClass[chaNo].cSPD = 10 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdSPD;
                mss.mgs.allyClass[chaNo].cTEC = 6 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdTEC;
                mss.mgs.allyClass[chaNo].cMAT = 14 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAT;
                mss.mgs.allyClass[chaNo].cMDF = 9 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMDF;
                for (int s = 0; s < mss.mgs.allyClass[chaNo].cSkill.Length; s++)
                {
                    mss.mgs.allyClass[chaNo].cSkill[s] = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSkill[s];
                }
                mss.mgs.allyClass[chaNo].cpItem[9, 0] = 53;
                mss.mgs.allyClass[chaNo].cpItem[9, 1] = 40;
                mss.mgs.allyClass[chaNo].cpItem[9, 2] = 0;
                mss.mgs.allyClass[chaNo].ceItem[0] = 9;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                count++;
            }
            else if (count == 10)
            {
                int chaNo = 5;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 53;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 40;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 11)
            {
                int chaNo = 5;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 141;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 12)
            {
                int chaNo = 5;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 141;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 13)
            {
                int chaNo = 5;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 142;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 14)
            {
                int chaNo = 5;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 142;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 15)
            {
                int chaNo = 5;
                cho = true;
                // eventFlag[8] is set only after the last overflow check has found room.
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.eventFlag[8] = true;
                    count++;
                }
            }
            else
            {
                eEnd = true;
            }
        }
        //賢者
        else if (eNo == 2302)
        {
            if (count == 0)
            {
                // Single line for event 2302.
                nText = mss.mgs.cClass[eINo].cName;
                text = "おぬしの妹のところへ行くんじゃろ？";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 2301)
        {
            if (count == 0)
            {
                // Single line for event 2301.
                nText = mss.mgs.cClass[eINo].cName;
                text = "何じゃおぬし？";
            }
            else
            {
                eEnd = true;
            }
        }
        //井戸２
        else if (eNo == 2351)
        {
            if (count == 0)
            {
                // Speaker is always allyClass[5], the member added by 2303. The wanted item is
                // itemS[252] and the reward is itemS[253].
                nText = mss.mgs.allyClass[5].cName;
                text = mss.stas.itemS[252].iName + "を持ってきたか？";
            }
            else if (count == 1)
            {
                cho = true;
                nText = mss.mgs.cClass[eCha].cName;
                // Yes/no prompt: C goes to 2 and starts the hand-over, Z goes to 10.
                text = mss.stas.itemS[252].iName + "を渡しますか？\nCキー:渡す。 Zキー:渡さない。";
                if (mss.inps.keyDown[1])
                {
                    count = 2;
                }
                else if (mss.inps.keyDown[2])
                {
                    count = 10;
                }
            }
            else if (count == 2)
            {
                cho = true;
                // Raises present and advances. Step 3 then calls ItemPresent on every call, with
                // an empty line, until present is false again.
                present = true;
                count++;
            }
            else if (count == 3)
            {
                cho = true;
                if (present)
                {
                    text = "";
                    mss.mgs.fms.ItemPresent();
                }
                else
                {
                    count++;
                }
            }
            else if (count == 4)
            {
                cho = true;
                // Checks the handed item in allyClass[pItem[0]].cpItem row pItem[1]. Id 252 takes
                // one off column 1, re-sorts and goes to the success lines. Id 0, an empty row,
                // joins the decline path at 10. Any other id goes to 12, whose lines say the item
                // was returned; that path changes no inventory.
                if (mss.mgs.allyClass[pItem[0]].cpItem[pItem[1], 0] == 252)
                {
                    count = 5;
                    mss.mgs.allyClass[pItem[0]].cpItem[pItem[1], 1]--;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[pItem[0]]);
                }
                else if (mss.mgs.allyClass[pItem[0]].cpItem[pItem[1], 0] == 0)
                {
                    count = 10;
                }
                else
                {
                    count = 12;
                }
            }
            else if (count == 5)
            {
                nText = "";
                text = mss.mgs.allyClass[5].cName + "は、" + mss.stas.itemS[252].iName + "を井戸に入れた。";
            }
            else if (count == 6)
            {
                nText = "";
                text = "・\n・・\n・・・";
            }
            else if (count == 7)
            {
                nText = "";
                text = mss.mgs.allyClass[0].cName + "は" + mss.stas.itemS[253].iName + "を手に入れた！！";
            }
            else if (count == 8)
            {
                cho = true;
                // Reward 253 goes to allyClass[0] whoever handed the item over.
                mss.mgs.allyClass[0].cpItem[9, 0] = 253;
                mss.mgs.allyClass[0].cpItem[9, 1] = 1;
                mss.mgs.allyClass[0].cpItem[9, 2] = -1;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[0]);
                count++;
            }
            else if (count == 9)
            {
                cho = true;
                // The event ends here once the reward fits; there is no separate final step.
                if (mss.mgs.allyClass[0].cItemMass >= mss.mgs.allyClass[0].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[0]);
                }
                else
                {
                    eEnd = true;
                }
            }
            else if (count == 10)
            {
                nText = mss.mgs.allyClass[5].cName;
                text = "まあ、それも良いじゃろう。";
            }
            else if (count == 11)
            {
                // Decline path ends here without setting a flag.
                cho = true;
                eEnd = true;
            }
            else if (count == 12)
            {
                nText = mss.mgs.allyClass[5].cName;
                text = "これは" + mss.stas.itemS[252].iName + "じゃないじゃろ。";
            }
            else if (count == 13)
            {
                nText = "";
                text = "アイテムは元に戻った。";
            }
            else
            {
                eEnd = true;
            }
        }
        //井戸
        else if (eNo == 2406)
        {
            if (count == 0)
            {
                // Seller's pitch over three lines before the yes/no prompt at step 3.
                nText = mss.mgs.cClass[eINo].cName;
                text = "あなたは冒険者様♡？";
            }
            else if (count == 1)
            {
                nText = mss.mgs.cClass[eCha].cName;
                text = "えっそうだけど？";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "ここの井戸は聖水なんです。一本いりません？1000Pです♡";
            }
            else if (count == 3)
            {
                cho = true;
                nText = mss.mgs.cClass[eCha].cName;
                // C goes to the payment check at 4 and Z to the decline lines at 13.
                text = "聖水（1000P）を買いますか？\nCキー:買う。 Zキー:買わない。";
                if (mss.inps.keyDown[1])
                {
                    count = 4;
                }
                else if (mss.inps.keyDown[2])
                {
                    count = 13;
                }
            }
            else if (count == 4)
            {
                cho = true;
                // A purchase needs money of at least 1000, so exactly 1000 is enough. Example:
                // 1200 leaves 200 and plays sound 13 from seList; 900 goes to the refusal lines at
                // step 8.
                if (mss.mgs.money >= 1000)
                {
                    mss.mgs.money -= 1000;
                    mss.seSuc.PlayOneShot(mss.bgmses.seList[13], mss.bgmses.seVol[13]);
                    count = 5;
                }
                else
                {
                    count = 8;
                }
            }
            else if (count == 5)
            {
                nText = "";
                text = mss.mgs.allyClass[0].cName + "は聖水を手に入れた！！";
            }
            else if (count == 6)
            {
                cho = true;
                // Gives item 111 to allyClass[0] in row 9 and sorts; step 7 waits for room.
                mss.mgs.allyClass[0].cpItem[9, 0] = 111;
                mss.mgs.allyClass[0].cpItem[9, 1] = 1;
                mss.mgs.allyClass[0].cpItem[9, 2] = -1;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[0]);
                count++;
            }
            else if (count == 7)
            {
                cho = true;
                if (mss.mgs.allyClass[0].cItemMass >= mss.mgs.allyClass[0].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[0]);
                }
                else
                {
                    // A purchase sets both eventFlag[10] and eventFlag[11]. The refusal and
                    // decline paths set only [10], so [11] marks an actual purchase.
                    mss.eventFlag[10] = true;
                    mss.eventFlag[11] = true;
                    eEnd = true;
                }
            }
            else if (count == 8)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "あっ・・お金がない・・・";
            }
            else if (count == 9)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "うそーっ　ありえなーい。";
            } else if (count == 10)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "貧乏（びんぼう）がうつる　しっし。";
            }
            else if (count == 11)
            {
                nText = "";
                text = "拒絶（きょぜつ）されました・・・";
            }
            else if (count == 12)
            {
                // The path with too little money ends here, setting eventFlag[10].
                cho = true;
                mss.eventFlag[10] = true;
                eEnd = true;
            }
            else if (count == 13)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "聖水はいらないよ。";
            }
            else if (count == 14)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "何で買わないのよーっ！！";
            }
            else if (count == 15)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "！！！";
            }
            else if (count == 16)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "だったら用はないわ。ふんっ！";
            }
            else if (count == 17)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "（何なんだこの人・・・）";
            }
            else
            {
                // Count 18 and up: end of the decline path, which also sets eventFlag[10].
                cho = true;
                mss.eventFlag[10] = true;
                eEnd = true;
            }
        }
        //ひとりでさみしい人
        else if (eNo == 2405)
        {
            if (count == 0)
            {
                // Single line for event 2405.
                nText = mss.mgs.cClass[eINo].cName;
                text = "ついて行ってあげるんだから感謝しなさい。";
            }
            else
            {
                eEnd = true;
            }
        }
        //姉の元カレ
        else if (eNo == 2404)
        {
            if (count == 0)
            {
                // Two lines: the NPC, then allyClass[0]'s aside.
                nText = mss.mgs.cClass[eINo].cName;
                text = "騙されるほうが悪いのよ。\nバーカバーカ";
            }
            else if (count == 1)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "（こういう事を言う人って周りに”自分はバカです”って公言しているのと一緒なの気付いてほしい・・・）";
            }
            else
            {
                eEnd = true;
            }
        }
        //姉
        else if (eNo == 2403)
        {
            if (count == 0)
            {
                // Five lines, then the joining caption at step 5 and the build at step 6.
                nText = mss.mgs.cClass[eINo].cName;
                text = "アンタのせいで無駄に怒られちゃったじゃないの。";
            }
            else if (count == 1)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "だまそうとした君（きみ）が悪い。";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "・・・\nよく見たらアンタ達強そうね。";
            }
            else if (count == 3)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "アンタの仲間になってあげるから感謝しなさい。";
            }
            else if (count == 4)
            {
                nText = mss.mgs.allyClass[0].cName;
                text = "えええ・・・";
            }
            else if (count == 5)
            {
                nText = "";
                text = mss.mgs.cClass[eINo].cName + "が仲間になってしまいました。";
            }
            else if (count == 6)
            {
                // allyClass[6]: cNo 5, job 4, level 11, cEventNo 7. It has the same base values
                // and the same item list as allyClass[2].
                int chaNo = 6;
                cho = true;
                mss.mgs.allyClass[chaNo].cEnable = true;
                mss.mgs.allyClass[chaNo].cDeath = false;
                mss.mgs.allyClass[chaNo].cLv = 11;
                mss.mgs.allyClass[chaNo].cNo = 5;
                mss.mgs.allyClass[chaNo].cEventNo = 7;
                mss.mgs.allyClass[chaNo].cName = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cName;
                mss.mgs.allyClass[chaNo].cJob = 4;
                if (mss.mgs.allyClass[chaNo].cName == "")
                {
                    mss.mgs.allyClass[chaNo].cName = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jName;
                }
                mss.mgs.allyClass[chaNo].cSNo = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSprite;
                if (mss.mgs.allyClass[chaNo].cSNo < 0)
                {
                    mss.mgs.allyClass[chaNo].cSNo = mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jSprite;
                }
                mss.mgs.allyClass[chaNo].cHP = 21;
                mss.mgs.allyClass[chaNo].cAP = 30;
                mss.mgs.allyClass[chaNo].cMHP = mss.mgs.allyClass[chaNo].cHP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMHP;
                mss.mgs.allyClass[chaNo].cMAP = mss.mgs.allyClass[chaNo].cAP - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAP;
                mss.mgs.allyClass[chaNo].cATK = 7 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdATK;
                mss.mgs.allyClass[chaNo].cDFE = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdDFE;
                mss.mgs.allyClass[chaNo].cSPD = 7 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdSPD;
                mss.mgs.allyClass[chaNo].cTEC = 3 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdTEC;
                mss.mgs.allyClass[chaNo].cMAT = 10 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMAT;
                mss.mgs.allyClass[chaNo].cMDF = 5 - mss.stas.jobS[mss.mgs.allyClass[chaNo].cJob].jdMDF;
                for (int s = 0; s < mss.mgs.allyClass[chaNo].cSkill.Length; s++)
                {
                    mss.mgs.allyClass[chaNo].cSkill[s] = mss.stas.charaS[mss.mgs.allyClass[chaNo].cNo].cSkill[s];
                }
                mss.mgs.allyClass[chaNo].cpItem[9, 0] = 52;
                mss.mgs.allyClass[chaNo].cpItem[9, 1] = 45;
                mss.mgs.allyClass[chaNo].cpItem[9, 2] = 0;
                mss.mgs.allyClass[chaNo].ceItem[0] = 9;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                count++;
            }
            else if (count == 7)
            {
                int chaNo = 6;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 52;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 45;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 8)
            {
                int chaNo = 6;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 142;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 9)
            {
                int chaNo = 6;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 142;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 10;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 10)
            {
                int chaNo = 6;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 111;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 1;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else if (count == 11)
            {
                int chaNo = 6;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.mgs.allyClass[chaNo].cpItem[9, 0] = 111;
                    mss.mgs.allyClass[chaNo].cpItem[9, 1] = 1;
                    mss.mgs.allyClass[chaNo].cpItem[9, 2] = -1;
                    mss.mgs.ItemSort(ref mss.mgs.allyClass[chaNo]);
                    count++;
                }
            }
            else
            {
                // The trailing else is the last overflow check for any count of 12 or more; once
                // the inventory has room it sets eventFlag[13] and ends.
                int chaNo = 6;
                cho = true;
                if (mss.mgs.allyClass[chaNo].cItemMass >= mss.mgs.allyClass[chaNo].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[chaNo]);
                }
                else
                {
                    mss.eventFlag[13] = true;
                    eEnd = true;
                }
            }
        }
        //賢者
        else if (eNo == 2402)
        {
            if (count == 0)
            {
                // Single line for event 2402.
                nText = mss.mgs.cClass[eINo].cName;
                text = "買ってくれてありがとう♡";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 2401)
        {
            if (count == 0)
            {
                // Single line for event 2401.
                nText = mss.mgs.cClass[eINo].cName;
                text = "あんたに用はないわ。ふんっ！";
            }
            else
            {
                eEnd = true;
            }
        }
        //姉
        else if (eNo == 2455)
        {
            if (count == 0)
            {
                nText = mss.mgs.cClass[eINo].cName;
                // Names allyClass[6], the member added by event 2403.
                text = mss.mgs.allyClass[6].cName + "の様子はどうですかな？";
            }
            else if (count == 1)
            {
                nText = mss.mgs.allyClass[6].cName;
                text = "別に良くはないわよ！！\nふんっ";
            }
            else if (count == 2)
            {
                nText = mss.mgs.cClass[eINo].cName;
                text = "（よさそうですな）";
            }
            else
            {
                eEnd = true;
            }
        }
        else if (eNo == 2454)
        {
            if (count == 0)
            {
                nText = mss.mgs.cClass[eINo].cName;
                // Names cClass[eINo - 1], the entry just before the speaker, so eINo must be at
                // least 1.
                text = mss.mgs.cClass[eINo - 1].cName + "にきつく言っておきます。";
            }
            else
            {
                eEnd = true;
            }
        }
        //ひとりでさみしい人
        else if (eNo == 2453)
        {
            if (count == 0)
            {
                // Gift of item 111 to allyClass[0] after two lines; the event ends once it fits.
                nText = mss.mgs.cClass[eINo].cName;
                text = "おお冒険者殿、聖水をどうぞ。";
            }
            else if (count == 1)
            {
                nText = "";
                text = mss.mgs.allyClass[0].cName + "は聖水を手に入れた！！";
            }
            else if (count == 2)
            {
                cho = true;
                mss.mgs.allyClass[0].cpItem[9, 0] = 111;
                mss.mgs.allyClass[0].cpItem[9, 1] = 1;
                mss.mgs.allyClass[0].cpItem[9, 2] = -1;
                mss.mgs.ItemSort(ref mss.mgs.allyClass[0]);
                count++;
            }
            else if (count == 3)
            {
                cho = true;
                if (mss.mgs.allyClass[0].cItemMass >= mss.mgs.allyClass[0].cpItem.GetLength(0))
                {
                    text = "";
                    mss.mgs.ItemThrow(ref mss.mgs.allyClass[0]);
                }
                else
                {
                    eEnd = true;
                }
            }
        }

        //山賊拠点
        //戦闘開始時
        else if (eNo == 2751)
        {
            if (count == 0)
            {
                // Battle-start line. Finishing it sets eventFlag[110], so EventCheck does not
                // return 2751 again.
                nText = mss.mgs.cClass[eINo].cName;
                text = "キュルル～ン（体験版だからって手は抜かないぞ！！）";
            }
            else
            {
                mss.eventFlag[110] = true;
                eEnd = true;
            }
        }
        //戦闘開始時
        else if (eNo == 2752)
        {
            if (count == 0)
            {
                // Finishing sets eventFlag[111], which stops EventCheck from returning 2752 on
                // maps 51 and 52.
                nText = mss.mgs.cClass[eINo].cName;
                text = "攻撃可能範囲に入らないと移動しない奴もいるけど俺たちは違うぜ！";
            }
            else
            {
                mss.eventFlag[111] = true;
                eEnd = true;
            }
        }
        //戦闘開始時
        else if (eNo == 2753)
        {
            if (count == 0)
            {
                // Finishing sets eventFlag[112], which stops EventCheck from returning 2753 on
                // maps 53 and 54.
                nText = mss.mgs.cClass[eINo].cName;
                text = "うちで働かないか？　給料は年0Pだ。\nへっへっへ。";
            }
            else
            {
                mss.eventFlag[112] = true;
                eEnd = true;
            }
        }
        else
        {
            // Any event number without a branch above, including 0 once the opening has set
            // eventFlag[0], ends on its first call.
            eEnd = true;
        }

        // The window is shown and both texts are written whenever text is not null, including an
        // empty string; null steps leave whatever is on screen. The name is written even when
        // empty, which clears the name label.
        if (text != null)
        {
            mss.guis.bigObject.gameObject.SetActive(true);
            mss.guis.bigNameObject.gameObject.SetActive(true);
            mss.guis.bigNameText.GetComponent<TextMeshProUGUI>().text = nText;
            mss.guis.bigText.GetComponent<TextMeshProUGUI>().text = text;
        }

        // Teardown happens after the window update, so a step that sets eEnd still shows its text
        // once. Resetting count, eTime and text and clearing mss.eventF prepares for the next
        // event, and the early return skips the key check so count stays 0.
        if (eEnd)
        {
            text = "";
            count = 0;
            eTime = 0;
            mss.eventF = false;
            eEnd = false;
            return;
        }
        // Dialogue steps advance here on keyDown[1], the C key named in the prompts. A step that
        // set cho has either moved count itself or is waiting for a condition, so the key is
        // ignored.
        if (!cho)
        {
            //キー入力
            if (mss.inps.keyDown[1])
            {
                count++;
            }
        }
    }
}
