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


    /// <summary>
    /// 戦闘の毎フレーム、BattleMode の前: 範囲アイコンを隠し、
    /// 範囲を見せているキャラ(enemyRangeCheak)の eTotalRange を今の位置から作り直す
    /// (動けるマスが0、そこから攻撃の届くマスが1~)．
    /// </summary>
    public void FieldRangeReset()
    {
        mgs.FieldIconReset();
        for (int i = 0; i < mgs.cClass.Count; i++)
        {
            Character c = mgs.cClass[i];
            if (c.cEnable && c.cDisplay && c.enemyRangeCheak)
            {
                //移動範囲は写しで数える(cMoveRange は行動中の計算に使う)
                int[,] m = new int[mgs.mapLengthX, mgs.mapLengthY];
                ChaTotalRangeSet(c, c.ctMo, ref m, c.cATKMaxRange, ref c.eTotalRange, false);
            }
        }
    }

    /// <summary>
    /// CPUの装備: 使える武器(種類が装備でき、回数が残り、APが足りる)のうち攻撃力がいちばん高いもの．
    /// 同じなら射程の長いもの．なければ何も装備しない．最後の行は置き場なので見ない．
    /// </summary>
    public void EnemyAutoEquipe(Character c)
    {
        int best = -1;
        for (int i = 0; i < c.cpItem.GetLength(0) - 1; i++)
        {
            ItemStatus it = mgs.mss.stas.itemS[c.cpItem[i, 0]];
            if (c.cpItem[i, 0] > 0 && c.cpItem[i, 1] > 0 && it.iType >= 0 && it.iType <= (int)MainGameScript.ItemList.Core &&
                c.cItemType[it.iType] > 0 && c.cAP >= it.iCostAP)
            {
                if (best < 0)
                {
                    best = i;
                }
                else
                {
                    ItemStatus b = mgs.mss.stas.itemS[c.cpItem[best, 0]];
                    if (it.iATK > b.iATK || (it.iATK == b.iATK && it.iRange > b.iRange))
                    {
                        best = i;
                    }
                }
            }
        }
        c.ceItem[0] = best;
        mgs.StatusUpdate(c);
    }
}
