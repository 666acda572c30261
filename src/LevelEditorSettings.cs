using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;

public class LevelEditorSettings : ScriptableObject
{
    private static LevelEditorSettings instance;

    public static LevelEditorSettings Instance
    {
        get
        {
            if (!instance) instance = Resources.Load<LevelEditorSettings>("LevelEditorSettings");
            return instance;
        }
    }

    [elbeRo.VerifyNotNull]
    [SerializeField]
    private List<LevelEditorTrickMetaData> tricks;

    public List<LevelEditorTrickMetaData> Tricks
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

    [SerializeField]
    public int maximumObjectAmount = 20;

    public int MaximumObjectAmount { get { return maximumObjectAmount; } }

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

    public LevelEditorTrickMetaData GetTrickItemByID(int id)
    {
        for (int i = 0; i < tricks.Count; i++)
        {
            if (tricks[i].Id == id)
                return tricks[i];
        }
        return null;
    }

    private ILevelEditorCloudStorage currentCloudImplementation = null;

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
