/*
 * Shows one arena GameObject in the level editor, picked from serialized per-world day/night
 * prefab pairs, and exposes the current world, level type and trickset transforms. Callers reach
 * it through the weak singleton instance, and SetActiveArena hides the old object and shows the
 * new one only when the requested world or type differs from the stored pair.
 */
using UnityEngine;
using elbeRo.Singleton;
using System;
using CYVATRA.Level;

namespace CYVATRA.LevelEditor
{
	[AddComponentMenu("CYVATRA/LevelEditor/Arena")]
	public sealed class Arena : WeakMonoBehaviourSingleton<Arena> {
		int selectedWorld = 1;
		[SerializeField] private GameObject activeArena;
		[SerializeField] private Arenas[] arenaPrefabs;

		[Serializable]
		private sealed class Arenas {
			public GameObject dayPrefab;
			public GameObject nightPrefab;
			public int worldNumber = 1;

		}
		public int SelectedWorld {
			get {
				return selectedWorld;
			}
		}
		
		CYVATRA.Level.LevelType selectedLevelType;
		
		public CYVATRA.Level.LevelType SelectedLevelType {
			get {
				return selectedLevelType;
			}
		}

		/// <summary>
		/// Sets the active arena for the given world and level type.
		/// </summary>
		/// <param name="world">World number.</param>
		/// <param name="levelType">Level type.</param>
		public void SetActiveArena(int world, CYVATRA.Level.LevelType levelType)
		{ 
			// The stored pair starts as world 1 with the enum's default type, so a first request
			// for exactly that pair leaves the serialized activeArena as it is.
			if(world != selectedWorld || levelType != selectedLevelType)
			{
				// No break: if no entry matches, nothing changes; if several entries share a world
				// number, the last match ends up active.
				for (int i = 0; i < arenaPrefabs.Length; i++) {
					if(arenaPrefabs[i].worldNumber == world)
					{
						if(activeArena) {
							activeArena.SetActive(false);
						}
						// EventShow takes the night prefab; every other level type takes the day
						// prefab.
						activeArena = levelType != CYVATRA.Level.LevelType.EventShow ? arenaPrefabs[i].dayPrefab : arenaPrefabs[i].nightPrefab;
						activeArena.SetActive(true);
						selectedWorld = world;
						selectedLevelType = levelType;
					}
				}
			}
		}

		public int ArenaCount {
			get {
				return arenaPrefabs.Length;
			}
		}
		
		[SerializeField]
		Transform[] tricksets = new Transform[4];
		
		public Transform[] Tricksets 
		{
			get{ return tricksets; }
		}
	}
}
