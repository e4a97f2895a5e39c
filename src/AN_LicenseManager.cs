/*
 * Starts a license check through AN_LicenseManagerProxy, using the key stored in
 * AndroidNativeSettings unless a key is passed in. The string reply given to OnLicenseRequestRes
 * is parsed into an AN_LicenseRequestResult and raised through OnLicenseRequestResult.
 */
using System;
using UnityEngine;

public class AN_LicenseManager : SA_Singleton<AN_LicenseManager>
{

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public static Action<AN_LicenseRequestResult> OnLicenseRequestResult = delegate {};

    

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    //--------------------------------------
    //  PUBLIC METHODS
    //--------------------------------------

    public void StartLicenseRequest() {
        StartLicenseRequest(AndroidNativeSettings.Instance.base64EncodedPublicKey);
    }


    public void StartLicenseRequest(string base64PublicKey) {
        AN_LicenseManagerProxy.StartLicenseRequest(base64PublicKey);
    }


    //--------------------------------------
    //  PRIVATE METHODS
    //--------------------------------------

    private void OnLicenseRequestRes(string data) {
        

        AN_LicenseRequestResult res = (AN_LicenseRequestResult) Enum.Parse(typeof (AN_LicenseRequestResult), data);
        OnLicenseRequestResult(res);
    }
}
