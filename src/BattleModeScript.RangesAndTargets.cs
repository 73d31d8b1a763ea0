/*
 * Computes grid distances for a character's movement and action reach, shows them as highlighted
 * scope tiles, and ranks attack targets for mgs.cho[0]. ChaTotalRangeSet relaxes two cost grids
 * outward from the character's cell and, when asked, appends enemies in reach to the character's
 * enemyList and enemyRangeList. FieldRangeSet reads a character's grids and mode flags to turn
 * tiles on and pick their sprites. EnemyAttackTargetSet walks mgs.cho[0].enemyList, calls
 * EnemyDamegeSimulation once per usable item slot, and then sorts the results into tCha and tItem.
 * Each simulation call appends exactly one entry to each of the thirteen parallel lists, so index
 * n in every list describes the same target and item pairing.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleModeScript : MonoBehaviour
{
    //생성 범위위의 변수들입니다.
    #region
    //타겟 캐릭터의 아이템 사용 범위 설정 함수입니다.
	public void FieldRangeSet(Character c){
		//적 범위 체크입니다.
		if(c.enemyRangeCheak){
			// Only the first set flag is handled, checked in the order enemy, total, move, attack,
			// key, item, event. Each branch scans every cell of the character's grids and, for
			// each cell, every index r of the scope arrays' third dimension. Tiles are only
			// switched on and given sprites here; no scope tile is switched off in this method, so
			// clearing earlier highlights has to happen before this is called.
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					// r holds two offsets at once: r % 3 picks a horizontal copy and r / 3 picks a
					// vertical copy, and the value 1 in either means the centre copy.
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						// With horizontal looping off, only copies whose r % 3 is 1 are drawn. For
						// example, r = 4 gives 1 and 1 and is always drawn, while r = 3 gives 0
						// and 1 and is drawn only when mapLoop[0] is set.
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							// This is the same rule for vertical looping: rows other than r / 3 ==
							// 1 appear only when mapLoop[1] is set.
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Enemy mode reads eTotalRange instead of the move grid. A cell
								// from 0 through cATKMaxRange inclusive gets the team sprite
								// tinted red at alpha 127 of 255, which is about half transparent.
								// The >= 0 test skips blocked cells, which hold -1.
								if (c.eTotalRange[i, j] <= c.cATKMaxRange && c.eTotalRange[i, j] >= 0)
								{
									mgs.eScopeObject[i,j,r].gameObject.SetActive(true);
									mgs.eScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.team;
									mgs.eScopeObject[i,j,r].GetComponent<SpriteRenderer>().color = new Color32(255, 0, 0, 127);
								}
							}
						}
					}			
				}
			}
		//캐릭터 이동, 사용 체크입니다.			
		}else if(c.totalRangeCheak){
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Movement is painted first and action second, so a cell that lies
								// in both ranges ends up with atkSpr. The > 0 tests skip cells at
								// 0 and blocked cells at -1.
								if (c.cMoveRange[i, j] <= c.ctMo && c.cMoveRange[i, j] > 0)
								{
									mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
									mgs.pScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.moveSpr;
								}
								if(c.cActionRange[i, j] <= c.cATKMaxRange && c.cActionRange[i, j] > 0){
									mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
									mgs.pScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.atkSpr;
								}

							}
						}
					}			
				}
			}
		//캐릭터 이동 범위 체크입니다.
		}else if(c.moveRangeCheak){
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Move mode accepts 0, so the start cell is included. It also
								// requires cFieldChaMap below 0, which hides any cell that holds a
								// character index.
								if (c.cMoveRange[i, j] <= c.ctMo && c.cMoveRange[i, j] >= 0 && mgs.cFieldChaMap[i,j]<0)
								{
									mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
									mgs.pScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.moveSpr;
								}
							}
						}
					}			
				}
			}
		//캐릭터 행동 범위 체크입니다.	
		}else if(c.attackRangeCheak){
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Attack mode draws only for characters whose cAlly is 0, and its
								// limit is cARange instead of cATKMaxRange.
								if(c.cAlly==0)
									if (c.cActionRange[i, j] <= c.cARange && c.cActionRange[i, j] > 0)
									{
										mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
										mgs.pScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.atkSpr;
									}
							}
						}
					}			
				}
			}
		//문 범위 체크입니다.
		}else if(c.keyRangeCheak){
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Key mode uses the same test as attack mode but gives the tile
								// keySpr.
								if(c.cAlly==0)
									if (c.cActionRange[i, j] <= c.cARange && c.cActionRange[i, j] > 0)
									{
										mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
										mgs.pScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.keySpr;
									}
							}
						}
					}			
				}
			}
		//아이템 획득 범위 체크입니다.
		}else if(c.itemRangeCheak){
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Item mode marks only cells whose action distance is exactly 1,
								// which means one step from a cell the character can stand on.
								if(c.cAlly==0)
									if (c.cActionRange[i, j] == 1)
									{
										mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
										mgs.pScopeObject[i,j,r].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.itemSpr;
									}
							}
						}
					}			
				}
			}
		//이벤트 범위 체크입니다.
		}else if(c.eventRangeCheak){
			for (int i = 0; i < c.cMoveRange.GetLength(0); ++i)
			{
				for(int j=0; j<c.cMoveRange.GetLength(1); ++j){
					for (int r = 0; r < mgs.eScopeObject.GetLength(2); ++r)
					{
						if (mgs.mapLoop[0] || r % 3 == 1)
						{
							if (mgs.mapLoop[1] || r / 3 == 1)
							{
								// Event mode switches the tile on without setting a sprite, so the
								// tile keeps whatever sprite it last had.
								if(c.cAlly==0)
									if (c.cActionRange[i, j] <= c.cATKMaxRange && c.cActionRange[i, j] > 0)
									{
										mgs.pScopeObject[i,j,r].gameObject.SetActive(true);
									}
							}
						}
					}			
				}
			}
		}if(!c.cActed){
			for(int a=0; a<c.cCObject.Length; a+=1){
				c.cEObject[a].gameObject.SetActive(false); // 플레이 시 스프라이트 투명
			}
		}else{
			for(int a=0; a<c.cCObject.Length; a+=1){
				c.cEObject[a].gameObject.SetActive(true);
			}
		}
    }
    #endregion

    //공격 대상 분류 + 제일 위에 + 인덱스만 제거한 리스트 + 리스트 길이만 -1 해서 -추가
    #region
    //공격 대상을 설정하는 함수입니다.
    public void EnemyAttackTargetSet(){
        //공격 대상을 느슨하게 설정합니다.
        {
            //공격 대상을 설정할 변수들입니다.
            {
                //제일 우선적으로 공격할 캐릭터를 정하는 변수입니다.
                    tCha = new List<Character>();
                //제일 우선적으로 사용할 아이템을 정하는 변수입니다.
                    tItem= new List<int>();
                //전체 캐릭터 리스트입니다.
                    chac = new List<Character>();
                //사망시킬수있는 목록입니다.
                    chaDeathMax = new List<bool>();
                //명중시킬수있는 목록입니다.
                    chaHitMax = new List<bool>();
                //치명타를 사용할수있는 목록입니다.
                    chaCriMax = new List<bool>();
                //죽일수 있는 목록입니다.
                    chaDeath = new List<bool>();
                //존명기대치 목록입니다.
                    chaDeathMass = new List<float>();
                //명중 목록입니다.
                    chaHit = new List<int>();
                //치명타 명중 목록입니다.
                    chaCri = new List<int>();
                //데미지 목록입니다.
                    chaDamage = new List<int>();
                //치명타 데미지 목록입니다.
                    chaCriDamage = new List<int>();
                //총 데미지 목록입니다.
                    chaTDamage = new List<int>();
                //타겟 무시 목록입니다.
                    chaInv = new List<bool>();
                //타겟 캐릭터의 아이템 사용 목록입니다.
                    bItem = new List<int>();
            }
            //아이템 순서를 저장합니다.
                itemSave = new int[mgs.cho[0].cpItem.GetLength(0),mgs.cho[0].cpItem.GetLength(1)];
                // mgs.cho[0].cpItem is copied into itemSave before any simulation runs. It is then
                // restored before each target and once more at the end, so every target starts
                // from the same item table. In that table, column 0 of a row is an index into
                // itemS and column 1 later caps the strike count. All candidate lists above are
                // replaced with new empty lists, so results from an earlier call never mix in.
                for(int a=0; a<itemSave.GetLength(0); a+=1){
                    for(int s=0; s<itemSave.GetLength(1); s+=1){
                        itemSave[a,s] = mgs.cho[0].cpItem[a,s];;
                    }
                }
            //공격 가능한 범위에 있는 캐릭터 체크를 반복합니다.
                for(int i=0; i<mgs.cho[0].enemyList.Count; i+=1){
                    //아이템 순서를 초기화 합니다.
                        for(int a=0; a<itemSave.GetLength(0); a+=1){
                            for(int s=0; s<itemSave.GetLength(1); s+=1){
                                mgs.cho[0].cpItem[a,s] = itemSave[a,s];;
                            }
                        }
                    //우선 순위를 설정합니다.
                        for(int j = 0; j<mgs.cho[0].cpItem.GetLength(0);  j+=1){
                            //사용할수 있는 아이템인 경우 시뮬레이션합니다.
                                if(mgs.mss.stas.itemS[mgs.cho[0].cpItem[j,0]].iRange >= mgs.cho[0].enemyRangeList[i]){
                                    // A slot is simulated only when its item's iRange is at least
                                    // the range recorded for target i. The last slot stands for
                                    // attacking without an item: ceItem[0] becomes -1, and the
                                    // simulation then applies no per-item strike cap. Any other
                                    // slot runs only if its iType is a valid index into cItemType
                                    // and that entry is positive. One enemy can therefore produce
                                    // several entries in chac, one per usable slot, each with its
                                    // own bItem.
                                    if(j == mgs.cho[0].cpItem.GetLength(0) - 1){
                                        //전투시 사용할수 없는 아이템이면 아이템을 사용하지 않습니다.
                                            mgs.cho[0].ceItem[0] = -1;
                                        //데미지를 시뮬레이션합니다.
                                            EnemyDamegeSimulation(i, mgs.cho[0].ceItem[0]);
                                    }else
                                        //전투시 사용할수 있는 아이템이면 해당 아이템으로 시뮬레이션합니다.
                                        if(mgs.mss.stas.itemS[mgs.cho[0].cpItem[j,0]].iType >= 0 &&
                                            mgs.mss.stas.itemS[mgs.cho[0].cpItem[j,0]].iType < mgs.cho[0].cItemType.Length &&
                                            mgs.cho[0].cItemType[mgs.mss.stas.itemS[mgs.cho[0].cpItem[j,0]].iType] > 0){

                                            //사용할 아이템을 설정합니다.
                                                mgs.cho[0].ceItem[0] = j;
                                            //데미지를 시뮬레이션합니다.
                                                EnemyDamegeSimulation(i, mgs.cho[0].ceItem[0]);
                                        }
                                }
                        }
                }
        }
        //공격 대상을 확정합니다.
        {    
            //아이템 순서를 초기화 합니다.
                for(int a=0; a<itemSave.GetLength(0); a+=1){
                    for(int s=0; s<itemSave.GetLength(1); s+=1){
                        // This restores the item table after the last target's simulations, before
                        // the ranking starts.
                        mgs.cho[0].cpItem[a,s] = itemSave[a,s];;
                    }
                }
            //임시 캐릭터 리스트입니다.
                List<Character> tc;
            //임시 아이템 리스트입니다.
                List<int> ti;
            //정렬시 사용할 임시 배열입니다.
                List<float> tt;
            //사용할 변수입니다.
                int rm;
            //기대치 변수입니다.
                tc = new List<Character>();
                // tCha and tItem are filled in three tiers. First come certain kills in random
                // order, then possible kills by falling chaDeathMass, and then other hittable
                // targets by falling chaDamage. Entries marked in chaInv also carry false death
                // flags, so they appear in no tier. The same character can appear more than once,
                // paired with different items.
                ti = new List<int>();
                tt = new List<float>();
                rm = 0;
            //사망시키는 캐릭터 중 무작위로 설정합니다.
                for(int i=0; i<chac.Count; i+=1){
                    // Tier one takes every entry with chaDeathMax, meaning a guaranteed hit whose
                    // total damage reaches the target's HP.
                    if(chaDeathMax[i]){
                        tc.Add(chac[i]);
                        ti.Add(bItem[i]);
                    }
                }
                while(tc.Count>0){
                    // This draws uniformly from the remaining entries without replacement. The
                    // upper bound passed to Random.Range with int arguments is excluded, so rm is
                    // always a valid index.
                    rm = UnityEngine.Random.Range(0, tc.Count);
                    //무작위로 공격할 캐릭터 리스트에 추가합니다.
                        tCha.Add(tc[rm]);
                        tItem.Add(ti[rm]);
                    //임시 캐릭터 리스트에서 제거합니다.
                        tc.RemoveAt(rm);
                        // tc and ti are removed at the same index to keep them aligned. The loop
                        // leaves both lists empty so they can be reused for tier two.
                        ti.RemoveAt(rm);
                }
            //존명기대치가 높은 순으로 정렬합니다.
                //추가합니다.
                    for(int i=0; i<chac.Count; i+=1){
                        // Tier two takes entries with some chance to kill that are not certain
                        // kills, keyed by their percentage in chaDeathMass.
                        if(chaDeath[i] && !chaDeathMax[i]){
                            tc.Add(chac[i]);
                            ti.Add(bItem[i]);
                            tt.Add(chaDeathMass[i]);
                        }
                    }
                //정렬합니다.
                    if(tc.Count>0)
                        for(int i=0; i<tc.Count - 1; i+=1){
                            // This exchange sort swaps a later value into position i whenever it
                            // is strictly greater, which gives descending order. For example, [30,
                            // 50, 50] becomes [50, 30, 50] when i is 0, then [50, 50, 30] when i
                            // is 1. Equal values are never swapped.
                            for(int j=i+1; j<tc.Count; j+=1){
                                if(tt[j]>tt[i]){
                                    Character otc;
                                    int oti;
                                    float ott;
                                    otc = tc[i];
                                    oti = ti[i];
                                    ott = tt[i];
                                    tc[i] = tc[j];
                                    ti[i] = ti[j];
                                    tt[i] = tt[j];
                                    tc[j] = otc;
                                    ti[j] = oti;
                                    tt[j] = ott;
                                
                                }
                            }
                        }
                //무작위로 공격할 캐릭터 리스트에 추가합니다.
                    while(tc.Count>0){
                        // This counts the leading run of entries equal to tt[0], the current
                        // maximum. For [50, 50, 30], rm is 2. The comparison uses exact float
                        // equality.
                        rm = 0;
                        for(int i=0; i<tc.Count; i+=1){
                            if(tt[i] == tt[0])
                                rm += 1;
                            else
                                break;
                        }
                        while(rm>0){
                            // Picks are taken only from the first rm entries. Each removal shifts
                            // the rest down, so the tied block shrinks while lower values stay
                            // behind it. When rm reaches 0, the outer loop recounts the run for
                            // the next value, here 30.
                            int i = UnityEngine.Random.Range(0, rm);
                            //무작위로 공격할 캐릭터 리스트에 추가합니다.
                                tCha.Add(tc[i]);
                                tItem.Add(ti[i]);
                            //임시 캐릭터 리스트에서 제거합니다.
                                tc.RemoveAt(i);
                                ti.RemoveAt(i);
                                tt.RemoveAt(i);
                            //범위를 감소합니다.
                                rm-=1;
                        }
                    }
            //나머지 공격 가능한 캐릭터 중 데미지가 가장 높은 순으로 정렬합니다.
                //추가합니다.
                    tc = new List<Character>();
                    // Tier three uses new lists, and its key is single-strike normal damage stored
                    // as a float, not chaTDamage.
                    ti = new List<int>();
                    tt = new List<float>();
                    for(int i=0; i<chac.Count; i+=1){
                        // This leaves out entries marked as ignored and entries with any kill
                        // chance, since the kill tiers already handled the latter.
                        if(!chaInv[i] && !chaDeath[i]){
                            tc.Add(chac[i]);
                            ti.Add(bItem[i]);
                            tt.Add(chaDamage[i]);
                        }
                    }
                //정렬합니다.
                    if(tc.Count>0)
                        for(int i=0; i<tc.Count - 1; i+=1){
                            for(int j=i+1; j<tc.Count; j+=1){
                                // This is the same descending exchange sort as in tier two,
                                // applied to damage values.
                                if(tt[j]>tt[i]){
                                    Character otc;
                                    int oti;
                                    float ott;
                                    otc = tc[i];
                                    oti = ti[i];
                                    ott = tt[i];
                                    tc[i] = tc[j];
                                    ti[i] = ti[j];
                                    tt[i] = tt[j];
                                    tc[j] = otc;
                                    ti[j] = oti;
                                    tt[j] = ott;
                                }
                            }
                        }
                //무작위로 공격할 캐릭터 리스트에 추가합니다.
                    while(tc.Count>0){
                        // Ties on equal damage are drawn at random in the same way as in tier two,
                        // before moving on to the next lower damage value.
                        rm = 0;
                        for(int i=0; i<tc.Count; i+=1){
                            if(tt[i] == tt[0])
                                rm += 1;
                            else
                                break;
                        }
                        while(rm>0){
                            int i = UnityEngine.Random.Range(0, rm);
                            //무작위로 공격할 캐릭터 리스트에 추가합니다.
                                tCha.Add(tc[i]);
                                tItem.Add(ti[i]);
                            //임시 캐릭터 리스트에서 제거합니다.
                                tc.RemoveAt(i);
                                ti.RemoveAt(i);
                                tt.RemoveAt(i);
                            //범위를 감소합니다.
                                rm-=1;
                        }
                    }
        }
    }

    //타겟으로 삼을 캐릭터의 데미지를 시뮬레이션 하는 함수입니다.
    public void EnemyDamegeSimulation(int i, int j){
        //캐릭터 수치를 업데이트합니다.
            mgs.StatusUpdate(mgs.cho[0]);
        //시뮬레이션 하는 캐릭터를 추가합니다.
            bItem.Add(j);
            // Parameter i indexes mgs.cho[0].enemyList and j is an item slot, or -1 for no item.
            // Because each call appends to the end of every list, the results for this call are
            // always read back at Count - 1.
            chac.Add(mgs.cho[0].enemyList[i]);
        //명중시킬수있는 목록을 추가합니다.
            {
                //입력할 최대수치입니다.
                    int td;
                //100을 넘는지 체크합니다.
                    if(mgs.cho[0].ctHIR - mgs.cho[0].enemyList[i].ctEVR >= 100){
                        // Hit chance is HIR minus EVR. A difference of 100 or more is recorded as
                        // a sure hit at 100; otherwise it is clamped to 0 through 100. For
                        // example, 120 - 15 gives true and 100, while 70 - 85 gives false and 0.
                        chaHitMax.Add(true);
                        chaHit.Add(100);
                    }else{
                        //입력할 수치를 설정합니다.
                            td = mgs.cho[0].ctHIR - mgs.cho[0].enemyList[i].ctEVR;
                            td = Mathf.Clamp(td, 0, 100);
                        chaHitMax.Add(false);
                        chaHit.Add(td);
                    }
            }
        //치명타를 사용할수있는 목록을 추가합니다.
            {
                //입력할 최대수치입니다.
                    int td;
                //100을 넘는지 체크합니다.
                    if(mgs.cho[0].ctCRR - mgs.cho[0].enemyList[i].ctCER >= 100){
                        // Crit chance is CRR minus CER, using the same rule. A true value in
                        // chaCriMax means every strike that lands is critical.
                        chaCriMax.Add(true);
                        chaCri.Add(100);
                    }else{
                        //입력할 수치를 설정합니다.
                            td = mgs.cho[0].ctCRR - mgs.cho[0].enemyList[i].ctCER;
                            td = Mathf.Clamp(td, 0, 100);
                        chaCriMax.Add(false);
                        chaCri.Add(td);
                    }
            }
        //데미지를 추가합니다.
            {
                //평소 데미지입니다.
                    int td;
                //치명타 데미지입니다.
                    int td2;
                //데미지를 설정합니다.
                    td = mgs.cho[0].ctATK - mgs.cho[0].enemyList[i].ctDFE;
                    // Normal damage is ATK minus DFE, clamped to 1 through 999. Crit damage adds
                    // 10 before the same clamp, so it is never below normal damage. For example,
                    // ATK 12 against DFE 15 gives 1 and 7, and ATK 30 against DFE 10 gives 20 and
                    // 30.
                    td = Mathf.Clamp(td, 1, 999);
                chaDamage.Add(td);
                    td2 = mgs.cho[0].ctATK + 10 - mgs.cho[0].enemyList[i].ctDFE;
                    td2 = Mathf.Clamp(td2, 1, 999);
                chaCriDamage.Add(td2);
            }
        //데미지가 0이거나 명중이 0이면 타겟 무시를 추가하고 아닌 경우 타겟 무시를 추가하지 않습니다.
            if(chaHit[chaHit.Count - 1] == 0 || chaDamage[chaDamage.Count - 1] == 0)
                chaInv.Add(true);
            else
                chaInv.Add(false);
            
            // An ignored target skips the strike count and kill math. It receives zero or false
            // entries in the else branch so the lists stay the same length.
            if(!chaInv[chaInv.Count - 1]){
                //타작 횟수확인입니다.
                    int td = 1;
                    // The strike count td starts at 1, and only a character with skill id 81 in
                    // cSkill can raise it.
                    bool sd = false;
                    for(int a=0; a<mgs.cho[0].cSkill.Length; a+=1)
                        if(mgs.cho[0].cSkill[a] == 81){
                            sd = true;
                            break;
                        }
                    //능력이 있을시 타격횟수를 증가시킵니다.
                        if(sd){
                            // The speed difference is divided by 10 with integer division, which
                            // truncates toward zero, then clamped to 1 through 127. When an item
                            // slot is in use, the count is further capped by that slot's column 1.
                            // For example, SPD 45 against 20 gives 25 / 10 = 2, so td is 3, or 2
                            // with a cap of 2. SPD 20 against 45 gives -2, which is clamped up to
                            // 1.
                            td += (mgs.cho[0].ctSPD - mgs.cho[0].enemyList[i].ctSPD)/10;
                            td = Mathf.Clamp(td, 1, 127);
                            if(j>=0)
                                td = Mathf.Clamp(td, 1, mgs.cho[0].cpItem[j,1]);
                        }
                //총 데미지를 추가합니다.
                    if(chaCriMax[chaCriMax.Count - 1])
                        chaTDamage.Add(chaCriDamage[chaCriDamage.Count - 1]*td);
                    else
                        chaTDamage.Add(chaDamage[chaDamage.Count - 1]*td);
                //사망 목록을 추가합니다.
                    if(mgs.cho[0].enemyList[i].cHP<=chaTDamage[chaTDamage.Count - 1] && chaHitMax[chaHitMax.Count - 1]){
                        // A certain kill needs both a guaranteed hit and a total damage at or
                        // above the target's current HP. That total is td strikes at normal
                        // damage, or at crit damage only when crits are also guaranteed. For
                        // example, with HP 25, normal damage 9 and td 3, the total is 27, which
                        // counts as a kill when the hit is guaranteed.
                        chaDeathMax.Add(true);
                    }else{
                        chaDeathMax.Add(false);
                    }
                //사망 기대치를 추가합니다.
                    {
                        //사망 확률
                            float tm = 0f;
                        // For each count a of landed strikes, s of them critical, the loop adds
                        // the chance of f normal hits, g crits and h misses, in any of their
                        // td!/(f!g!h!) orders, whenever f·normal + g·crit reaches HP. The
                        // per-strike chances are hit·(100-cri)/10000, hit·cri/10000 and
                        // (100-hit)/100. For example, hit 80 and cri 25 give 0.6, 0.2 and 0.2.
                        for(int a=1; a<=td; a+=1)
                            for(int s=0; s<=a; s+=1){
                                //일반 명중 횟수
                                int f = a-s;
                                //치명타 명중 횟수
                                int g = s;
                                //회피 횟수
                                int h = td-f-g;
                                //순서의 수 td!/(f!g!h!)
                                float w = 1f;
                                // The weight is built as C(td, f+g) times C(f+g, g), one factor at
                                // a time in floats. For td 3 with f, g and h all equal to 1, the
                                // first loop gives 2 then 3, and the second gives 6, which equals
                                // 3!/(1!1!1!). Because a starts at 1, the case where every strike
                                // misses is never added.
                                for(int b=1; b<=f+g; b+=1)
                                    w = w*(h+b)/b;
                                for(int b=1; b<=g; b+=1)
                                    w = w*(f+b)/b;
                                //총 데미지가 체력 이상인 경우
                                if(chaDamage[chaDamage.Count - 1]*f + chaCriDamage[chaCriDamage.Count - 1]*g>=mgs.cho[0].enemyList[i].cHP)
                                    tm = tm + w*Mathf.Pow((chaHit[chaHit.Count - 1]*(100-chaCri[chaCri.Count - 1])/10000f), f)
                                                /*평소*/*Mathf.Pow(chaHit[chaHit.Count - 1]*chaCri[chaCri.Count - 1]/10000f,g)
                                                *Mathf.Pow(((float)(100-chaHit[chaHit.Count - 1])/100), h);
                            }

                        // The probability is stored as a percentage. For example, with one strike,
                        // hit 80, cri 25, normal damage 9, crit damage 19 and HP 15, only the crit
                        // kills, so the sum is 0.2 and the entry is 20. Any positive value marks
                        // the entry as a possible kill.
                        chaDeathMass.Add(tm*100);
                        if(chaDeathMass[chaDeathMass.Count - 1]>0)
                            chaDeath.Add(true);
                        else
                            chaDeath.Add(false);
                    }
            }else{
                //총 데미지를 추가합니다. 
                    chaTDamage.Add(0);
                //이 타겟에 대한 시뮬레이션이 끝난므로 모든 목록의 큐 종료 시점을 추가합니다.
                    chaDeathMax.Add(false);
                    // These zero entries keep the ignored target's indices aligned, and they keep
                    // it out of both kill tiers.
                    chaDeath.Add(false);
                    chaDeathMass.Add(0f);
            }
    }
    #endregion


    //캐릭터의 기본 이동 범위와 공격 범위를 시뮬레이션 하는 함수입니다.
    public void ChaTotalRangeSet(Character c, int mMass, ref int[,] mRange, int aMass, ref int[,] aRange, bool tList){
        //적 등록을 위한 변수들 초기화
            for(int i=0; i<mRange.GetLength(0); i+=1)
                for(int j=0; j<mRange.GetLength(1); j+=1){
                    // Both grids are filled in place. mRange ends up holding the terrain-weighted
                    // cost to enter each cell, using c.moveCost, and aRange holds the step count
                    // from the nearest cell reachable within ctMo. mgs.rangMax marks a cell not
                    // reached yet, and -1 marks a blocked cell. mMass and aMass set how many
                    // relaxation rounds each grid gets.
                    mRange[i,j] = mgs.rangMax;
                    aRange[i,j] = mgs.rangMax;
                    //가려면 -1
                        if(mgs.fieldType[i,j] == 0){
                            // Cells whose fieldType is 0 are blocked for movement. Blocked cells
                            // are never updated, and they are never used as a source for their
                            // neighbours.
                            mRange[i,j] = -1;
                        }
                    //가려면 -1
                        for(int k=0; k<mgs.cClass.Count; k+=1)
                            if(mgs.cClass[k].cEnable && mgs.cClass[k].cDisplay && c.cAlly!=mgs.cClass[k].cAlly)
                                if(mgs.cClass[k].cPosX == i && mgs.cClass[k].cPosY == j){
                                    // A cell holding an enabled, displayed character with a
                                    // different cAlly blocks movement. Cells holding same-ally
                                    // characters can still be passed through.
                                    mRange[i,j] = -1;
                                }
                }
        //오브젝트 초기화
            for(int k=0; k<mgs.foClass.Count; k+=1)
                if(mgs.foClass[k].oEnable)
                    if(mgs.foClass[k].oType == 3){
                        // Enabled objects of oType 3 also block movement, and they block the
                        // action grid again further down.
                        mRange[mgs.foClass[k].oPosX, mgs.foClass[k].oPosY] = -1;
                    }
        //캐릭터 초기화
            mRange[c.cPosX, c.cPosY] = 0;
            // The start cell is set last, so it is 0 even if one of the blocking rules above
            // marked it -1.
            aRange[c.cPosX, c.cPosY] = 0;

        //캐릭터 이동 시뮬레이션
        {
            //초기화
                int moveCost = 1;
            //총 이동력만큼 반복합니다 + 순차 계산
            for(int i=0; i<mMass; i+=1){
                //이동을 계산
                    for(int j = 0; j < mRange.GetLength(0); j+=1){
                        // Each round runs a forward sweep and then a backward sweep. Each cell
                        // that is not blocked takes the smaller of its own value and a neighbour's
                        // value plus the cost of entering this cell's terrain. Row-major order
                        // lets a straight run toward higher indices settle in one sweep: with the
                        // start at x 2 and costs of 1, cells 3, 4 and 5 become 1, 2 and 3 in turn.
                        // The backward sweep handles runs toward lower indices. Values only ever
                        // decrease.
                        for(int k =0; k < mRange.GetLength(1); k+=1){
                            //캐릭터에게 지정된 이동력
                                moveCost = c.moveCost[mgs.fieldType[j,k]];
                            //지형지물을 벗어나려는 경우 다른 경로로
                                if(mRange[j,k]>=0){
                                    int tx, ty;
                                    // With looping on, the neighbour index wraps around the map;
                                    // for example, with mapLengthX 10, j = 0 gives (0 - 1 + 10) %
                                    // 10 = 9. Without looping, the index is clamped, so at an edge
                                    // the neighbour is the cell itself, which cannot lower its own
                                    // value when the cost is at least 0.
                                    if(mgs.mapLoop[0])
                                        tx = ((j - 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j-1,0,mgs.mapLengthX-1);
                                    ty = k;
                                    // Blocked neighbours are skipped as sources. A neighbour at
                                    // rangMax cannot lower a cell either, because rangMax plus a
                                    // non-negative cost is never below the cell's own value.
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }

                                    if(mgs.mapLoop[0])
                                        tx = ((j + 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j+1, 0, mgs.mapLengthX-1);
                                    ty = k;
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k - 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k-1, 0, mgs.mapLengthY-1);
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k + 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k+1, 0, mgs.mapLengthY-1);
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }
                                }
                        }
                    }
                // This backward sweep applies the same four-neighbour rule in reverse order, so
                // costs can also spread toward lower indices within the same round.
                for(int j = mRange.GetLength(0)-1; j >= 0; j-=1){
                        for(int k =mRange.GetLength(1)-1; k >= 0; k-=1){
                            //캐릭터에게 지정된 이동력
                                moveCost = c.moveCost[mgs.fieldType[j,k]];
                            //지형지물을 벗어나려는 경우 다른 경로로
                                if(mRange[j,k]>=0){
                                    int tx, ty;
                                    if(mgs.mapLoop[0])
                                        tx = ((j - 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j-1,0,mgs.mapLengthX-1);
                                    ty = k;
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }

                                    if(mgs.mapLoop[0])
                                        tx = ((j + 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j+1, 0, mgs.mapLengthX-1);
                                    ty = k;
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }

                                    tx = j;                       
                                    if(mgs.mapLoop[1])
                                        ty = ((k - 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k-1, 0, mgs.mapLengthY-1);
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k + 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k+1, 0, mgs.mapLengthY-1);
                                    if(mRange[tx,ty]>=0)
                                    if(mRange[j,k] > mRange[tx,ty] + moveCost){
                                        mRange[j,k] = mRange[tx,ty] + moveCost;
                                    }
                                }
                        }
                    }
            }
        }
        //오브젝트 초기화
            for(int i=0; i<aRange.GetLength(0); i+=1)
                    for(int j = 0; j < aRange.GetLength(1); j+=1){
                        //공격가능범위 초기화
                            if(mRange[i,j]<= c.ctMo && mRange[i,j]>= 0){
                                // The action grid is seeded from the movement result. Every cell
                                // the character can reach within ctMo, meaning mRange from 0
                                // through ctMo, becomes 0, which is a place to act from. Other
                                // cells keep rangMax, except terrain type 0, which becomes -1.
                                // Enemy-occupied cells are not blocked in this grid, so they can
                                // be targeted.
                                aRange[i,j] = 0;
                            }else if(mgs.fieldType[i,j] == 0){
                                aRange[i,j] = -1;
                            }
                    }
            for(int k=0; k<mgs.foClass.Count; k+=1)
                if(mgs.foClass[k].oEnable)
                    if(mgs.foClass[k].oType == 3){
                        aRange[mgs.foClass[k].oPosX, mgs.foClass[k].oPosY] = -1;
                    }
        //캐릭터 공격 시뮬레이션
        {
            //총 공격력만큼 반복합니다 + 순차 계산
            for(int i=0; i<aMass; i+=1){
                //이동을 계산
                    for(int j = 0; j < aRange.GetLength(0); j+=1){
                        // The action grid uses the same two-sweep relaxation as movement but with
                        // a flat step cost of 1. Each value becomes the grid distance to the
                        // nearest cell the character can stand on, passing only through cells that
                        // are not blocked. For example, if (3,3) is reachable and (4,3) is open,
                        // then (5,3) becomes 2.
                        for(int k =0; k < aRange.GetLength(1); k+=1){
                            //지형지물을 벗어나려는 경우 다른 경로로
                                if(aRange[j,k]>=0){
                                    int tx, ty;
                                    if(mgs.mapLoop[0])
                                        tx = ((j - 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j-1,0,mgs.mapLengthX-1);
                                    ty = k;
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }

                                    if(mgs.mapLoop[0])
                                        tx = ((j + 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j+1, 0, mgs.mapLengthX-1);
                                    ty = k;
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k - 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k-1, 0, mgs.mapLengthY-1);
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k + 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k+1, 0, mgs.mapLengthY-1);
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }
                                }
                        }
                    }
                // This backward sweep of the action grid mirrors the movement grid's reverse pass
                // with a step cost of 1.
                for(int j = aRange.GetLength(0)-1; j >= 0; j-=1){
                        for(int k =aRange.GetLength(1)-1; k >= 0; k-=1){
                            //지형지물을 벗어나려는 경우 다른 경로로
                                if(aRange[j,k]>=0){
                                    int tx, ty;
                                    if(mgs.mapLoop[0])
                                        tx = ((j - 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j-1,0,mgs.mapLengthX-1);
                                    ty = k;
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }

                                    if(mgs.mapLoop[0])
                                        tx = ((j + 1 + mgs.mapLengthX) % mgs.mapLengthX);
                                    else
                                        tx = Mathf.Clamp(j+1, 0, mgs.mapLengthX-1);
                                    ty = k;
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k - 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k-1, 0, mgs.mapLengthY-1);
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }

                                    tx = j;
                                    if(mgs.mapLoop[1])
                                        ty = ((k + 1 + mgs.mapLengthY) % mgs.mapLengthY);
                                    else
                                        ty = Mathf.Clamp(k+1, 0, mgs.mapLengthY-1);
                                    if(aRange[tx,ty]>=0)
                                    if(aRange[j,k] > aRange[tx,ty] + 1){
                                        aRange[j,k] = aRange[tx,ty] + 1;
                                    }
                                }
                        }
                    }
            }

            //가능여부를 체크하기 위한 리스트 setting하기
            if(tList)
                for(int i=0; i<aRange.GetLength(0); i+=1)
                    for(int j = 0; j < aRange.GetLength(1); j+=1){
                        //공격가능범위 초기화
                            if(aRange[i,j]<=c.cATKMaxRange && aRange[i,j]>= 0 &&
                                mgs.cFieldChaMap[i,j]>=0 && mgs.cClass[mgs.cFieldChaMap[i,j]].cAlly != c.cAlly){
                                // When tList is set, every cell within cATKMaxRange on this grid
                                // that holds a character from another cAlly adds that character to
                                // enemyList. c.cActionRange at the same cell goes into
                                // enemyRangeList at the same index, and that is the value
                                // EnemyAttackTargetSet compares against each item's iRange. This
                                // method only appends to both lists; it never clears them.
                                c.enemyList.Add(mgs.cClass[mgs.cFieldChaMap[i,j]]);
                                c.enemyRangeList.Add(c.cActionRange[i,j]);
                        }
                    }
        }
    }
}
