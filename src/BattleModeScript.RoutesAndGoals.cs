/*
 * Computes grid distance maps for a tile battle field and turns them into movement routes and
 * destination choices. Each range method fills a 2D int grid with mgs.rangMax, marks blocked cells
 * -1, sets one source cell to 0, then sweeps the grid forward and backward many times, lowering
 * each open cell to a neighbour's value plus a step cost; each axis wraps or stops at the edge
 * according to mgs.mapLoop. CharaMoveRoute walks such a grid downhill from a goal to the
 * character. ChargeMoveGoal rebuilds mgs.cMoveEndRange around a chosen target, and GoalSet and
 * AttackGoalSet compare it with c.cMoveRange to pick a reachable cell.
 */
using System.Collections.Generic;
using static UnityEngine.Screen;
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class BattleModeScript : MonoBehaviour
{

    //(キャラの行動範囲表示)
    public void ChaMovedActionRange(Character c, int aMass, bool tList)
    {
        // Fills c.cActionRange with the step count from c's cell to every other cell, each move to
        // one of the four neighbours costing 1, and optionally appends opposing characters within
        // c.cATKMaxRange steps. Cells of terrain type 0 and cells of enabled type-3 objects stay
        // -1; cells no path reached keep mgs.rangMax. The whole grid is overwritten, so earlier
        // contents are lost, while c.enemyList and c.enemyRangeList are only appended to.
        int i, j, k;

        //全エリア数分処理
        for (i = 0; i < c.cActionRange.GetLength(0); i++)
        {
            for (j = 0; j < c.cActionRange.GetLength(1); j++)
            {
                //エリアの値を移動可能最大値に
                c.cActionRange[i, j] = mgs.rangMax;

                //移動コストがマイナスならその値を-1に
                if (mgs.fieldType[i, j] == 0)
                {
                    // A -1 cell is never updated and never used as a neighbour source, so such
                    // cells split the grid. This runs before the source is set, so c's own cell is
                    // reopened below even if its terrain is type 0.
                    c.cActionRange[i, j] = -1;
                }
            }
        }

        //全効果オブジェクトを検索
        for (i = 0; i < mgs.foClass.Count; i++)
        {
            //存在しているオブジェクトの場合
            if (mgs.foClass[i].oEnable == true)
            {
                //障害物の場合
                if (mgs.foClass[i].oType == 3)
                {
                    // Obstacle objects override whatever terrain value the cell had; oPosX and
                    // oPosY must lie inside the grid or the array indexing throws. Disabled
                    // objects are ignored.
                    c.cActionRange[mgs.foClass[i].oPosX, mgs.foClass[i].oPosY] = -1;
                }
            }
        }

        //(一旦)動いた後キャラのいるマスを0に
        c.cActionRange[c.cPosX, c.cPosY] = 0;
        // Each pass of p runs one forward and one backward sweep. A cell whose shortest path has n
        // steps is exact by the end of pass n, because its predecessor on that path is already
        // exact when the cell is visited; so after aMass passes every cell within aMass steps is
        // exact, and farther cells may be exact or may still hold a larger value or mgs.rangMax.
        // aMass of 0 leaves only the source at 0.
        for (int p = 0; p < aMass; p++)
        {
            //全エリアの移動範囲確認
            for (i = 0; i < c.cActionRange.GetLength(0); i++)
            {
                for (j = 0; j < c.cActionRange.GetLength(1); j++)
                {
                    //マスが移動不可でないなら
                    if (c.cActionRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            // On a horizontally looping map the index wraps: with mgs.mapLengthX =
                            // 10 and i = 0, gi = (0 - 1 + 10) % 10 = 9, so the far column counts
                            // as adjacent.
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            // Without looping the index is clamped, so at i = 0 gi is i itself;
                            // the test below then compares a cell with its own value plus 1, which
                            // never passes, so a map edge simply has no neighbour.
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        // Same relaxation from the neighbour at x + 1. The order of the four
                        // checks does not change the outcome: each only lowers the value, so the
                        // cell ends at the smallest of its old value and every open neighbour plus
                        // 1.
                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        // The y-axis checks use mgs.mapLoop[1] and mgs.mapLengthY exactly as the
                        // x-axis checks use mgs.mapLoop[0] and mgs.mapLengthX.
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }
                    }
                }
            }

            //全エリアの移動範囲確認
            for (i = c.cActionRange.GetLength(0) - 1; i >= 0; i--)
            {
                // The backward sweep, from the last column and row to the first, carries values
                // toward lower indices within one pass, which the forward sweep can only do one
                // cell per pass; together the two let a value spread in every direction each pass.
                for (j = c.cActionRange.GetLength(1) - 1; j >= 0; j--)
                {
                    //マスが移動不可でないなら
                    if (c.cActionRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }
                    }
                }
            }
        }
        //敌对キャラのリストも作る
        if (tList == true)
        {
            // Enemy collection runs after all passes so it sees final distances. Nothing here
            // clears c.enemyList or c.enemyRangeList, so entries from earlier calls remain, and
            // the two lists grow in step with index i of one matching index i of the other.
            for (i = 0; i < c.cActionRange.GetLength(0); i++)
            {
                for (j = 0; j < c.cActionRange.GetLength(1); j++)
                {
                    // A cell qualifies when its distance is from 0 to c.cATKMaxRange inclusive and
                    // mgs.cFieldChaMap holds a character index (negative means empty) whose cAlly
                    // differs from c's; with cATKMaxRange 2, an opposing character 2 steps away is
                    // added with range 2 and one 3 steps away is not.
                    if (c.cActionRange[i, j] >= 0 && c.cActionRange[i, j] <= c.cATKMaxRange && mgs.cFieldChaMap[i, j] >= 0 && mgs.cClass[mgs.cFieldChaMap[i, j]].cAlly != c.cAlly)
                    {
                        c.enemyList.Add(mgs.cClass[mgs.cFieldChaMap[i, j]]);
                        c.enemyRangeList.Add(c.cActionRange[i, j]);
                    }
                }
            }
        }
    }
    //(キャラの行動範囲表示)
    public void ChaMovedKeyRange(Character c, int aMass, bool tList)
    {
        // Computes the same unit-step distance grid into c.cActionRange as ChaMovedActionRange and
        // collects enemies the same way; the difference is that effect objects block no cell here,
        // so only terrain type 0 is impassable.
        int i, j, k;

        //全エリア数分処理
        for (i = 0; i < c.cActionRange.GetLength(0); i++)
        {
            for (j = 0; j < c.cActionRange.GetLength(1); j++)
            {
                //エリアの値を移動可能最大値に
                c.cActionRange[i, j] = mgs.rangMax;

                //移動コストがマイナスならその値を-1に
                if (mgs.fieldType[i, j] == 0)
                {
                    c.cActionRange[i, j] = -1;
                }
            }
        }

        //全効果オブジェクトを検索
        for (i = 0; i < mgs.foClass.Count; i++)
        {
            //存在しているオブジェクトの場合
            if (mgs.foClass[i].oEnable == true)
            {
                // The switch has no cases, so this loop leaves the grid unchanged whatever oType
                // is.
                switch (mgs.foClass[i].oType)
                {
                }
            }
        }

        //(一旦)動いた後キャラのいるマスを0に
        c.cActionRange[c.cPosX, c.cPosY] = 0;
        // Same forward-and-backward relaxation as in ChaMovedActionRange, repeated aMass times
        // with a step cost of 1.
        for (int p = 0; p < aMass; p++)
        {
            //全エリアの移動範囲確認
            for (i = 0; i < c.cActionRange.GetLength(0); i++)
            {
                for (j = 0; j < c.cActionRange.GetLength(1); j++)
                {
                    //マスが移動不可でないなら
                    if (c.cActionRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }
                    }
                }
            }

            //全エリアの移動範囲確認
            for (i = c.cActionRange.GetLength(0) - 1; i >= 0; i--)
            {
                for (j = c.cActionRange.GetLength(1) - 1; j >= 0; j--)
                {
                    //マスが移動不可でないなら
                    if (c.cActionRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (c.cActionRange[gi, gj] >= 0 && c.cActionRange[i, j] > c.cActionRange[gi, gj] + 1)
                        {
                            c.cActionRange[i, j] = c.cActionRange[gi, gj] + 1;
                        }
                    }
                }
            }
        }
        //敌对キャラのリストも作る
        if (tList == true)
        {
            // Appends opposing characters within c.cATKMaxRange steps as in ChaMovedActionRange;
            // because objects do not block here, distances and thus this list can differ from that
            // method's on the same field.
            for (i = 0; i < c.cActionRange.GetLength(0); i++)
            {
                for (j = 0; j < c.cActionRange.GetLength(1); j++)
                {
                    if (c.cActionRange[i, j] >= 0 && c.cActionRange[i, j] <= c.cATKMaxRange && mgs.cFieldChaMap[i, j] >= 0 && mgs.cClass[mgs.cFieldChaMap[i, j]].cAlly != c.cAlly)
                    {
                        c.enemyList.Add(mgs.cClass[mgs.cFieldChaMap[i, j]]);
                        c.enemyRangeList.Add(c.cActionRange[i, j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Traces a route from (gPosX, gPosY) back to c's cell by following c.cMoveRange downhill,
    /// storing cells in mgs.cBMoved from goal to start and step directions in mgs.cBDirection.
    /// c.cMoveRange must already hold costs from c's current cell, with that cell at 0. Returns
    /// true once a cell of cost 0 is reached, and false when the current cell has no open neighbour
    /// with a lower cost; the partial route then stays in mgs.cBMoved.
    /// </summary>
    public bool CharaMoveRoute(Character c, int gPosX, int gPosY)
    {
        // c's current cell is copied to cBPosX and cBPosY first, so it is recorded even when the
        // method returns false.
        c.cBPosX = c.cPosX;
        c.cBPosY = c.cPosY;

        // 移動したルートまでのマスの番号を変数入れる配列を作る
        mgs.cBMoved = new List<int[]>();

        // 向きのデータを入れるint型の配列を作る
        mgs.cBDirection = new List<int>();

        // 移動したルートまでのマスの番号を入れるint型の配列に移動先のマスの番号保存
        mgs.cBMoved.Add(new int[] { gPosX, gPosY });

        // 始点から見た移動先のマスを入れる（移動先から開始）
        var pos_x = gPosX;
        var pos_y = gPosY;

        // min is the best cost found so far and starts at the goal's cost; a neighbour is only
        // accepted when strictly below it, so the walk always descends and cannot revisit a cell.
        var min = c.cMoveRange[pos_x, pos_y];  // 移動最小コスト
        var min_pos = new int[] { pos_x, pos_y };  // 移動最小コストのマスの座標
        // min_direction is only stored after min_pos has moved, so this initial 0 is never
        // recorded.
        var min_direction = 0;

        // Each iteration moves pos to the cell chosen in the previous one (the goal on the first)
        // and examines its four neighbours.
        do
        {
            pos_x = min_pos[0];
            pos_y = min_pos[1];

            // 右の移動したマスの数が今までのマスより小さいと、
            int moveTarget_x;
            if (mgs.mapLoop[0])
            {
                // Neighbours wrap or clamp as in the range methods; a clamped neighbour is pos
                // itself, whose cost is never below min, so an edge offers no move.
                moveTarget_x = (pos_x - 1 + mgs.mapLengthX) % mgs.mapLengthX;
            }
            else
            {
                moveTarget_x = Mathf.Clamp(pos_x - 1, 0, mgs.mapLengthX - 1);
            }

            var moveTarget_y = pos_y;
            // Direction codes: 2 for the step to x - 1, 1 for x + 1, 0 for y + 1 and 3 for y - 1,
            // each describing the step from the current cell to the chosen lower-cost neighbour,
            // i.e. toward c's cell.
            var moveTarget_direction = 2;
            // Blocked neighbours (-1) are skipped. Because the comparison is strict and min drops
            // after a match, among neighbours sharing the lowest cost the first checked wins, in
            // the order x - 1, x + 1, y + 1, y - 1.
            if (min > c.cMoveRange[moveTarget_x, moveTarget_y] && c.cMoveRange[moveTarget_x, moveTarget_y] >= 0)
            {
                min = c.cMoveRange[moveTarget_x, moveTarget_y];   // min が今までの最小値で、
                min_pos[0] = moveTarget_x; min_pos[1] = moveTarget_y; // データが更新されたマスの座標
                min_direction = moveTarget_direction;
            }


            if (mgs.mapLoop[0])
            {
                moveTarget_x = (pos_x + 1 + mgs.mapLengthX) % mgs.mapLengthX;
            }
            else
            {
                moveTarget_x = Mathf.Clamp(pos_x + 1, 0, mgs.mapLengthX - 1);
            }
            moveTarget_y = pos_y;
            moveTarget_direction = 1;
            if (min > c.cMoveRange[moveTarget_x, moveTarget_y] && c.cMoveRange[moveTarget_x, moveTarget_y] >= 0)
            {
                min = c.cMoveRange[moveTarget_x, moveTarget_y];   // min が今までの最小値で、
                min_pos[0] = moveTarget_x; min_pos[1] = moveTarget_y; // データが更新されたマスの座標
                min_direction = moveTarget_direction;
            }


            //左側のマス
            moveTarget_x = pos_x;
            if (mgs.mapLoop[1])
            {
                moveTarget_y = (pos_y + 1 + mgs.mapLengthY) % mgs.mapLengthY;
            }
            else
            {
                moveTarget_y = Mathf.Clamp(pos_y + 1, 0, mgs.mapLengthY - 1);
            }
            moveTarget_direction = 0;
            if (min > c.cMoveRange[moveTarget_x, moveTarget_y] && c.cMoveRange[moveTarget_x, moveTarget_y] >= 0)
            {
                min = c.cMoveRange[moveTarget_x, moveTarget_y];   // min が今までの最小値で、
                min_pos[0] = moveTarget_x; min_pos[1] = moveTarget_y; // データが更新されたマスの座標
                min_direction = moveTarget_direction;
            }


            //右側のマス
            moveTarget_x = pos_x;
            if (mgs.mapLoop[1])
            {
                moveTarget_y = (pos_y - 1 + mgs.mapLengthY) % mgs.mapLengthY;
            }
            else
            {
                moveTarget_y = Mathf.Clamp(pos_y - 1, 0, mgs.mapLengthY - 1);
            }
            moveTarget_direction = 3;
            if (min > c.cMoveRange[moveTarget_x, moveTarget_y] && c.cMoveRange[moveTarget_x, moveTarget_y] >= 0)
            {
                min = c.cMoveRange[moveTarget_x, moveTarget_y];   // min が今までの最小値で、
                min_pos[0] = moveTarget_x; min_pos[1] = moveTarget_y; // データが更新されたマスの座標
                min_direction = moveTarget_direction;
            }

            // キーで移動をした時、矢印がループしない様に
            if (mgs.cBMoved[mgs.cBMoved.Count - 1][0] == min_pos[0] && mgs.cBMoved[mgs.cBMoved.Count - 1][1] == min_pos[1])
            {
                // min_pos still equals the last stored cell, meaning no neighbour was lower. This
                // happens when the goal is c's own cell (cost 0), when the goal is blocked (-1),
                // or at any cell with no lower open neighbour; returning here also keeps the loop
                // from spinning on one cell.
                return false;
            }

            // min_pos にデータが更新されたマスの座標を入れていく
            mgs.cBMoved.Add(new int[] { min_pos[0], min_pos[1] });
            // cBDirection gets one entry per step, so it ends one shorter than cBMoved, and
            // cBDirection[n] is the step from cBMoved[n] to cBMoved[n + 1].
            mgs.cBDirection.Add(min_direction);
        }
        //で、移動コストがgMoveRangeの値に戻るまで繰り返す。
        while (min != 0);

        // Example: with c at (0,0) = 0, (1,0) = 1, goal (2,0) = 2 and no other lower neighbours on
        // a non-looping map, the first pass picks (1,0) with direction 2, the second picks (0,0)
        // with direction 2 and min becomes 0; cBMoved is [(2,0),(1,0),(0,0)] and cBDirection is
        // [2,2].
        return true;
    }

    /// <summary>
    /// Fills mRange with unit-step distances measured from (ePosx, ePosy) rather than from c,
    /// giving a distance-to-target map such as mgs.cMoveEndRange. c only decides which characters
    /// block: cells holding a character whose cAlly differs from c's become -1, while cells with
    /// same-alliance characters stay open. Terrain type 0 and enabled type-3 objects also block.
    /// </summary>
    public void GoalToStartMoveRangeSet(Character c, ref int[,] mRange, int ePosx, int ePosy)
    {
        int i, j, k;

        //全エリア数分処理
        for (i = 0; i < mRange.GetLength(0); i++)
        {
            for (j = 0; j < mRange.GetLength(1); j++)
            {
                //エリアの値を移動可能最大値に
                mRange[i, j] = mgs.rangMax;

                //移動コストがマイナスならその値を-1に
                if (mgs.fieldType[i, j] == 0)
                {
                    mRange[i, j] = -1;
                }

                //エリアに相手キャラがいるなら値を-1に
                if (mgs.cFieldChaMap[i, j] >= 0 && c.cAlly != mgs.cClass[mgs.cFieldChaMap[i, j]].cAlly)
                {
                    // cFieldChaMap values of 0 or more index mgs.cClass; this test runs after the
                    // terrain test, so a cell is -1 if either applies.
                    mRange[i, j] = -1;
                }
            }
        }

        //全効果オブジェクトを検索
        for (i = 0; i < mgs.foClass.Count; i++)
        {
            //存在しているオブジェクトの場合
            if (mgs.foClass[i].oEnable == true)
            {
                //障害物の場合
                if (mgs.foClass[i].oType == 3)
                {
                    mRange[mgs.foClass[i].oPosX, mgs.foClass[i].oPosY] = -1;
                }
            }
        }

        //(一旦)動いた後キャラのいるマスを0に
        mRange[ePosx, ePosy] = 0;
        // The source was set to 0 after the blocking loops, so it stays open even when an opposing
        // character stands there and was just marked -1. p is a fixed step cost of 1, so values
        // are plain step counts with no terrain weighting, unlike ChaTotalRangeEnemyListSet.
        int p = 1;
        // With mgs.rangMax passes, every cell less than mgs.rangMax steps from the source ends
        // exact; a cell left at mgs.rangMax is unreachable or at least that far. Each pass sweeps
        // the full grid twice, so the cost grows with mgs.rangMax times the cell count.
        for (k = 0; k < mgs.rangMax; k++)
        {
            //全エリアの移動範囲確認
            for (i = 0; i < mRange.GetLength(0); i++)
            {
                for (j = 0; j < mRange.GetLength(1); j++)
                {
                    //マスが移動不可でないなら
                    if (mRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }
                    }

                }
            }
            //全エリアの移動範囲確認
            for (i = mRange.GetLength(0) - 1; i >= 0; i--)
            {
                // Backward sweep with the same unit step, as in ChaMovedActionRange.
                for (j = mRange.GetLength(1) - 1; j >= 0; j--)
                {
                    //マスが移動不可でないなら
                    if (mRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }
                    }

                }
            }
        }
    }

    //(次に進む座標と画像の向きセット)
    public (bool, int, int) GoalSet(Character c)
    {
        // Chooses a cell c can reach this turn that is closer to the source of mgs.cMoveEndRange
        // than c's current cell, preferring the smallest distance and breaking ties at random.
        // Returns (true, x, y) for the chosen cell or (false, 0, 0) when none qualifies;
        // c.cMoveRange and mgs.cMoveEndRange are read as already filled.
        var goalList = new List<int[]>();

        //(とりあえず、移動した後の座標セットs)
        //もし、Xが0からYでループさせる。

        //動いた後の座標を見つけ、その座標に数字を代入する(配列の数)
        for (int i = 0; i < mgs.cMoveEndRange.GetLength(0); i++)
        {
            for (int j = 0; j < mgs.cMoveEndRange.GetLength(1); j++)
            {
                // A cell qualifies when its value in c.cMoveRange is at most c.ctMo, its distance
                // in mgs.cMoveEndRange is open (0 or more) and strictly smaller than the distance
                // at c's current cell, and no character stands on it. Each entry stores x, y and
                // that distance.
                if (c.cMoveRange[i, j] <= c.ctMo && mgs.cMoveEndRange[i, j] < mgs.cMoveEndRange[c.cPosX, c.cPosY] && mgs.cMoveEndRange[i, j] >= 0 && mgs.cFieldChaMap[i, j] < 0)
                {
                    goalList.Add(new int[] { i, j, mgs.cMoveEndRange[i, j] });
                }
            }
        }

        // A single candidate needs no sorting or random choice, so it is returned directly below.
        if (goalList.Count >= 1)
        {
            if (goalList.Count >= 2)
            {
                //とりあえず一文字づつ比べて行く（goalList[i][2]が小さい値順にきれいに並び替えたいよ）
                for (int i = 0; i < goalList.Count - 1; i++)
                {
                    // Exchange sort by the stored distance, ascending, swapping the contents of
                    // the two arrays rather than the list slots. For distances [5,3,3] the first
                    // outer pass gives [3,5,3] and the second [3,3,5].
                    for (int j = i + 1; j < goalList.Count; j++)
                    {
                        //もし、前の値より後ろの値が小さいなら、
                        if (goalList[i][2] > goalList[j][2])
                        {
                            //値を入れ替える、goalList[j][2]を保存する所から
                            int save0 = goalList[j][0];
                            int save1 = goalList[j][1];
                            int save2 = goalList[j][2];
                            goalList[j][0] = goalList[i][0];
                            goalList[j][1] = goalList[i][1];
                            goalList[j][2] = goalList[i][2];
                            goalList[i][0] = save0;
                            goalList[i][1] = save1;
                            goalList[i][2] = save2;
                            //これを繰り返せば、値が小さい順に並び替えられるはず
                        }
                    }
                }

                //待機するだけ行けるマスが複数あるならランダムで出す。
                //最短距離から見てk番目のマスまでを同じ最短距離のマスとする。
                //最短距離が一番小さい。ソートして移動可能マスが小さい順に
                //並べられているので、最短距離かどうかはサイズ０を調べればいい。
                int sameGoalMass = 0;
                // sameGoalMass counts the entries after index 0 that share its distance, stopping
                // at the first different one; the list is sorted, so ties are contiguous. For
                // [3,3,5] it ends at 1.
                for (int k = 1; k < goalList.Count; k++)
                {
                    if (goalList[0][2] != goalList[k][2])
                    {
                        break;  // それ以降は最短距離ではない。
                    }
                    ++sameGoalMass;
                }

                //最短距離から見てk番目のマスのどこかをランダムで取得。
                var rand = UnityEngine.Random.Range(0, sameGoalMass + 1);//ちょっとおかしくなるけど「まあ、いいか」

                // Random.Range with int arguments excludes its upper bound, so Range(0,
                // sameGoalMass + 1) yields 0 to sameGoalMass, any of the tied nearest cells; for
                // [3,3,5] rand is 0 or 1.
                return (true, goalList[rand][0], goalList[rand][1]);
            }

            return (true, goalList[0][0], goalList[0][1]);
        }
        // (false, 0, 0) means no reachable cell is closer to the target than c's current one; the
        // zeros are not a position.
        return (false, 0, 0);
    }

    //攻撃に適した座標を探す
    public (bool, int, int) AttackGoalSet(Character c, int aRange)
    {
        // Chooses a reachable cell whose distance in mgs.cMoveEndRange is from 1 to aRange, within
        // aRange steps of that map's source but not on it, picking at random among the nearest.
        // Returns (false, 0, 0) when none qualifies.
        var goalList = new List<int[]>();

        //こいつは移動可能なマスのループを設定しているので、キャラが動き終わった時の
        //マスの座標で最短距離を探すよ
        for (int i = 0; i < mgs.cMoveEndRange.GetLength(0); i++)
        {
            for (int j = 0; j < mgs.cMoveEndRange.GetLength(1); j++)
            {
                // Unlike GoalSet there is no need to be closer than c's current cell, and an
                // occupied cell is allowed only if it is mgs.cho[0]'s own cell. The greater-than-0
                // test leaves out the source cell itself.
                if (c.cMoveRange[i, j] <= c.ctMo && mgs.cMoveEndRange[i, j] <= aRange && mgs.cMoveEndRange[i, j] > 0 && (mgs.cFieldChaMap[i, j] < 0 || mgs.cho[0].cPosX == i && mgs.cho[0].cPosY == j))
                {//cho=Enemy aRange=0
                    goalList.Add(new int[] { i, j, mgs.cMoveEndRange[i, j] });
                }
            }
        }

        if (goalList.Count >= 1)
        {
            // Sorting and tie selection follow GoalSet, with the tie count started differently
            // below.
            if (goalList.Count >= 2)
            {
                //以下コードは、GoalSetとほぼ同じです。
                for (int i = 0; i < goalList.Count - 1; i++)
                {
                    for (int j = i + 1; j < goalList.Count; j++)
                    {
                        if (goalList[i][2] > goalList[j][2])
                        {
                            int save0 = goalList[j][0];
                            int save1 = goalList[j][1];
                            int save2 = goalList[j][2];
                            goalList[j][0] = goalList[i][0];
                            goalList[j][1] = goalList[i][1];
                            goalList[j][2] = goalList[i][2];
                            goalList[i][0] = save0;
                            goalList[i][1] = save1;
                            goalList[i][2] = save2;
                        }
                    }
                }
                //待機するだけ行けるマスが複数あるならランダムで出す。
                //最短距離から見てk番目のマスまでを同じ最短距離のマスとする。
                //最短距離が一番小さい。ソートして移動可能マスが小さい順に
                //並べられているので、最短距離かどうかはサイズ０を調べればいい。
                int sameGoalMass = 0;
                // Here k starts at 0, so index 0 counts itself and sameGoalMass is the full number
                // of tied nearest entries; for distances [2,2,4] it is 2.
                for (int k = 0; k < goalList.Count; k++)
                {
                    if (goalList[0][2] != goalList[k][2])
                    {
                        break;  // それ以降は最短距離ではない。
                    }
                    ++sameGoalMass;
                }

                //最短距離から見てk番目のマスのどこかをランダムで取得。
                int rand = UnityEngine.Random.Range(0, sameGoalMass);
                // The exclusive upper bound gives rand 0 or 1 for [2,2,4], the same set of tied
                // cells GoalSet would draw from.
                return (true, goalList[rand][0], goalList[rand][1]);
            }
            return (true, goalList[0][0], goalList[0][1]);
        }
        return (false, 0, 0);
    }

    /// <summary>
    /// Recomputes c's movement costs and opposing-character list; if any opposing character was
    /// found, orders the list by cost, draws an index among the cheapest and rebuilds
    /// mgs.cMoveEndRange as step distances from a target cell, so GoalSet or AttackGoalSet can then
    /// pick a destination. Returns false when c.enemyList is empty after the scan.
    /// </summary>
    public bool ChargeMoveGoal(Character c)
    {
        // c.cMoveRange is passed both as c's grid and as mRange, so the sweep works on the same
        // array the method initialises. Results are appended to c.enemyList and c.enemyRangeList,
        // so entries left from earlier calls are sorted together with new ones.
        ChaTotalRangeEnemyListSet(c, ref c.cMoveRange);

        //プレイヤーキャラを見つけることが出来ていたら（移動可能距離から何かにアクセス出来た場合）
        if (c.enemyList.Count > 0)
        {
            //最短距離の小さい順にリストをソートする（これによって、一番近いマスが移動先になる）
            for (int i = 0; i < c.enemyList.Count - 1; i++)
            {
                // Exchange sort on c.enemyRangeList, ascending, swapping both lists at the same
                // indices so each character keeps its own cost; afterwards index 0 holds a
                // cheapest entry.
                for (int j = i + 1; j < c.enemyList.Count; j++)
                {
                    if (c.enemyRangeList[i] > c.enemyRangeList[j])
                    {
                        // chara and num hold the i-th character and cost while slot i takes slot
                        // j's values.
                        var chara = new Character();
                        chara = c.enemyList[i];
                        int num = c.enemyRangeList[i];

                        c.enemyList[i] = c.enemyList[j];
                        c.enemyRangeList[i] = c.enemyRangeList[j];

                        c.enemyList[j] = chara;
                        c.enemyRangeList[j] = num;
                    }
                }
            }

			//移動可能エリアが最短距離なのはenemy_list[0].enemy_range_list[0]までとする。
			//そこから、「音が推測結果でいいのなら、最短で行ける場所を出す」
			//みたいなことがやりたい。
			var thisSameGoalMass = 0;
			//最短かつ同じ最短距離
			for (int i = 0; i < c.enemyList.Count; i++)
			{
				//音の発生源から避けられる最短距離選択
				if (c.enemyRangeList[i] == c.enemyRangeList[0])
				{
					// The loop does not stop at a mismatch, but after sorting all entries equal to
					// index 0 sit at the front, so the count is the number of cheapest entries;
					// costs [4,4,7] give 2.
					thisSameGoalMass += 1;
				}
			}
			// In that example Random.Range(0, 2) returns 0 or 1, an index among the cheapest
			// entries.
			var rand = UnityEngine.Random.Range(0, thisSameGoalMass);

			//とりあえず、移動可能なエリアを改めて入れておく
			ChaTotalRangeSet(mgs.cho[0], mgs.cho[0].ctMo, ref mgs.cho[0].cMoveRange, 0, ref mgs.cho[0].cActionRange, false);
			// mgs.cMoveEndRange becomes the step distance from the cell of
			// mgs.cho[0].enemyList[rand], with characters opposing mgs.cho[0] blocking; rand
			// indexes that list, so it must hold at least rand + 1 entries.
			GoalToStartMoveRangeSet(mgs.cho[0], ref mgs.cMoveEndRange, mgs.cho[0].enemyList[rand].cPosX, mgs.cho[0].enemyList[rand].cPosY);
			// true tells the caller that mgs.cMoveEndRange now holds a fresh target map.
			return true;
		}

        // No opposing character stood on any open cell, and mgs.cMoveEndRange is left unchanged.
        return false;
    }

    //(移動可能距離、効果可能範囲、敌对キャラ表示)
    public void ChaTotalRangeEnemyListSet(Character c, ref int[,] mRange)
    {
        // Fills c.cMoveRange with the cheapest terrain-weighted cost from c's cell, where entering
        // a cell costs c.moveCost for that cell's fieldType, then appends every opposing character
        // on a cell not marked -1. The initial fill always targets c.cMoveRange while the sweeps
        // use mRange, so the result is coherent only when mRange is c.cMoveRange, as
        // ChargeMoveGoal passes it.
        int i, j, k;

        //全エリア数分処理
        for (i = 0; i < c.cMoveRange.GetLength(0); i++)
        {
            for (j = 0; j < c.cMoveRange.GetLength(1); j++)
            {
                //エリアの値を移動可能最大値に
                c.cMoveRange[i, j] = mgs.rangMax;

                //移動コストがマイナスならその値を-1に
                if (mgs.fieldType[i, j] == 0)
                {
                    c.cMoveRange[i, j] = -1;
                }
            }
        }

        //全効果オブジェクトを検索
        for (i = 0; i < mgs.foClass.Count; i++)
        {
            //存在しているオブジェクトの場合
            if (mgs.foClass[i].oEnable == true)
            {
                //障害物の場合
                if (mgs.foClass[i].oType == 3)
                {
                    c.cMoveRange[mgs.foClass[i].oPosX, mgs.foClass[i].oPosY] = -1;
                }
            }
        }

        //(一旦)動いた後キャラのいるマスを0に
        c.cMoveRange[c.cPosX, c.cPosY] = 0;
        // After c.ctMo passes, every cell whose cheapest path takes at most c.ctMo steps is exact;
        // cells needing more steps may still be too high or at mgs.rangMax.
        for (k = 0; k < c.ctMo; k++)
        {
            //全エリアの移動範囲確認
            for (i = 0; i < mRange.GetLength(0); i++)
            {
                for (j = 0; j < mRange.GetLength(1); j++)
                {
                    // p is the cost of entering cell (i, j), read from its own terrain, so one
                    // neighbour can cost different amounts to step from into different cells.
                    // Example: a neighbour at 2 and a cell whose terrain costs 3 give 5 if the
                    // cell holds more than that. fieldType must be a valid index into c.moveCost.
                    int p = c.moveCost[mgs.fieldType[i, j]];
                    //マスが移動不可でないなら
                    if (mRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }
                    }

                }
            }
            //全エリアの移動範囲確認
            for (i = mRange.GetLength(0) - 1; i >= 0; i--)
            {
                for (j = mRange.GetLength(1) - 1; j >= 0; j--)
                {
                    // Backward sweep with the same per-cell entry cost.
                    int p = c.moveCost[mgs.fieldType[i, j]];
                    //マスが移動不可でないなら
                    if (mRange[i, j] >= 0)
                    {
                        int gi;
                        if (mgs.mapLoop[0])
                        {
                            gi = (i - 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i - 1, 0, mgs.mapLengthX - 1);
                        }
                        int gj = j;
                        //左のマスがスタートを除き、移動不可(-1)でないか、
                        //参照したマスに入った時に参照されるマスよりも値が大きいなら
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            //現在のマスに入った時の値を今ループの移動コストの値にする
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        if (mgs.mapLoop[0])
                        {
                            gi = (i + 1 + mgs.mapLengthX) % mgs.mapLengthX;
                        }
                        else
                        {
                            gi = Mathf.Clamp(i + 1, 0, mgs.mapLengthX - 1);
                        }
                        gj = j;
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j - 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j - 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }

                        gi = i;
                        if (mgs.mapLoop[1])
                        {
                            gj = (j + 1 + mgs.mapLengthY) % mgs.mapLengthY;
                        }
                        else
                        {
                            gj = Mathf.Clamp(j + 1, 0, mgs.mapLengthY - 1);
                        }
                        if (mRange[gi, gj] >= 0 && mRange[i, j] > mRange[gi, gj] + p)
                        {
                            mRange[i, j] = mRange[gi, gj] + p;
                        }
                    }

                }
            }
        }
        // There is no range limit here and opposing characters do not block the sweep, so a
        // character on an open but unreached cell is appended with mgs.rangMax as its cost, which
        // ChargeMoveGoal's sort places after every reached one.
        for (i = 0; i < c.cMoveRange.GetLength(0); i++)
        {
            for (j = 0; j < c.cMoveRange.GetLength(1); j++)
            {
				if (c.cMoveRange[i, j] >= 0 && mgs.cFieldChaMap[i, j] >= 0 && mgs.cClass[mgs.cFieldChaMap[i, j]].cAlly != c.cAlly)
                {
                    c.enemyList.Add(mgs.cClass[mgs.cFieldChaMap[i, j]]);
                    c.enemyRangeList.Add(c.cMoveRange[i, j]);
                }
            }
        }
    }
}
