/*
 * A power-up offer variant of ShopPowerItem. It binds to a serialized ShopPowersGrid, shows the
 * power-up's offer name, and wires a back button that starts the NextLevel level.
 */
using UnityEngine;

[AddComponentMenu("CYVATRA/UI/Shop Power Item Offer")]
public class ShopPowerItemOffer : ShopPowerItem
{
	[SerializeField]
	private ShopPowersGrid shopGrid;
	[SerializeField]
	private GameObject backButton;

	public LevelCYVATRA NextLevel { get; set; }

	protected override void Awake ()
	{
		base.Awake();
		if (shopGrid) {
			grid = shopGrid;
		}
		if (backButton) {
			UIEventListener.Get (backButton).onClick = HandleBackButtonClickEvent;
		}
	}

	public override void UpdateLabels ()
	{
		base.UpdateLabels();
		if (labelName != null)
		{
			labelName.text = Localizer.Get (PowerUp.OfferName);
		}
	}

	private void HandleBackButtonClickEvent (GameObject go)
	{
		if (MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance && NextLevel != null)
		{
			MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.StartLevel(
				MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.GetLevelPrefabFromId(NextLevel.Id),
				true);
		}
	}
}
