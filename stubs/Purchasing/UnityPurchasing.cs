// Stand-in for Unity IAP's purchasing API (UnityEngine.Purchasing): configuration, the listener and
// controller interfaces, and the store itself. The stand-in store lists the configured products and
// answers on a later frame; it takes no payment, so every purchase fails as a store answers an
// unpaid one. Only test code can switch it to paid (UnityPurchasing.Paid).
using System;
using System.Collections.Generic;
using StandIns;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	/// <summary>
	/// Lacks ConfirmPendingPurchase and the other controller members of Unity IAP.
	/// </summary>
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The module is ignored here; Unity IAP's builder builds its store from it.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Test code only: when on, the stand-in store takes payment and hands purchases to ProcessPurchase.
		internal static bool Paid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Engine.Record("store", "initialize " + builder.products.Count + " products");
			VendorRunner.Later(() =>
			{
				// Offline, this stub fails at once with PurchasingUnavailable, while Unity IAP
				// keeps retrying initialization in the background.
				if (builder.products.Count == 0 || !VendorRunner.Online)
				{
					InitializationFailureReason reason = builder.products.Count == 0
						? InitializationFailureReason.NoProductsAvailable : InitializationFailureReason.PurchasingUnavailable;
					Engine.Record("store", "initialize failed: " + reason);
					listener.OnInitializeFailed(reason);
					return;
				}
				StandInStore store = new StandInStore(listener, builder.products);
				Engine.Record("store", "initialized: " + string.Join(", ", builder.products.ConvertAll(d => d.id)));
				listener.OnInitialized(store, store);
			});
		}
	}

	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		// The account's non-consumables, kept while the program runs.
		static readonly HashSet<string> owned = new HashSet<string>();
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			products = new ProductCollection(definitions.ConvertAll(d => new Product(d)).ToArray());
		}

		public void InitiatePurchase(Product product)
		{
			string id = product.definition.id;
			Engine.Record("store", "purchase " + id);
			VendorRunner.Later(() =>
			{
				PurchaseFailureReason reason = VendorRunner.Online ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.PurchasingUnavailable;
				if (!VendorRunner.Online || !UnityPurchasing.Paid)
				{
					Engine.Record("store", "purchase " + id + " failed: " + reason);
					listener.OnPurchaseFailed(product, reason);
					return;
				}
				if (product.definition.type != ProductType.Consumable) owned.Add(id);
				Engine.Record("store", "purchase " + id + " paid");
				Engine.Record("store", "purchase " + id + " " + listener.ProcessPurchase(new PurchaseEventArgs(product)));
			});
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		// Hands the account's non-consumables to ProcessPurchase again.
		public void RestoreTransactions(Action<bool> callback)
		{
			Engine.Record("store", "restore transactions");
			VendorRunner.Later(() =>
			{
				bool online = VendorRunner.Online;
				if (online)
				{
					foreach (Product p in products.all)
						if (owned.Contains(p.definition.id)) listener.ProcessPurchase(new PurchaseEventArgs(p));
				}
				Engine.Record("store", "restore transactions " + (online ? "done" : "failed: offline"));
				callback(online);
			});
		}
	}
}
