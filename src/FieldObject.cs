/*
 * Serializable record of one field object: type, sprite, grid position, nine transforms, four
 * extra numbers.
 */
using UnityEngine;
using System;

[Serializable]
public class FieldObject
{
    public bool oEnable;
    public int oType;
    public int oSprite;
    public int oPosX;
    public int oPosY;
    public Transform[] oObject = new Transform[9];
    public int[] oExNo = new int[4];     //拡張数値
}
