/*
 * Connects UI buttons to the Evsarix SDK. Awake publishes the component through the static
 * instance. Start registers two banner ads, hands the inspector-assigned controller to the SDK
 * and, depending on the saved RemoveAd flag, either reports the banner placement or dims the
 * remove-ad buttons. Most handlers end in AppEvents.Report with a placement name, sometimes after
 * a parameterised event sent through FlurryReporter. The purchase, restore, unlock and continue
 * flows set flags on EvsarixController.Instance before calling the store or reporting, and this
 * class never resets them. The return...Poss methods read integers from the SDK cargo, and
 * PopUpWarningInternet swaps the current GameController panel for the NoInternet object.
 */
using UnityEngine;
using System.Collections;
using Evsarix.Unity;
using Evsarix;
using Evsarix.Taboola;
using Evsarix.AppStatus;
using UnityEngine.UI;
using Evsarix.BannerAd;
using System;
using Evsarix.Takeover;
using Evsarix.VirtualStore;
using Evsarix.AppEvent;
using Evsarix.UserReAcquisition;
using UnityEngine.EventSystems;
/// <summary>
/// Routes ad, store, support and analytics taps to the Evsarix SDK; every network action first
/// checks reachability and shows the NoInternet dialog when offline.
/// </summary>
public class EvsarixSetup : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is only usable once this object has awoken; a second instance would
    /// overwrite it.
    /// </summary>
    public static EvsarixSetup instance;
    /// <summary>
    /// ShowBanner goes through this field, while the purchase, unlock and continue flows use the
    /// static EvsarixController.Instance.
    /// </summary>
    public EvsarixController callback;
    /// <summary>
    /// changeRemoveButtonStatus reads indices 0 and 1 of this array and of RemoveAdEvent, so both
    /// need at least two entries.
    /// </summary>
    public Image[] RemoveAdImage;
    public EventTrigger[] RemoveAdEvent;
    /// <summary>
    /// Only PopUpWarningInternet toggles this object, always to the status it is given.
    /// </summary>
    public GameObject NoInternet;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        Takeovers.ShowBuiltinUI = true;

        // One banner is registered by size only and one under the name "banner", which is the name
        // Start reports below while ads are on.
        BannerAds.RegisterBannerAd(BannerSize.Size728x90);
        
        BannerAds.RegisterBannerAd("banner", BannerSize.Size320x50);

        Evsarix.Evsarix.AddCallback(callback);
        
        // Any value but 1 counts as ads still on, including the 0 that GetInt returns for a
        // missing key, so a first launch reports the banner placement. With 1, both remove-ad
        // buttons are dimmed and disabled instead.
        if (PlayerPrefs.GetInt("RemoveAd") != 1)
        {
            AppEvents.Report("banner");
        }
        else
        {
            changeRemoveButtonStatus(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            PopUpWarningInternet(true);
        }
    }

    /// <summary>
    /// Only false changes the images, setting them to white at alpha 0.5; true re-enables the two
    /// triggers and leaves the image colors as they are.
    /// </summary>
    public void changeRemoveButtonStatus(bool status)
    {
        if (status == false)
        {
            RemoveAdImage[0].color = new Color(1, 1, 1, 0.5f);
            RemoveAdImage[1].color = new Color(1, 1, 1, 0.5f);
        }
        RemoveAdEvent[0].enabled = status;
        RemoveAdEvent[1].enabled = status;
    }

    public void ShowBanner(bool status)
    {
        callback.ShowBanner(status);
    }

    public void CustomerSupport()
    {
        // internetReachability reports only which kind of network is available, so a local network
        // without internet access still passes this check; only NotReachable leads to the dialog.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            AppEvents.Report("customersupport");
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    public void PrivacyPolicy()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            AppEvents.Report("privacypolicy");
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    /// <summary>
    /// Reports the "featured" placement only while ads are on. Unlike the other network handlers,
    /// it neither checks reachability nor shows the dialog.
    /// </summary>
    public void ChartBoost()
    {
        if (PlayerPrefs.GetInt("RemoveAd") != 1)
        {
            AppEvents.Report("featured");
        }
    }
    
    /// <summary>
    /// Reports whatever placement name the caller passes, with no reachability or RemoveAd check.
    /// </summary>
    public void Tapjoy(string index)
    {
        AppEvents.Report(index);
    }

    public void Rate()
    {
        Debug.Log(Application.internetReachability);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The parameterised event goes out first, then the "Rate" placement; gamePlayed is
            // sent as a string.
            Hashtable temp = new Hashtable();
            temp.Add("gamePlayed", GameController.instance.gamePlayed.ToString());
            FlurryReporter("Tap Rating Star", temp);
            AppEvents.Report("Rate");
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    //----------------------------coninue play for havin high score
    public void Continue()
    {
        Hashtable temp = new Hashtable();

        // score is the current score as a percentage of the saved Score record: 150 against a
        // saved 600 gives 0.25 * 100 = 25. It is added as a float, whereas the other events in
        // this class send strings.
        temp.Add("score", (GameController.instance.Score * 1.0f) / (PlayerPrefs.GetInt("Score") * 1.0f) * 100f);

        FlurryReporter("Tap Continue Game", temp);
        // contin is raised before either branch, so it is set in the editor too, where the round
        // replays at once instead of reporting "Unlock". Unlike Unlock, this path has no
        // reachability check.
        EvsarixController.Instance.contin = true;
        if (!Application.isEditor)
            AppEvents.Report("Unlock");
        else
            GameController.instance.ReplayTheRound();
    }
    //--------------------------------------load video unlock
    public void Unlock(string index)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // unlock and unlockChar are set before the "Unlock" placement is reported; Continue
            // reports the same placement but sets contin instead.
            EvsarixController.Instance.unlock = true;
            EvsarixController.Instance.unlockChar = index;

            Hashtable temp = new Hashtable();
            temp.Add("gamePlayed", GameController.instance.gamePlayed.ToString());
            FlurryReporter("Watch Video To Unlock Characters", temp);
            AppEvents.Report("Unlock");
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    public void VirtualStore()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Does nothing while Pruchasing is set or ads are removed, and shows nothing to the
            // user in that case.
            if (!EvsarixController.Instance.Pruchasing && PlayerPrefs.GetInt("RemoveAd") != 1)
            {
                EvsarixController.Instance.Pruchasing = true;
                // This calls the SDK's Restore with purchase set to true. Restore below calls the
                // same SDK method with purchase false, and that flag is the only difference
                // between the two calls.
                EvsarixController.Instance.purchase = true;
                Evsarix.VirtualStore.VirtualStore.Restore();
            }
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    public void Purchase()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (PlayerPrefs.GetInt("RemoveAd") != 1)
            {
                // Sets Pruchasing, then buys the "removead" item; unlike VirtualStore, this method
                // does not check Pruchasing first.
                EvsarixController.Instance.Pruchasing = true;
                Evsarix.VirtualStore.VirtualStore.Purchase("removead");
            }
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    public void Restore()
    {
        
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Restoring blocks a second restore while it is set. The event is logged only while
            // ads are on, but the SDK restore runs either way.
            if (!EvsarixController.Instance.Restoring)
            {
                EvsarixController.Instance.Restoring = true;
                if (PlayerPrefs.GetInt("RemoveAd") != 1)
                {
                    Hashtable temp = new Hashtable();
                    temp.Add("gamePlayed", GameController.instance.gamePlayed.ToString());
                    // numberOfLaunching reads as 0 when the key is missing.
                    temp.Add("numberOfLaunching", PlayerPrefs.GetInt("numberOfLaunching").ToString());
                    FlurryReporter("Tap Unlock Full Game", temp);
                }
                EvsarixController.Instance.purchase = false;
                Evsarix.VirtualStore.VirtualStore.Restore();
            }
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    //----------------------------------------event report
    public void FlurryReporter(string eventName, Hashtable @params)
    {
        // Every parameterised event in this class passes through here, with its keys and values
        // handed to AppEvents.Report as given.
        AppEvents.Report(eventName, @params);
    }

    //----------------------------------------moreApp
    public void MoreApp()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Hashtable temp = new Hashtable();
            temp.Add("gamePlayed", GameController.instance.gamePlayed.ToString());
            FlurryReporter("Tap More Apps", temp);
            AppEvents.Report("moreapps");
        }
        else
        {
            PopUpWarningInternet(true);
        }
    }

    /// <summary>
    /// The cargo key takeOverPoss holds a Hashtable of Hashtables; this returns the "poss" of the
    /// first inner table that has one. Hashtable enumeration order is unspecified, so with several
    /// such entries any one may win. It returns -1 when the key or every "poss" is missing, or when
    /// a step throws, such as a non-Hashtable value or a non-numeric poss.
    /// </summary>
    public int returnNewPoss()
    {
        try
        {
            var cargo = Evsarix.Evsarix.GetCargo();
            if (cargo.ContainsKey("takeOverPoss"))
            {
                var data = cargo["takeOverPoss"] as Hashtable;
                foreach (var value in data.Values)
                {
                    var dict = (Hashtable)value;
                    if (dict.ContainsKey("poss"))
                    {
                        // Convert.ToInt32 accepts numbers or numeric strings, and rounds a
                        // fractional number to the nearest integer, with halves going to the even
                        // one.
                        return Convert.ToInt32(dict["poss"]);
                    }

                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Fail to get Envar, " + ex.Message);
        }
        return -1;
    }

    /// <summary>
    /// Same lookup as returnNewPoss, under the key videoRandomPoss.
    /// </summary>
    public int returnVideoPoss()
    {
        try
        {
            var cargo = Evsarix.Evsarix.GetCargo();
            if (cargo.ContainsKey("videoRandomPoss"))
            {
                var data = cargo["videoRandomPoss"] as Hashtable;
                foreach (var value in data.Values)
                {
                    var dict = (Hashtable)value;
                    if (dict.ContainsKey("poss"))
                    {
                        return Convert.ToInt32(dict["poss"]);
                    }

                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Fail to get Envar, " + ex.Message);
        }
        return -1;
    }

    /// <summary>
    /// Same lookup as returnNewPoss, under the key highScorePoss.
    /// </summary>
    public int returnHighScorePoss()
    {
        try
        {
            var cargo = Evsarix.Evsarix.GetCargo();
            if (cargo.ContainsKey("highScorePoss"))
            {
                var data = cargo["highScorePoss"] as Hashtable;
                foreach (var value in data.Values)
                {
                    var dict = (Hashtable)value;
                    if (dict.ContainsKey("poss"))
                    {
                        return Convert.ToInt32(dict["poss"]);
                    }

                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Fail to get Envar, " + ex.Message);
        }
        return -1;
    }

    /// <summary>
    /// true sets activeDialog and hides the panel for the current Situation (1 main, 2 settings, 3
    /// result plus score), and false shows it again. In both directions that panel's Animator is
    /// disabled first and stays disabled here. Any other Situation only toggles NoInternet.
    /// </summary>
    public void PopUpWarningInternet(bool status)
    {
        if (status)
        {
            GameController.instance.activeDialog = true;
        }
        else
        {
            GameController.instance.activeDialog = false;
        }
        if (GameController.instance.Situation == 1)
        {
            GameController.instance.MainPanel.GetComponent<Animator>().enabled = false;
            GameController.instance.MainPanel.gameObject.SetActive(!status);
        }
        else if (GameController.instance.Situation == 2)
        {
            GameController.instance.SettingPanel.GetComponent<Animator>().enabled = false;
            GameController.instance.SettingPanel.gameObject.SetActive(!status);
        }
        else if (GameController.instance.Situation == 3)
        {
            GameController.instance.ResultPanel.GetComponent<Animator>().enabled = false;
            GameController.instance.ResultPanel.gameObject.SetActive(!status);
            GameController.instance.ScorePanel.gameObject.SetActive(!status);
        }
        NoInternet.SetActive(status);
    }
}
