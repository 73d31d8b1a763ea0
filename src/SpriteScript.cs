using UnityEngine;

/// <summary>
/// 読みこんだスプライト格納スクリプト．
/// </summary>
public class SpriteScript : MonoBehaviour
{
	public Sprite[] fieldMap = new Sprite[100];
	public Sprite[] fieldObject = new Sprite[100];
	public Sprite[] fieldChara = new Sprite[1512];
	/// <summary>
	/// A 126 by 12 grid of character frames, filled from fieldChara by FDC.
	/// </summary>
	public Sprite[,] fdc = new Sprite[126, 12];
	public Sprite shadow;
	public Sprite team;
	public Sprite flag;
	public Sprite end;
	public Sprite cursor;
	public Sprite[] skill = new Sprite[200];

	// UI情報
	public Sprite lockSpr;
	public Sprite okSpr;
	public Sprite ngSpr;
	public Sprite atkSpr;
	public Sprite moveSpr;
	public Sprite itemSpr;
	public Sprite keySpr;
	public Sprite espSpr;
	public Sprite[] button = new Sprite[12];


	/// <summary>
	/// FDCの初期化(start内でこれをするとバグるのでここへ．)
	/// </summary>
	public void FDC()
	{
		// Row i, column j reads fieldChara[i*12+j], so 126 rows use indexes 0 to 1511.
		for (int i = 0; i < fdc.GetLength(0); i++)
			for (int j = 0; j < fdc.GetLength(1); j++)
				fdc[i, j] = fieldChara[i*(fdc.GetLength(1))+j];
	}

	/// <summary>
	/// 処理なし．
	/// </summary>
	public void Start()
	{
	}
}
