/*
 * Holds the string keys for the three coin packs and the share reward, and lazily builds one
 * shared dictionary that maps each key to an UnProductedIAP entry. The dictionary is built on the
 * first read of IAPs and the same instance is returned afterwards. The FBShare entry carries a
 * lambda, so the profile's FirstTimeShare is read when that lambda runs, not when the dictionary
 * is built.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class IAPIds : MonoBehaviour {

    //Consumibles
    public const string Buy120Coins = "Buy120Coins";
    public const string Buy1100Coins = "Buy1100Coins";
    public const string Buy5200Coins = "Buy5200Coins";

    //Especiales
    public const string FBShare = "FBShare";

    #region Dictionaries
    static Dictionary<String, UnProductedIAP> _iaps = null;
    public static Dictionary<String, UnProductedIAP> IAPs { //Creates the dictionary once it's necessary to do so
        get {
            if (_iaps == null)
            {
                Dictionary<String, UnProductedIAP> iDict = new Dictionary<String, UnProductedIAP>();

                //Consumables
                iDict.Add(Buy120Coins, new UnProductedIAP("buy120coins", ProductType.Consumable, false, false, null, "0,99"));
                iDict.Add(Buy1100Coins, new UnProductedIAP("buy1100coins", ProductType.Consumable, false, false, null, "4,99"));
                iDict.Add(Buy5200Coins, new UnProductedIAP("buy5200coins", ProductType.Consumable, false, false, null, "19,99"));

                iDict.Add(FBShare, new UnProductedIAP(FBShare, ProductType.NonConsumable, true, true,() => GameFlow_Template.i.Profile.FirstTimeShare, String.Empty));

                _iaps = iDict; //Set classwide dictionary to the one we just created
            }

            return _iaps;
        }
    }
    #endregion
}
