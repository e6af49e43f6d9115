// Stand-in for EasyMobile's InAppPurchasing and IAPProduct: the store lists the game's products, but no payment can be made, so every purchase fails.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EasyMobile
{
    /// <summary>A product of the game's catalog, by the name the game uses for it.</summary>
    public class IAPProduct
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        internal Product product { get; private set; }

        internal IAPProduct(string name, string description, decimal priceInDollars)
        {
            Name = name;
            Description = description;
            product = new Product(new ProductMetadata(priceInDollars, "USD", "$"));
        }
    }

    /// <summary>
    /// Billing answers unpaid: a purchase fails on the next frame (as the store's answer comes later),
    /// nothing is owned and a restore finds nothing. Only a test makes a purchase succeed, with
    /// CompletePurchaseForTests.
    /// </summary>
    public static class InAppPurchasing
    {
        // The catalog: the names of EM_IAPConstants, what each gives (IAPController grants it) and the
        // price this stand-in store lists (the real prices come from the store, per country).
        private static readonly IAPProduct[] s_catalog =
        {
            new IAPProduct("Ghost Key", "The ghost key opens ghost gifts without paying souls, and gifts turn up more often.", 1.99m),
            new IAPProduct("Remove Ads", "Removes the ads between rooms and after a game.", 2.99m),
            new IAPProduct("Medium Soul Bag", "A bag of 10,000 souls.", 3.99m),
            new IAPProduct("Teeny Soul Bag", "A bag of 3,000 souls.", 0.99m),
            new IAPProduct("Soul Doubler", "Doubles the souls earned at the end of each run.", 2.99m),
            new IAPProduct("Large Soul Bag", "A bag of 25,000 souls.", 7.99m),
            new IAPProduct("Ads Free Pack", "Removes the ads and gives the pup charm and Gorger's Lamp.", 5.99m),
            new IAPProduct("Small Soul Bag", "A bag of 5,000 souls.", 1.99m),
            new IAPProduct("Launch Sale - Ads Free Pack", "The Ads Free Pack at half price, for a limited time.", 2.99m),
        };

        private static readonly List<IAPProduct> s_pendingPurchases = new List<IAPProduct>();
        private static readonly List<Action> s_answers = new List<Action>();

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;
        public static event Action RestoreCompleted;
        public static event Action RestoreFailed;

        static InAppPurchasing()
        {
            EngineLoop.frameUpdate += (scaled, unscaled) => answer();
        }

        /// <summary>The catalog's product with that name, or null.</summary>
        public static IAPProduct GetIAPProductByName(string productName)
        {
            return s_catalog.FirstOrDefault(p => p.Name == productName);
        }

        /// <summary>The store's product for that name (its price, no receipt), or null.</summary>
        public static Product GetProduct(string productName)
        {
            IAPProduct product = GetIAPProductByName(productName);
            return product == null ? null : product.product;
        }

        /// <summary>Nothing was ever paid for, so nothing is owned.</summary>
        public static bool IsProductOwned(string productName)
        {
            return false;
        }

        /// <summary>Starts a purchase; the store answers on the next frame that it was not paid (PurchaseFailed).</summary>
        public static void Purchase(string productName)
        {
            IAPProduct product = GetIAPProductByName(productName);
            if (product == null)
            {
                Debug.Log("InAppPurchasing: no product named '" + productName + "'");
                return;
            }
            Debug.Log("InAppPurchasing: purchase of '" + productName + "' started, no payment can be made here");
            s_pendingPurchases.Add(product);
            s_answers.Add(() =>
            {
                // A test may have completed it in the meantime.
                if (s_pendingPurchases.Remove(product)) PurchaseFailed?.Invoke(product);
            });
        }

        /// <summary>Answers on the next frame: the restore completes, with nothing restored.</summary>
        public static void RestorePurchases()
        {
            Debug.Log("InAppPurchasing: restoring purchases, none were made");
            s_answers.Add(() => RestoreCompleted?.Invoke());
        }

        /// <summary>
        /// FOR TESTS ONLY: the store takes the payment for the named product. A purchase of it that is
        /// waiting for its answer completes instead of failing; with none waiting, the product is bought
        /// as if the player had just paid. PurchaseCompleted is raised at once. Nothing in the game or
        /// the host calls this.
        /// </summary>
        public static void CompletePurchaseForTests(string productName)
        {
            IAPProduct product = GetIAPProductByName(productName);
            if (product == null) throw new ArgumentException("No product named '" + productName + "'", nameof(productName));
            s_pendingPurchases.Remove(product);
            Debug.Log("InAppPurchasing: a test paid for '" + productName + "'");
            PurchaseCompleted?.Invoke(product);
        }

        private static void answer()
        {
            List<Action> due = new List<Action>(s_answers);
            s_answers.Clear();
            foreach (Action a in due)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
