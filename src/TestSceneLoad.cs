/*
 * Debug component. When it starts, it stops the screen from sleeping, selects the configured
 * costume through CostumeManager, and then keeps waiting in steps of delay seconds. When a
 * FreeShow exists, TestLevel drives it through its tricksets. Each round waits two seconds,
 * completes all objectives, and asks FreeShow to prepare the next trickset. After two more seconds
 * it spawns that trickset, and the rounds continue while preparing succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYVATRA.Events;
using CYVATRA.Level;
using CYVATRA.Shop;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Screen = UnityEngine.Screen;

// Controller for testing scene in editor and performing automatic tests
[AddComponentMenu("CYVATRA/Debug/Test Scene Load")]
public sealed class TestSceneLoad : CachedMonoBehaviour
{
    [SerializeField]
    private string[] sceneNames;
    private int index;
    [SerializeField]
    private float delay = 1f;
    [SerializeField]
    private int costumeId = 1;

    private IEnumerator Start()
    {
        // keep screen awake
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // reset costume
        MonoBehaviourSingleton<CostumeManager>.Instance.SelectCostume(costumeId);

        while (true)
        {
            yield return new WaitForSeconds(delay);
        }
    }

    private IEnumerator TestLevel(LevelCYVATRA level, Action onComplete)
    {
        if (MonoBehaviourSingleton<FreeShow>.Instance)
        {
            bool cont = true;
            do
            {
                yield return new WaitForSeconds(2f);
                MonoBehaviourSingleton<FreeShow>.Instance.CompleteAllObjectives();
                cont = MonoBehaviourSingleton<FreeShow>.Instance.PrepareNextTrickset(0f, false);
                yield return new WaitForSeconds(2f);
                if (cont) MonoBehaviourSingleton<FreeShow>.Instance.SpawnNextTrickset();
            } while (cont);
        }

        // onComplete runs even when no FreeShow exists.
        if (onComplete != null) onComplete();
    }
}
