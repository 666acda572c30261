/*
 * Runs a surprise-chest screen. Each time the menu is enabled it draws one reward per chest from
 * the prize database, closes all chests and hooks their open events. A chest button starts opening
 * only when no other chest is mid-opening and that chest is still closed. The isOpeningChest flag,
 * set by a chest's start event and cleared by its opened event, gates both chest clicks and back
 * navigation. Once a chest finishes, the back button is swapped for a continue button and a coin
 * or costume effect plays; continuing fades the camera and switches to the dress-up menu or the
 * shop.
 */
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Pooling;
using elbeRo.UI.Window;
using elbeRo.AssetVerifier.Attributes;
using CYVATRA.Events.World;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Shop.Packages.Unlockables;
using CYVATRA.Social;
using CYVATRA.ThirdParty;
using CYVATRA.World;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.UI.Menu
{
  public class SurpriseChestMenu : UIMDSMenu
  {
    [SerializeField, VerifyNotNull]
    private GameObject continueButton;
    [SerializeField, VerifyNotNull]
    private GameObject unlockCostumeFX = null;
    [SerializeField, VerifyNotNull]
    private AudioObject unlockCostumeSFX = null;
    [SerializeField, VerifyNotNull]
    private GameObject unlockCoinsFX = null;
    [SerializeField, VerifyNotNull]
    private AudioObject unlockCoinsSFX = null;
    [SerializeField, VerifyNotNull]
    private List<SurpriseChest> chests;

    /// <summary>
    /// Resolves to "DressUpMenu" when GameSettings.DressUpEnabled is set and to "Shop" otherwise;
    /// it is read at navigation time, so the setting's current value decides.
    /// </summary>
    private string NextMenuTarget
    {
      get
      {
        string target = "Shop";
        if(GameSettings.DressUpEnabled)
        {
          target = "DressUpMenu";
        }
        return target;
      }
    }

    /// <summary>
    /// True between a chest's start-open and opened events; while set, other chest clicks and
    /// NavigateBack are ignored.
    /// </summary>
    private bool isOpeningChest;
    /// <summary>
    /// Latest pooled effect spawned by ShowEffects; only one is tracked, so an earlier effect is no
    /// longer referenced once a second chest opens.
    /// </summary>
    private GameObject fxInstance;
    
    protected override void Awake()
    {
      base.Awake();
      // Click listeners are bound once here, while the chest event callbacks are rebound on each
      // enable.
      UIEventListener.Get(continueButton).onClick = HandleContinueButtonClickEvent;
      
      for(int i = 0; i < chests.Count; i++)
      {
        UIEventListener.Get(chests[i].OpenButton).onClick = HandleChestButtonClickEvent;
      }
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      // Rewards are redrawn on every enable, so reopening the menu gives new contents.
      GenerateRewards();
      for(int i = 0; i < chests.Count; i++)
      {
        chests[i].CloseChest();
        // Plain assignment rather than +=, so repeated enables leave a single handler per chest.
        chests[i].OnChestOpened = HandleChestOpenedEvent;
        chests[i].OnStartOpenChest = HandleStartOpenChestEvent;
      }

      backButton.SetActive(true);
      continueButton.SetActive(false);
      if(fxInstance) //In the case that the user wants to restart the chest openings without leaving the menu
      {
        GameObjectPool.ReturnToPool(fxInstance);
        fxInstance = null;
      }
    }
    
    private void GenerateRewards()
    {
      List<AbstractPrizeItem> rewards = new List<AbstractPrizeItem>();

      List<AbstractPrizeItem> possibleRewards = PrizeItemDatabase.GetPrizeItems();
      if(possibleRewards.Count > 0)
      {
        // Sorted by ascending coin price, so the first match picked below is the cheapest
        // remaining item of the chosen type.
        possibleRewards.Sort((AbstractPrizeItem a, AbstractPrizeItem b)=> { return a.CoinPrice.CompareTo(b.CoinPrice); } );

		// One roll decides the reward type for all chests: a value below the setting gives
		// dress items, at or above gives coins.
		bool useDressItem = UnityEngine.Random.value < GameSettings.SurpriseChestCostumePropability;
        for(int i = 0; i < chests.Count; i++)
        {
          // Each picked item is removed from the pool, so no two chests get the same prize.
          AbstractPrizeItem reward = possibleRewards.FindFirstOrDefault((AbstractPrizeItem r) => r.RewardType == (!useDressItem ? PrizeRewardType.Coins : PrizeRewardType.DressUpItem));
          if(reward)
          {
            rewards.Add(reward);
            possibleRewards.Remove(reward);
          }
        }
      }
      
      // Chests without a drawn prize fall back to the coin item with the configured amount; for
      // example, three chests and two eligible dress items give chests 0 and 1 one item each and
      // chest 2 the coin reward.
      for(int i = 0; i < chests.Count; i++)
      {
        if(rewards.Count > i)
        {
          chests[i].SetReward(rewards[i], 1);
        }
        else
        {
          chests[i].SetReward(PrizeItemDatabase.CoinRewardItem, GameSettings.SurpriseChestCoinReward);
        }
      }
    }

    private void ShowEffects(SurpriseChest chest)
    {
      // Coin prizes get the coin effect and sound; any other prize type gets the costume ones.
      if(chest.RewardItem is CoinPrizeItem)
      {
        fxInstance = GameObjectPool.Instantiate(unlockCoinsFX, chest.EffectContainer, chest.EffectContainer.position, null, null);
        AudioManager.Play(unlockCoinsSFX, null);
      }
      else
      {
        fxInstance = GameObjectPool.Instantiate(unlockCostumeFX, chest.EffectContainer, chest.EffectContainer.position, null, null);
        AudioManager.Play(unlockCostumeSFX, null);
      }
    }
    
    private void HandleStartOpenChestEvent(SurpriseChest chest)
    {
      isOpeningChest = true;
    }

    private void HandleChestOpenedEvent(SurpriseChest chest, bool success)
    {
      // Cleared and the buttons swapped even when opening failed, but the effect plays only on
      // success.
      isOpeningChest = false;
      backButton.SetActive(false);
      continueButton.SetActive(true);
      if(success)
      {
        ShowEffects(chest);
      }
    }
    
    private void HandleChestButtonClickEvent(GameObject button)
    {
      SurpriseChest chest = chests.Find((SurpriseChest c) => c.OpenButton == button);
      // Matches the chest by button reference; a click on an unknown button, an opened chest or
      // during another opening does nothing.
      if(chest != null && !isOpeningChest && !chest.IsOpened)
      {
        chest.TryOpenChest();
      }
    }

    private void HandleContinueButtonClickEvent(GameObject go)
    {
      NavigateBack();
    }

    protected override void NavigateBack(Action onComplete = null)
    {      
      // While a chest is opening, both back and continue do nothing.
      if(!isOpeningChest)
      {        
        CameraFade.FadeIn(()=>
        {
          MenuManager.Instance.ActivateMenu(NextMenuTarget, ()=> CameraFade.FadeOut(null), MenuDeactivationType.Deactivate);
        });
      }
    }

    /// <summary>
    /// Forwards the navigation input as a click to the back button when it is active, otherwise to
    /// the continue button.
    /// </summary>
    protected override void HandleNavigationButton()
    {
      if (backButton.activeInHierarchy)
      {
        backButton.SendMessage("OnClick");
      }
      else if (continueButton.activeInHierarchy)
      {
        continueButton.SendMessage("OnClick");
      }
    }
  }
}
