/*
 * Shows a chosen shop costume on a preview dolphin. OnSelectItem flies a pooled trail object from
 * the clicked item to the screen spot of this preview. When the half-second tween completes,
 * OnCompleteTrail applies the costume, plays a choose sound, spawns an effect and calls the
 * caller's callback. While enabled it also follows PlayerPrefsEvent changes of the selected
 * costume, and on disable it returns any live trail and effect to the pool.
 */
using UnityEngine;
using CYVATRA.Shop;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using CYVATRA.Game.Dolphin;
using elbeRo.EventSystems.Events;
using elbeRo.General;
using elbeRo.Pooling;
using elbeRo.UI.Window;

[AddComponentMenu("CYVATRA/Shop/Shop Preview")]
public class ShopPreview : CachedMonoBehaviour 
{
	public GameObject Effect;
	public GameObject Trail;
	
	private GameObject lastTrail;
	private GameObject lastCostumeChangeEffect;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Registered here and removed in OnDisable, so the listener exists only while the
		// component is enabled.
		Singleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
	}
	
	private void OnDisable()
	{
		Singleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
		
		if (lastTrail)
		{
			// Tweens are killed before the trail goes back to the pool, so a running tween does
			// not keep moving the object after it is returned.
			Go.killAllTweensWithTarget(lastTrail.transform);
			GameObjectPool.ReturnToPool(lastTrail);
			lastTrail = null;
		}
		
		if (lastCostumeChangeEffect)
		{
			GameObjectPool.ReturnToPool(lastCostumeChangeEffect);
			lastCostumeChangeEffect = null;
		}
	}

	private void HandlePlayerPrefsEvent(PlayerPrefsEvent ev)
	{
		// Only the SelectedCostume key matters; the id is read from CostumeManager, not from the
		// event.
		if (ev.Key.Equals("SelectedCostume"))
		{
			int costumeId = CostumeManager.SelectedCostumeID;
			var dolphinCostume = GetComponent<DolphinCostumes>();
			dolphinCostume.SetCostume(costumeId, false);
		}
	}
	
	public void OnSelectItem(ShopItem item, System.Action<object> onComplete = null, object param = null)
	{
		// A new selection while a trail is still flying cancels that trail's tween and recycles it
		// before a new one is made.
		if (lastTrail)
		{
			Go.killAllTweensWithTarget(lastTrail.transform);
			GameObjectPool.ReturnToPool(lastTrail);
		}
		
		// The trail is parented under the Menu that contains the clicked item.
		lastTrail = GameObjectPool.Instantiate(Trail, item.gameObject.GetComponentInParents<Menu>().transform);
		lastTrail.transform.position = item.cachedTransform.position;
		lastTrail.transform.localScale = Trail.transform.localScale;
		
		// calculate the target pos
		Vector3 target = Camera.main.WorldToViewportPoint(cachedTransform.position);
		// The preview's world position is taken to viewport space with the main camera, then back
		// to world space through the camera that renders the trail's layer. This makes the tween
		// end on screen over the preview even though a different camera draws the trail.
		target = NGUITools.FindCameraForLayer(Trail.layer).ViewportToWorldPoint(target);
		
		Go.to(lastTrail.transform, 0.5f, new GoTweenConfig()
			.position(target, false)
			.onComplete( goTween => OnCompleteTrail(lastTrail, item, onComplete, param)));
	}
	
	/// <summary>
	/// Each missing object only logs a warning and skips its own step; onComplete is still called
	/// in every case.
	/// </summary>
	private void OnCompleteTrail(GameObject trail, ShopItem item, System.Action<object> onComplete = null, object param = null)
	{
		if (trail)
		{
			if (item)
			{
				if (item.Costume.CostumePrefab) item.Costume.CostumePrefab.PlayAudio(DolphinAudio.Choose);
				// change dolphin
				GetComponent<DolphinCostumes>().SetCostume(item.Costume.CostumeId, false);
				
				// instantiate effect
				if (Effect) 
				{
					// Uses the same camera-to-camera conversion as OnSelectItem, so the effect
					// appears over the preview.
					Vector3 target = Camera.main.WorldToViewportPoint(cachedTransform.position);
					target = UICamera.FindCameraForLayer(Effect.layer).cachedCamera.ViewportToWorldPoint(target);
					lastCostumeChangeEffect = GameObjectPool.Instantiate(Effect, item.gameObject.GetComponentInParents<Menu>().transform);
					lastCostumeChangeEffect.transform.position = target;
					lastCostumeChangeEffect.transform.rotation = Effect.transform.rotation;
					lastCostumeChangeEffect.transform.localScale = Effect.transform.localScale;
				}
				else
				{
					Debug.LogWarning("ShopPreview: OnCompleteTrail: effect prefab is missing!");
				}
			}
			else
			{
				Debug.LogWarning("ShopPreview: OnCompleteTrail: shop item is missing!");
			}
			
			// return trail to pool
			GameObjectPool.ReturnToPool(trail);
		}
		else
		{
			Debug.LogWarning("ShopPreview: OnCompleteTrail: trail is missing!");
		}
		
		// animation is completed -> notify the caller
		if (onComplete != null) 
		{
			// The caller's param is handed back unchanged.
			onComplete(param);
		}
	}
}
