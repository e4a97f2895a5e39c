/*
 * Carries a loaded advertising id and its ad-tracking flag alongside AN_Result's success state.
 */
using UnityEngine;

public class GP_AdvertisingIdLoadResult : AN_Result {

    public string id = string.Empty;
    public bool isLimitAdTrackingEnabled = false;



    public GP_AdvertisingIdLoadResult(bool IsResultSucceeded) : base(IsResultSucceeded) {}
}
