/*
 * Refreshes the shop entries from PlayerManager's purchase flags and fills the upgrade pop-up.
 * shopItems, inAppMenuButtons and shopItemPrices are parallel arrays indexed alike: 0 is no ads, 1
 * is big start and 2 is double growth, matching the switches below. Owned items have their buttons
 * disabled and their purchased marker shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    [Header("Components")]
    public GameObject[] shopItems;
    public Button[] inAppMenuButtons;
    public int[] shopItemPrices;
    public GameObject inAppPopUp;
    public Sprite[] inAppPopUps_Imgs;

    [Header("Other Scirpts")]
    public PlayerManager aPlayerManager;

    void Start()
    {
        inAppPopUp.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Update_Shop()
    {
        for (int i=0; i<shopItems.Length; i++)
        {
            GameObject _buyButton = shopItems[i].transform.Find("buy_button").gameObject;

            Text _buyButtonText = _buyButton.transform.GetChild(0).GetComponent<Text>();
            // Shows one cent under the stored whole price. For example, a price of 3 shows as "BUY
            // 2.99$".
            float setPrice = shopItemPrices[i] - 0.01f;
            _buyButtonText.text = "BUY "+ setPrice + "$"; 

            GameObject _purchased = shopItems[i].transform.Find("purchased").gameObject;

            bool _status = false;

            // Indices above 2 never match a case, so those items always stay buyable.
            switch(i)
            {
                case 0:
                    if (aPlayerManager.noAds)
                    {
                        _status = true;
                    }
                    break;

                case 1:
                    if (aPlayerManager.isBigStart)
                    {
                        _status = true;
                    }
                    break;

                case 2:
                    if (aPlayerManager.is2xGrowth)
                    {
                        _status = true;
                    }
                    break;
            }

            if (_status)
            {
                inAppMenuButtons[i].interactable = false;
                _buyButton.SetActive(false);
                _purchased.SetActive(true);
            }
            else
            {
                inAppMenuButtons[i].interactable = true;
                _buyButton.SetActive(true);
                _purchased.SetActive(false);
            }
        }
    }

    public void Update_inApp_PopUp(int itemNo)
    {
        // Depends on the pop-up's layout: the first child holds the image, its first child holds
        // the button, and that button's first child holds the text.
        Text _popUpText = inAppPopUp.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();

        button_data _popUpButton = inAppPopUp.transform.GetChild(0).GetChild(0).GetComponent<button_data>();

        // For example, item 1 gives the button an id of 8.
        _popUpButton.id = 7 + itemNo;

        Image _popUpImage = inAppPopUp.transform.GetChild(0).GetComponent<Image>();

        float setPrice = shopItemPrices[itemNo] - 0.01f;
    
        switch(itemNo)
        {
            // Item 0 leaves the pop-up's text and image as they were. Items 1 and 2 use pop-up
            // images 0 and 1.
            case 0:
                break;

            case 1:
                _popUpText.text = "BUY " + setPrice + "$";
                _popUpImage.sprite = inAppPopUps_Imgs[0];
                break;

            case 2:
                _popUpText.text = "BUY " + setPrice + "$";
                _popUpImage.sprite = inAppPopUps_Imgs[1];
                break;
        }

        
    }

}
