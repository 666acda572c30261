using UnityEngine;
using CYVATRA.PowerUp;
using CYVATRA.Platform.IAP;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Pooling;

/// <summary>
/// A power-up's cell in the shop's Powers grid: its name, description, image and store price, and
/// a buy button that buys it through its store item. A power-up already active shows as bought.
/// </summary>
[AddComponentMenu("CYVATRA/UI/Shop Power Item")]
public class ShopPowerItem : UIGridItem
{
	[SerializeField]
	protected UILabel labelName;
	[SerializeField]
	private UILabel labelDescription;
	[SerializeField]
	private UILabel labelPrice;
	[SerializeField]
	private UISprite image;
	[SerializeField]
	private GameObject buyButton;
	[SerializeField]
	private GameObject boughtIndicator;
	[SerializeField]
	private GameObject confettiEffect;

	[HideInInspector]
	public ShopPowersGrid grid;

	public PowerUpBase PowerUp { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		if (buyButton)
		{
			UIEventListener.Get(buyButton).onClick = HandleBuyButtonClickEvent;
		}
	}

	public void UpdateValues(PowerUpBase powerUp)
	{
		PowerUp = powerUp;
		UpdateLabels();
	}

	public virtual void UpdateLabels()
	{
		if (PowerUp == null)
		{
			return;
		}
		if (labelName != null)
		{
			labelName.text = PowerUp.Name;
		}
		if (labelDescription != null)
		{
			labelDescription.text = PowerUp.Description;
		}
		if (image != null && PowerUp.Image != null)
		{
			image.ApplySerializedSprite(PowerUp.Image);
		}
		// No price while the store has none (not connected): the label stays empty.
		string price = string.Empty;
		if (PowerUp.IapItem)
		{
			IAPManager.Instance.GetPrice(PowerUp.IapItem.Sku, out price);
		}
		if (labelPrice != null)
		{
			labelPrice.text = price;
		}
		bool active = PowerUpManager.Instance && PowerUpManager.Instance.IsPowerUpActive(PowerUp.Id);
		if (buyButton)
		{
			NGUITools.SetActive(buyButton, !active);
		}
		if (boughtIndicator)
		{
			NGUITools.SetActive(boughtIndicator, active);
		}
	}

	public void ShowConfetti()
	{
		if (confettiEffect)
		{
			GameObjectPool.Instantiate(confettiEffect, cachedTransform, cachedTransform.position);
		}
	}

	private void OnBought(PowerUpBase powerUp)
	{
		if (powerUp == PowerUp)
		{
			UpdateLabels();
		}
	}

	private void HandleBuyButtonClickEvent(GameObject go)
	{
		if (PowerUp)
		{
			PowerUp.Buy();
		}
	}
}
