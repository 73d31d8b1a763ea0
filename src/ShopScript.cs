/*
 * Builds the shop's stock for one map: ItemList replaces ss with a fresh ShopStatus and fills
 * itemNo for map 0 or 1, each branch adding its listed numbers and then 151 through 162 before
 * returning. Any other map number leaves itemNo empty.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// 店スクリプト．
/// </summary>
public class ShopScript : MonoBehaviour
{
	/// <summary>
	/// MainGameScript参照用
	/// </summary>
	public MainGameScript mgs;
	/// <summary>
	/// ショップ情報
	/// </summary>
	public ShopStatus ss;

	/// <summary>
	/// 指定マップでの売り物を登録します．
	/// </summary>
	/// <param name="mapNo">マップ番号．</param>
	public void ItemList(int mapNo)
	{
		// A new ShopStatus on each call drops the previous map's stock.
		ss = new ShopStatus();
		ss.itemNo = new List<int>();

		//Map01
		if (mapNo == 0)
		{
			ss.itemNo.Add(2);
			ss.itemNo.Add(3);
			ss.itemNo.Add(12);
			ss.itemNo.Add(13);
			ss.itemNo.Add(22);
			ss.itemNo.Add(23);
			ss.itemNo.Add(32);
			ss.itemNo.Add(33);
			ss.itemNo.Add(42);
			ss.itemNo.Add(43);
			ss.itemNo.Add(52);
			ss.itemNo.Add(53);

			ss.itemNo.Add(101);

			//水色系
			for (int i = 0; i < 12; i++)
			{
				// i runs 0 to 11, so this adds 151 through 162.
				ss.itemNo.Add(151+i);
			}

			return;
		}
		if (mapNo == 1)
		{
			ss.itemNo.Add(3);
			ss.itemNo.Add(4);
			ss.itemNo.Add(13);
			ss.itemNo.Add(14);
			ss.itemNo.Add(23);
			ss.itemNo.Add(24);
			ss.itemNo.Add(33);
			ss.itemNo.Add(34);
			ss.itemNo.Add(43);
			ss.itemNo.Add(44);
			ss.itemNo.Add(53);
			ss.itemNo.Add(54);

			ss.itemNo.Add(102);
			ss.itemNo.Add(103);
			ss.itemNo.Add(112);
			ss.itemNo.Add(113);

			//水色系
			for (int i = 0; i < 12; i++)
			{
				ss.itemNo.Add(151 + i);
			}

			return;
		}

	}
}
