/*
 * Provides static lookups over the registered IAPItemSettings database. Each helper fetches the
 * database through Data.TryGetDatabase and returns null, an empty array or an empty list when none
 * is registered. Items can be found by SKU, listed as SKUs (including the original-price SKUs of
 * discounted items), or filtered by component type.
 */
using System.Collections.Generic;
using elbeRo;
using elbeRo.Database;
using CYVATRA.Platform.IAP.Components;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.Platform.IAP
{
	public sealed class IAPItemDatabase : AbstractDatabase<IAPItemSettings>
	{
		public static IAPItemSettings GetIAPItemBySku(string sku)
		{
			AbstractDatabase<IAPItemSettings> databaseOfType;
			if (Data.TryGetDatabase(out databaseOfType))
			{
				// The match is an exact, case-sensitive string comparison. If several items share
				// a SKU, the first one FindFirst reaches is returned.
				return ((IAPItemDatabase)databaseOfType).FindFirst((IAPItemSettings item) => item.Sku == sku);
			}
			return null;
		}

		public static string[] GetArrayOfItemSkus()
		{
			AbstractDatabase<IAPItemSettings> databaseOfType;
			List<string> list = new List<string>();
			if (Data.TryGetDatabase(out databaseOfType))
			{
				for (int i = 0; i < databaseOfType.GetAssetCount(); i++)
				{
					IAPItemSettings assetAt = databaseOfType.GetAssetAt(i);
					list.Add(assetAt.Sku);
					// A discounted item adds two entries. For example, items A and B, where only B
					// has a discount, yield A's SKU, B's SKU and B's original-price SKU, so the
					// array can be longer than the item count.
					if (assetAt.HasDiscount)
					{
						list.Add(assetAt.OriginalPriceSku);
					}
				}
			}
			return list.ToArray();
		}

		public static string[] GetArrayOfItemSkusWithComponent<T>() where T : AbstractIAPItemComponent
		{
			AbstractDatabase<IAPItemSettings> databaseOfType;
			List<string> list = new List<string>();
			if (Data.TryGetDatabase(out databaseOfType))
			{
				IAPItemDatabase database = (IAPItemDatabase)databaseOfType;
				// The loop bound comes from orderedItems, while each item is read through
				// GetAssetAt with the same index.
				for (int i = 0; i < database.orderedItems.Count; i++)
				{
					IAPItemSettings assetAt = database.GetAssetAt(i);
					// The check uses the item's own GetComponent<T>, so subclasses of T also
					// match. Only the item's SKU is collected, not the component.
					if (assetAt.GetComponent<T>() != null)
					{
						list.Add(assetAt.Sku);
					}
				}
			}
			return list.ToArray();
		}

		public static IAPItemSettings[] GetArrayOfItems()
		{
			AbstractDatabase<IAPItemSettings> databaseOfType;
			if (Data.TryGetDatabase(out databaseOfType))
			{
				// ToArray copies the list, so callers cannot reorder or change the stored list.
				return ((IAPItemDatabase)databaseOfType).orderedItems.ToArray();
			}
			// Returns an empty array rather than null, so callers can loop over the result without
			// a check.
			return new IAPItemSettings[0];
		}

		public static List<T> GetListOfItemsWithComponent<T>() where T : AbstractIAPItemComponent
		{
			AbstractDatabase<IAPItemSettings> databaseOfType;
			List<T> list = new List<T>();
			if (Data.TryGetDatabase(out databaseOfType))
			{
				IAPItemDatabase database = (IAPItemDatabase)databaseOfType;
				for (int i = 0; i < database.orderedItems.Count; i++)
				{
					IAPItemSettings assetAt = database.GetAssetAt(i);
					// Only the first matching component of each item is taken, so an item carrying
					// two T components contributes one.
					T component = assetAt.GetComponent<T>();
					if (component != null)
					{
						list.Add(component);
					}
				}
			}
			return list;
		}

		[SerializeField]
		[HideInInspector]
		[VerifyContiguous]
		private List<IAPItemSettings> orderedItems = new List<IAPItemSettings>();
	}
}
