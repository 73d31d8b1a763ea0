/*
 * Keeps the battle map view and the battle roster in step with the shared state held in mgs.
 * BattleModeMapUpdate redraws the tiled map, field objects and characters, rebuilds the per-cell
 * object, character and walkability grids from the object and character lists, and moves the
 * camera; CursorMove reads input and changes the cursor cell those grids are read at. AllAToC
 * copies eligible allies and pLockMap-placed allies into battle Character slots, recording each
 * source index in acNo, and CharacterToA later writes those slots back through that index.
 * EndPhase applies end-of-turn HP and AP changes for the acting team and can stop partway to start
 * a death event, while BattleMemberReconfirmation recounts live, dead, escaped and boss members
 * per team.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleModeScript : MonoBehaviour
{
    int[] cAcseesNo = new int[2];

    Character atkChara = new Character();
    Character dfeChara = new Character();

    /// <summary>
    /// Per-team counters indexed by cAlly and refilled by BattleMemberReconfirmation, so any
    /// enabled character's cAlly must be 0, 1 or 2 or the count throws.
    /// </summary>
    public int[] memberMass = new int[3];
    public int[] bossMass = new int[3];
    public int[] deathMass = new int[3];
    public int[] escapeMass = new int[3];

    List<Character> tCha = new List<Character>();
    List<int> tItem = new List<int>();


    List<Character> chac = new List<Character>();
    List<bool> chaDeathMax = new List<bool>();
    List<bool> chaHitMax = new List<bool>();
    List<bool> chaCriMax = new List<bool>();
    List<bool> chaDeath = new List<bool>();
    List<float> chaDeathMass = new List<float>();
    List<int> chaHit = new List<int>();
    List<int> chaCri = new List<int>();

    List<int> chaDamage = new List<int>();
    List<int> chaCriDamage = new List<int>();
    List<int> chaTDamage = new List<int>();

    List<bool> chaInv = new List<bool>();

    List<int> bItem = new List<int>();
    int[,] itemSave = new int[5, 2];

    string bText = "";

    public void BattleModeMapUpdate()
    {
        // The cursor is drawn at the tile centre, half a unit past its integer cell, so cell (3,4)
        // draws at (3.5,4.5).
        mgs.curRPosX = mgs.curPosX + 0.5f;
        mgs.curRPosY = mgs.curPosY + 0.5f;
        mgs.mainCursor.position = new Vector2(mgs.curRPosX, mgs.curRPosY);
        // Each drawable is laid out as a 3x3 grid of copies: column is i % 3 and row is i / 3, so
        // index 4 is the centre copy and the others let a looping map show its wrapped edges.
        for (int i = 0; i < mgs.mapSprite.Length; i++)
        {
            // On an axis that does not loop only the middle column or row is kept, so with neither
            // axis looping only index 4 stays active; with only mapLoop[0] set, indices 3, 4 and 5
            // stay active.
            if ((mgs.mapLoop[0] || (i % 3 == 1)) && (mgs.mapLoop[1] || (i / 3 == 1)))
            {
                mgs.mapSprite[i].gameObject.SetActive(true);
                mgs.mapSprite[i].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.fieldMap[mgs.mss.maps.ms.mapSpriteNo];
                // With mapLengthX 20 the three columns sit at x = -10, 10 and 30, which puts the
                // centre copy at half the map width.
                mgs.mapSprite[i].position = new Vector2(-mgs.mapLengthX/2f + (i % 3) * mgs.mapLengthX, -mgs.mapLengthY/2f + (i / 3) * mgs.mapLengthY);
            }
            else
            {
                mgs.mapSprite[i].gameObject.SetActive(false);
            }
        }
        // Disabled objects have all nine copies hidden; enabled ones are tiled like the map.
        for (int i = 0; i < mgs.foClass.Count; i++)
        {
            if (mgs.foClass[i].oEnable)
            {
                for (int j = 0; j < mgs.foClass[i].oObject.Length; j++)
                {
                    if ((mgs.mapLoop[0] || (j % 3 == 1)) && (mgs.mapLoop[1] || (j / 3 == 1)))
                    {
                        mgs.foClass[i].oObject[j].gameObject.SetActive(true);
                        // Copies are offset by whole map lengths around the object's cell, plus
                        // half a tile to reach the cell centre; with mapLengthX 20 and oPosX 3 the
                        // columns land at x = -16.5, 3.5 and 23.5.
                        mgs.foClass[i].oObject[j].position = new Vector2(-mgs.mapLengthX + (j % 3) * mgs.mapLengthX + mgs.foClass[i].oPosX + 0.5f, -mgs.mapLengthY + (j / 3) * mgs.mapLengthY + mgs.foClass[i].oPosY + 0.5f);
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

        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            // Only characters that are both enabled and displayed are drawn; any other character
            // has every copy hidden.
            if (mgs.cClass[i].cEnable && mgs.cClass[i].cDisplay)
            {
                for (int j = 0; j < mgs.cClass[i].cSTObject.Length; j++)
                {
                    if ((mgs.mapLoop[0] || (j % 3 == 1)) && (mgs.mapLoop[1] || (j / 3 == 1)))
                    {
                        mgs.cClass[i].cSTObject[j].gameObject.SetActive(true);
                        // The frame counter steps every 30 units of cSTime and bounces in 0 to 2:
                        // cSTime 0, 30, 60, 90, 120 gives frames 1, 2, 1, 0, 1, so each direction
                        // uses three consecutive columns of fdc.
                        mgs.cClass[i].cSCount = (int)Mathf.PingPong(Mathf.FloorToInt(mgs.cClass[i].cSTime / 30) + 1, 2);
                        // If the sprite lookup throws, for example when cSNo or the frame index is
                        // outside fdc's bounds, the sprite is cleared and cSObject hidden instead
                        // of stopping the whole update.
                        try
                        {
                            mgs.cClass[i].cCObject[j].GetComponent<SpriteRenderer>().sprite = mgs.mss.sprs.fdc[mgs.cClass[i].cSNo, mgs.cClass[i].cDirection * 3 + mgs.cClass[i].cSCount];
                            mgs.cClass[i].cSObject[j].gameObject.SetActive(true);
                        }
                        catch
                        {
                            mgs.cClass[i].cCObject[j].GetComponent<SpriteRenderer>().sprite = null;
                            mgs.cClass[i].cSObject[j].gameObject.SetActive(false);
                        }
                        // cRPosX and cRPosY already include the half-tile offset (see BlockToC),
                        // so no 0.5 is added here as it is for objects.
                        mgs.cClass[i].cSTObject[j].position = new Vector2(-mgs.mapLengthX + (j % 3) * mgs.mapLengthX + mgs.cClass[i].cRPosX , -mgs.mapLengthY + (j / 3) * mgs.mapLengthY + mgs.cClass[i].cRPosY);
                        try
                        {
                            // The team is tinted by cAlly at half alpha: 0 cyan, 1 magenta, any
                            // other value yellow.
                            if (mgs.cClass[i].cAlly == 0)
                            {
                                mgs.cClass[i].cTObject[j].GetComponent<SpriteRenderer>().color = new Color32(0, 255, 255, 127);
                            }
                            else if (mgs.cClass[i].cAlly == 1)
                            {
                                mgs.cClass[i].cTObject[j].GetComponent<SpriteRenderer>().color = new Color32(255, 0, 255, 127);
                            }
                            else
                            {
                                mgs.cClass[i].cTObject[j].GetComponent<SpriteRenderer>().color = new Color32(255, 255, 0, 127);
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        try
                        {
                            mgs.cClass[i].cSTObject[j].gameObject.SetActive(false);
                        }
                        catch
                        {

                        }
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
                    catch
                    {
                    }
                }
            }
        }

        // The object grid is rebuilt from scratch every update, with -1 marking an empty cell.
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
                    // When two enabled objects share a cell the later index wins; a position
                    // outside the grid throws and that object is left out of the grid.
                    mgs.cFieldObjectMap[mgs.foClass[i].oPosX, mgs.foClass[i].oPosY] = i;
                }
            }
            catch
            {

            }
        }

        // The character grid is rebuilt the same way and is what CursorMove and EndPhase read to
        // find the character index at a cell.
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
                if (mgs.cClass[i].cEnable && mgs.cClass[i].cDisplay)
                {
                    mgs.cFieldChaMap[mgs.cClass[i].cPosX, mgs.cClass[i].cPosY] = i;
                }
            }
            catch
            {

            }
        }

        // Walkability is derived in three layers per cell: terrain types 1 to 8 are passable, an
        // object of oType 0 to 2 makes the cell passable and any other oType blocks it, and a
        // character blocks it regardless. This loop runs to mapLengthX by mapLengthY, so
        // fieldType, cMoveOkMap and the two grids must be at least that size.
        for (int i = 0; i < mgs.mapLengthX; i++)
        {
            for (int j = 0; j < mgs.mapLengthY; j++)
            {
                if ((mgs.fieldType[i, j] > 0) &&
                    (mgs.fieldType[i, j] < 9))
                {
                    mgs.cMoveOkMap[i, j] = true;
                }
                else
                {
                    mgs.cMoveOkMap[i, j] = false;
                }
                if(mgs.cFieldObjectMap[i,j] >= 0)
                {
                    // The object rule replaces the terrain result rather than combining with it,
                    // so an oType 0 to 2 object makes even impassable terrain passable.
                    if ((mgs.foClass[mgs.cFieldObjectMap[i, j]].oType >= 0) &&
                        (mgs.foClass[mgs.cFieldObjectMap[i, j]].oType <= 2))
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
        // On a looping axis the camera simply follows the cursor; otherwise it follows only when
        // the map is wider than the view, clamped so the view stays inside the map, and centres
        // the map when it is not wider.
        if (mgs.mapLoop[0])
        {
            mgs.camPosX = mgs.curRPosX;
        }
        else if (mgs.mapLengthX > mgs.disLimX)
        {
            mgs.camPosX = mgs.curRPosX;
            // With mapLengthX 30 and disLimX 10 the camera x is held between 5 and 25; with
            // mapLengthX 8 and disLimX 10 it is fixed at 4.
            if(mgs.camPosX <= mgs.disLimX / 2f)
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
            mgs.camPosX = mgs.mapLengthX/2f;
        }
        if (mgs.mapLoop[1])
        {
            mgs.camPosY = mgs.curRPosY;
        }
        else if(mgs.mapLengthY > mgs.disLimY)
        {
            mgs.camPosY = mgs.curRPosY;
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

        mgs.mss.mCamera.position = new Vector3(mgs.camPosX, mgs.camPosY, 0);
    }

    /// <summary>
    /// Copies an ally's data into a battle Character and stores the ally's array index in acNo so
    /// CharacterToA can write the result back. Position, boss and display fields are not touched
    /// here; BlockToC or other callers set them.
    /// </summary>
    public void AllyToC(ref AllyCharacter a,Character c,int ac)
    {
        c.cEnable = a.cEnable;
        c.acNo = ac;
        c.cName = a.cName;
        c.cNo = a.cNo;
        c.cEventNo = a.cEventNo;
        c.cSNo = a.cSNo;
        c.cDeath = a.cDeath;
        c.cAlly = a.cAlly;
        // Every array is allocated anew and copied element by element, so later changes to the
        // battle Character's items, skills or magic do not alter the ally's arrays until
        // CharacterToA copies them back.
        c.cItemType = new int[a.cItemType.Length];
        for (int j = 0; j < a.cItemType.Length; j++)
        {
            c.cItemType[j] = a.cItemType[j];
        }
        c.cpItem = new int[a.cpItem.GetLength(0), a.cpItem.GetLength(1)];
        for (int j = 0; j < a.cpItem.GetLength(0); j++)
        {
            for (int k = 0; k < a.cpItem.GetLength(1); k++)
            {
                c.cpItem[j, k] = a.cpItem[j, k];
            }
        }
        c.ceItem = new int[a.ceItem.Length];
        for (int j = 0; j < a.ceItem.Length; j++)
        {
            c.ceItem[j] = a.ceItem[j];
        }
        c.cItemMass = a.cItemMass;
        c.cSkill = new int[a.cSkill.Length];
        for (int j = 0; j < a.cSkill.Length; j++)
        {
            c.cSkill[j] = a.cSkill[j];
        }
        c.ceMagic = new int[a.ceMagic.Length];
        for (int j = 0; j < a.ceMagic.Length; j++)
        {
            c.ceMagic[j] = a.ceMagic[j];
        }
        c.cMagicMass = a.cMagicMass;
        c.moveCost = a.moveCost;
        c.cLv = a.cLv;
        c.cGender = a.cGender;
        c.cJob = a.cJob;
        c.cExp = a.cExp;
        c.cNLUE = a.cNLUE;
        c.cDPer = a.cDPer;
        c.cNPer = a.cNPer;
        c.cMHP = a.cMHP;
        c.cMAP = a.cMAP;
        c.cHP = a.cHP;
        c.cAP = a.cAP;
        c.cSP = a.cSP;
        c.cATK = a.cATK;
        c.cDFE = a.cDFE;
        c.cSPD = a.cSPD;
        c.cTEC = a.cTEC;
        c.cMAT = a.cMAT;
        c.cMDF = a.cMDF;
        c.cMo = a.cMo;
    }

    /// <summary>
    /// Places the i-th fixed-position ally described by pLockMap[i] into mplcClass[i]; the row
    /// holds the ally index, cAlly, cBoss, then the x and y cell, in that order.
    /// </summary>
    public void BlockToC(int i)
    {
        AllyToC(ref mgs.allyClass[mgs.mss.maps.ms.pLockMap[i][0]], mgs.mplcClass[i], mgs.mss.maps.ms.pLockMap[i][0]);
        // The ally is flagged cBLock, which AllAToC's first loop uses to leave it out of the
        // general roster; within one AllAToC call that loop runs before BlockToC, so the flag set
        // here affects later calls.
        mgs.allyClass[mgs.mss.maps.ms.pLockMap[i][0]].cBLock = true;

        mgs.mplcClass[i].cBLock = true;
        mgs.mplcClass[i].cEnable = true;
        mgs.mplcClass[i].cDisplay = true;
        mgs.mplcClass[i].cNo = mgs.allyClass[mgs.mss.maps.ms.pLockMap[i][0]].cNo;
        // The name and sprite copied by AllyToC are replaced from charaS, falling back to the
        // job's name when the character name is empty and to the job's sprite when cSprite is
        // negative.
        mgs.mplcClass[i].cName = mgs.mss.stas.charaS[mgs.mplcClass[i].cNo].cName;
        mgs.mplcClass[i].cJob = mgs.allyClass[mgs.mss.maps.ms.pLockMap[i][0]].cJob;
        if( mgs.mplcClass[i].cName == "")
        {
            mgs.mplcClass[i].cName = mgs.mss.stas.jobS[mgs.mplcClass[i].cJob].jName;
        }
        mgs.mplcClass[i].cSNo = mgs.mss.stas.charaS[mgs.mplcClass[i].cNo].cSprite;
        if(mgs.mplcClass[i].cSNo < 0)
        {
            mgs.mplcClass[i].cSNo = mgs.mss.stas.jobS[mgs.mplcClass[i].cJob].jSprite;
        }
        mgs.mplcClass[i].cEventNo = mgs.allyClass[mgs.mss.maps.ms.pLockMap[i][0]].cEventNo;
        // Unlike AllyToC, the team comes from pLockMap rather than from the ally, so a locked ally
        // can be placed on any team.
        mgs.mplcClass[i].cAlly= mgs.mss.maps.ms.pLockMap[i][1];
        mgs.mplcClass[i].cBoss = mgs.mss.maps.ms.pLockMap[i][2];
        mgs.mplcClass[i].cPosX= mgs.mss.maps.ms.pLockMap[i][3];
        mgs.mplcClass[i].cPosY= mgs.mss.maps.ms.pLockMap[i][4];
        // The current, cBPos and cDPos cells all start on the placement cell, and the render
        // position is its centre, so cell (2,5) renders at (2.5,5.5).
        mgs.mplcClass[i].cBPosX = mgs.mplcClass[i].cPosX;
        mgs.mplcClass[i].cBPosY = mgs.mplcClass[i].cPosY;
        mgs.mplcClass[i].cDPosX = mgs.mplcClass[i].cPosX;
        mgs.mplcClass[i].cDPosY = mgs.mplcClass[i].cPosY;
        mgs.mplcClass[i].cRPosX = mgs.mplcClass[i].cPosX + 0.5f;
        mgs.mplcClass[i].cRPosY = mgs.mplcClass[i].cPosY + 0.5f;
    }

    /// <summary>
    /// Packs every ally that is not cBLock, not cCNJ and is cJTB into cClass slots from index 0
    /// upward, preserving ally order, then places all locked allies. cClass must have at least as
    /// many entries as there are eligible allies and as playerMap.Count.
    /// </summary>
    public void AllAToC()
    {
        int j = 0;
        for (int i = 0; i < mgs.allyClass.Length; i++)
        {
            if (!mgs.allyClass[i].cBLock && !mgs.allyClass[i].cCNJ && mgs.allyClass[i].cJTB)
            {
                AllyToC(ref mgs.allyClass[i], mgs.cClass[j], i);
                mgs.StatusUpdate(mgs.cClass[j]);
                j++;
            }
        }

        // Slots past the last filled one up to playerMap.Count get acNo -1, which makes
        // CharacterToA skip them; with 2 eligible allies and a playerMap.Count of 4, slots 2 and 3
        // are cleared.
        for(int i = j; i < mgs.mss.maps.ms.playerMap.Count; i++)
        {
            mgs.cClass[i].acNo = -1;
            mgs.cClass[i].cNo = -1;
            mgs.cClass[i].cSNo = -1;
        }

        // Every mplcClass entry is rebuilt, so mplcClass and pLockMap must have matching counts.
        for (int i = 0; i < mgs.mplcClass.Count; i++)
        {
            BlockToC(i);
            mgs.StatusUpdate(mgs.mplcClass[i]);
        }
    }

    /// <summary>
    /// Writes each battle slot that came from an ally (acNo 0 or more) back into allyClass at that
    /// index, copying arrays fresh as AllyToC does; slots cleared by AllAToC are skipped.
    /// </summary>
    public void CharacterToA()
    {
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            if (mgs.cClass[i].acNo >= 0)
            {
                // HP and AP are set to 999 before StatusUpdate, and whatever StatusUpdate leaves
                // in them is what gets stored, so the battle's remaining HP and AP are not carried
                // over.
                mgs.cClass[i].cHP = 999;
                mgs.cClass[i].cAP = 999;
                mgs.StatusUpdate(mgs.cClass[i]);


                int j = mgs.cClass[i].acNo;

                mgs.allyClass[j].cEnable = mgs.cClass[i].cEnable;
                mgs.allyClass[j].cName = mgs.cClass[i].cName;
                mgs.allyClass[j].cNo = mgs.cClass[i].cNo;
                mgs.allyClass[j].cEventNo = mgs.cClass[i].cEventNo;
                mgs.allyClass[j].cSNo = mgs.cClass[i].cSNo;
                // Death is always cleared on the ally regardless of how the battle went.
                mgs.allyClass[j].cDeath = false;
                mgs.allyClass[j].cAlly = mgs.cClass[i].cAlly;
                mgs.allyClass[j].cItemType = new int[mgs.cClass[i].cItemType.Length];
                for (int k = 0; k < mgs.cClass[i].cItemType.Length; k++)
                {
                    mgs.allyClass[j].cItemType[k] = mgs.cClass[i].cItemType[k];
                }
                mgs.allyClass[j].cpItem = new int[mgs.cClass[i].cpItem.GetLength(0), mgs.cClass[i].cpItem.GetLength(1)];
                for (int k = 0; k < mgs.cClass[i].cpItem.GetLength(0); k++)
                {
                    for (int l = 0; l < mgs.cClass[i].cpItem.GetLength(1); l++)
                    {
                        mgs.allyClass[j].cpItem[k, l] = mgs.cClass[i].cpItem[k, l];
                    }
                }
                mgs.allyClass[j].ceItem = new int[mgs.cClass[i].ceItem.Length];
                for (int k = 0; k < mgs.cClass[i].ceItem.Length; k++)
                {
                    mgs.allyClass[j].ceItem[k] = mgs.cClass[i].ceItem[k];
                }
                mgs.allyClass[j].cItemMass = mgs.cClass[i].cItemMass;
                mgs.allyClass[j].cSkill = new int[mgs.cClass[i].cSkill.Length];
                for (int k = 0; k < mgs.cClass[i].cSkill.Length; k++)
                {
                    mgs.allyClass[j].cSkill[k] = mgs.cClass[i].cSkill[k];
                }
                mgs.allyClass[j].ceMagic = new int[mgs.cClass[i].ceMagic.Length];
                for (int k = 0; k < mgs.cClass[i].ceMagic.Length; k++)
                {
                    mgs.allyClass[j].ceMagic[k] = mgs.cClass[i].ceMagic[k];
                }
                mgs.allyClass[j].cMagicMass = mgs.cClass[i].cMagicMass;
                mgs.allyClass[j].moveCost = mgs.cClass[i].moveCost;
                mgs.allyClass[j].cLv = mgs.cClass[i].cLv;
                mgs.allyClass[j].cGender = mgs.cClass[i].cGender;
                mgs.allyClass[j].cJob = mgs.cClass[i].cJob;
                mgs.allyClass[j].cExp = mgs.cClass[i].cExp;
                mgs.allyClass[j].cNLUE = mgs.cClass[i].cNLUE;
                mgs.allyClass[j].cDPer = mgs.cClass[i].cDPer;
                mgs.allyClass[j].cNPer = mgs.cClass[i].cNPer;
                mgs.allyClass[j].cMHP = mgs.cClass[i].cMHP;
                mgs.allyClass[j].cMAP = mgs.cClass[i].cMAP;
                mgs.allyClass[j].cHP = mgs.cClass[i].cHP;
                mgs.allyClass[j].cAP = mgs.cClass[i].cAP;
                mgs.allyClass[j].cSP = mgs.cClass[i].cSP;
                mgs.allyClass[j].cATK = mgs.cClass[i].cATK;
                mgs.allyClass[j].cDFE = mgs.cClass[i].cDFE;
                mgs.allyClass[j].cSPD = mgs.cClass[i].cSPD;
                mgs.allyClass[j].cTEC = mgs.cClass[i].cTEC;
                mgs.allyClass[j].cMAT = mgs.cClass[i].cMAT;
                mgs.allyClass[j].cMDF = mgs.cClass[i].cMDF;
                mgs.allyClass[j].cMo = mgs.cClass[i].cMo;
            }
        }
    }

    /// <summary>
    /// Moves the cursor one cell per press, or repeatedly while a key is held once inputlag exceeds
    /// 12; each move resets inputlag to 0 and plays the cursor sound. Up raises curPosY, so y grows
    /// upward.
    /// </summary>
    public void CursorMove(ref int inputlag)
    {
        // Up has priority over down and left over right, but a vertical and a horizontal move can
        // both happen in one call; since a vertical move zeroes inputlag, a held horizontal key
        // then moves only if it was just pressed.
        if(mgs.mss.inps.upKeyDown || ((mgs.mss.inps.upKey > 0) && (inputlag > 12)))
        {
            mgs.curPosY++;
            inputlag = 0;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
        }
        else if (mgs.mss.inps.downKeyDown || ((mgs.mss.inps.downKey > 0) && (inputlag > 12)))
        {
            mgs.curPosY--;
            inputlag = 0;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
        }
        if (mgs.mss.inps.leftKeyDown || ((mgs.mss.inps.leftKey > 0) && (inputlag > 12)))
        {
            mgs.curPosX--;
            inputlag = 0;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
        }
        else if (mgs.mss.inps.rightKeyDown || ((mgs.mss.inps.rightKey > 0) && (inputlag > 12)))
        {
            mgs.curPosX++;
            inputlag = 0;
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
        }
        if (mgs.mapLoop[0])
        {
            // Adding the length before the modulo turns a step off either edge into the opposite
            // edge: with mapLengthX 20, x -1 becomes 19 and x 20 becomes 0. This holds because x
            // moves at most one cell per call.
            mgs.curPosX = (mgs.curPosX + mgs.mapLengthX) % mgs.mapLengthX;
        }
        else
        {
            // Without looping the cursor stops at the edge cell, which keeps later grid reads at
            // the cursor in bounds.
            mgs.curPosX = Mathf.Clamp(mgs.curPosX, 0, mgs.mapLengthX - 1);
        }
        if (mgs.mapLoop[1])
        {
            mgs.curPosY = (mgs.curPosY + mgs.mapLengthY) % mgs.mapLengthY;
        }
        else
        {
            mgs.curPosY = Mathf.Clamp(mgs.curPosY, 0, mgs.mapLengthY - 1);
        }

        // key[4] jumps to the next enabled, displayed character after the one under the cursor,
        // searching cyclically by cClass index.
        if (mgs.mss.inps.keyDown[4] || ((mgs.mss.inps.key[4] > 0) && (inputlag > 12)))
        {
            int j = 0;
            for (int i = 1; i <= mgs.cClass.Count; i++)
            {
                // An empty cell reads -1, so the search starts at index 0; from character 3 of 5
                // it checks 4, 0, 1, 2 and finally 3 itself. The grid comes from the last
                // BattleModeMapUpdate, so positions changed since then are not reflected.
                j = (mgs.cFieldChaMap[mgs.curPosX, mgs.curPosY] + i) % mgs.cClass.Count;
                if (mgs.cClass[j].cEnable &&
                    mgs.cClass[j].cDisplay)
                {
                    mgs.curPosX = mgs.cClass[j].cPosX;
                    mgs.curPosY = mgs.cClass[j].cPosY;
                    inputlag = 0;
                    break;
                }
            }
            // The sound plays even when no displayed character is found and the cursor stays put.
            mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CursuerMove], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CursuerMove]);
        }
        

    }

    /// <summary>
    /// Returns the battle turn to team 0, phase 0, with cho cleared. cCheck and cNo are static on
    /// MainGameScript, so this clears them for every user of those arrays.
    /// </summary>
    public void BattleModeReset()
    {
        mgs.cho[0] = null;
        mgs.cho[1] = null;
        doTeam = 0;
        phase = 0;
        for(int i = 0; i < MainGameScript.cCheck.Length; i++)
        {
            MainGameScript.cCheck[i] = false;
        }
        for (int i = 0; i < MainGameScript.cNo.Length; i++)
        {
            MainGameScript.cNo[i] = 0;
        }
    }

    /// <summary>
    /// Applies end-of-turn effects to characters of team doTeam, starting at index i and stopping
    /// early when a death event fires. i is passed by reference so the caller can call again after
    /// the event and resume at the next character; the heal and damage flags start false on each
    /// call.
    /// </summary>
    public void EndPhase(ref int i)
    {
        bool isHeal = false;
        bool isDamage = false;
        for (; i < mgs.cClass.Count; i++)
        {
            if ((mgs.cClass[i].cEnable) && (mgs.cClass[i].cDisplay) && (mgs.cClass[i].cAlly == doTeam))
            {
                // Each skill entry is checked: ids 56, 57, 58 add 1, 2, 3 HP and 59, 60, 61 add 1,
                // 2, 3 AP, and repeated entries each apply, so two 58 entries add 6 HP.
                for (int j = 0; j < mgs.cClass[i].cSkill.Length; j++)
                {
                    if (mgs.cClass[i].cSkill[j] == 56)
                    {
                        mgs.cClass[i].cHP += 1;
                        isHeal = true;
                    }
                    else if (mgs.cClass[i].cSkill[j] == 57)
                    {
                        mgs.cClass[i].cHP += 2;
                        isHeal = true;
                    }
                    else if (mgs.cClass[i].cSkill[j] == 58)
                    {
                        mgs.cClass[i].cHP += 3;
                        isHeal = true;
                    }
                    if (mgs.cClass[i].cSkill[j] == 59)
                    {
                        mgs.cClass[i].cAP += 1;
                        isHeal = true;
                    }
                    else if (mgs.cClass[i].cSkill[j] == 60)
                    {
                        mgs.cClass[i].cAP += 2;
                        isHeal = true;
                    }
                    else if (mgs.cClass[i].cSkill[j] == 61)
                    {
                        mgs.cClass[i].cAP += 3;
                        isHeal = true;
                    }

                }
                // Terrain type 7 adds 5 HP and 5 AP; type 8 removes 5 HP while still adding 5 AP
                // and marks the turn as damaging.
                if (mgs.fieldType[mgs.cClass[i].cPosX, mgs.cClass[i].cPosY] == 7)
                {
                    mgs.cClass[i].cHP += 5;
                    mgs.cClass[i].cAP += 5;
                    isHeal = true;
                }
                if (mgs.fieldType[mgs.cClass[i].cPosX, mgs.cClass[i].cPosY] == 8)
                {
                    mgs.cClass[i].cHP -= 5;
                    mgs.cClass[i].cAP += 5;
                    isDamage = true;
                }
                mgs.StatusUpdate(mgs.cClass[i]);
            }
            // The death check runs for every character reached, not just the acting team, so a
            // character at 0 HP or less on any team is marked dead here.
            if (mgs.cClass[i].cHP <= 0)
            {
                mgs.cClass[i].cDeath = true;
            }
            // A character marked dead but still displayed triggers EventCheck; if an event is
            // returned its number and the character's grid index are stored, i is advanced past
            // this character and the loop stops so the event runs first.
            if ((mgs.cClass[i].cDeath && mgs.cClass[i].cDisplay))
            {
                (bool eve, int eveno, int beno, int targetClass) = mgs.mss.eves.EventCheck(mgs.mapNo, mgs.cClass[i].cEventNo, -1, 9);
                if (eve)
                {
                    mgs.mss.eventF = true;
                    mgs.mss.eventNo[0] = eveno;
                    mgs.mss.eventNo[1] = mgs.cFieldChaMap[mgs.cClass[i].cPosX, mgs.cClass[i].cPosY];
                    mgs.mss.eventNo[2] = -1;
                    i++;
                    if (isHeal)
                    {
                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[11], mgs.mss.bgmses.seVol[11]);
                    }
                    else if (isDamage)
                    {
                        mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[21], mgs.mss.bgmses.seVol[21]);
                    }
                    break;
                }
            }
        }

        // Reached when the scan has passed the last character, including when the event fired on
        // the last index, since i is then Count. The turn end is signalled and one sound plays,
        // heal taking priority over damage, using seList 11 and 21 with their seVol volumes.
        if (i > mgs.cClass.Count - 1)
        {
            mgs.mss.endPhF = false;
            doTeamEnd = true;
            reMember = true;
            if (isHeal)
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[11], mgs.mss.bgmses.seVol[11]);
            }
            else if (isDamage)
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[21], mgs.mss.bgmses.seVol[21]);
            }
            else
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandEnableCYesZNo], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandEnableCYesZNo]);
            }
        }

    }
    
    /// <summary>
    /// Recounts each team from scratch and decides visibility: an enabled character is displayed
    /// only when neither dead nor escaped, and disabled characters are always hidden.
    /// </summary>
    public void BattleMemberReconfirmation()           
    {
        for (int i = 0; i < memberMass.Length; i++)
        {
            memberMass[i] = 0;
            bossMass[i] = 0;
            deathMass[i] = 0;
            escapeMass[i] = 0;
        }
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            if (mgs.cClass[i].cEnable)
            {
                if ((!mgs.cClass[i].cDeath) && (!mgs.cClass[i].cEscape))
                {
                    mgs.StatusUpdate(mgs.cClass[i]);
                    mgs.cClass[i].cDisplay = true;
                }
                else
                {
                    mgs.cClass[i].cDisplay = false;
                }
                // Death is counted before escape, so a character both dead and escaped counts only
                // as dead; bosses, those with cBoss above 0, are counted only among live members.
                if (mgs.cClass[i].cDeath)
                {
                    deathMass[mgs.cClass[i].cAlly]++;
                }
                else if (mgs.cClass[i].cEscape)
                {
                    escapeMass[mgs.cClass[i].cAlly]++;
                }
                else
                {
                    memberMass[mgs.cClass[i].cAlly]++;
                    if (mgs.cClass[i].cBoss > 0)
                    {
                        bossMass[mgs.cClass[i].cAlly]++;
                    }
                }
            }
            else
            {
                mgs.cClass[i].cDisplay = false;
            }
        }
    }
}
