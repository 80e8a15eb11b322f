/*
 * Highlights this button when the running sale targets an item on pageToCheck. Awake collects the
 * myBuy ids of every BuyWithMoneyButton under that page, inactive ones included. On each enable,
 * if a sale is running and its item is in that list, the button gets Select(true) and its flash
 * child shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckMeIfIHaveFlashSale : MonoBehaviour {

    [SerializeField]
    private UIPage pageToCheck;


    GameObject myFlash;

    bool alreadySent;

    List<string> myItems = new List<string>();
    void Awake() {
        myFlash = transform.FindChild("myFlash").gameObject;
        BuyWithMoneyButton[] items = pageToCheck.GetComponentsInChildren<BuyWithMoneyButton>(true);
        int num = items.Length;
        while (num-- > 0)
        {
            myItems.Add(items[num].myBuy);
        }

        myFlash.SetActive(false);
    }

    private void OnEnable()
    {
        if (SaveObject.Get<Progress>().wasInSale == false) {

            return;
        }

        if (myItems.Contains(SaveObject.Get<Progress>().currentSale) && SaveObject.Get<Progress>().currentSale != null)
        {
            alreadySent = true;
            SendMessage("Select", true);
            myFlash.SetActive(true);
        }
        else
        {
            myFlash.SetActive(false);
        }
    }
}
