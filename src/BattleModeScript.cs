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

    string itemUsedText = "";                                   //アイテム使用の結果

    /// <summary>
    /// フィールドと戦闘準備のアイテム使用．itemF の間、毎フレーム呼ばれる．
    /// 最初のフレーム(inputlag 0)で使って結果を出し、C/Z/X で閉じて itemF を下ろす．
    /// 呼ぶ側は cNo[3], cNo[4] にリストの位置を入れておく．
    /// </summary>
    public void ItemUsed(ref AllyCharacter a, int row)
    {
        GUIScript g = mgs.mss.guis;
        if (MainGameScript.inputlag == 0)
        {
            string text;
            bool used = false;
            mgs.StatusUpdate(ref a);
            int id = row >= 0 && row < a.cpItem.GetLength(0) && a.cpItem[row, 1] > 0 ? a.cpItem[row, 0] : 0;
            ItemStatus it = mgs.mss.stas.itemS[id];
            if (it.iType < 0)
            {
                text = "アイテムが存在しません。";
            }
            else if (it.iType <= (int)MainGameScript.ItemList.Core)
            {
                text = it.iName + "は使用できません。";
            }
            else if (it.iMHP <= 0 && it.iMAP <= 0)
            {
                text = it.iName + "は使っても効果がありません。";
            }
            else if (a.cAP < it.iCostAP)
            {
                text = "APが足りません。(" + it.iName + "はAP" + it.iCostAP + "を使います)";
            }
            else
            {
                int hp = a.cHP;
                int ap = a.cAP - it.iCostAP;
                a.cHP = Mathf.Clamp(hp + it.iMHP, hp, a.ctMHP);
                a.cAP = Mathf.Clamp(ap + it.iMAP, ap, a.ctMAP);
                text = a.cName + "は" + it.iName + "を使った。";
                if (a.cHP > hp)
                {
                    text += "\nHPが" + (a.cHP - hp) + "回復した。";
                }
                if (it.iCostAP > 0)
                {
                    text += "\nAPを" + it.iCostAP + "使った。";
                }
                if (a.cAP > ap)
                {
                    text += "\nAPが" + (a.cAP - ap) + "回復した。";
                }
                //満タンでも使える(最大値で止まる)
                if (a.cHP == hp && a.cAP == ap)
                {
                    text += "\nしかし満タンだったので効果はなかった。";
                }
                a.cpItem[row, 1]--;
                mgs.ItemSort(ref a);
                used = true;
            }
            itemUsedText = text;
            if (used)
            {
                //11 = 回復音
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[11], mgs.mss.bgmses.seVol[11]);
            }
            else
            {
                mgs.mss.seSuc.PlayOneShot(mgs.mss.bgmses.seList[(int)MainGameScript.SEList.CommandInabilitable], mgs.mss.bgmses.seVol[(int)MainGameScript.SEList.CommandInabilitable]);
            }
        }
        MainGameScript.inputlag++;

        //結果を出したまま、使った後のステータスと持ち物を見せる
        int lag = -1;
        g.smallObject.gameObject.SetActive(true);
        g.descriptionObject.gameObject.SetActive(true);
        mgs.BigStatusUIUpdate(ref a);
        mgs.ItemListUI(ref a, 1, ref MainGameScript.cNo[3], ref MainGameScript.cNo[4], 1, ref lag);
        g.smallText.text = itemUsedText + "\nCキー:閉じる";

        if (mgs.mss.inps.keyDown[1] || mgs.mss.inps.keyDown[2] || mgs.mss.inps.keyDown[3])
        {
            mgs.mss.itemF = false;
            MainGameScript.inputlag = 0;
        }
    }
}
