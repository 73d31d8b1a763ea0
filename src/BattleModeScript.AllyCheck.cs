/*
 * Finds the first enabled, living ally, starting at index cNo and wrapping around, and returns
 * whether one exists and its index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;
using static BattleModeScript;

public partial class BattleModeScript : MonoBehaviour
{
  //バトル中の処理用スクリプト

  public (bool, int) AllyCheck(int cNo)
  { //味方全滅チェック
    bool cActive = false;
    int aryNo = 0;
    for (int i = 0; i < mgs.allyClass.Length; i++)
    {
      // With cNo 2 and three allies, indices 2, 0 and 1 are checked.
      aryNo = (int)Mathf.Repeat(cNo + i, mgs.allyClass.Length);

      if (mgs.allyClass[aryNo].cEnable == true && mgs.allyClass[aryNo].cDeath == false)
      {
        cActive = true;
        break;
      }
    }
    // With no match, the last checked index is returned.
    return (cActive, aryNo);
  }
}
