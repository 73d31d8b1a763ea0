using System.Collections.Generic;
using UnityEngine;

// 作業中: MainGameScript.cs へまとめる
public partial class MainGameScript
{
    /// <summary>
    /// 戦闘マップの読み込み(ColMapLoad から)．
    /// </summary>
    void BattleMapLoad(MapStatus ms) { throw new System.NotImplementedException(); }
    public void FlagUpdate() { throw new System.NotImplementedException(); }
    public void ChoiceReset() { throw new System.NotImplementedException(); }
}
