using UnityEngine;

/// <summary>
/// マップ情報スクリプト．
/// </summary>
public class MapScript : MonoBehaviour
{
	/// <summary>
	/// 現在のマップ
	/// </summary>
	public MapStatus ms;
}
