using UnityEngine;

/// <summary>
/// The VIP mode window; turnnsAmountLvl is the turns level the player picked.
/// </summary>
public class VipModeWindows : MonoBehaviour {
    public static int turnnsAmountLvl = 0;
}
