using System;
using UnityEngine;

//-- システム
/// <summary>
///  メインシステム
/// </summary>
[System.Serializable]
public class MainSystemSaveData{
	/// <summary>
	/// Set by the save routine to mark that this container holds real data; a fresh instance is
	/// false, so the defaults below describe a new game.
	/// </summary>
	public bool saveData;

	/// <summary>
	/// Both volumes start at 5 on a new game; the scale is set by the sound code.
	/// </summary>
	public int bgm = 5;							// BGM音量
	public int se = 5;								// SE音量

	/// <summary>
	/// New game starts on map 1 at tile (3, 4) with 10000 money.
	/// </summary>
	public int	mapNo = 1;					// マップ№
	public int	posX = 3;						// 位置X
	public int	posY = 4;						// 位置Y

	public int money = 10000;						// お金
}

/// <summary>
///  Config
/// </summary>
[System.Serializable]
public class ConfigSaveData{
	/// <summary>
	/// Twelve option slots, each holding the chosen index for one setting; new entries must keep
	/// the array length and the order of the defaults.
	/// </summary>
	public int[] configNo = new int[12]{1,3,2,0,4,0,0,4,0,0,3,3};	// Configの状態
}

//-- 保存データ用のクラス
/// <summary>
///  ステータス
/// </summary>
[System.Serializable]
public class StatusSaveData{
	public int	aNo;					// 代理№

	public bool cEnable;				// キャラの有効性
	public string cName;				// キャラの名前
	public int		cNo;				// キャラ№
	public int		cEventNo;		// 固有イベント№
	public int		cSNo;				// スプライト№
	public bool		cDeath;			// 生存状態

	public int cAlly;					// キャラ味方№
	public int cTeam;					// キャラ部隊№

	// 装備
	public int[] cItemType;			// キャラ武器種類
	public int[] ceItem;				// キャラ装備アイテム
	public int cItemMass;							// キャラの装備アイテムの重量

	// 魔法習得
	public int[] cSkill;				// キャラスキル
	public int[] ceMagic;				// キャラ装備魔法
	public int cMagicMass;							// キャラの装備魔法の重量

	// 配置
	public int[] moveCost;				// 移動力

	// ステータス
	public int cLv;										// キャラLv
	public int cLLv;									// キャラ限界Lv
	public int cGender;								// キャラ性別
	public int cJob;									// キャラ職業
	public int cExp;									// キャラ経験値
	public int cNLUE;									// キャラ後続NLU倍率
	public int cDPer;									// キャラ←の成長率（DEFの成長率）
	public int cNPer;									// キャラ→の現在の成長率（NLUの成長率）

	public int cMHP;									// キャラ最大HP
	public int cMAP;									// キャラ最大AP
	public int cHP;										// キャラHP
	public int cAP;										// キャラAP
	public int cSP;										// キャラSP

	public int cATK;									// 力
	public int cDFE;									// 体
	public int cSPD;									// 速
	public int cTEC;									// 技
	public int cMAT;									// 魔
	public int cMDF;									// 精
	public int cMo;										// 移

	// 所持アイテム
	public int[] cpItem0 = new int[10];								// キャラ所持アイテム（持ち物の№）
	/// <summary>
	/// The four cpItem arrays run in parallel: index i in each describes the same carried item, so
	/// all stay at length 10.
	/// </summary>
	public int[] cpItem1 = new int[10];								// キャラ所持アイテム（種類）
	public int[] cpItem2 = new int[10];								// キャラ所持アイテム（介しているかどうか）
	public int[] cpItem3 = new int[10];								// キャラ所持アイテム（追加特性1）
}

/// <summary>
///  イベントフラグ
/// </summary>
[System.Serializable]
public class EventFlagSaveData{
	/// <summary>
	/// Flags are addressed by event number, so valid numbers are 0 to 499.
	/// </summary>
	public bool[] eFlag = new bool[500];
}
