/*
 * A destructible lamp whose light mesh shows only in event shows, checked each time the lamp is
 * enabled.
 */
using UnityEngine;
using CYVATRA.Level;

namespace CYVATRA.Show.Tricks.World8
{
  public sealed class ChineseLamp : DestructableObject 
  {
    [SerializeField] GameObject lightMesh;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (LevelManager.CurrentLevelController != null)
        {
            bool show = LevelManager.CurrentLevelController.Level.ShowType == ShowType.EventShow;
            lightMesh.SetActive(show);
        }
    }
	}
}
