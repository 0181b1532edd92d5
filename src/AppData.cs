/*
 * Serializable table of game-balance settings that the rest of the game reads. Unity animation
 * curves and range curves map levels to required experience, blessing values and costs, item
 * option values, monster stat growth and monster rewards. Fixed costs and amounts sit alongside
 * the list of purchasable DiaItemData packs, and GetDiaItemById lets the billing code find a pack
 * from a store product ID.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class AppData
{
	public AnimationCurve reqExpAtLevel;
    public AnimationCurve reqExpAtShopLevel;
    public AnimationCurve reqExpAtTempleLevel;
    public AnimationCurve reqExpAtMercLevel;
    public AnimationCurve blessingValAtLevel;
    public AnimationCurve blessingCostAtLevel;

    public RangeCurve itemOptionHP;
    public RangeCurve itemOptionAtk;
    public RangeCurve itemOptionDef;
    public RangeCurve itemOptionCon;

	public RangeCurve itemOptionCriDamage;
	public RangeCurve itemOptionCriRatio;
	public RangeCurve itemOptionAvoidRatio;

	public RangeCurve itemOptionGoldRatio;

	public ObscuredInt miniumStartGold;

    public DCCost adFreeDiaReward;//루비상품 구매 후 보상
    public DCCost bossReward;     //매머드보스 보상
    public DCCost devilkingReward;//데빌킹 보상

    public AnimationCurve mobStatUpAtk;
    public AnimationCurve mobStatUpDef;
    public AnimationCurve mobStatUpCon;
    public AnimationCurve mobStatUpSpd;
    public AnimationCurve mobStatUpHp;

    public RangeCurve mobRewardGoldPerLevel;
    public RangeCurve mobRewardExpPerLevel;

    public ObscuredInt foodUnit;

    public DCCost foodCost;
    public DCCost timeSkipCost;
    public DCCost recoveryCost;
    public DCCost specialBlessingCost;
    public DCCost rebornCost;
    public DCCost towerTeleportCost;
	public DCCost townPortalCost;
    public DCCost treasureShuffleRetryCost;

    public AnimationCurve criticalRatioByCon;
    public AnimationCurve avoidRatioByCon;
	
    public DiaItemData[] diaItemData;

    /// <summary>
    /// Linear search over diaItemData that compares the ID with both GPItemID and IOSItemID, so one
    /// table serves both stores; the first match is returned, and null comes back when no entry
    /// matches.
    /// </summary>
    public DiaItemData GetDiaItemById(string id)
    {
        foreach (DiaItemData data in diaItemData)
        {
            if (data.GPItemID == id || data.IOSItemID == id)
            {
                return data;
            }
        }

        return null;
    }
}


/// <summary>
/// One purchasable pack: it adds the dia amount, price and bonus to the store IDs and state
/// inherited from IABItem.
/// </summary>
[System.Serializable]
public class DiaItemData : IABItem
{
    public ObscuredInt dia;
    public ObscuredFloat cost;
    public ObscuredInt bonus;
}
