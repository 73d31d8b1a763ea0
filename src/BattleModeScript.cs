using UnityEngine;

public partial class BattleModeScript : MonoBehaviour
{
    /// <summary>
    /// Public fields are serialized by Unity, so they can be assigned in the Inspector.
    /// </summary>
    public MainGameScript mgs;
    private int x, y, z;
    public int bRange;
    bool dEnd;
    int dPhase,dCount;
    int cNo, dDamage, rCount;
    bool cri, steal,reMember;
    public int turn,doTeam;

    public bool doTeamEnd,doTeamFirst;

    public int phase,cpuCount;

    bool targetBeforeMove;

    public Character target;


    public void ItemUsed(Character c, int row) { throw new System.NotImplementedException(); }
    public void FieldRangeReset() { throw new System.NotImplementedException(); }
    public void DamageCalculation() { throw new System.NotImplementedException(); }
    public void BattleBefore(int a, int b) { throw new System.NotImplementedException(); }
    public void OpenKey(int a, int b) { throw new System.NotImplementedException(); }
    public void EnemyAutoEquipe(Character c) { throw new System.NotImplementedException(); }
    public void EnemyBattleBefore(Character a, Character d, int row) { throw new System.NotImplementedException(); }
}
