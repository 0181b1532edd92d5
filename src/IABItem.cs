/*
 * Holds a product's ID for each store, plus a state value hidden from the normal inspector.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class IABItem
{
    public string GPItemID;
    public string IOSItemID;

    [HideInNormalInspector]
    public ObscuredInt state;
}
