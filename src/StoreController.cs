/*
 * Runs the in-game shop panel: it slides the panel in and out, switches between the gems, stages
 * and free-play item tabs, and keeps every product row's price, owned state and dimming in step
 * with Settings. Gem-priced purchases all pass through buyIfPossible, which deducts from
 * Settings.gemsValue; a success unlocks content in Settings and then refreshes the rows, while a
 * shortfall opens a VISIT_STORE yes/no dialog whose answer comes back through ModalResult.
 * Real-money rows are named by their store product ID, so the same GameObject name is used both to
 * look up a localized price and to start a purchase. Store visibility is held in one property
 * whose setter also drives the game controller's pause flag, and the hide path only clears that
 * flag once the slide-out tween has finished.
 */
using DG.Tweening;
using UnityEngine.Purchasing;
using System;
using System.Text;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Every panel and label here is located through fixed child names or child indexes such as
/// BuySell/Price, BuySellReal/Price, InfoLBL and GemsTab child 0, so renaming objects in the scene
/// silently removes them from the lookups.
/// </summary>
public class StoreController : MonoBehaviour
{   
    public GameControllerScript gameController;
    public ModalController modalDialog;
    
    public GameObject buyItemAnimation;
    
    /// <summary>
    /// Index of the visible tab (0 gems, 1 stages, 2 free-play items); it starts at 0 and changes
    /// only inside changeTab, which also reads the old value to choose the swipe direction.
    /// </summary>
    int tabIndex = 0;
    
    public GameObject GemsTab, StagesTab, ItemsTab;
    
    public GameObject GemsCounter;
    
    public Button GemsBTN;    
    public Text GemsBTNCaption;
    
    public Button StagesBTN;    
    public Text StagesBTNCaption;

    public Button ItemsBTN;    
    public Text ItemsBTNCaption;
    
    public GameObject removeAdsItem;
    public GameObject gemsDoubler;
    public GameObject unlockAllStages;
    
    public GameObject SpecialOffer;
    public GameObject ProductsList;
    
    /// <summary>
    /// Backing value for isStoreVisible; write through the property so the pause state is updated
    /// together with it.
    /// </summary>
    bool isStoreVisibleVal = false;

    public GameObject iosRestorePurchaesBTN;
    public GameObject enterCouponCodeBTN;
    
    /// <summary>
    /// The earn-on-ads button is the first child of GemsTab's first child; hiding it raises each
    /// later sibling by 170 anchored units to close the gap. The activeSelf check makes repeated
    /// calls harmless, so the offset is applied at most once per hide.
    /// </summary>
    void HideEarnOnAdsButton()
        {
            if (GemsTab.transform.GetChild(0).GetChild(0).gameObject.activeSelf == false)
                return;

            GemsTab.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            for (int i=1; i< GemsTab.transform.GetChild(0).transform.childCount; i++)
            {
                RectTransform cc = (RectTransform)(GemsTab.transform.GetChild(0).GetChild(i).transform);
                float x = cc.anchoredPosition.x;
                float oldy = cc.anchoredPosition.y;
                cc.anchoredPosition = new Vector2(x, oldy + 170);
            }
        }

        /// <summary>
        /// Mirror of HideEarnOnAdsButton: it shows the button and lowers each later sibling by 170
        /// units. It returns early if the button is already active, so the two methods alternate
        /// and the rows never drift.
        /// </summary>
        void ShowEarnOnAdsButton()
        {
            if (GemsTab.transform.GetChild(0).GetChild(0).gameObject.activeSelf == true)
                return;
            GemsTab.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            for (int i = 1; i < GemsTab.transform.GetChild(0).transform.childCount; i++)
            {
                RectTransform cc = (RectTransform)(GemsTab.transform.GetChild(0).GetChild(i).transform);
                float x = cc.anchoredPosition.x;
                float oldy = cc.anchoredPosition.y;
                cc.anchoredPosition = new Vector2(x, oldy - 170);
            }
        }


    /// <summary>
    /// Receives every yes/no answer raised by this class; id names the question, btn the answer and
    /// param the subject (a stage or item name). Ids are tested one after another and not with
    /// else, but each call can match only one. The dialog is closed at the end unless a branch
    /// clears hideModal.
    /// </summary>
    public void ModalResult(string id, string btn, string param = "")
    {
        bool hideModal = true;
        // param is the stage name that buyOrSellStage passed along when it asked this question.
        if (id == "SELL_OWNEDSTAGE")
        {
            if (btn == "YES")
            {
                sellOwnedStage(param);
            }
        }
        if (id == "SELL_OWNEDITEM")
        {
            if (btn == "YES")
            {
                sellOwnedItem(param, false);
            }
        }
        if (id == "SELL_OWNEDITEMBG")
        {
            if (btn == "YES")
            {
                sellOwnedItem(param, true);
            }
        }
        // Raised by buyOrSellItem when the FREEPLAY stage isn't owned yet; after the purchase
        // attempt the item rows are refreshed so the unlocked state shows at once.
        if (id == "BUY_FREEPLAYMODE")
        {
            if (btn == "YES")
            {
                // Closed first, since a failed buy opens the store offer in this dialog.
                hideModal = false;
                modalDialog.CloseModalYesNo();
                buyStageFromOutside("FREEPLAY", null);
                updateBuyButtonsForOwned();
            }
        }
        // YES opens the store on the gems tab (index 0).
        if (id == "VISIT_STORE")
        {
            if (btn == "YES")
            {
                showStore(0);


            }
            else
            {
                // On NO the dialog is not closed by this method; askForAD is called instead.
                hideModal = false;
                gameController.askForAD("");
                

            }
        }

        if (hideModal)
        {
            modalDialog.CloseModalYesNo();
        }
    }

    /// <summary>
    /// Setting true always pauses the game. Setting false doesn't simply unpause: the pause flag is
    /// recomputed from isAnyPausingPaused, so the game stays paused while another pausing panel is
    /// still open.
    /// </summary>
    public bool isStoreVisible
    {
        get
        {
            return isStoreVisibleVal;
        }
        set
        {
            isStoreVisibleVal = value;
            if (!value)
            {
                gameController.isGamePaused = gameController.isAnyPausingPaused();
            }
            else
            {
                gameController.isGamePaused = true;
            }
        }
    }

    /// <summary>
    /// Fills in localized real-money prices when both store checks pass. If only the first check
    /// passes, it dims the rows for products already owned and then schedules ReadInAppProducts
    /// with this same method as the callback, so it tries again after the 1-second wait. If
    /// AndroidUtils.isStoreInitialized is false, nothing is changed.
    /// </summary>
    public void updateInAppPricesOnMenu()
    {
        if (AndroidUtils.isStoreInitialized())
        {
            if (Purchaser.checkStoreInitialize())
            {
                // The true argument also returns inactive descendants, so rows in hidden
                // sub-panels still get their price.
                Transform[] childrenArray = GemsTab.GetComponentsInChildren<Transform>(true);
                foreach (Transform item in childrenArray)
                {

                    // Only these product IDs are priced; any other descendant name falls through
                    // the switch untouched. Each case passes the object's own name as the product
                    // ID.
                    switch (item.gameObject.name)
                    {
                        case "swirly.gemspack.5000":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                        case "swirly.gemspack.12500":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                        case "swirly.gemspack.37500":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                        case "swirly.gemspack.70000":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                        case "swirly.gemspack.250000":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                        case "swirly.gemspack.5000000":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                        case "swirly.removeads":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;

                        case "swirly.gemsx2noads":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;

                        case "swirly.unlockallstages":
                            setPriceForRealProducts(item, item.gameObject.name, SwirlyUtils.GetPriceForRealProduct(item.gameObject.name));
                            break;
                    }

                }
            }
            else
            {
                // The fallback branch uses the serialized gemsDoubler and removeAdsItem
                // references, because it has no price lookup to walk the tree for.
                if (Settings.GemsDoublerEnabled)
                {
                    gemsDoubler.GetComponent<CanvasGroup>().alpha = 0.4f;
                    gemsDoubler.transform.Find("InfoLBL").GetComponent<Text>().text = Translator.Get("CODE.STORE.GEMSDOUBLERENABLED.INFO");
                }

                if (Settings.AreAdsRemoved)
                {
                    removeAdsItem.GetComponent<CanvasGroup>().alpha = 0.4f;
                    removeAdsItem.transform.Find("InfoLBL").GetComponent<Text>().text = Translator.Get("CODE.STORE.ADSREMOVED.INFO");
                }

                StartCoroutine(gameController.ReadInAppProducts(1.0f, false, updateInAppPricesOnMenu));
                return;
            }
        }
    }

    /// <summary>
    /// Opens the store, changes tab or closes it, depending on the current visibility. When the
    /// store is hidden it opens the panel and moves to newTabIndex only if that differs from the
    /// current tab; -1 keeps the last tab. When the store is visible, -1 or the current index
    /// closes it and any other index switches tabs.
    /// </summary>
    public void showStore(int newTabIndex = -1 /*0 = Gems, 1 = Stages, 2 = Freeplay items*/)
    {
        // The restore-purchases button is hidden each time this method runs.
        iosRestorePurchaesBTN.SetActive(false);
        
        if (!isStoreVisible)
        {
            if (newTabIndex == 0)
            {                
                SwirlyUtils.RecordAnalyticsScreen("MENU: SHOP GEMS");
            }
            
            // The level menu and the info/credits panel are closed quietly so that only the
            // store's open sound plays.
            gameController.hideLevelMenu(playCloseSound: false);
            gameController.infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().hideInfoCreditsPanel(playSound: false);    
            // Pixel-perfect GUI is turned off while the panel slides in and is turned back on in
            // postSlideIn once the tween ends.
            SwirlyUtils.PixelPerfectGUIOnOff(false);
            gameObject.SetActive(true);

            // Owned states and prices are refreshed before the slide so the panel never appears
            // with stale labels; postSlideIn refreshes the real-money prices a second time.
            updateBuyButtonsForOwned();
            updateInAppPricesOnMenu();
            
            if ((newTabIndex != -1) && (newTabIndex != tabIndex))
            {
                changeTab(newTabIndex);
            }

            // The earn-on-ads row is shown only when a rewarded video is ready at open time; it is
            // not re-checked while the store stays open.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                ShowEarnOnAdsButton();
            }
            else
            {
                HideEarnOnAdsButton();
            }

            // When banner space is needed, the product list is 50 units shorter and moved to local
            // y -380; deactivateStore applies the reverse (+50, y 380) so the sizes don't
            // accumulate across openings.
            if (SwirlyUtils.makeSomePlaceForBannerAds())
            {
                Vector2 sd = ProductsList.transform.GetComponent<RectTransform>().sizeDelta;
                sd = new Vector2(sd.x, sd.y - 50);
                ProductsList.transform.GetComponent<RectTransform>().sizeDelta = sd;
                ProductsList.transform.DOLocalMoveY(-380, 0);
            }

            ((RectTransform)gameObject.transform)
                .DOAnchorPos(new Vector2(0, -700), 0.5f)
                .From()
                .SetEase(Ease.OutBack).OnComplete(postSlideIn);
            SwirlyUtils.MyLogger("SETTa6");
            // The offer text is chosen by the lowercased current language code, falling back to
            // the "default" entry. Both strings are stored in Settings.offerTitle and offerDescr,
            // which setPriceForRealProducts then appends to the gem pack subtitles.
            if (Settings.isSpecialOfferAvailable)
            {
                SwirlyUtils.MyLogger("SETTa AAA 11");

                if (Settings.offerDetails.ContainsKey(Settings.currentLangCode.ToLower()))
                {
                    SwirlyUtils.MyLogger("SETTa AAA 22");
                    Settings.offerTitle = Settings.offerDetails.GetObject(Settings.currentLangCode.ToLower()).GetString("title");
                    Settings.offerDescr = Settings.offerDetails.GetObject(Settings.currentLangCode.ToLower()).GetString("descr");
                }
                else
                {
                    SwirlyUtils.MyLogger("SETTa AAA 33");
                    Settings.offerTitle = Settings.offerDetails.GetObject("default").GetString("title");
                    Settings.offerDescr = Settings.offerDetails.GetObject("default").GetString("descr");
                }
                SwirlyUtils.MyLogger("SETTa AAA 44");
                SpecialOffer.transform.GetChild(0).GetComponent<Text>().text = Settings.offerTitle;
                SpecialOffer.transform.GetChild(1).GetComponent<Text>().text = Settings.offerDescr;

                ((RectTransform)SpecialOffer.transform)
                .DOAnchorPos(new Vector2(170, 300), 0.75f)
                .From()
                .SetDelay(1f)
                .SetEase(Ease.OutBounce).OnStart( () => { SpecialOffer.SetActive(true); });
            }

            // The obscured gem total is cast to int for display.
            GemsCounter.GetComponent<Text>().text = ((int)Settings.gemsValue).ToString();
            gameController.playAudio("game", "menu_open", 1);
            // isContinuePaused stays set until deactivateStore clears it at the end of the
            // slide-out.
            gameController.isContinuePaused = true;

            // Set last so the setter pauses the game only after the panel has been fully set up.
            isStoreVisible = true;
        }
        else
        {
            //INNER TAB NAVITAGTION AMONG TABS
            if ((newTabIndex == -1) || (newTabIndex == tabIndex))
            {
                hideStore(true);
            }
            else
            {
                changeTab(newTabIndex);
            }
        }
    }

    /// <summary>
    /// Tween completion callback from showStore; it restores pixel-perfect rendering and refreshes
    /// real-money prices, which may have loaded during the slide.
    /// </summary>
    void postSlideIn()
    {
        SwirlyUtils.PixelPerfectGUIOnOff(true);
        updateInAppPricesOnMenu();
    }

    /// <summary>
    /// Starts the slide-out only. isStoreVisible stays true until deactivateStore runs at the end
    /// of the tween, so a showStore call during the animation still sees the store as open.
    /// </summary>
    public void hideStore(bool playSound = true)
    {
        if (isStoreVisible)
        {
            // When the offer banner is showing it is lifted away over 0.5 s first, and the panel's
            // drop to y -1100 is delayed by those 0.5 s so the two don't overlap.
            if (SpecialOffer.activeSelf)
            {
                ((RectTransform)SpecialOffer.transform).DOAnchorPos(new Vector2(170, 600), 0.5f, false).SetEase(Ease.InOutBack).
                    OnComplete(() => SpecialOffer.SetActive(false) );

                (((RectTransform)gameObject.transform).DOAnchorPos(new Vector2(0, -1100), 0.3f, false)).SetDelay(0.5f).OnComplete(deactivateStore);
            }
            else
            {
                (((RectTransform)gameObject.transform).DOAnchorPos(new Vector2(0, -1100), 0.3f, false)).SetDelay(0f).OnComplete(deactivateStore);
            }

            if (playSound)
            {
                gameController.playAudio("game", "menu_close", 1);
            }
        }
    }

    /// <summary>
    /// Called when the slide-out completes. In the usual path from hideStore the visible flag is
    /// still true, so the else branch clears the continue pause and sets isStoreVisible false,
    /// which recomputes the game pause. After that, both branches undo the banner-space change and
    /// snap the panel and offer banner back to their resting anchors with zero-length tweens, so
    /// the next From() animation has correct start points.
    /// </summary>
    void deactivateStore()
    {
        if (!isStoreVisible)
        {
            gameObject.gameObject.SetActive(false);
        }
        else
        {
            gameController.isContinuePaused = false;
            isStoreVisible = false;
        }

        if (SwirlyUtils.makeSomePlaceForBannerAds())
        {
            Vector2 sd = ProductsList.transform.GetComponent<RectTransform>().sizeDelta;
            sd = new Vector2(sd.x, sd.y + 50);
            ProductsList.transform.GetComponent<RectTransform>().sizeDelta = sd;
            ProductsList.transform.DOLocalMoveY(380, 0);
        }


        ((RectTransform)gameObject.transform).DOAnchorPos(new Vector2(0, 0), 0f, false);
        ((RectTransform)SpecialOffer.transform).DOAnchorPos(new Vector2(170, -10), 0f, false);

        // Runs in both branches, so the panel always ends up inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches the active tab. Every button is first reset to the inactive colours and only the
    /// chosen one is recoloured. The direction is taken from the old tabIndex: 0 to 2 gives 1, so
    /// the new tab slides in from x +800, while 2 to 0 gives -1, so it comes from -800. For an
    /// index outside 0 to 2, all buttons stay inactive, the tabs and tabIndex are unchanged, and
    /// the swipe sound still plays.
    /// </summary>
    public void changeTab(int newTabIndex)
    {
        GemsBTN.GetComponent<Image>().color = Constants.colorForInActiveTab;
        GemsBTNCaption.color = Constants.colorForDarkBG;
        StagesBTN.GetComponent<Image>().color = Constants.colorForInActiveTab;
        StagesBTNCaption.color = Constants.colorForDarkBG;
        ItemsBTN.GetComponent<Image>().color = Constants.colorForInActiveTab;
        ItemsBTNCaption.color = Constants.colorForDarkBG;

        int direction = ((tabIndex < newTabIndex) ? 1 : -1);

        gameController.playAudio("game", "swipe", 1);

        switch (newTabIndex)
        {
            case 0:
                GemsBTN.GetComponent<Image>().color = Constants.colorForActiveTab;
                GemsBTNCaption.color = Constants.colorForLightBG;
                GemsTab.SetActive(true);
                StagesTab.SetActive(false);
                ItemsTab.SetActive(false);
                tabSwipeAnimation(GemsTab, direction);
                tabIndex = 0;
                SwirlyUtils.RecordAnalyticsScreen("MENU: SHOP GEMS");
                break;
            case 1:
                StagesBTN.GetComponent<Image>().color = Constants.colorForActiveTab;
                StagesBTNCaption.color = Constants.colorForLightBG;
                GemsTab.SetActive(false);
                StagesTab.SetActive(true);
                ItemsTab.SetActive(false);
                tabSwipeAnimation(StagesTab, direction);
                tabIndex = 1;
                SwirlyUtils.RecordAnalyticsScreen("MENU: SHOP STAGES");
                break;
            case 2:
                ItemsBTN.GetComponent<Image>().color = Constants.colorForActiveTab;
                ItemsBTNCaption.color = Constants.colorForLightBG;
                GemsTab.SetActive(false);
                StagesTab.SetActive(false);
                ItemsTab.SetActive(true);
                tabSwipeAnimation(ItemsTab, direction);
                tabIndex = 2;
                SwirlyUtils.RecordAnalyticsScreen("MENU: SHOP FREEPLAY");
                break;

        }
    }
    /// <summary>
    /// Moves one tab to the right; on the last tab (2) it does nothing, so there is no wrap-around.
    /// </summary>
    public void nextTab()
    {
        switch (tabIndex)
        {
            case 0:
                changeTab(1);
                break;
            case 1:
                changeTab(2);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Moves one tab to the left; on tab 0 it does nothing.
    /// </summary>
    public void previousTab()
    {
        switch (tabIndex)
        {
            case 2:
                changeTab(1);
                break;
            case 1:
                changeTab(0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// All tab swipes share the id storeTabSwipeAnim. A swipe that is still running is rewound and
    /// then killed with completion, which settles that tab before the next From() tween records its
    /// start position.
    /// </summary>
    void tabSwipeAnimation(GameObject gObj, int direction)
    {
        if (DOTween.IsTweening("storeTabSwipeAnim"))
        {
            DOTween.Rewind("storeTabSwipeAnim", false);
            DOTween.Kill("storeTabSwipeAnim", true);
        }
        ((RectTransform)gObj.transform).DOAnchorPos(new Vector2(direction * 800, 0), 0.3f, false).From().SetEase(Ease.OutBack).SetId("storeTabSwipeAnim");
    }

    /// <summary>
    /// Returns the Price text under the row's BuySellReal child, or null when the row has no
    /// BuySellReal, which marks it as not a real-money product.
    /// </summary>
    Text getPriceLabelForRealProducts(Transform item)
    {
        Transform tmp = null;
        Text pricelbl = null;
        tmp = item.Find("BuySellReal");
        if (tmp != null)
        {
            pricelbl = tmp.Find("Price").GetComponent<Text>();
        }

        return pricelbl;

    }

    /// <summary>
    /// Returns the row's InfoLBL text, or null when there is none.
    /// </summary>
    Text getSubtitleLabelForRealProducts(Transform item)
    {
        Transform tmp = null;
        Text pricelbl = null;
        tmp = item.Find("InfoLBL");
        if (tmp != null)
        {
            pricelbl = tmp.GetComponent<Text>();
        }

        return pricelbl;

    }

    /// <summary>
    /// Writes a real-money row. Nothing happens unless the row has a price label. Owned one-off
    /// products (gems doubler, ad removal, unlock all stages) are dimmed to 0.4 alpha and their
    /// subtitle says so. Every other product, meaning the gem packs, gets the special-offer
    /// subtitle while an offer is active. The store price is written in every case, owned or not.
    /// </summary>
    void setPriceForRealProducts(Transform item, string productName, string productPrice)
    {
        Text pricetext = null;
        Text subtitle = null;

        pricetext = getPriceLabelForRealProducts(item);
        subtitle = getSubtitleLabelForRealProducts(item);

        SwirlyUtils.MyLogger("SETTT1");


        if (pricetext != null)
        {
            SwirlyUtils.MyLogger(" PRICE LBL NULL ? FOR " + productName + " PRICE? " + productPrice);

            if (productName == "swirly.gemsx2noads")
            {
                SwirlyUtils.MyLogger(" SET FOR GEMSx2");
                if (Settings.GemsDoublerEnabled)
                {
                    SwirlyUtils.MyLogger(" SET FOR GEMSx2 YES");

                        item.GetComponent<CanvasGroup>().alpha = 0.4f;
                        subtitle.text = Translator.Get("CODE.STORE.GEMSDOUBLERENABLED.INFO");
                }
            }

            else if (productName == "swirly.removeads")
            {
                SwirlyUtils.MyLogger(" SET FOR NO ADS");
                if (Settings.AreAdsRemoved)
                {
                    SwirlyUtils.MyLogger(" SET FOR NO ADS YES");
                    item.GetComponent<CanvasGroup>().alpha = 0.4f;
                    subtitle.text = Translator.Get("CODE.STORE.ADSREMOVED.INFO");
                }
            }
            else if (productName == "swirly.unlockallstages")
            {
                SwirlyUtils.MyLogger(" SET FOR UNLOCKSTAGES");
                if (Settings.AreAllStagesUnlocked)
                {
                    SwirlyUtils.MyLogger("ET FOR NO UNLOCKSTAGES YES");
                    item.GetComponent<CanvasGroup>().alpha = 0.4f;
                    subtitle.text = Translator.Get("CODE.STORE.UNLOCKALLSTAGESENABLED.INFO");
                }
            }
            else
            {
                SwirlyUtils.MyLogger("SETTT PRICE?");
                if (Settings.isSpecialOfferAvailable)
                {
                    // The gem count is the third dot-separated part of the product ID:
                    // "swirly.gemspack.12500" gives 12500. With offerMultipier 2, the subtitle
                    // receives 25000 and 12500 as its two format arguments, followed by the offer
                    // title on a new line.
                    int ccc = int.Parse(productName.Split('.')[2]);
                    
                    subtitle.text = string.Format(Translator.Get("CODE.STORE.SPECIALOFFER.INFO"), (Settings.offerMultipier * ccc), ccc) + "\n" + Settings.offerTitle;
                    subtitle.color = Constants.colorForActiveTab;
                }
            }

            pricetext.text = productPrice;
        }
    }

    /// <summary>
    /// Returns the Price text under the item row's BuySell child, or null when the row has no
    /// BuySell.
    /// </summary>
    Text getPriceLabelForItem(Transform item)
    {
        
        Transform tmp = null;
        Text pricelbl = null;
        tmp = item.Find("BuySell");
        if (tmp != null)        
        {
            pricelbl = tmp.Find("Price").GetComponent<Text>();
        }
        
        return pricelbl;  
        
    }

    /// <summary>
    /// Returns the gem Icon image under BuySell, or null. Callers use it only after the price label
    /// was found, which means BuySell exists.
    /// </summary>
    Image getItemGemForItem(Transform item)
    {
        
        Transform tmp = null;
        Image imglbl = null;
        tmp = item.Find("BuySell");
        if (tmp != null)        
        {
            imglbl= tmp.Find("Icon").GetComponent<Image>();
        }
        
        return imglbl;  
        
    }

    /// <summary>
    /// Same lookup as getPriceLabelForItem, used for stage rows.
    /// </summary>
    Text getPriceLabelForStage(Transform item)
    {

        Transform tmp = null;
        Text pricelbl = null;
        tmp = item.Find("BuySell");
        if (tmp != null)
        {
            pricelbl = tmp.Find("Price").GetComponent<Text>();
        }

        return pricelbl;

    }

    /// <summary>
    /// Same lookup as getItemGemForItem, used for stage rows.
    /// </summary>
    Image getItemGemForStage(Transform item)
    {
        
        Transform tmp = null;
        Image imglbl = null;
        tmp = item.Find("BuySell");
        if (tmp != null)        
        {
            imglbl= tmp.Find("Icon").GetComponent<Image>();
        }
        
        return imglbl;  
        
    }

    /// <summary>
    /// Shows a stage row as owned or for sale. For an owned stage the price label is hidden, the
    /// gem icon bounces to local y 50 after a 0.7 s delay and takes the bought colour. For a stage
    /// not owned the label reads "- 800" for a price of 800 and the icon is fully opaque. Rows
    /// without a BuySell/Price child are skipped.
    /// </summary>
    void setPriceForStage(Transform item, string stageName, int stagePrice)
    {
        Text pricetext = null;
        Image itemgemImg = null;
        pricetext = getPriceLabelForStage(item);
        itemgemImg = getItemGemForStage(item);
        if (pricetext != null)
        {
            if (Settings.isStageUnlocked(stageName))
            {
                pricetext.enabled = false;
                (itemgemImg.gameObject.transform).DOLocalMoveY(50f, 0.5f).SetDelay(0.7f).SetEase(Ease.OutBounce);
                itemgemImg.color = Constants.boughtItemGemColor;
            }
            else
            {
                    pricetext.text = "- " + stagePrice.ToString();
                pricetext.enabled = true;
                itemgemImg.color = Constants.colorFullAlpha;
            }

            
        }
       
    }

    /// <summary>
    /// Item counterpart of setPriceForStage. isBG chooses between a background variant and the
    /// regular item of the same name in Settings.isFreePlayItemUnlocked.
    /// </summary>
    void setPriceForItem(Transform item, string itemName, int itemPrice, bool isBG)
    {
        Text pricetext = null;
        Image itemgemImg = null;
        pricetext = getPriceLabelForItem(item);
        itemgemImg = getItemGemForItem(item);
        if (pricetext != null)
        {
            if (Settings.isFreePlayItemUnlocked(itemName, isBG))
            {
                pricetext.enabled = false;
                (itemgemImg.gameObject.transform).DOLocalMoveY(50f, 0.5f).SetDelay(0.7f).SetEase(Ease.OutBounce);
                itemgemImg.color = Constants.boughtItemGemColor;
            }
            else
            {
                pricetext.text = "- "+itemPrice.ToString();
                itemgemImg.color = Constants.colorFullAlpha; 
            }

            
        }
       
    }

    /// <summary>
    /// Refreshes every gem-priced row. On the items tab the row name chooses a fixed price: a BG_
    /// prefix means the background variant, which is passed without the prefix and with isBG true.
    /// "10 CREDITS" and "FREEPLAY" use the stage path. On the stages tab every descendant transform
    /// is sent to setPriceForStage with its own name, and any that lack a BuySell/Price child
    /// return there without change.
    /// </summary>
    public void updateBuyButtonsForOwned()
    {
        Transform[] childrenArray = ItemsTab.GetComponentsInChildren<Transform>(true);
        foreach (Transform item in childrenArray)
        {
            switch (item.gameObject.name)
            {
                case "10 CREDITS":
                        setPriceForStage(item, "10 CREDITS", 800);
                        break;
                case "FREEPLAY":
                        setPriceForStage(item, "FREEPLAY", 100);
                        break;
                //FREEplay ITEMS
                case "Circle":
                        setPriceForItem(item, "Circle", 400, false);
                     break;
                case "Square":
                        setPriceForItem(item, "Square", 400, false);
                        break;
                case "Triangle":
                        setPriceForItem(item, "Triangle", 400, false);
                        break;
                case "Gear":
                        setPriceForItem(item, "Gear", 400, false);
                        break;
                case "Hearts":
                        setPriceForItem(item, "Hearts", 400, false);
                        break;
                case "Lollipop":
                        setPriceForItem(item, "Lollipop", 400, false);
                        break;
                case "Pizza":
                        setPriceForItem(item, "Pizza", 400, false);
                        break;
                case "Leaves":
                        setPriceForItem(item, "Leaves", 400, false);
                        break;
                case "Birthday":
                        setPriceForItem(item, "Birthday", 800, false);
                        break;
                case "Animals":
                        setPriceForItem(item, "Animals", 800, false);
                        break;
                case "Planets":
                        setPriceForItem(item, "Planets", 800, false);
                        break;
                case "Summertime":
                        setPriceForItem(item, "Summertime", 1000, false);
                        break;
                case "Boyslife":
                        setPriceForItem(item, "Boyslife", 1000, false);
                        break;
                case "Backschool":
                        setPriceForItem(item, "Backschool", 1000, false);
                        break;
                case "Halloween":
                        setPriceForItem(item, "Halloween", 1500, false);
                        break;
                case "Christmas":
                        setPriceForItem(item, "Christmas", 1500, false);
                        break;
                case "BG_Hearts":
                        setPriceForItem(item, "Hearts", 600, true);
                        break;
                case "BG_Lollipop":
                        setPriceForItem(item, "Lollipop", 600, true);
                        break;
                case "BG_Pizza":
                        setPriceForItem(item, "Pizza", 600, true);
                        break;
                case "BG_Leaves":
                        setPriceForItem(item, "Leaves", 600, true);
                        break;
                case "BG_Birthday":
                        setPriceForItem(item, "Birthday", 1000, true);
                        break;
                case "BG_Animals":
                        setPriceForItem(item, "Animals", 1000, true);
                        break;
                case "BG_Planets":
                        setPriceForItem(item, "Planets", 1000, true);
                        break;
                case "BG_Summertime":
                        setPriceForItem(item, "Summertime", 1000, true);
                        break;
                case "BG_Boyslife":
                        setPriceForItem(item, "Boyslife", 1000, true);
                        break;
                case "BG_Backschool":
                        setPriceForItem(item, "Backschool", 1000, true);
                        break;
                case "BG_Halloween":
                        setPriceForItem(item, "Halloween", 1500, true);
                        break;
                case "BG_Christmas":
                        setPriceForItem(item, "Christmas", 1500, true);
                        break;

            }
        }

        childrenArray = StagesTab.GetComponentsInChildren<Transform>(true);
        foreach (Transform item in childrenArray)
        {
            setPriceForStage(item, item.gameObject.name, Settings.getStagePrice(item.gameObject.name));
        }
        
    }


    /// <summary>
    /// Reached only through the SELL_OWNEDITEM and SELL_OWNEDITEMBG answers. It locks the item
    /// again and refunds its full Settings price, then redraws the gem text and the rows.
    /// </summary>
    void sellOwnedItem(string itemName, bool isBG)
    {        
        Settings.lockFreePlayItem(itemName, isBG);        
        Settings.gemsValue += (ObscuredInt)Settings.getItemPrice(itemName, isBG);        
        gameController.updateGemsText();
        updateBuyButtonsForOwned();
        sellAnimation();
    }
    /// <summary>
    /// Locks the stage again and refunds half its price using integer division: 800 refunds 400,
    /// and 101 refunds 50. The refund amount offered in buyOrSellStage's question uses the same
    /// halving.
    /// </summary>
    void sellOwnedStage(string stageName)
    {
        Settings.lockStage(stageName);
        Settings.gemsValue += (ObscuredInt)(Settings.getStagePrice(stageName) / 2);   
        gameController.updateGemsText();
        updateBuyButtonsForOwned();
        sellAnimation();
    }
    /// <summary>
    /// Deducts the price only when the balance covers it; a balance equal to the price drops to 0.
    /// On failure nothing is changed and the caller shows the VISIT_STORE question.
    /// </summary>
    bool buyIfPossible(int stagePrice)
    {
        if (Settings.gemsValue >= stagePrice)
        {
            Settings.gemsValue -= (ObscuredInt)stagePrice;            
            gameController.updateGemsText();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Buys a colour set for a stage from outside the store. With no clicked object, the purchase
    /// particles play at the game controller's circle, through buyAnimation's fallback.
    /// </summary>
    public void buyColorFromOutside(string stageName, int whichColors, GameObject itemClicked = null)
    {
        if (buyIfPossible(Settings.getStageColorsPrice(stageName)))
        {
            Settings.unlockColors(stageName, whichColors);            
            buyAnimation(itemClicked != null ? itemClicked.transform : null);
            SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems spent", "Buy " + whichColors.ToString() + " colors for " + stageName, Settings.getStageColorsPrice(stageName));
        }
        else
        {
            gameController.playAudio("voice", "voice_nogems", 1);
            modalDialog.ShowModalYesNo("VISIT_STORE", ModalButtonsType.YESNO, Translator.Get("CODE.STORE.BUYCOLORS.MODAL"), ModalResult);
            SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems NO GEMS", "Buy colors impossible", Settings.getStageColorsPrice(stageName));
        }
    }

    /// <summary>
    /// Buys a stage by name at its Settings price; with a null transform the particles fall back to
    /// the game controller's circle. Unlike buyOrSellStage it doesn't check whether the stage is
    /// already owned.
    /// </summary>
    public void buyStageFromOutside(string stageName, Transform btnToAnimate)
    {
        if (buyIfPossible(Settings.getStagePrice(stageName)))
        {
            Settings.unlockLevel(stageName);            
            buyAnimation(btnToAnimate);
            SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems spent", "Buy stage", Settings.getStagePrice(stageName));
        }
        else
        {
            gameController.playAudio("voice", "voice_nogems", 1);
            modalDialog.ShowModalYesNo("VISIT_STORE", ModalButtonsType.YESNO, Translator.Get("CODE.STORE.BUYCOLORS.MODAL"), ModalResult);
            SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems NO GEMS", "Buy stage impossible", Settings.getStagePrice(stageName));
        }
    }

    /// <summary>
    /// Returns true only when the item was bought by this call. An item that is already unlocked
    /// returns false with no dialog, just like a failed purchase, so the caller can't tell the two
    /// apart from the result.
    /// </summary>
    public bool buyFreePlayFromOutside(string itemName, bool isBG, Transform btnToAnimate)
    {
        bool justBOUGHTITEMATMENU = false;
        if (!Settings.isFreePlayItemUnlocked(itemName, isBG))
        {
            if (buyIfPossible(Settings.getItemPrice(itemName, isBG)))
            {
                Settings.unlockFreePlayItem(itemName, isBG);
                buyAnimation(btnToAnimate);
                justBOUGHTITEMATMENU = true;
                SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems spent", "Buy freeplay " + itemName+" IsBG: "+isBG.ToString(), Settings.getItemPrice(itemName, isBG));
            }
            else
            {
                justBOUGHTITEMATMENU = false;
                gameController.playAudio("voice", "voice_nogems", 1);
                modalDialog.ShowModalYesNo("VISIT_STORE", ModalButtonsType.YESNO, Translator.Get("CODE.STORE.BUYCOLORS.MODAL"), ModalResult);
                SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems NO GEMS", "Buy freeplay item impossible", Settings.getItemPrice(itemName, isBG));
            }
        }
        return justBOUGHTITEMATMENU;
    }

    /// <summary>
    /// Free-play items require the FREEPLAY stage. Without it the BUY_FREEPLAYMODE question is
    /// shown, quoting the stage price, and ModalResult handles the purchase. An item that is
    /// already unlocked does nothing here.
    /// </summary>
    void buyOrSellItem(Transform item, string itemName, int itemPrice, bool isBG)
    {   
        if (!Settings.isStageUnlocked("FREEPLAY"))
        {           
            modalDialog.ShowModalYesNo("BUY_FREEPLAYMODE", ModalButtonsType.YESNO, string.Format(Translator.Get("CODE.STORE.UNLOCK.FREEPLAY.MODAL"), Settings.getStagePrice("FREEPLAY")), ModalResult);
        }
        else
        {
            if (!Settings.isFreePlayItemUnlocked(itemName, isBG))
            {
                if (buyIfPossible(itemPrice))
                {
                    Settings.unlockFreePlayItem(itemName, isBG);
                    // The row is redrawn at once so the price disappears before the next full
                    // refresh.
                    setPriceForItem(item, itemName, itemPrice, isBG);
                    buyAnimation(item);
                    SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems spent", "Buy " + itemName, itemPrice);
                }
                else
                {
                    gameController.playAudio("voice", "voice_nogems", 1);
                    modalDialog.ShowModalYesNo("VISIT_STORE", ModalButtonsType.YESNO, Translator.Get("CODE.STORE.BUYCOLORS.MODAL"), ModalResult);
                    SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems NO GEMS", "Buy impossible " + itemName, itemPrice);
                }
            }
        }
    }

    /// <summary>
    /// Sends the click by the row's grandparent: rows two levels under ItemsTab take the item path
    /// and all others take the stage path. The row must therefore have a parent and a grandparent.
    /// </summary>
    void buyThis(Transform item, string itemName, int itemPrice, bool isBG)
    {
        
        if (item.parent.parent.name == "ItemsTab")
        {
            buyOrSellItem(item, itemName, itemPrice, isBG);
        }
        else
        {
            buyOrSellStage(item, itemName, itemPrice);
        }
    }

    /// <summary>
    /// Buys a stage that isn't owned yet. For an owned stage it asks instead whether to return it,
    /// passing stageName as the dialog parameter so that ModalResult can call sellOwnedStage with
    /// it.
    /// </summary>
    void buyOrSellStage(Transform item, string stageName, int stagePrice)
    {        
        if (!Settings.isStageUnlocked(stageName))
        {
            if (buyIfPossible(stagePrice))
            {
                Settings.unlockLevel(stageName);
                setPriceForStage(item, stageName, stagePrice);
                buyAnimation(item);
                SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems spent", "Buy " + stageName, stagePrice);
            }
            else
            {
                gameController.playAudio("voice", "voice_nogems", 1);
                modalDialog.ShowModalYesNo("VISIT_STORE", ModalButtonsType.YESNO, Translator.Get("CODE.STORE.BUYCOLORS.MODAL"), ModalResult);
                SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems NO GEMS", "Buy impossible " + stageName, stagePrice);
            }
        }
        else
        {
            // The refund shown here uses the same integer halving as sellOwnedStage, so the
            // offered and the credited amounts agree.
            modalDialog.ShowModalYesNo("SELL_OWNEDSTAGE", ModalButtonsType.YESNO, string.Format("You already own this stage! Do you want to give it back and recover {0} gems of your initial purchase?", (stagePrice / 2)), ModalResult, stageName);
        }
    }
    /// <summary>
    /// Spends gems on continues; howMany is passed to continueAddDel.
    /// </summary>
    void buyCredits(Transform item, int howMany, int stagePrice)
    {
        if (buyIfPossible(stagePrice))
        {
            gameController.continueAddDel(howMany);
            buyAnimation(item);
            SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems spent", "Buy continues", stagePrice);
        }
        else
        {
            gameController.playAudio("voice", "voice_nogems", 1);
            modalDialog.ShowModalYesNo("VISIT_STORE", ModalButtonsType.YESNO, Translator.Get("CODE.STORE.BUYCOLORS.MODAL"), ModalResult);
            SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Gems NO GEMS", "Buy continues impossible", stagePrice);
        }
    }

    /// <summary>
    /// Entry point for every gem-priced row button. whichMode is true for rows outside ItemsTab,
    /// and there prices come from getStagePrice; inside ItemsTab they come from getItemPrice. For
    /// example, BG_Pizza under ItemsTab costs getItemPrice("Pizza", true) and goes on to
    /// buyOrSellItem. A BG_ name drops its prefix and sets isBG. "10 CREDITS" always goes to
    /// buyCredits, whatever tab it sits in.
    /// </summary>
    public void buy(GameObject itemInStore)
    {
        bool whichMode = true;        
        if(itemInStore.transform.parent.parent.name == "ItemsTab")
        {
            whichMode = false;
        }                
        switch (itemInStore.name)
        {
            case "10 CREDITS":
                
                    buyCredits(itemInStore.transform, 10, Settings.getStagePrice("10 CREDITS"));
                    break;

            case "BG_Hearts":

                buyThis(itemInStore.transform, "Hearts", whichMode ? Settings.getStagePrice("Hearts") : Settings.getItemPrice("Hearts", true), true);

                break;

            case "BG_Lollipop":

                buyThis(itemInStore.transform, "Lollipop", whichMode ? Settings.getStagePrice("Lollipop") : Settings.getItemPrice("Lollipop", true), true);

                break;

            case "BG_Pizza":

                buyThis(itemInStore.transform, "Pizza", whichMode ? Settings.getStagePrice("Pizza") : Settings.getItemPrice("Pizza", true), true);

                break;

            case "BG_Leaves":

                buyThis(itemInStore.transform, "Leaves", whichMode ? Settings.getStagePrice("Leaves") : Settings.getItemPrice("Leaves", true), true);

                break;

            case "BG_Birthday":
                buyThis(itemInStore.transform, "Birthday", whichMode ? Settings.getStagePrice("Birthday") : Settings.getItemPrice("Birthday", true), true);
                break;
            case "BG_Animals":
                buyThis(itemInStore.transform, "Animals", whichMode ? Settings.getStagePrice("Animals") : Settings.getItemPrice("Animals", true), true);
                break;
            case "BG_Planets":
                buyThis(itemInStore.transform, "Planets", whichMode ? Settings.getStagePrice("Planets") : Settings.getItemPrice("Planets", true), true);
                break;

            case "BG_Summertime":
                buyThis(itemInStore.transform, "Summertime", whichMode ? Settings.getStagePrice("Summertime") : Settings.getItemPrice("Summertime", true), true);
                break;
            case "BG_Boyslife":
                buyThis(itemInStore.transform, "Boyslife", whichMode ? Settings.getStagePrice("Boyslife") : Settings.getItemPrice("Boyslife", true), true);
                break;
            case "BG_Backschool":
                buyThis(itemInStore.transform, "Backschool", whichMode ? Settings.getStagePrice("Backschool") : Settings.getItemPrice("Backschool", true), true);
                break;
            case "BG_Halloween":
                buyThis(itemInStore.transform, "Halloween", whichMode ? Settings.getStagePrice("Halloween") : Settings.getItemPrice("Halloween", true), true);
                break;
            case "BG_Christmas":
                buyThis(itemInStore.transform, "Christmas", whichMode ? Settings.getStagePrice("Christmas") : Settings.getItemPrice("Christmas", true), true);
                break;

            default:
                // Any name not listed is used as it stands, as a stage or as a regular item
                // depending on the row's tab.
                buyThis(itemInStore.transform, itemInStore.name, whichMode ? Settings.getStagePrice(itemInStore.name): Settings.getItemPrice(itemInStore.name, false), false);                
                break;

        }
    }

    /// <summary>
    /// Spawns the purchase particle prefab at the given transform's position and rotation, or at
    /// the game controller's circle when none is given.
    /// </summary>
    void buyAnimation(Transform itemForAnimation = null)
    {
        if (itemForAnimation == null)
        {
            itemForAnimation = gameController.GetComponent<GameControllerScript>().circle.transform;
        }
        GameObject buyItemAnimationCP = Instantiate(buyItemAnimation, new Vector3(itemForAnimation.position.x, itemForAnimation.position.y, itemForAnimation.position.z), itemForAnimation.rotation) as GameObject;		
        buyItemAnimationCP.GetComponent<ParticleSystem>().Play();
        
    }

    /// <summary>
    /// Selling has no particles; it only plays the buy sound.
    /// </summary>
    void sellAnimation()
    {        
            gameController.playAudio("game", "buy_sound", 1);
    }

    public void EarnOnAds()
    {
        SwirlyUtils.EarnOnAds("gems");
    }

    /// <summary>
    /// The clicked object's name is the store product ID, the same names that
    /// updateInAppPricesOnMenu prices.
    /// </summary>
    public void buyGemsForRealMoney(GameObject itemID)
    {
        Debug.Log("coming " + itemID);
        Purchaser.Instance.BuyProductID(itemID.name);
    }

    /// <summary>
    /// Overwrites the counter text with the string passed in, with no formatting.
    /// </summary>
    public void updateGemsInfo(string gems)
    {
        SwirlyUtils.MyLogger("@@ UPDATED UPDATED "+gems);
        GemsCounter.GetComponent<Text>().text = gems;
    }

    /// <summary>
    /// Acts only while an offer is available. An offerURL equal to "CC" opens coupon entry instead
    /// of a page. Any other non-empty value has escaped slashes "\/" turned back into "/" before it
    /// is opened, so "a\/b" becomes "a/b". When offerURL is empty nothing happens.
    /// </summary>
    public void openSpecialOfferURL()
    {
        if (Settings.isSpecialOfferAvailable)
        {
            if (Settings.offerURL != "")
            {
                if (Settings.offerURL != "CC")
                {
                    SwirlyUtils.MyLogger(Settings.offerURL.Replace("\\/", "/"));
                    SwirlyUtils.visitURL(Settings.offerURL.Replace("\\/", "/"));
                }
                else
                {
                    gameController.EnterCoupon();
                }
            }
        }



    }

    public void OnRestorePurchasesBTNClick()
    {
       

    }
}
