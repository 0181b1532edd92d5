/*
 * Holds one blessing's type, value and remaining turns. Assigning RemainTurn updates remainTurn
 * and then invokes OnRemainTurnChange; writing the field directly skips that notification.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class BlessingData {
    public BlessingType type;
    public ObscuredInt val;
    public ObscuredInt remainTurn;
    
	[System.NonSerialized]
    public DCAction<int> OnRemainTurnChange;

    public int RemainTurn
    {
        set
        {
            remainTurn = value;
            OnRemainTurnChange.doAction(remainTurn);
        }

        get
        {
            return remainTurn;
        }
    }
}
