/*
 * Keeps one arena background active for the level editor. The arena is chosen from serialized
 * per-world entries by world number and by day or night. SetBackground deactivates the previous
 * arena object and activates the matching day or night object. The selection starts at world 1,
 * daytime.
 */
using UnityEngine;

public class LevelEditorBackground : WeakMonoBehaviourSingleton<LevelEditorBackground>
{

    #region Fields

    /// <summary>
    /// Starts at world 1 and day, so a first call of SetBackground(1, false) changes nothing, even
    /// if no arena is active yet.
    /// </summary>
    private int selectedWorld = 1;
    private bool selectedNighttime;
    [SerializeField]
    private GameObject activeArena;
    [SerializeField]
    private Arenas[] arenaPrefabs;
    [SerializeField]
    private Transform[] tricksets = new Transform[4];

    #endregion

    #region Properties


    public int SelectedWorld
    {
        get { return selectedWorld; }
    }

    public bool SelectedNightTime
    {
        get { return selectedNighttime; }
    }

    public int ArenaCount {
        get {
            return arenaPrefabs.Length;
        }
    }

    public Transform[] Tricksets
    {
        get { return tricksets; }
    }

    #endregion

    /// <summary>
    /// Sets the background.
    /// </summary>
    /// <param name="world">World.</param>
    /// <param name="night">If set to <c>true</c> night.</param>
    public void SetBackground(int world, bool night)
    {
        if (world != selectedWorld || night != selectedNighttime)
        {
            for (int i = 0; i < arenaPrefabs.Length; i++)
            {
                // When no entry matches the requested world, nothing changes and the selection
                // keeps its old values.
                if (arenaPrefabs[i].worldNumber == world)
                {
                    if (activeArena)
                    {
                        activeArena.SetActive(false);
                    }
                    // The referenced object is activated directly, not instantiated. It is kept as
                    // activeArena so the next switch can deactivate it.
                    activeArena = night ? arenaPrefabs[i].nightPrefab : arenaPrefabs[i].dayPrefab;
                    activeArena.SetActive(true);
                    selectedWorld = world;
                    selectedNighttime = night;
                }
            }
        }
    }

    /// <summary>
    /// Models all availible arenas.
    /// </summary>
    [System.Serializable]
    class Arenas
    {
        /// <summary>
        /// The world number.
        /// </summary>
        public int worldNumber=1;

        /// <summary>
        /// The day prefab.
        /// </summary>
        public GameObject dayPrefab;

        /// <summary>
        /// The night prefab.
        /// </summary>
        public GameObject nightPrefab;
    }
        
}
