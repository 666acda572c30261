/*
 * Asset describing one store product by SKU, with consumable and discount flags and a list of
 * attached components that supply its behaviour. Purchasability combines the IAP manager's
 * purchase record for the SKU with each component's own CanPurchase. A purchase or restore is
 * handed to the components in list order. The GetComponent helpers search that list by type, match
 * subclasses and skip null or destroyed entries.
 */
using System;
using System.Collections.Generic;
using elbeRo;
using elbeRo.Database;
using CYVATRA.Platform.IAP.Components;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Attributes;

namespace CYVATRA.Platform.IAP
{
	public sealed class IAPItemSettings : IdAsset
	{
		public string Sku
		{
			get
			{
				return sku;
			}
		}

		public bool IsConsumable
		{
			get
			{
				return isConsumable;
			}
		}

		public string OriginalPriceSku
		{
			get
			{
				return originalPriceSku;
			}
		}

		/// <summary>
		/// When this is true, the database SKU listing also includes OriginalPriceSku.
		/// </summary>
		public bool HasDiscount
		{
			get
			{
				return hasDiscount;
			}
		}

		public bool CanPurchase
		{
			get
			{
				// Starts from whether the SKU is not yet recorded as purchased, then ANDs in each
				// component. For example, an unpurchased SKU whose components return true and
				// false gives false. With no components, the result depends only on the purchase
				// record, and the loop never stops early.
				bool flag = !Singleton<IAPManager>.Instance.HasPurchased(Sku);
				for (int i = 0; i < components.Count; i++)
				{
					flag &= components[i].CanPurchase;
				}
				return flag;
			}
		}

		private void OnEnable()
		{
			// An asset deserialized without the list leaves it null; creating it here lets every
			// method below read components.Count.
			if (components == null)
			{
				components = new List<AbstractIAPItemComponent>();
			}
		}

		public void OnPurchased(bool restored)
		{
			int count = components.Count;
			// Each component receives the same restored flag, in list order.
			for (int i = 0; i < count; i++)
			{
				AbstractIAPItemComponent abstractIAPItemComponent = components[i];
				abstractIAPItemComponent.OnPurchased(restored);
			}
		}

		public AbstractIAPItemComponent GetComponent(Type type)
		{
			int count = components.Count;
			for (int i = 0; i < count; i++)
			{
				AbstractIAPItemComponent abstractIAPItemComponent = components[i];
				// The bool cast skips null and destroyed Unity objects. IsAssignableFrom lets a
				// base type match derived components, and the first match is returned.
				if ((bool)abstractIAPItemComponent && type.IsAssignableFrom(abstractIAPItemComponent.GetType()))
				{
					return abstractIAPItemComponent;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : AbstractIAPItemComponent
		{
			int count = components.Count;
			for (int i = 0; i < count; i++)
			{
				AbstractIAPItemComponent abstractIAPItemComponent = components[i];
				if ((bool)abstractIAPItemComponent && typeof(T).IsAssignableFrom(abstractIAPItemComponent.GetType()))
				{
					return abstractIAPItemComponent as T;
				}
			}
			// Returns null when no component matches.
			return (T)null;
		}

		public List<AbstractIAPItemComponent> GetComponents(Type type)
		{
			List<AbstractIAPItemComponent> list = new List<AbstractIAPItemComponent>();
			int count = components.Count;
			for (int i = 0; i < count; i++)
			{
				AbstractIAPItemComponent abstractIAPItemComponent = components[i];
				if ((bool)abstractIAPItemComponent && type.IsAssignableFrom(abstractIAPItemComponent.GetType()))
				{
					list.Add(abstractIAPItemComponent);
				}
			}
			return list;
		}

		public List<AbstractIAPItemComponent> GetComponents()
		{
			// Returns the live backing list, not a copy, so changes made by the caller alter this
			// asset's components.
			return components;
		}

		public List<T> GetComponents<T>() where T : AbstractIAPItemComponent
		{
			// Unlike the parameterless overload, this builds a new list holding only the non-null
			// components that match.
			List<T> list = new List<T>();
			int count = components.Count;
			for (int i = 0; i < count; i++)
			{
				AbstractIAPItemComponent abstractIAPItemComponent = components[i];
				if ((bool)abstractIAPItemComponent && typeof(T).IsAssignableFrom(abstractIAPItemComponent.GetType()))
				{
					list.Add(abstractIAPItemComponent as T);
				}
			}
			return list;
		}

		[SerializeField]
		private string sku;

		[SerializeField]
		private bool isConsumable;

		[SerializeField]
		private bool hasDiscount;

		[SerializeField]
		[HideIf("hasDiscount", false)]
		private string originalPriceSku;

		[SerializeField]
		[HideInInspector]
		[VerifyNotNull]
		[VerifyContiguous]
		private List<AbstractIAPItemComponent> components;
	}
}
