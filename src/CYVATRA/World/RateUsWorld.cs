/*
 * A world entry that, when interacted with, sends the player through a parental gate to the app's
 * store page and then suppresses the rate-the-app dialog; its single instance is found lazily in
 * the world database.
 */
using System;
using System.Linq;
using UnityEngine;
using CYVATRA.ThirdParty;
using CYVATRA.UI.Dialogues;
using elbeRo.Singleton;
using elbeRo.Platform;

namespace CYVATRA.World
{
  public class RateUsWorld : AbstractWorld
  {
    public override bool IsUnlocked
    {
      get { return base.IsUnlocked; }
      set { } //A RateUsWorld is always locked
    }

    private static RateUsWorld cachedWorld;

    public static RateUsWorld Instance
    {
      get
      {
        if(cachedWorld == null)
        {
          // Queried again on each access while the database holds no RateUsWorld.
          cachedWorld = WorldDatabase.GetWorldsOfType<RateUsWorld>().FirstOrDefault();
        }
        return cachedWorld;
      }
    }
    
    public override void TryInteraction(Action<bool> onInteraction = null)
    {
      string url = string.Empty;

      url = "https://play.google.com/store/apps/details?id=com.example.dolphinshow";

      MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS("RateApp", false, null, null, () =>
      {
        // Reports true before the page opens; the gate's second callback reports false instead.
        if(onInteraction != null)
        {
          onInteraction(true);
        }
        Application.OpenURL(url);
        PlayerPrefsManager.SetBool("SuppressRateTheAppDialog", true);
      }, () =>
      {
        if(onInteraction != null)
        {
          onInteraction(false);
        }
      });
    }
  }
}
