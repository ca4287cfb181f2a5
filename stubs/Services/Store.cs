// Stand-in for the app store's billing service: it offers no prices and answers every purchase
// unpaid on the next frame. Only a test's own call to PayPurchasesInTest makes it pay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Services
{
    public static class Store
    {
        static bool paysInTest;
        static readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

        static Store()
        {
            Engine.AddFrameHook(() =>
            {
                foreach (KeyValuePair<int, Action> answer in answers.Where(a => a.Key < Time.frameCount).ToList())
                {
                    answers.Remove(answer);
                    answer.Value();
                }
            });
            Engine.AddResetHook(() =>
            {
                paysInTest = false;
                answers.Clear();
            });
        }

        /// <summary>For tests only: purchases are answered paid until the engine is reset.</summary>
        public static void PayPurchasesInTest() { paysInTest = true; }

        /// <summary>No product has a price here.</summary>
        public static string GetPrice(string productId) { return null; }

        /// <summary>onResult(success, productId, error) comes on the next frame.</summary>
        public static void Purchase(string productId, Action<bool, string, string> onResult)
        {
            bool paid = paysInTest;
            Debug.Log("Store: purchase of " + productId + (paid ? " paid" : " not paid"));
            answers.Add(new KeyValuePair<int, Action>(Time.frameCount, () => onResult(paid, productId, paid ? string.Empty : "Purchase not paid")));
        }
    }
}
