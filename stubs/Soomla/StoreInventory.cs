// Stand-in for Soomla's store (a billing service, not rebuilt here): each item's balance is kept in
// PlayerPrefs, from 0. Nothing here buys with money.
using System;
using UnityEngine;

namespace Soomla
{
    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId)
        {
            return PlayerPrefs.GetInt("balance-" + itemId);
        }

        public static void GiveItem(string itemId, int amount)
        {
            PlayerPrefs.SetInt("balance-" + itemId, GetItemBalance(itemId) + amount);
            Console.WriteLine("store: " + itemId + " +" + amount + " = " + GetItemBalance(itemId));
        }

        public static void TakeItem(string itemId, int amount)
        {
            PlayerPrefs.SetInt("balance-" + itemId, GetItemBalance(itemId) - amount);
            Console.WriteLine("store: " + itemId + " -" + amount + " = " + GetItemBalance(itemId));
        }
    }
}
