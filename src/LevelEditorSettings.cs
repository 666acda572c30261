/*
 * Central level editor configuration, stored as an asset and loaded on first use from Resources
 * under the name LevelEditorSettings. It holds the trick catalogue, world images, outline
 * material, object limits and the chosen cloud service. It hands out one cloud storage object that
 * is created on the first request and reused after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.LevelEditor.CloudStorage;
using CYVATRA.LevelEditor.Tricks;

namespace CYVATRA.LevelEditor {
public class Settings : ScriptableObject
{
    private static Settings instance;

    public static Settings Instance
    {
        get
        {
            // The load is retried whenever instance is null, so if the asset is missing Instance
            // returns null.
            if (!instance) instance = Resources.Load<Settings>("LevelEditorSettings");
            return instance;
        }
    }

    [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
    [SerializeField]
    private List<TrickData> tricks;

    public List<TrickData> Tricks
    {
        get { return this.tricks; }
        set { this.tricks = value; }
    }

    // A list of world names for the area system
    [SerializeField]
    private List<WorldImage> worlds;

    [SerializeField]
    private Material coloredOutlineMaterial;

    public Material ColoredOutline { get { return coloredOutlineMaterial; } }

    [SerializeField]
    private Vector3 editorObjectPositionOffset;

    public Vector3 EditorObjectPositionOffset { get { return editorObjectPositionOffset; } }

    [SerializeField]
    private CloudService cloudService;

    [SerializeField]
    private float initialFingerOffset = 10;

    /// <summary>
    /// Serialized and also public, so it can be set directly as well as read through the property.
    /// </summary>
    [SerializeField]
    public int maximumObjectAmount = 20;

    public int MaximumObjectAmount { get { return maximumObjectAmount; } }

    /// <summary>The level format version written into new levels; levels of a newer version are not listed.</summary>
    [SerializeField]
    private int version = 1;

    public int Version { get { return version; } }

    /// <summary>The show graph a level runs in test mode (ending in the test-mode dialogue).</summary>
    [SerializeField]
    private CYVATRA.Show.ShowSettings editModeShow;

    /// <summary>
    /// Static shortcut through Instance, so it also loads the asset when needed.
    /// </summary>
    public static CYVATRA.Show.ShowSettings EditModeShow { get { return Instance.editModeShow; } }

    /// <summary>Ids this player created levels under before (other devices, reinstalls).</summary>
    [SerializeField]
    private List<string> deviceIds = new List<string>();

    /// <summary>Every id that counts as this player's: the known ones and this device's.</summary>
    public List<string> DeviceIds
    {
        get
        {
            // Works on a copy, so adding this device's id never changes the stored list, and the
            // id is appended only when absent so it appears once.
            List<string> ids = new List<string>(deviceIds);
            if (!ids.Contains(SystemInfo.deviceUniqueIdentifier)) ids.Add(SystemInfo.deviceUniqueIdentifier);
            return ids;
        }
    }

    [SerializeField]
    private GameObject coinCollectObjective;

    public GameObject CoinCollectObjective
    {
        get { return coinCollectObjective; }
        set { coinCollectObjective = value; }
    }

    public List<WorldImage> Worlds
    {
        get { return worlds; }
    }

    public float InitialFingerOffset
    {
        get { return initialFingerOffset; }
        set { initialFingerOffset = value; }
    }

    public enum CloudService
    {
        None,
        Parse,
    }

    [Serializable]
    public struct WorldImage
    {
        public string name;
        public SerializedSprite thumbnail;
        public SerializedSprite worldIcon;
    }

    /// <summary>
    /// Linear search that returns the first trick with a matching Id, or null when none matches.
    /// </summary>
    public TrickData GetTrickItemByID(int id)
    {
        for (int i = 0; i < tricks.Count; i++)
        {
            if (tricks[i].Id == id)
                return tricks[i];
        }
        return null;
    }

    private ILevelEditorCloudStorage currentCloudImplementation = null;

    /// <summary>
    /// Only Parse builds an implementation; None or any other value returns null and caches
    /// nothing, so each later call checks again.
    /// </summary>
    public ILevelEditorCloudStorage GetCloudServiceImplementation()
    {
        if (currentCloudImplementation != null)
            return currentCloudImplementation;

        switch (cloudService)
        {
            case CloudService.None:
                return null;

            case CloudService.Parse:
                currentCloudImplementation = new LevelEditorParse();
                return currentCloudImplementation;
        }

        return null;
    }
}
}
