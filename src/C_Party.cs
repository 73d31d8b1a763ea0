/*
 * Defines plain serializable data records with public fields and no methods: a party member's full
 * stored state, character base values, items, jobs, maps, shop stock and skills. The
 * [System.Serializable] attribute lets Unity serialize the fields it supports. Being structs, they
 * are copied on assignment, but their array and List fields are references. So two copies share
 * the same arrays until one of them is given a new instance. A default value leaves every string,
 * array and List null, so these must be allocated before they are indexed or added to.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// アライの情報(プロフィールを除く)をデータを丸ごとで保存するためのもの
/// </summary>
[System.Serializable]
public struct AllyCharacter
{
    /// <summary>
    /// default(AllyCharacter) or new AllyCharacter() gives cEnable false, every number 0 and every
    /// array null.
    /// </summary>
    public bool cEnable;

    public string cName;

    //キャラクター固有No ひとまず使いません。
    public int cNo;

    public int cEventNo;

    public int cSNo;

    public bool cDeath;

    /// <summary>
    /// 陣営は、0…PL 1…フレンド(アライ)
    /// </summary>
    public int cAlly;

    public int cTeam;

    public bool cBLock;

    public bool cJTB;

    public bool cCNJ;

    //持ち物は最大4。未力は最大4。
    //pItemに格納されているアイテムNoが多すぎて扱いづらいと思うので、
    //現在のpItemNoに格納されているアイテムの種類を、変数charaItemTypeに一時格納してください。
    public int[] cItemType;

    /// <summary>
    /// This is a rectangular two-dimensional array, indexed as cpItem[a, b], with its sizes read
    /// through GetLength(0) and GetLength(1) rather than Length.
    /// </summary>
    public int[,] cpItem;

    public int[] ceItem;

    /// <summary>
    /// This count is stored apart from cItemType, cpItem and ceItem, and the struct never updates
    /// it, so code that changes those arrays has to set it too.
    /// </summary>
    public int cItemMass;

    //0~3までの間で、持っているスキル0→SNo201 1→SNo202 2→SNo203 3→SNo204
    //使用可能なスキルの情報を格納する。
    public int[] cSkill;

    public int[] ceMagic;

    /// <summary>
    /// This count is likewise held apart from ceMagic, and the struct never updates it.
    /// </summary>
    public int cMagicMass;

    //四大加護消費。地 水 火 風。+99まで。無は光で代用する。
    public int[] moveCost;

    //lLv : 実レベル。 基礎+成長
    //cLv : [その街での強さの表記] 流石に36までしか成長しないのならば、倒したスライムXXX体とかで代用するかも。
    //基礎地点のレベルでない場合は、別の表記をすることにする。
    public int cLv;

    //主人公のレベルではない場合は0。主人公なら+のステータスにlLvをする
    public int cLLv;

    public int cGender;

    public int cJob;

    public int cExp;

    public int cNLUE;

    public int cDExp;

    public int cDPer;

    public int cNPer;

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

    //以下、キャラの名称だけで判別したほうが良いと出たのでひとまず残しておきます。
    public int ctMHP;

    public int ctMAP;

    public int ctATK;

    public int ctDFE;

    public int ctSPD;

    public int ctTEC;

    public int ctMAT;

    public int ctMDF;

    public int ctMo;

    public int clMHP;

    public int clMAP;

    public int clATK;

    public int clDFE;

    public int clSPD;

    public int clTEC;

    public int clMAT;

    public int clMDF;

    public int clMo;

    public int cgMHP;

    public int cgMAP;

    public int cgATK;

    public int cgDFE;

    public int cgSPD;

    public int cgTEC;

    public int cgMAT;

    public int cgMDF;

    public int cgMo;

    
}


/// <summary>
/// The cl and cg fields and cSkill match fields of AllyCharacter by name and type, so values can be
/// copied across field by field; cSkill is copied as a reference, so both structs then share one
/// array unless it is cloned.
/// </summary>
[System.Serializable]
public struct CharaStatus
{
    public string cName;

    public int cSprite;

    public int clMHP;

    public int clMAP;

    public int clATK;

    public int clDFE;

    public int clSPD;

    public int clTEC;

    public int clMAT;

    public int clMDF;

    public int clMo;



    public int cgMHP;

    public int cgMAP;

    public int cgATK;

    public int cgDFE;

    public int cgSPD;

    public int cgTEC;

    public int cgMAT;

    public int cgMDF;

    public int cgMo;



    public int[] cSkill;

    public string cExplanation;
}



/// <summary>
/// Only the band that iType falls in tells what kind of item this is. For example, 45 is in the
/// 040~049 weapon band, 312 in the 300s and 905 in the 900~ holdings; no other field records the
/// kind.
/// </summary>
[System.Serializable]
public struct ItemStatus
{
    public string iName;

    /// <summary>
    /// ＜武器＞ 000~099
    /// 000~009 木刀による打撃・刺突
    /// 010~019 鋲付きバットによる打撃
    /// 020~029 金属木刀による打撃・刺突
    /// 030~039 磨いた石や玉石による打撃
    /// 040~049 黒曜石の刃を持つ木刀による剣
    /// 050~059 魔動回路を内蔵した木刀による剣
    /// 060~069 高熱の岩石や玉石による打撃
    /// 070~079 道具による打撃
    /// 080~089 ナイフによる斬撃・刺突
    /// 090~099 小型武器による打撃
    /// 
    /// ＜その他の装備品＞ 
    /// １００代：頭 200代：胴 300代：腕 400代：足
    /// ５００代：盾 ７００代：指 ７５０~８９９：アクセサリ枠
    /// 
    /// 余っていたので持ち物(放り投げられるもの)は900~
    /// </summary>
    public int iType;

    public int iLv;

    public int iMHP;

    public int iMAP;

    public int iHIR;

    public int iEVR;

    public int iCRR;

    public int iCER;


    public int iEnd;
    public int iMon;



    public int iATK;

    public int iDFE;

    public int iSPD;

    public int iTEC;

    public int iMAT;

    public int iMDF;

    public int iMo;



    public int iRange;

    public bool iMGK;

    public bool iAA;

    public int iERange;

    public int iCostAP;

    public int iGetEXP;

    public string iExplanation;


    
    
}



/// <summary>
/// The jd, jl and jg groups each hold the same nine stats (MHP, MAP, ATK, DFE, SPD, TEC, MAT, MDF,
/// Mo), and the jl and jg names line up with the cl and cg fields of AllyCharacter and CharaStatus.
/// </summary>
[System.Serializable]
public struct JobStatus
{
    public string jName;
    public int jSprite;
    public int jRank;
    public int jlLv;
    public int jMoTy;
    public int[] jItemType;
    /// <summary>
    /// Assigning this to AllyCharacter.moveCost shares the array rather than copying its elements.
    /// </summary>
    public int[] jMoveCost;


    public int jdMHP;
    public int jdMAP;
    public int jdATK;
    public int jdDFE;
    public int jdSPD;
    public int jdTEC;
    public int jdMAT;
    public int jdMDF;
    public int jdMo;

    public int jlMHP;
    public int jlMAP;
    public int jlATK;
    public int jlDFE;
    public int jlSPD;
    public int jlTEC;
    public int jlMAT;
    public int jlMDF;
    public int jlMo;

    public int jgMHP;
    public int jgMAP;
    public int jgATK;
    public int jgDFE;
    public int jgSPD;
    public int jgTEC;
    public int jgMAT;
    public int jgMDF;
    public int jgMo;

    public string jExplanation;
}

/// <summary>
/// マップ情報
/// </summary>
[System.Serializable]
public struct MapStatus
{
    public int mapSpriteNo;
    


    public string mapName;

    public int bgmNo;

    public bool mapBattle;

    public int viCo;

    public string viExp;

    public bool mapLoopX;

    public bool mapLoopY;

    /// <summary>
    /// This is a rectangular grid read with two indices; terrianMapNo has the same type, but
    /// nothing here forces the two grids to have equal dimensions.
    /// </summary>
    public int[,] terrianMap;

    public int[,] terrianMapNo;


    /// <summary>
    /// Each List&lt;int[]&gt; layer holds any number of int arrays, and the type does not fix how
    /// long each array is.
    /// </summary>
    public List<int[]> buildingMap;

    public List<int[]> pLockMap;

    public List<int[]> playerMap;

    /// <summary>
    /// The four numbered chara layers and the two cLock layers are separate fields rather than one
    /// indexable collection, so code must pick the layer by field name.
    /// </summary>
    public List<int[]> charaMap1;

    public List<int[]> charaMap2;

    public List<int[]> charaMap3;

    public List<int[]> charaMap4;

    public List<int[]> cLockMap1;

    public List<int[]> cLockMap2;

    public List<int[]> eventMap;

    public int[] camPos;

    
}

/// <summary>
/// ショップのアイテム格納。町の中でアイテム屋に行くと決まった商品しか置いてないというアレ。
/// </summary>
[System.Serializable]
public struct ShopStatus
{
    public int shopType;

    /// <summary>
    /// Because this is a List, the same item number may appear more than once, and items stay in
    /// the order they were added.
    /// </summary>
    public List<int> itemNo;
}

/// <summary>
/// スキル情報
/// </summary>
[System.Serializable]
public struct SkillStatus
{
    public string sName;

    public int sLv;

    public int sCost;

    public string sExplanation;
}
