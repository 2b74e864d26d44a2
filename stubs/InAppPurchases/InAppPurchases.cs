// Stand-in for the in-app purchase plug-in (Hive.InAppPurchases): purchases answer unpaid after 0.5 s of game time; restores find nothing owned.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hive.InAppPurchases
{
    /// <summary>The store; each call writes "InAppPurchases: ..." on the log.</summary>
    public static class InAppPurchases
    {
        /// <summary>How long the store takes to answer, in seconds of game time.</summary>
        public const float AnswerDelay = 0.5f;

        private static Runner _runner;

        private static bool _paid;

        /// <summary>The products on sale.</summary>
        public static List<InAppProduct> Products { get; } = new List<InAppProduct>();

        public static void Start()
        {
            Debug.Log("InAppPurchases: Start(" + string.Join(", ", Products.ConvertAll(p => p.Identifier)) + ")");
        }

        /// <summary>Answers after <see cref="AnswerDelay"/>: unpaid, unless a test said otherwise.</summary>
        public static void PurchaseProduct(InAppProduct product, EventHandler<PurchaseEventArgs> callback)
        {
            Debug.Log("InAppPurchases: PurchaseProduct(" + (product != null ? product.Identifier : "null") + ") -> " + (_paid ? "paid" : "unpaid"));
            Answer(callback, new PurchaseEventArgs(_paid));
        }

        /// <summary>
        /// For tests only: how the store answers the next purchases. Nothing in the program calls it.
        /// </summary>
        public static void SetTestAnswer(bool paid)
        {
            _paid = paid;
        }

        /// <summary>Answers after <see cref="AnswerDelay"/>: succeeded, nothing owned.</summary>
        public static void RestorePurchases(EventHandler<RestoreEventArgs> callback)
        {
            Debug.Log("InAppPurchases: RestorePurchases -> nothing owned");
            Answer(callback, new RestoreEventArgs(true, new InAppProduct[0]));
        }

        private static void Answer<T>(EventHandler<T> callback, T args)
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("InAppPurchases");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }

            _runner.StartCoroutine(AnswerLater(callback, args));
        }

        private static IEnumerator AnswerLater<T>(EventHandler<T> callback, T args)
        {
            yield return new WaitForSeconds(AnswerDelay);
            if (callback != null)
            {
                callback(null, args);
            }
        }

        /// <summary>Hidden timer: runs the store's coroutines on a DontDestroyOnLoad object.</summary>
        private sealed class Runner : MonoBehaviour
        {
        }
    }
}
