/*
 * Serializable record of one unit on the grid, with fields only and no methods: scene transforms,
 * grid and drawn positions, the position and facing before a move, allegiance and turn flags,
 * inventory and skill arrays, several stat blocks, and range grids with flags marking whether each
 * was filled. Other code reads and writes these fields directly, so any rule on them is kept by
 * that code. Unity's serializer skips multidimensional arrays, so cBackMove, cpItem and the range
 * grids hold only what runtime code assigns and are never saved.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Character
{
    public bool cEnable;
    public string cName;
    public int cNo;
    /// <summary>
    /// Each of the five Transform arrays starts with nine null entries, indexes 0 to 8, until the
    /// scene or other code assigns them.
    /// </summary>
    public Transform[] cSTObject = new Transform[9];      //自分のポインタ
    public int cEventNo;
    public Transform[] cSObject = new Transform[9];
    public Transform[] cCObject = new Transform[9];
    public Transform[] cTObject = new Transform[9];
    public Transform[] cEObject = new Transform[9];

    public int cSNo;
    public int cSCount;
    public int cSTime;

    public int cPosX;                //Xの現在地
    public int cPosY;                //Yの現在地
    public int cDirection;               //現在の向いている方向
    public int cMPowX;
    public int cMPowY;
    public float cRPosX;
    public float cRPosY;
    public bool cMoved;                  //動いた
    public int cBPosX;               //動く前のXの値
    public int cBPosY;               //動く前のYの値
    public int cBDrection;               //動く前の方向
    public int[,] cBackMove = new int[5, 3];
    public bool cDisplay;                //表示する
    public bool cDeath;                  //死亡
    public bool cEscape;                 //逃走してる
    public int cAlly;                    //勢力(他国も含めた味方なら9999から数字がひく、敵にある場合は以下略)
    public int cBoss;                    //ボスの身内、数字が高いと連動して動く
    public int cTeam;                    //所属(9999…1000は伏せて表示、9999-で敵勢力方向に移動)
    public bool cBLock;                  //ブロック
    public bool cJTB;                    //ジョブの状態異常に阻害する in
    public bool cCNJ;                    //まだ行動していない
    public bool cActed;                  //行動した(カウント防止用)
    public bool cTraded;                 //交換行動した(カウント防止用)
    public int cATKCount;
    /// <summary>
    /// acNo starts at -1 and is the only integer field here with a non-zero initial value; every
    /// other int starts at 0.
    /// </summary>
    public int acNo = -1;
    public bool enemyRangeCheak;        //敵レンジの配列入れたかどうか確認用
    public bool totalRangeCheak;                       //トータルレンジの配列入れたかどうか確認用
    public bool moveRangeCheak;                         //移動レンジの配列入れたかどうか確認用
    public bool attackRangeCheak;                       //攻撃レンジを入れたかどうか確認用
    public bool keyRangeCheak;                         //キー範囲の配列入れたかどうか確認用
    public bool itemRangeCheak;                       //アイテム範囲の配列入れたかどうか確認用
    public bool eventRangeCheak;                        //イベント範囲の配列入れたかどうか確認用

    public int[] cItemType = new int[6];          //[装備,消費,巻物,任意、貨幣、鍵]

    public int[,] cpItem = new int[10, 4];
    public int[] ceItem = new int[1];
    public int[] cSkill = new int[6];
    public int[] ceMagic = new int[100];

    public int cItemMass;
    public int cMagicMass;
    public int cLv;
    public int cGender;
    public int cJob;
    public int cARange;
    public int cExp;
    public int cNLUE;        //経験レベル
    public int cDExp;        //撃破経験レベル
    public int cDPer;        //撃破経験割合
    public int cNPer;        //移動割合
    public int cMHP;
    public int cMAP;
    public int cHP;
    public int cAP;
    public int cSP;
    public int cATK;
    public int cDFE;
    public int cSPD;
    public int cTEC;
    public int cMAT;
    public int cMDF;
    public int cMo;
    public int ctHIR;
    public int ctEVR;
    public int ctCRR;
    public int ctCER;
    public int ctMHP;
    public int ctMAP;
    public int ctATK;
    public int ctDFE;
    public int ctSPD;
    public int ctTEC;
    public int ctMAT;
    public int ctMDF;
    public int ctMo;     //transformation
    public int clMHP;
    public int clMAP;
    public int clATK;
    public int clDFE;
    public int clSPD;
    public int clTEC;
    public int clMAT;
    public int clMDF;
    public int clMo;     //levelup
    public int cgMHP;
    public int cgMAP;
    public int cgATK;
    public int cgDFE;
    public int cgSPD;
    public int cgTEC;
    public int cgMAT;
    public int cgMDF;
    public int cgMo;     //growth

    /// <summary>
    /// These three grids have no initializer and Unity does not serialize them, so they stay null
    /// until runtime code assigns them; reading one earlier throws NullReferenceException.
    /// </summary>
    public int[,] cMoveRange;                                           //移動範囲
    public int[,] cActionRange;                                         //行動範囲
    public int[,] eTotalRange;                                          //敵レンジ
    public int cATKMaxRange;
    public System.Collections.Generic.List<int> enemyRangeList;                                     //近くの敵リスト
    /// <summary>
    /// Character is a class, so the list holds references, and changes made through it reach the
    /// same Character objects stored elsewhere.
    /// </summary>
    public List<Character> enemyList;                                   //近くの敵リスト
    public int cDPosX;                                                  //描画位置X
    public int cDPosY;                                                  //描画位置Y
    public int movingTime;
    /// <summary>
    /// moveCost has twenty entries; any index outside 0 to 19 throws IndexOutOfRangeException.
    /// </summary>
    public int[] moveCost = new int[20];     //移動制限
}
