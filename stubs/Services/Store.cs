// Stand-in for the app store's billing service: it offers no prices and answers every purchase
// unpaid on the next frame. Only a test's own call to PayPurchasesInTest makes it pay.
using System;
using UnityEngine;

namespace Services
{
    public static class Store
    {
        static bool paysInTest;

        static Store() { Engine.AddResetHook(() => paysInTest = false); }

        /// <summary>For tests only: purchases are answered paid until the engine is reset.</summary>
        public static void PayPurchasesInTest() { paysInTest = true; }

        /// <summary>No product has a price here.</summary>
        public static string GetPrice(string productId) { return null; }

        /// <summary>onResult(success, productId, error) comes on the next frame.</summary>
        public static void Purchase(string productId, Action<bool, string, string> onResult)
        {
            bool paid = paysInTest;
            Debug.Log("Store: purchase of " + productId + (paid ? " paid" : " not paid"));
            Engine.NextFrame(() => onResult(paid, productId, paid ? string.Empty : "Purchase not paid"));
        }
    }
}
