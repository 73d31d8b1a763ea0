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

}
